/*
 * Maps a KnowledgeType to a sprite name and tooltip text, and applies both to this GameObject's
 * UISprite and UITooltipSource.
 */
using UnityEngine;

public class UIKnowledgeTypeIcon : MonoBehaviour {

	public void SetIcon(KnowledgeType kt)
	{
		UISprite sprite = gameObject.GetComponent<UISprite>();
		sprite.spriteName = GetIconName(kt);
		sprite.SendMessage("Start");
		gameObject.GetComponent<UITooltipSource>().text = GetIconToolTip(kt);
	}
	
	public static string GetIconName(KnowledgeType kt)
	{
		// Any type not matched below keeps "BookIcon" here and gets an empty tooltip from
		// GetIconToolTip.
		string retVal = "BookIcon";
		
		switch(kt)
		{
			case KnowledgeType.Immolation:
				retVal = "bomb";
			break;
			case KnowledgeType.Prestidigitation:
				retVal = "hammer";
			break;
		}
		
		return retVal;
	}
	
	public static string GetIconToolTip(KnowledgeType kt)
	{
		string retVal = string.Empty;
		
		switch(kt)
		{
			case KnowledgeType.Immolation:
                // The bracketed codes are NGUI color markup: the description after the title is
                // tinted, and "[-]" restores the previous color.
                retVal = "Immolation:\n[AAAAAA]Manipulate fire. Impress your friends,\nignite your neighbors, and blow stuff\nup.[-]";
			break;
			case KnowledgeType.Prestidigitation:
                retVal = "Conjuration:\n[AAAAAA]Create, teleport, and materialize.\nBuild things out of thin air, and\nfloat on top of thick air.[-]";
			break;
		}
		
		return retVal;
	}
}
