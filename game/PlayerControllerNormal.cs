using UnityEngine;

/// <summary>
/// Turns the player's hovers, clicks and keys into messages. The build menu sets the current tool;
/// a click on a hover zone uses it on the zone's cells: a block tool builds the cursor's choice on
/// the target cell; Destroy and Cancel act on the block pointed at.
/// Keys: PageUp/PageDown floor up/down, Home/End turn the view, Insert/Delete change the block
/// choice.
/// </summary>
public class PlayerControllerNormal : PlayerBehavior
{
	static PlayerControllerNormal _active;

	public static PlayerControllerNormal Active
	{
		get
		{
			if(_active == null)
				_active = FindObjectOfType(typeof(PlayerControllerNormal)) as PlayerControllerNormal;
			return _active;
		}
	}

	public MenuAction currentTool = MenuAction.None;
	public int buildID;

	BlockCoord targetCoord;
	BlockCoord centerCoord;

	// The view starts between two sides.
	float facingAngle = 45f;

	void Awake()
	{
		for(ActionMessageType t = ActionMessageType.MenuAction_CancelPlayerController; t <= ActionMessageType.MenuAction_BuildFurniture; t++)
		{
			MessageManager.Root.Subscribe(t, MenuActionReceived);
		}
	}

	void Start()
	{
		// LevelRender starts first, so its RenderData exists by now.
		LevelRender.Active.SpawnSelector();
	}

	void Update()
	{
		if(Input.GetKeyDown(KeyCode.PageUp))
			MessageManager.Root.Consume(new ActionMessage_FloorChange(1));
		if(Input.GetKeyDown(KeyCode.PageDown))
			MessageManager.Root.Consume(new ActionMessage_FloorChange(-1));
		if(Input.GetKeyDown(KeyCode.Home))
			Turn(-90f);
		if(Input.GetKeyDown(KeyCode.End))
			Turn(90f);
		if(Input.GetKeyDown(KeyCode.Insert))
			MessageManager.Root.Consume(new ActionMessage_ChangeCursorChoice(-1));
		if(Input.GetKeyDown(KeyCode.Delete))
			MessageManager.Root.Consume(new ActionMessage_ChangeCursorChoice(1));
	}

	void Turn(float angle)
	{
		facingAngle = (facingAngle + angle + 360f) % 360f;
		MessageManager.Root.Consume(new ActionMessage_CursorRotation(Quaternion.Euler(0, facingAngle, 0)));
	}

	void MenuActionReceived(object sender, ActionMessage m)
	{
		ActionMessage_MenuAction menuMsg = (ActionMessage_MenuAction)m;
		currentTool = menuMsg.action;
		buildID = menuMsg.buildID;
		
		// A block tool sets the cursor's choice, so the selector shows what a click builds.
		if(IsBlockTool() && buildID > 0)
			MessageManager.Root.Consume(new ActionMessage_ChangeCursorChoice(buildID - LevelRender.Active.RenderData.blockIndex));
	}

	bool IsBlockTool()
	{
		return currentTool == MenuAction.BuildWall || currentTool == MenuAction.BuildFloor || currentTool == MenuAction.BuildStaircase;
	}

	public void RemoveCurrentController()
	{
		currentTool = MenuAction.None;
		buildID = 0;
	}

	public void SetMousePos(BlockCoord target, BlockCoord center)
	{
		targetCoord = target;
		centerCoord = center;
		MessageManager.Root.Consume(new ActionMessage_MouseMove(LevelRender.Active.GetRealPos(target)));
	}

	void OnClick()
	{
		LevelData renderData = LevelRender.Active.RenderData;
		switch(currentTool)
		{
		case MenuAction.BuildWall:
		case MenuAction.BuildFloor:
		case MenuAction.BuildStaircase:
			MessageManager.Root.Consume(new ActionMessage_PlaceGrid(targetCoord, targetCoord, renderData.blockIndex, currentTool, false, false));
			break;
		case MenuAction.Destroy:
			// A cell already queued keeps its one job.
			if(renderData.GetBuildQueued(centerCoord))
				break;
			// Block id 0 makes LevelRender ask for a fireball job.
			MessageManager.Root.Consume(new ActionMessage_PlaceGrid(centerCoord, centerCoord, 0, MenuAction.Destroy, true, false));
			break;
		case MenuAction.BuildFurniture:
			if(renderData.GetBuildQueued(targetCoord))
				break;
			MessageManager.Root.Consume(new ActionMessage_BuildFurniture(targetCoord, buildID, MenuAction.BuildFurniture));
			break;
		case MenuAction.Cancel:
			MessageManager.Root.Consume(new ActionMessage_CancelBuild(centerCoord));
			break;
		}
	}
}
