using UnityEngine;

/// <summary>
/// A menu button's action: a click sends it with its build id, then closes the menu so the player
/// is shown again and the next click in the world uses the new tool.
/// </summary>
public class UIButtonAction : MonoBehaviour
{
	public MenuAction action;
	public int buildID;

	void OnClick()
	{
		MessageManager.Root.Consume(new ActionMessage_MenuAction(action, buildID));
		UIFlyout flyout = GetComponent<UIFlyout>();
		if(flyout != null)
		{
			flyout.SuperDisable();
		}
	}
}
