using UnityEngine;

namespace Pathfinding
{
	/// <summary>
	/// Stand-in for A*'s GraphCollision, written for this project: how a GridGraph scan tests a
	/// node. heightMask holds the ground layers, mask the obstacle layers; diameter (1 is one node
	/// across) and height (world units) size the space above the node that must be free.
	/// </summary>
	public class GraphCollision
	{
		public float diameter = 1f;
		public float height = 2f;
		public LayerMask mask = 0;
		public LayerMask heightMask = -1;
	}
}
