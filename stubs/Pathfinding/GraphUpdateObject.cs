using UnityEngine;

namespace Pathfinding
{
	/// <summary>
	/// Stand-in for A*'s GraphUpdateObject, written for this project: the area whose nodes
	/// AstarPath.UpdateGraphs re-checks. As in A*'s grid graphs, a node is in the area when its x
	/// and z are inside the bounds (its height is not looked at). With updatePhysics false nothing
	/// is re-checked.
	/// </summary>
	public class GraphUpdateObject
	{
		public Bounds bounds;
		public bool updatePhysics = true;

		public GraphUpdateObject(Bounds b)
		{
			bounds = b;
		}
	}
}
