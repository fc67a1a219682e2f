/// <summary>
/// Carries a step by which the cursor's current choice changes.
/// </summary>
public class ActionMessage_ChangeCursorChoice : ActionMessage
{
	public int choiceChange;

	public ActionMessage_ChangeCursorChoice(int change) : base(ActionMessageType.ChangeCursorChoice)
	{
		choiceChange = change;
	}
}
