using UnityEngine;

/// <summary>
/// A mage, on the mage prefab beside AStarAI, Seeker and CharacterController. Its state lives in
/// its MageData, which a save holds; the JobManager keeps currentState and currentActivity, and
/// the mage keeps position.
/// </summary>
public class MageBehavior : MonoBehaviour
{
	public MageData data;
	
	public string mageName
	{
		get { return data.name; }
	}
	
	public string Title
	{
		get { return data.title; }
	}
	
	public MageKnowledge knowledge
	{
		get { return data.knowledge; }
	}
	
	/// <summary>
	/// Whether the mage studies this kind of magic: it takes only jobs whose requirements it
	/// studies.
	/// </summary>
	public bool GetStudyOption(KnowledgeType kt)
	{
		return (data.studyMask & (1 << (int)kt)) != 0;
	}
	
	public void SetStudyOption(KnowledgeType kt, bool flag)
	{
		if(flag)
			data.studyMask |= 1 << (int)kt;
		else
			data.studyMask &= ~(1 << (int)kt);
	}
	
	/// <summary>
	/// The icon of the current activity, or the book when the mage is idle.
	/// </summary>
	public string GetActivitySpriteString()
	{
		if(data != null && data.currentActivity != null && data.currentActivity.behavior != null)
			return data.currentActivity.behavior.GetIconName();
		return "BookIcon";
	}
	
	void Update()
	{
		if(data != null)
			data.position = transform.position;
	}
}
