/// <summary>
/// Turns one menu toggle option on or off, as Flag says.
/// </summary>
public class ActionMessage_MenuOptionToggle : ActionMessage
{
	public MenuToggleOption Option;
	public bool Flag;

	public ActionMessage_MenuOptionToggle(MenuToggleOption option, bool flag) : base(ActionMessageType.MenuAction_OptionToggle)
	{
		Option = option;
		Flag = flag;
	}
}
