using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Takes every requested job into its queue and gives each to an idle mage whose knowledge meets
/// its requirements. The mage walks next to the job's place (AStarAI.StartPathNeighbor); on
/// arrival the job's MiniBehavior runs until it is done, and the mage gains experience in each
/// requirement and is idle again. A job no mage could reach waits among the failed ones until a
/// floor appears beside it.
/// </summary>
public class JobManager : MonoBehaviour
{
	static JobManager _active;
	
	public static JobManager Active
	{
		get
		{
			if(_active == null)
				_active = FindObjectOfType(typeof(JobManager)) as JobManager;
			return _active;
		}
	}
	
	/// <summary>
	/// The jobs, saved and loaded by LevelData.
	/// </summary>
	public JobManagerData data = new JobManagerData();
	
	List<MageBehavior> mages = new List<MageBehavior>();
	
	void Awake()
	{
		MessageManager.Root.Subscribe(ActionMessageType.CreateJob, RequestJob);
		MessageManager.Root.Subscribe(ActionMessageType.BuildCancel, CancelJob);
	}
	
	/// <summary>
	/// A mage that may take jobs. It takes the place of a mage of the same id.
	/// </summary>
	public void AddMage(MageBehavior mb)
	{
		if(mb == null)
			return;
		mages.RemoveAll(m => m == null || m == mb || (m.data != null && m.data.id == mb.data.id));
		mages.Add(mb);
	}
	
	/// <summary>
	/// AStarAI's OnPathFinish: the mage stands next to its job, or found no way there.
	/// </summary>
	public void MageArrive(MageBehavior mb)
	{
		if(mb == null || mb.data == null || !mages.Contains(mb))
			return;
		if(mb.data.currentState != MageState.WalkingWithDestination)
			return;
		
		MagicActivity activity;
		if(!data.assigned.TryGetValue(mb.data.id, out activity))
			return;
		
		if(mb.GetComponent<AStarAI>().FailedFind)
		{
			data.assigned.Remove(mb.data.id);
			data.failed.Add(activity);
			SetIdle(mb);
			return;
		}
		
		mb.data.currentState = MageState.ExecutingActivity;
		activity.behavior.SetMage(mb);
		activity.behavior.Start();
	}
	
	/// <summary>
	/// Puts the failed jobs within one cell of bc (a floor block appeared there) back in the queue.
	/// </summary>
	public void FindLocalFailedActivity(BlockCoord bc)
	{
		for(int i = 0; i < data.failed.Count; i++)
		{
			BlockCoord target = data.failed[i].behavior.GetTarget();
			if(Mathf.Abs(target.Floor - bc.Floor) <= 1 && Mathf.Abs(target.X - bc.X) <= 1 && Mathf.Abs(target.Y - bc.Y) <= 1)
			{
				data.queued.Add(data.failed[i]);
				data.failed.RemoveAt(i);
				i--;
			}
		}
	}
	
	void Update()
	{
		mages.RemoveAll(m => m == null);
		MageBehavior[] current = mages.ToArray();
		
		foreach(MageBehavior mb in current)
		{
			if(!Usable(mb))
				continue;
			
			MagicActivity activity;
			data.assigned.TryGetValue(mb.data.id, out activity);
			
			switch(mb.data.currentState)
			{
				case MageState.ExecutingActivity:
					if(activity == null)
					{
						SetIdle(mb);
						break;
					}
					activity.behavior.Update();
					if(!activity.behavior.Enabled())
						FinishActivity(mb, activity);
					break;
				case MageState.WaitingForPath:
					// A loaded job whose mage was on its way: the walk starts again.
					if(activity == null)
					{
						SetIdle(mb);
					}
					else
					{
						mb.data.currentState = MageState.WalkingWithDestination;
						mb.GetComponent<AStarAI>().StartPathNeighbor(activity.location);
					}
					break;
				case MageState.WalkingWithDestination:
					if(activity == null)
						SetIdle(mb);
					break;
			}
		}
		
		foreach(MageBehavior mb in current)
		{
			if(Usable(mb) && mb.data.currentState == MageState.Idle && !data.assigned.ContainsKey(mb.data.id))
				TakeJob(mb);
		}
	}
	
	bool Usable(MageBehavior mb)
	{
		return mb != null && mb.gameObject.active && mb.data != null;
	}
	
	void TakeJob(MageBehavior mb)
	{
		for(int i = 0; i < data.queued.Count; i++)
		{
			MagicActivity activity = data.queued[i];
			if(mb.knowledge.MeetsRequirements(activity.requirements, mb))
			{
				data.queued.RemoveAt(i);
				data.assigned[mb.data.id] = activity;
				mb.data.currentActivity = activity;
				// Set before the search starts: a search with nowhere to stand calls MageArrive at
				// once.
				mb.data.currentState = MageState.WalkingWithDestination;
				mb.GetComponent<AStarAI>().StartPathNeighbor(activity.location);
				return;
			}
		}
	}
	
	void FinishActivity(MageBehavior mb, MagicActivity activity)
	{
		foreach(KnowledgeLevel req in activity.requirements)
			mb.data.AddExp(req.magicType);
		
		activity.behavior.Destroy();
		data.assigned.Remove(mb.data.id);
		SetIdle(mb);
	}
	
	void SetIdle(MageBehavior mb)
	{
		mb.data.currentState = MageState.Idle;
		mb.data.currentActivity = null;
	}
	
	void RequestJob(object sender, ActionMessage m)
	{
		ActionMessage_RequestJob request = (ActionMessage_RequestJob)m;
		if(request.activity != null)
			data.queued.Add(request.activity);
	}
	
	/// <summary>
	/// Drops the jobs at the cancelled cell, wherever they are; a mage that had one stops.
	/// </summary>
	void CancelJob(object sender, ActionMessage m)
	{
		BlockCoord bc = ((ActionMessage_CancelBuild)m).CancelCoord;
		
		DropJobs(data.queued, bc);
		DropJobs(data.failed, bc);
		
		List<int> ids = new List<int>(data.assigned.Keys);
		foreach(int id in ids)
		{
			MagicActivity activity = data.assigned[id];
			if(activity.behavior.GetTarget() != bc)
				continue;
			
			activity.Terminate();
			data.assigned.Remove(id);
			
			MageBehavior mb = MageManager.Active.GetMage(id);
			if(mb != null)
			{
				mb.GetComponent<AStarAI>().path = null;
				SetIdle(mb);
			}
		}
	}
	
	void DropJobs(List<MagicActivity> jobs, BlockCoord bc)
	{
		for(int i = jobs.Count - 1; i >= 0; i--)
		{
			if(jobs[i].behavior.GetTarget() == bc)
			{
				jobs[i].Terminate();
				jobs.RemoveAt(i);
			}
		}
	}
}
