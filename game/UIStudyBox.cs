using UnityEngine;

/// <summary>
/// A study checkbox of a mage line (UIMageLine's checkbox template): its checkbox's OnActivate sets
/// whether parentMage studies studyType.
/// </summary>
public class UIStudyBox : MonoBehaviour
{
	public MageBehavior parentMage;
	public KnowledgeType studyType;
	
	void OnActivate(bool isChecked)
	{
		if(parentMage != null)
			parentMage.SetStudyOption(studyType, isChecked);
	}
}
