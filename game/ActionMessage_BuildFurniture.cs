/// <summary>
/// Carries a furniture placement request: the target cell, the furniture id, and the build menu it
/// came from.
/// </summary>
public class ActionMessage_BuildFurniture : ActionMessage
{
	public BlockCoord ConstructCoord;
	public int furnID;
	public MenuAction _BuildMenu;

	public ActionMessage_BuildFurniture(BlockCoord coord, int furniture, MenuAction buildMenu) : base(ActionMessageType.BuildFurniture)
	{
		ConstructCoord = coord;
		furnID = furniture;
		_BuildMenu = buildMenu;
	}
}
