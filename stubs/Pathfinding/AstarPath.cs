using System;
using System.Collections.Generic;
using Pathfinding;
using UnityEngine;

/// <summary>
/// Stand-in for A*'s AstarPath, written for this project: a small working path finder over the
/// graphs in astarData. active is set in Awake. Scan scans every graph, then ApplyLinks.
/// UpdateGraphs queues a re-check of the nodes in an area. ApplyLinks joins, both ways, the
/// walkable nodes nearest each user connection's p1 and p2 (it runs again after every scan and
/// graph update, so the links follow the walkable nodes). Each Update first runs the graph updates
/// queued in an earlier frame (colliders destroyed at the end of that frame are gone by then) and
/// raises OnGraphsUpdated if any ran; then, unless a graph update is still waiting (paths wait for
/// it, so they see the colliders that asked for it), it computes every path asked for, calling
/// each one's callback, until none is left (a callback may ask for more).
/// A path runs from the walkable node nearest its start to the one nearest its end (over all
/// graphs); its moves are the graphs' own and the links; a move costs its length times 1000,
/// rounded.
/// </summary>
public class AstarPath : MonoBehaviour
{
	public static AstarPath active;
	public static Action<AstarPath> OnGraphsUpdated;

	public AstarData astarData = new AstarData();

	public NavGraph[] graphs
	{
		get
		{
			return astarData.graphs;
		}
	}

	List<GraphUpdateObject> queuedUpdates = new List<GraphUpdateObject>();
	List<int> queuedUpdateFrames = new List<int>();
	Queue<Path> queuedPaths = new Queue<Path>();
	int searchId;

	void Awake()
	{
		active = this;
	}

	public void Scan()
	{
		NavGraph[] all = graphs;
		for(int i = 0; i < all.Length; i++)
		{
			all[i].Scan();
		}
		ApplyLinks();
	}

	public void UpdateGraphs(GraphUpdateObject o)
	{
		queuedUpdates.Add(o);
		queuedUpdateFrames.Add(Time.frameCount);
	}

	public void ApplyLinks()
	{
		NavGraph[] all = graphs;
		for(int g = 0; g < all.Length; g++)
		{
			Node[] nodes = all[g].nodes;
			for(int i = 0; i < nodes.Length; i++)
			{
				nodes[i].links.Clear();
			}
		}
		UserConnection[] connections = astarData.userConnections;
		for(int i = 0; i < connections.Length; i++)
		{
			Node n1 = NearestWalkable(connections[i].p1);
			Node n2 = NearestWalkable(connections[i].p2);
			if(n1 == null || n2 == null || n1 == n2 || n1.links.Contains(n2))
			{
				continue;
			}
			n1.links.Add(n2);
			n2.links.Add(n1);
		}
	}

	internal void QueuePath(Path p)
	{
		queuedPaths.Enqueue(p);
	}

	void Update()
	{
		bool updated = false;
		for(int i = 0; i < queuedUpdates.Count; i++)
		{
			if(queuedUpdateFrames[i] >= Time.frameCount)
			{
				continue;
			}
			NavGraph[] all = graphs;
			for(int g = 0; g < all.Length; g++)
			{
				all[g].UpdateArea(queuedUpdates[i]);
			}
			queuedUpdates.RemoveAt(i);
			queuedUpdateFrames.RemoveAt(i);
			i--;
			updated = true;
		}
		if(updated)
		{
			ApplyLinks();
			if(OnGraphsUpdated != null)
			{
				OnGraphsUpdated(this);
			}
		}

		while(queuedPaths.Count > 0 && queuedUpdates.Count == 0)
		{
			Path p = queuedPaths.Dequeue();
			if(p.cancelled)
			{
				continue;
			}
			Compute(p);
			p.computed = true;
			// A seeker that is gone gets no callback (Unity's == treats a destroyed one as null).
			if((object)p.seeker != null && p.seeker == null)
			{
				continue;
			}
			if(p.callback != null)
			{
				p.callback(p);
			}
		}
	}

	Node NearestWalkable(Vector3 point)
	{
		Node best = null;
		float bestDistance = float.MaxValue;
		NavGraph[] all = graphs;
		for(int g = 0; g < all.Length; g++)
		{
			Node[] nodes = all[g].nodes;
			for(int i = 0; i < nodes.Length; i++)
			{
				if(!nodes[i].walkable)
				{
					continue;
				}
				Vector3 d = nodes[i].position - point;
				float distance = d.x * d.x + d.y * d.y + d.z * d.z;
				if(distance < bestDistance)
				{
					bestDistance = distance;
					best = nodes[i];
				}
			}
		}
		return best;
	}

	static int Cost(Node a, Node b)
	{
		return (int)Math.Round(Vector3.Distance(a.position, b.position) * 1000f);
	}

	void Compute(Path p)
	{
		Node start = NearestWalkable(p.startPoint);
		p.endNode = NearestWalkable(p.endPoint);
		p.error = true;
		p.vectorPath = new Vector3[0];
		if(start == null || p.endNode == null)
		{
			return;
		}

		searchId++;
		Node end = p.endNode;
		PriorityQueue<Node, long> open = new PriorityQueue<Node, long>();
		List<Node> next = new List<Node>();
		start.searchId = searchId;
		start.closed = false;
		start.parent = null;
		start.f = 0;
		open.Enqueue(start, Estimate(start, end));
		while(open.Count > 0)
		{
			Node current = open.Dequeue();
			if(current.closed)
			{
				continue;
			}
			current.closed = true;
			if(current == end)
			{
				break;
			}
			next.Clear();
			current.graph.AddConnections(current, next);
			next.AddRange(current.links);
			for(int i = 0; i < next.Count; i++)
			{
				Node n = next[i];
				if(!n.walkable)
				{
					continue;
				}
				int cost = current.f + Cost(current, n);
				if(n.searchId != searchId)
				{
					n.searchId = searchId;
					n.closed = false;
				}
				else if(n.closed || cost >= n.f)
				{
					continue;
				}
				n.f = cost;
				n.parent = current;
				open.Enqueue(n, cost + Estimate(n, end));
			}
		}
		if(end.searchId != searchId || !end.closed)
		{
			return;
		}

		List<Node> route = new List<Node>();
		for(Node n = end; n != null; n = n.parent)
		{
			route.Add(n);
		}
		route.Reverse();
		p.vectorPath = new Vector3[route.Count];
		for(int i = 0; i < route.Count; i++)
		{
			p.vectorPath[i] = route[i].position;
		}
		p.error = false;
	}

	// A little under the straight-line cost, so that rounding each move never makes it overestimate.
	static long Estimate(Node n, Node end)
	{
		return (long)(Vector3.Distance(n.position, end.position) * 999f);
	}
}
