/// <summary>
/// Carries a block placement spanning the start and end cells, with the block id and build menu,
/// plus flags for removal and admin use.
/// </summary>
public class ActionMessage_PlaceGrid : ActionMessage
{
	public BlockCoord start;
	public BlockCoord end;
	public int blockID;
	public MenuAction _BuildMenu;
	public bool remove;
	public bool _AdminFlag;

	public ActionMessage_PlaceGrid(BlockCoord gridStart, BlockCoord gridEnd, int block, MenuAction buildMenu, bool removeFlag, bool admin) : base(ActionMessageType.PlaceGrid)
	{
		start = gridStart;
		end = gridEnd;
		blockID = block;
		_BuildMenu = buildMenu;
		remove = removeFlag;
		_AdminFlag = admin;
	}
}
