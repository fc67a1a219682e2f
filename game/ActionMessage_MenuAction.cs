/// <summary>
/// A menu choice: its type is MenuAction_CancelPlayerController plus the action, so None cancels
/// the player's current tool.
/// </summary>
public class ActionMessage_MenuAction : ActionMessage
{
	public MenuAction action;
	public int buildID;

	public ActionMessage_MenuAction(MenuAction menuAction, int build) : base(ActionMessageType.MenuAction_CancelPlayerController + (int)menuAction)
	{
		action = menuAction;
		buildID = build;
	}
}
