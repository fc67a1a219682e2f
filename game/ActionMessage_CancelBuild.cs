/// <summary>
/// Names the cell whose queued jobs and builds are to be cancelled.
/// </summary>
public class ActionMessage_CancelBuild : ActionMessage
{
	public BlockCoord CancelCoord;

	public ActionMessage_CancelBuild(BlockCoord coord) : base(ActionMessageType.BuildCancel)
	{
		CancelCoord = coord;
	}
}
