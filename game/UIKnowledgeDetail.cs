/*
 * Fills one knowledge row with level pips, a type icon and an experience bar scaled to the current
 * level's requirement.
 */
using UnityEngine;

public class UIKnowledgeDetail : MonoBehaviour {
	public UIGrid levelGrid;
	public UISlider expSlider;
	public Transform sprite;
	
	public void SetInfo(KnowledgeType kt, short level, short curExp)
	{
		for(int i = 0; i < levelGrid.transform.childCount; i++)
		{
			levelGrid.transform.GetChild(i).GetComponent<UIEnableDisableSprite>().Test(level);
		}
		sprite.GetComponent<UIKnowledgeTypeIcon>().SetIcon(kt);
		expSlider.numberOfSteps = KnowledgeLevel.expRequirement[level];
		// The float cast avoids integer division. For example, curExp 30 against a requirement of
		// 120 gives 0.25 rather than 0.
		expSlider.sliderValue = curExp/(float)KnowledgeLevel.expRequirement[level];
		expSlider.SendMessage("Start");
	}
}
