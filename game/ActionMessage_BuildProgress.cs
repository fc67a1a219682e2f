/// <summary>
/// Reports how far a build at a cell has got; a build mage sends one each frame while it works.
/// </summary>
public class ActionMessage_BuildProgress : ActionMessage
{
	public BlockCoord ConstructCoord;
	// The build is done at 1000.
	public float progress;

	public ActionMessage_BuildProgress(BlockCoord coord, float buildProgress) : base(ActionMessageType.BuildProgress)
	{
		ConstructCoord = coord;
		progress = buildProgress;
	}
}
