using System;
using Pathfinding;
using UnityEngine;

/// <summary>
/// Stand-in for A*'s Seeker, written for this project: the component that asks AstarPath.active
/// for paths. StartPath hands a path over (with callback, when given, as its callback); it is
/// computed in AstarPath's next Update, or once the graph updates waiting there have run. Only
/// the seeker's latest path calls back: starting a new one drops a path not yet computed, and a
/// seeker destroyed before its path is computed gets no callback.
/// </summary>
public class Seeker : MonoBehaviour
{
	Path lastPath;

	public Path GetNewPath(Vector3 start, Vector3 end)
	{
		return new Path(start, end, null);
	}

	public void StartPath(Path p, Action<Path> callback = null)
	{
		if(lastPath != null && !lastPath.computed)
		{
			lastPath.cancelled = true;
			lastPath.error = true;
		}
		if(callback != null)
		{
			p.callback = callback;
		}
		p.seeker = this;
		lastPath = p;
		AstarPath.active.QueuePath(p);
	}
}
