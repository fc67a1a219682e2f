using System.Collections.Generic;
using UnityEngine;

namespace Pathfinding
{
	/// <summary>
	/// Stand-in for A*'s GridGraph, written for this project. Scan lays width x depth nodes
	/// (unclampedSize / nodeSize), nodeSize apart, centred on center at its height. A node is
	/// walkable when a collider of collision.heightMask is at the node or just under it (a thin box
	/// from 0.2 below to 0.15 above it, a little narrower than the node), and no collider of
	/// collision.mask overlaps the space above it (a box from the node up to collision.height,
	/// collision.diameter nodes wide). Overlaps are strict, so a wall of the floor below whose top
	/// is at the node's height does not block it. neighbours decides the moves: Four straight ones,
	/// or Eight with the diagonals; a diagonal move needs both side nodes walkable without
	/// cutCorners, and one of them with it.
	/// The other settings are kept (Extensions.Clone copies them) but change nothing here: rotation,
	/// aspectRatio, maxClimb, maxClimbAxis, maxSlope, erodeIterations and the penalties.
	/// </summary>
	public class GridGraph : NavGraph
	{
		public Vector2 unclampedSize = new Vector2(10f, 10f);
		public bool cutCorners = true;
		public GridNeighbours neighbours = GridNeighbours.Eight;
		public Vector3 center;
		public Vector3 rotation;
		public float nodeSize = 1f;
		public GraphCollision collision = new GraphCollision();
		public float maxClimb = 0.4f;
		public int maxClimbAxis = 1;
		public float maxSlope = 90f;
		public int erodeIterations = 0;
		public bool penaltyAngle = false;
		public float penaltyAngleFactor = 100f;
		public bool penaltyPosition = false;
		public float penaltyPositionOffset = 0f;
		public float penaltyPositionFactor = 1f;
		public float aspectRatio = 1f;

		public int width;
		public int depth;

		// Straight moves in turn order, so that straight k and k+1 flank diagonal k.
		static readonly int[] stepX = { 1, 0, -1, 0 };
		static readonly int[] stepZ = { 0, 1, 0, -1 };

		public override void Scan()
		{
			width = (int)System.Math.Floor(unclampedSize.x / nodeSize + 0.0001f);
			depth = (int)System.Math.Floor(unclampedSize.y / nodeSize + 0.0001f);
			nodes = new Node[width * depth];
			for(int z = 0; z < depth; z++)
			{
				for(int x = 0; x < width; x++)
				{
					Node node = new Node();
					node.graph = this;
					node.index = z * width + x;
					node.position = center + new Vector3((x + 0.5f) * nodeSize - width * nodeSize / 2f, 0f, (z + 0.5f) * nodeSize - depth * nodeSize / 2f);
					node.walkable = IsWalkable(node.position);
					nodes[node.index] = node;
				}
			}
		}

		internal override void UpdateArea(GraphUpdateObject o)
		{
			if(!o.updatePhysics)
			{
				return;
			}
			Vector3 min = o.bounds.min;
			Vector3 max = o.bounds.max;
			for(int i = 0; i < nodes.Length; i++)
			{
				Vector3 p = nodes[i].position;
				if(p.x >= min.x && p.x <= max.x && p.z >= min.z && p.z <= max.z)
				{
					nodes[i].walkable = IsWalkable(p);
				}
			}
		}

		internal override void AddConnections(Node node, List<Node> into)
		{
			int x = node.index % width;
			int z = node.index / width;
			// Bit k is set when straight move k is open.
			int open = 0;
			for(int k = 0; k < 4; k++)
			{
				Node next = NodeAt(x + stepX[k], z + stepZ[k]);
				if(next != null && next.walkable)
				{
					open |= 1 << k;
					into.Add(next);
				}
			}
			if(neighbours != GridNeighbours.Eight)
			{
				return;
			}
			for(int k = 0; k < 4; k++)
			{
				int k1 = (k + 1) % 4;
				bool side = (open & (1 << k)) != 0;
				bool side1 = (open & (1 << k1)) != 0;
				bool allowed = cutCorners ? (side || side1) : (side && side1);
				if(!allowed)
				{
					continue;
				}
				Node next = NodeAt(x + stepX[k] + stepX[k1], z + stepZ[k] + stepZ[k1]);
				if(next != null && next.walkable)
				{
					into.Add(next);
				}
			}
		}

		Node NodeAt(int x, int z)
		{
			if(x < 0 || z < 0 || x >= width || z >= depth)
			{
				return null;
			}
			return nodes[z * width + x];
		}

		bool IsWalkable(Vector3 position)
		{
			float groundHalf = nodeSize * 0.45f;
			if(!Physics.CheckBox(position + new Vector3(0f, -0.025f, 0f), new Vector3(groundHalf, 0.175f, groundHalf), Quaternion.identity, collision.heightMask))
			{
				return false;
			}
			// The space starts a hair above the node and is a hair narrower than the diameter, so
			// that colliders which only touch it, computed with float rounding, do not block it.
			float half = collision.diameter * nodeSize * 0.49f;
			float bottom = 0.01f;
			float top = collision.height;
			if(top <= bottom)
			{
				return true;
			}
			return !Physics.CheckBox(position + new Vector3(0f, (bottom + top) / 2f, 0f), new Vector3(half, (top - bottom) / 2f, half), Quaternion.identity, collision.mask);
		}
	}
}
