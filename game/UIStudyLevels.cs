using UnityEngine;

/// <summary>
/// Shows a mage's level in one kind of magic beside its study checkbox.
/// </summary>
public class UIStudyLevels : MonoBehaviour
{
	public UILabel levelLabel;
	
	public void SetLevel(short level)
	{
		if(levelLabel != null)
			levelLabel.text = level.ToString();
	}
}
