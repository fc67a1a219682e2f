/// <summary>
/// Carries a step by which the current floor changes.
/// </summary>
public class ActionMessage_FloorChange : ActionMessage
{
	public int floorChange;

	public ActionMessage_FloorChange(int change) : base(ActionMessageType.FloorChange)
	{
		floorChange = change;
	}
}
