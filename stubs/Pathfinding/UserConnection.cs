using UnityEngine;

namespace Pathfinding
{
	/// <summary>
	/// Stand-in for A*'s UserConnection, written for this project: a link that
	/// AstarPath.ApplyLinks makes, both ways, between the walkable nodes nearest p1 and p2.
	/// </summary>
	public class UserConnection
	{
		public Vector3 p1;
		public Vector3 p2;
	}
}
