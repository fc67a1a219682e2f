using System.Collections.Generic;
using UnityEngine;

namespace Pathfinding
{
	/// <summary>
	/// Stand-in for A*'s Node, written for this project: a place a path can go through. f is the
	/// cost of the cheapest way found to it by the last search that reached it (a path's endNode.f
	/// is the cost of that path: world distance times 1000).
	/// </summary>
	public class Node
	{
		public Vector3 position;
		public bool walkable;
		public int f;

		// The graph and the index in its nodes array.
		internal NavGraph graph;
		internal int index;
		// Nodes joined to this one by AstarPath.ApplyLinks.
		internal List<Node> links = new List<Node>();
		// Search state, valid while searchId is the current search's.
		internal int searchId;
		internal bool closed;
		internal Node parent;
	}
}
