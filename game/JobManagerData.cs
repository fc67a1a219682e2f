using System;
using System.Collections.Generic;

/// <summary>
/// The jobs: queued ones, the ones mages have (by mage id), and the ones no mage could reach.
/// LevelData saves and loads it with the level.
/// </summary>
[Serializable]
public class JobManagerData
{
	public List<MagicActivity> queued = new List<MagicActivity>();
	
	public Dictionary<int, MagicActivity> assigned = new Dictionary<int, MagicActivity>();
	
	public List<MagicActivity> failed = new List<MagicActivity>();
	
	/// <summary>
	/// After a load (MageManager.Load has made the mages): every job gets again what a save leaves
	/// out (its alert), and each assigned job goes back to its mage. A mage that was working goes
	/// on where it stands; one that was on its way walks there again (the JobManager starts the
	/// walk); a job whose mage is gone goes back in the queue.
	/// </summary>
	public void LinkMages()
	{
		foreach(MagicActivity activity in queued)
			activity.behavior.Setup();
		foreach(MagicActivity activity in failed)
			activity.behavior.Setup();
		
		List<int> ids = new List<int>(assigned.Keys);
		foreach(int id in ids)
		{
			MagicActivity activity = assigned[id];
			activity.behavior.Setup();
			
			MageBehavior mb = MageManager.Active.GetMage(id);
			if(mb == null)
			{
				assigned.Remove(id);
				queued.Add(activity);
				continue;
			}
			
			mb.data.currentActivity = activity;
			if(mb.data.currentState == MageState.ExecutingActivity)
			{
				activity.behavior.SetMage(mb);
				activity.behavior.Start();
			}
			else
			{
				mb.data.currentState = MageState.WaitingForPath;
			}
		}
		
		// A mage without a job is idle.
		foreach(MageData md in MageManager.Active.mageData)
		{
			if(md != null && !assigned.ContainsKey(md.id))
			{
				md.currentState = MageState.Idle;
				md.currentActivity = null;
			}
		}
	}
}
