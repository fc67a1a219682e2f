using System;
using UnityEngine;

namespace Pathfinding
{
	/// <summary>
	/// Stand-in for A*'s Path, written for this project: a route asked for from startPoint to
	/// endPoint. Once AstarPath has computed it (in its next Update) and before the callback runs:
	/// startNode and endNode are the walkable nodes nearest the two points; on success path and
	/// vectorPath hold the nodes (and their positions) from startNode to endNode and endNode.f is
	/// the route's cost (world distance times 1000); when there is no route, error is true and both
	/// are empty.
	/// </summary>
	public class Path
	{
		public Vector3 startPoint;
		public Vector3 endPoint;
		public Node startNode;
		public Node endNode;
		public Node[] path = new Node[0];
		public Vector3[] vectorPath = new Vector3[0];
		public bool error;
		public NNConstraint nnConstraint = new NNConstraint();
		public Action<Path> callback;

		// The Seeker that started it: once that is destroyed, or has started another path before
		// this one was computed, the callback is dropped.
		internal Seeker seeker;
		internal bool cancelled;
		internal bool computed;

		public Path(Vector3 start, Vector3 end, Action<Path> callback)
		{
			startPoint = start;
			endPoint = end;
			this.callback = callback;
		}
	}
}
