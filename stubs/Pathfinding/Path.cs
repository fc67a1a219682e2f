using System;
using UnityEngine;

namespace Pathfinding
{
	/// <summary>
	/// Stand-in for A*'s Path, written for this project: a route asked for from startPoint to
	/// endPoint. Once AstarPath has computed it (in its next Update with no graph update waiting)
	/// and before the callback runs:
	/// endNode is the walkable node nearest endPoint; on success vectorPath holds the positions of
	/// the nodes from the one nearest startPoint to endNode, and endNode.f is the route's cost
	/// (world distance times 1000); when there is no route, error is true and vectorPath is empty.
	/// </summary>
	public class Path
	{
		public Vector3 startPoint;
		public Vector3 endPoint;
		public Node endNode;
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
