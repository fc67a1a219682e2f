/// <summary>
/// Asks for one block to be placed at a cell, with its block id and build menu.
/// </summary>
public class ActionMessage_PlaceBlock : ActionMessage
{
	public BlockCoord coord;
	public int blockID;
	public MenuAction _BuildMenu;

	public ActionMessage_PlaceBlock(BlockCoord blockCoord, int block, MenuAction buildMenu) : base(ActionMessageType.PlaceBlock)
	{
		coord = blockCoord;
		blockID = block;
		_BuildMenu = buildMenu;
	}
}
