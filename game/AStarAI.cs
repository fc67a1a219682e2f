using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Pathfinding;



/// <summary>
/// Moves a mage along Seeker paths. StartPathNeighbor picks the cheapest reachable cell around a
/// build target.
/// </summary>
public class AStarAI : MonoBehaviour 
{
	// This script simulates an agent using the Seeker component to calculate paths

	/** Speed of the agent. In Unity units per second */
	public float speed = 100;
	
	/** If within this distance to a waypoint, the agent will start to move towards the next waypoint */
	public float nextWaypointDistance = 0.05f;
	
	private bool _failedFind;
	public bool FailedFind { get { return _failedFind; } set { _failedFind = value; } }
	
	private int minVal = int.MaxValue;
	private bool pathSearching;
	public bool PathSearching { get { return pathSearching; } }
	
	public Vector3 targetPosition;
	private float _gridSize =0;
	/// <summary>
	/// Zero counts as unset, so the tile height is read on first use.
	/// </summary>
	public float GridSize { get { if(_gridSize == 0) _gridSize = LevelRender.tileHeight; return _gridSize; } }
	
	Seeker seeker;
	CharacterController controller;
	
	MageBehavior _mage;
	protected MageBehavior mage { get { if(_mage == null) { _mage = GetComponent<MageBehavior>(); } return _mage; } }

	public Path path;
	
	int currentWaypoint = 0;
	
	/** 
	 * Determines if the character is at the end of his path. 
	 * If the character does not have a path, it will be considered to be in the end.
	 */
	public bool IsIdle {
		get {
			return path == null;
		}
	}
	
	public OnMageDelegate OnPathFinish;
	
	public OnAStarAIDelegate OnPathFound;
	
	public void Start()
	{
		seeker = GetComponent<Seeker>();
		controller = GetComponent<CharacterController>();
	}
	
	public void OnEnable()
	{
		AstarPath.OnGraphsUpdated += UpdateThisPath;
		// This is paired with the removal in OnDisable, so re-enabling does not report arrival
		// twice.
		OnPathFinish += JobManager.Active.MageArrive;
	}
	
	public void OnDisable()
	{
		AstarPath.OnGraphsUpdated -= UpdateThisPath;
		OnPathFinish -= JobManager.Active.MageArrive;
	}
	
	public void StartPath(Vector3 targetPosition)
	{
		Path p = seeker.GetNewPath (controller.transform.position, targetPosition);
		// NNConstraint.None puts no restriction on which nearest node the path may start or end
		// at.
		p.nnConstraint = NNConstraint.None;
		seeker.StartPath(p, MyCompleteFunction);
	}
	
	protected int thinkingPaths = 0;
	protected int donePaths = 0;
	public Path minP;
	protected Vector3 targetPos;
	protected Queue<Vector3> pathSeek = new Queue<Vector3>();
	protected Queue<Vector3> pathStart = new Queue<Vector3>();
	/// <summary>
	/// Queues one path per walkable, non-queued cell in the 3x3x3 block around the target, skipping
	/// invalid floors. The paths run one at a time, and the one with the lowest end-node f is kept.
	/// </summary>
	public void StartPathNeighbor(Vector3 targetPosition)
	{
		path = null;
		_failedFind = false;
		pathSearching = true;
		targetPos = targetPosition;
		
		thinkingPaths = donePaths = 0;
		minP = null;
		minVal = int.MaxValue;
		pathStart.Clear();
		pathSeek.Clear();
		float x = targetPosition.x;
		float y = targetPosition.y;
		float z = targetPosition.z;
		
		BlockCoord center = LevelRender.Active.GetBlockCoord (targetPosition);
		
		for(int i = -1; i <= 1; i++) 
		{
			BlockCoord bc;
			if(!LevelRender.Active.IsValidFloor(center.Floor + i)) 
				continue;
			
			for(int j = -1; j <= 1; j++) 
			{
				for(int k = -1; k <= 1; k++) 
				{
					bc = new BlockCoord(center.Floor + i, center.X + j, center.Y + k);
					if(i == 0 && j == 0 && k == 0)
						continue;	
					if(BlockBuildQueue.Active.QueuedBlockExists(bc))
						continue;
					if(!LevelRender.Active.RenderData.IsWalkable(bc))
						continue;
					
					x = targetPosition.x + (j * LevelRender.tileWidth);
					y = targetPosition.y + (i * LevelRender.tileHeight);
					z = targetPosition.z + (k * LevelRender.tileWidth);
					// All candidates start from the mage's position at the time of this call.
					pathStart.Enqueue(controller.transform.position);
					pathSeek.Enqueue(new Vector3(x,y,z));
					thinkingPaths++;
				}
			}
		}
		
		// With no cell around the target to stand on, the search ends at once as failed.
		if(thinkingPaths == 0)
			NeighborCompleteFunction(null);
		else
			StartNextPath();
	}
	
	public void StartNextPath()
	{
		if(seeker != null && seeker.enabled)
		{
			Path p = new Path(pathStart.Dequeue(), pathSeek.Dequeue(), NeighborCompleteFunction);
			p.nnConstraint = NNConstraint.None;
			seeker.StartPath(p);
		}
	}
	
	/// <summary>
	/// Each completion starts the next queued path, so only one search runs at a time.
	/// </summary>
	public void NeighborCompleteFunction(Path p)
	{
		donePaths++;
		if(p != null && !p.error)
		{
			// A strictly lower f replaces the best, so on a tie the earlier candidate is kept.
			if(minVal > (long)p.endNode.f)
			{
				minP = p;
				minVal = (int)p.endNode.f;
			}
		}
		
		if(donePaths >= thinkingPaths)
		{
			if(minP!= null)
			{
				path = minP;
				currentWaypoint = 0;
				if(OnPathFound != null) OnPathFound(this);
			} else {
				path = null;
				_failedFind = true;
				Debug.Log("FAILED find");
				if(OnPathFinish != null) OnPathFinish(mage);
				if(OnPathFound != null) OnPathFound(this);
			}
			// pathSearching clears only after every queued candidate has reported.
			pathSearching = false;
		}
		else
		{
			StartNextPath();
		}	
	}
	
	public void MyCompleteFunction(Path p)
	{
		if (!p.error) 
		{
			path = p;
			currentWaypoint = 0;
		}
		else 
		{
			path = null;
			if(OnPathFinish != null) OnPathFinish(mage);
		}
	}
	
	public void UpdateThisPath(AstarPath active)
	{
	}
	
	public void Update ()
	{
		if (path == null) 
		{
			//We have no path to follow yet, so don't do anything
			return;
		}
		
		if (currentWaypoint >= path.vectorPath.Length) 
		{
			// Snaps x and z to the last waypoint but keeps the agent's own height.
			transform.position = new Vector3(path.vectorPath[path.vectorPath.Length-1].x, transform.position.y, path.vectorPath[path.vectorPath.Length-1].z);
			if(OnPathFinish != null) OnPathFinish(mage);
			path = null;
			
			return;
		}
		if(path.error)
		{
			Debug.Log ("Recalc...");
			Vector3 target = path.endPoint;
			path = null;
			StartPath(target);
			return;
		}
		// A segment that rises or drops more than 0.99 units in y is a floor change. The agent
		// jumps straight to that waypoint instead of walking.
		if(currentWaypoint > 0 && ( Vector3.Dot (path.vectorPath[currentWaypoint] - path.vectorPath[currentWaypoint-1], Vector3.up) > .99f || 
		    Vector3.Dot (path.vectorPath[currentWaypoint] - path.vectorPath[currentWaypoint-1], Vector3.down) > .99f))
		{
			controller.transform.position = path.vectorPath[currentWaypoint];
		}
		else if(Vector3.Distance (transform.position, path.vectorPath[currentWaypoint]) > nextWaypointDistance)
		{
			//Direction to the next waypoint
			Vector3 dir = path.vectorPath[currentWaypoint]-transform.position;
			// The y part is dropped so the controller steers only on the ground plane.
			dir = new Vector3(dir.x, 0, dir.z).normalized;
			dir *= speed * Time.deltaTime;
			controller.SimpleMove (dir);
			
			transform.rotation = Quaternion.LookRotation(new Vector3(dir.x, 0, dir.z));
		}

		//Check if we are close enough to the next waypoint
		//If we are, proceed to follow the next waypoint
		if (Vector3.Distance (transform.position,path.vectorPath[currentWaypoint]) < nextWaypointDistance) 
		{
			// The agent advances at most one waypoint per frame.
			currentWaypoint++;
			return;
		}
	}
	
	void OnCollisionEnter (Collision coll)
	{
		// Layer 9 is where BlockNoMove puts its solid blocks. Hitting one replans toward the same
		// target.
		if(coll.gameObject.layer == 9)
		{
			StartPathNeighbor(targetPos);
			DebugExt.Log ("Hit something! redirect!");
		}
	}
}
