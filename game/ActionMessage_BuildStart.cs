/// <summary>
/// Asks for a block build to begin at a cell, with the block id and the build menu it came from.
/// </summary>
public class ActionMessage_BuildStart : ActionMessage
{
	public BlockCoord ConstructCoord;
	public int blockID;
	public MenuAction _BuildMenu;

	public ActionMessage_BuildStart(BlockCoord coord, int block, MenuAction buildMenu) : base(ActionMessageType.BuildStart)
	{
		ConstructCoord = coord;
		blockID = block;
		_BuildMenu = buildMenu;
	}
}
