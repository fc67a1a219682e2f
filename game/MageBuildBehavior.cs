using System;
using System.Runtime.Serialization;
using UnityEngine;

/// <summary>
/// A mage builds a block (wall, floor, stair) or a piece of furniture at buildCoord. Progress runs
/// from 0 to 1000 at buildSpeed per second and is sent each frame as BuildProgress; at 1000 the
/// thing stands and the behavior is done. A save keeps the fields, not the alert or the mage.
/// </summary>
[Serializable]
public class MageBuildBehavior : MiniBehavior
{
	public BlockCoord buildCoord;
	public int blockIndex;
	public MenuAction buildType;
	public float buildSpeed = 200;
	public float progress;
	
	bool enabled = true;
	
	[NonSerialized] UITaskAlert alert;
	[NonSerialized] string iconName;
	[NonSerialized] MageBehavior mage;
	
	public MageBuildBehavior()
	{
	}
	
	public MageBuildBehavior(SerializationInfo info, StreamingContext context)
	{
		buildCoord = (BlockCoord)info.GetValue("buildCoord", typeof(BlockCoord));
		blockIndex = info.GetInt32("blockIndex");
		buildType = (MenuAction)info.GetInt32("buildType");
		buildSpeed = info.GetSingle("buildSpeed");
		progress = info.GetSingle("progress");
		enabled = info.GetBoolean("enabled");
	}
	
	public void GetObjectData(SerializationInfo info, StreamingContext context)
	{
		info.AddValue("buildCoord", buildCoord);
		info.AddValue("blockIndex", blockIndex);
		info.AddValue("buildType", (int)buildType);
		info.AddValue("buildSpeed", buildSpeed);
		info.AddValue("progress", progress);
		info.AddValue("enabled", enabled);
	}
	
	/// <summary>
	/// The mage has arrived: the alert shows and follows the mage.
	/// </summary>
	public void Start()
	{
		if(alert != null && mage != null)
		{
			alert.SetTransform(mage.transform);
			alert.gameObject.SetActiveRecursively(true);
			alert.SetIcon(iconName != null ? iconName : GetIconName());
			alert.SetValue(progress / 1000f);
		}
	}
	
	public void Update()
	{
		if(!enabled)
			return;
		
		progress += buildSpeed * Time.deltaTime;
		if(progress < 1000)
		{
			MessageManager.Root.Consume(new ActionMessage_BuildProgress(buildCoord, progress));
			if(alert != null)
				alert.SetValue(progress / 1000f);
			return;
		}
		
		// Done first, so that a failure below ends the job instead of repeating each frame.
		progress = 1000;
		enabled = false;
		if(alert != null)
			alert.SetValue(1f);
		// The marker goes and the cell's queued flag clears (BlockBuildAlert) before building.
		MessageManager.Root.Consume(new ActionMessage_BuildProgress(buildCoord, progress));
		Finish();
	}
	
	/// <summary>
	/// The work done at 1000: the block or the furniture stands.
	/// </summary>
	protected virtual void Finish()
	{
		if(buildType == MenuAction.BuildFurniture)
			FurnitureManager.Active.CreateFurniture(new FurnitureDetail(buildCoord, blockIndex));
		else
			LevelRender.Active.CreateBlock(buildCoord, blockIndex);
	}
	
	public bool Enabled()
	{
		return enabled;
	}
	
	public void Enable(bool flag)
	{
		enabled = flag;
	}
	
	public void Destroy()
	{
		if(alert != null)
			UnityEngine.Object.Destroy(alert.gameObject);
		alert = null;
	}
	
	/// <summary>
	/// Keeps the alert LevelRender made; it stays hidden until the work starts.
	/// </summary>
	public void SetTaskAlert(UITaskAlert ta, string icon)
	{
		alert = ta;
		iconName = icon;
	}
	
	public virtual string GetIconName()
	{
		return UIKnowledgeTypeIcon.GetIconName(KnowledgeType.Prestidigitation);
	}
	
	public void SetMage(MageBehavior mb)
	{
		mage = mb;
	}
	
	public BlockCoord GetTarget()
	{
		return buildCoord;
	}
	
	public bool Interruptable()
	{
		return false;
	}
	
	public bool Personal()
	{
		return false;
	}
	
	public void KnowledgeAffect(MageKnowledge mk)
	{
	}
	
	/// <summary>
	/// After a load: a new alert in place of the one the save left out.
	/// </summary>
	public void Setup()
	{
		if(alert == null)
			SetTaskAlert(LevelRender.Active.GetAlertTemplateClone(), GetIconName());
	}
	
	public override bool Equals(object obj)
	{
		MageBuildBehavior other = obj as MageBuildBehavior;
		if(other == null || other.GetType() != GetType())
			return false;
		return buildCoord == other.buildCoord &&
			blockIndex == other.blockIndex &&
			buildType == other.buildType &&
			buildSpeed == other.buildSpeed &&
			progress == other.progress &&
			enabled == other.enabled;
	}
	
	public override int GetHashCode()
	{
		return buildCoord.GetHashCode() ^ (blockIndex << 4) ^ ((int)buildType << 12) ^ buildSpeed.GetHashCode() ^ progress.GetHashCode() ^ (enabled ? 1 : 0);
	}
}
