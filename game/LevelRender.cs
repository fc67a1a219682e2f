using UnityEngine;
using System;
using System.Collections.Generic;
using System.Linq;

[System.Serializable]
public class LevelRender : MonoBehaviour 
{
	#region Singleton
	
	public static LevelRender Active {
		get{
			// The renderer is found lazily in the scene and cached, so there must be exactly one
			// in the scene.
			if (_active == null)
				_active = FindObjectOfType(typeof(LevelRender)) as LevelRender;
			
			return _active;
		}
	}
	
	[System.NonSerialized]
	static LevelRender _active;
	
	#endregion
	
	#region Constants
	
	public static float tileWidth = 1f;  //how wide are tiles?	
	public static float tileHeight = 1f;
	
	#endregion
	
	#region Serialized Members
	
	[SerializeField] public GameObject DemoSave;
	/// <summary>
	/// Container for the world data. Includes everything that gets saved.
	/// </summary>
	[SerializeField] LevelData _renderData;
	public LevelData RenderData {
		get { return _renderData; }
		set {
			_renderData = value;
			// Setting level data also gives the build queue a reference to this renderer, so it
			// must happen before any build request.
			BlockBuildQueue.Active.Level = this;
		}
	}
	
	public int CurFloor {
		get
		{
			return RenderData.curFloor;
		}
	}
	
	/// <summary>
	/// Metadata about block types. Includes textures, GameObject prefab links, and the like.
	/// </summary>
	[SerializeField] public BlockData blockData;

	[SerializeField] public bool cutawayWalls = true;
	[SerializeField] public bool cutawayFloors = true;
	
	#endregion
	
	#region Public Members
	
	public UITaskAlert alertTemplate;
	#endregion
	
	#region Private Members
	
	#region Unity Inspector variables
	
	/// <summary>
	/// the object that we highlight and draw all turned around to highlight it when we want to place blocks.
	/// </summary>
	[SerializeField] protected GameObject mouseObj;
	
	#endregion

	[SerializeField] public GUIStyle HUDRightStyle;
	
	[System.NonSerialized] public int lookMask;
	[System.NonSerialized] protected int oldblockIndex = 1;
	
	#endregion Private Members

	[System.NonSerialized] protected Queue<int> recombineQueue;
	[System.NonSerialized] protected HashSet<int> recombineSet;
	[SerializeField] float facingAng;
	
	[System.NonSerialized] bool _isDemo;
	
	public bool IsDemo {
		get {
			return _isDemo;
		}
	}
	
	void Start()
	{
		GameObject loadMarkerObj = GameObject.FindWithTag("GameLoad");
		GameLoadBehavior loadBehavior = null;
		if(loadMarkerObj != null)
		{
			loadBehavior = loadMarkerObj.GetComponent<GameLoadBehavior>();
		}
		
		if(loadBehavior != null && (loadBehavior.newLevel || loadBehavior.webPlayer))
		{
			ReloadNewWorld();
			if(loadBehavior.webPlayer)
			{
				GameObject.FindWithTag("FileMenu").SetActiveRecursively(false);
			}
		}
		else
		{
			// With no load marker, a fixed file name is loaded.
			RenderData = LevelSerializer.Load((loadMarkerObj != null && loadBehavior != null) ? loadBehavior.filePath : "World_Test.dat");
			Reload();
		}
		
		if(loadBehavior != null && loadBehavior.demo)
		{
			_isDemo = true;
			UIVersionText versionText = (UIVersionText)UnityEngine.Object.FindObjectOfType(typeof(UIVersionText));
			versionText.versionText = "demo v ";
			GameObject loadButton = GameObject.FindWithTag("LoadButton");
			UIButtonColor loadColorButton = loadButton.GetComponent<UIButtonColor>();
			loadColorButton.tweenTarget.GetComponent<UISprite>().color = Color.gray;
			loadColorButton.enabled = false;
			loadButton.GetComponent<UIButtonSound>().enabled = false;
			loadButton.GetComponent<UIEnableClick>().enabled = false;
			loadButton.AddComponent<UITooltipSource>().text = "Loading disabled during demo. Preorder\nto unlock the full game.";
		}
	}
	
	void Awake()
	{
		MessageManager.Root.Subscribe(ActionMessageType.FloorChange, FloorChange);
		MessageManager.Root.Subscribe(ActionMessageType.CursorRotation, FloorRotate);
		MessageManager.Root.Subscribe(ActionMessageType.ChangeCursorChoice, ChangeCursor);
		MessageManager.Root.Subscribe(ActionMessageType.MouseMove, MouseMove);
		MessageManager.Root.Subscribe(ActionMessageType.PlaceGrid, PlaceGrid);
		MessageManager.Root.Subscribe(ActionMessageType.PlaceBlock, PlaceBlock);
		MessageManager.Root.Subscribe(ActionMessageType.BuildFurniture, PlaceFurniture);
		MessageManager.Root.Subscribe(ActionMessageType.MenuAction_OptionToggle, OptionToggle);
		
		recombineQueue = new Queue<int>();
		recombineSet = new HashSet<int>();
	}
	
	public void ReloadNewWorld()
	{
		RenderData = new LevelData();
		RenderData.GenerateBaseFloor();
		
		FurnitureManager.Active.Reset();
		
		
		FurnitureManager.Active.data.import = new FurnitureDetail[] { 
			new FurnitureDetail(new BlockCoord(0, 18, 18), 1), 
			new FurnitureDetail(new BlockCoord(0, 22, 22), 1)
		};
		
		Reload();
	}
	
	public void CreateEmptyWorld()
	{
		RenderData = new LevelData();
	}
	
	public void Reload()
	{
		for(int c = transform.childCount - 1; c >= 0; c--)
			Destroy(transform.GetChild(c).gameObject);
		
		// curFloor must be set before the floors are built, because the material and mask choices
		// below compare every floor against it.
		RenderData.curFloor = RenderData.baseLevel;
		
		GameObject floorCont;
		GameObject dynamicCont;
		
		GameObject blockContainer = new GameObject();
		{
			blockContainer.transform.parent = transform;
			blockContainer.transform.position = Vector3.zero;
		}
		
		GameObject dynamicC = new GameObject();
		{
			dynamicC.transform.parent = transform;
			dynamicC.transform.position = Vector3.zero;
		}
		
		
		// Resets the facing mask to the y- side until the first rotation message recomputes it.
		lookMask = 1;
		
		for(int floorIter = 0; floorIter < RenderData.levels.Length; floorIter++)
		{
			floorCont = null;
			floorCont = new GameObject();
			floorCont.transform.parent = blockContainer.transform;
			floorCont.transform.position = Vector3.zero;
			
			RenderData.levels[floorIter].SetEmpty(floorCont);
			
			dynamicCont = null;
			dynamicCont = new GameObject();
			dynamicCont.transform.parent = dynamicC.transform;
			dynamicCont.transform.position = Vector3.zero;
			
			RenderData.levels[floorIter].SetDynamicEmpty(dynamicCont);
			
			for(int x = 0; x < RenderData.GroundLevel.width; x++)
			{
				for(int y = 0; y < RenderData.GroundLevel.height; y++)
				{
					RecreateBlock(floorIter, x, y);
				}
			}
			
			CalculateTowerVisibility(floorIter, floorIter);
			
			//Combine for performance
			floorCont.AddComponent<CombineChildrenExtended>();
			
			//set material based on levels above and below
			SetEmptyMaterial(floorCont, floorIter);
			
			//set material of empties above and below
			SetEmptyDynamicLayer(dynamicCont, floorIter);
			
			UpdateSideBlockMask(floorIter);
			
			UpdateSideFloorMask(floorIter);
		}
		
		
		Debug.Log("BlocksCreated");
		
		// Weights run after all floors exist, because support looks at neighbors on other floors.
		CalculateTowerWeights();
		
		Debug.Log("Weight calculated");
		
		
		// This loop has no bound on levels.Length, so it relies on at least 15 floors existing
		// above curFloor, which is baseLevel at this point.
		for(int i = 0; i < 15; i++)
		{
			UpdateSideBlockMask(RenderData.curFloor + i);
			UpdateSideFloorMask(RenderData.curFloor + i);
		}
		
		Debug.Log("Visibility calculated");
		
		FurnitureManager.Active.LoadFromData();
		
		// If no mage is saved in slot 0, the world is treated as new and five mages are spawned at
		// fixed points near the center. Otherwise the saved mages are loaded and linked to their
		// jobs.
		if(MageManager.Active.mageData[0] == null)
		{
			//choose a few magic starting points...
			Vector3[] pts = new Vector3[5];
			pts[0] = new Vector3(1.5f, 0, 1.5f);
			pts[1] = new Vector3(-1.5f, 0, -1.5f);
			pts[2] = new Vector3(1.5f, 0, -1.5f);
			pts[3] = new Vector3(-1.5f, 0, 1.5f);
			pts[4] = new Vector3(0.5f, 0, 1.5f);
			
			MageBehavior newMage;
			MageData newMageData;
			for(int i = 0; i < 5; i++)
			{
				newMageData = new MageData();
				newMageData.position = pts[i];
				newMageData.GenerateStartingKnowledgeAndUpdate();
				newMage = MageManager.Active.CreateMage(newMageData);
				JobManager.Active.AddMage(newMage);
			}
		}
		else
		{
			MageManager.Active.Load();
			JobManager.Active.data.LinkMages();
		}
	}
	
	public void SpawnSelector()
	{
		mouseObj = BuildSelector(RenderData.curFloor, RenderData.blockIndex, Vector3.zero);
	}
	
	/// <summary>
	/// Sets the block container's reference material to either the anchored state or the tinted state. Different levels get
	/// a tint to ease cutting through scenes with greater ease.
	/// </summary>
	/// <param name='gobj'>
	/// Parent container whose material is to be adjusted.
	/// </param>
	/// <param name='floor'>
	/// The floor of the containing level. If above the current floor, floor materials get tinted.
	/// </param>
	public void SetEmptyMaterial(GameObject gobj, int floor)
	{
		bool drawUpTint = false;
		if(floor > RenderData.curFloor)
		{
			drawUpTint = true;
		}
		
		CombinedChildrenMesh[] cchilds = gobj.GetComponentsInChildren<CombinedChildrenMesh>();
		// The loop bound i is the array length. The test cchilds[j] != this compares a component
		// against this LevelRender, so it never filters anything out.
		for(int i = cchilds.Length, j = 0; j < i; j++)
		{
			if(cchilds[j] != this)
			{
				if(drawUpTint && cutawayFloors)
				{
					SetTransparentMaterial(cchilds[j].transform);
				}
				else
				{
					SetNormalMaterial(cchilds[j].transform); //correctly set the material
				}
			}
		}

		// Draw modes are set after the materials so that every DualRender under the floor matches
		// the tint choice, not only the combined meshes.
		SetDrawModeRec(gobj.transform, (drawUpTint && cutawayFloors) ? DualRender.MaterialMode.Alpha : DualRender.MaterialMode.Normal);
	}

	/// <summary>
	/// Recursively sets the DrawMode to the MaterialMode referenced in each block.
	/// </summary>
	/// <param name="block">Parent, to allow for recursion.</param>
	/// <param name="newMode">Material mode to switch to.</param>
	public void SetDrawModeRec(Transform block, DualRender.MaterialMode newMode)
	{
		DualRender renderBlock = block.GetComponent<DualRender>();
		if(renderBlock != null)
		{
			renderBlock.SwitchModes(newMode);
		}
		
		for(int i = 0; i < block.childCount; i++)
		{
			SetDrawModeRec(block.GetChild(i), newMode);
		}
	}
	
	/// <summary>
	/// Sets the dynamic layer to transparent if above the current level
	/// </summary>
	/// <param name='gobj'>
	/// Gameobject which contains dynamic layer
	/// </param>
	/// <param name='floor'>
	/// Nominal level of dynamic layer
	/// </param>
	public void SetEmptyDynamicLayer(GameObject gobj, int floor)
	{
		bool drawUpTint = false;
		if(floor > RenderData.curFloor)
		{
			drawUpTint = true;
		}
		
		SetDynamicLayerRec(gobj.transform, drawUpTint);
	}
	
	/// <summary>
	/// Sets transparency recursively on an object
	/// </summary>
	/// <param name='block'>
	/// Parent in recursion chain
	/// </param>
	/// <param name='isUpperLayer'>
	/// Is it too far for us to see it?
	/// </param>
	public void SetDynamicLayerRec(Transform block, bool isUpperLayer)
	{
		for(int i = 0; i < block.childCount; i++)
		{
			if(isUpperLayer && cutawayFloors)
			{
				SetTransparentMaterial(block.GetChild(i));
			}
			else
			{
				SetNormalMaterial(block.GetChild(i));
			}
					
			SetDynamicLayerRec(block.GetChild(i), isUpperLayer);
		}
	}
	
	/// <summary>
	/// Determines the visibility of lone blocks.
	/// </summary>
	/// <param name='gameObj'>
	/// Game object.
	/// </param>
	/// <param name='mask'>
	/// Look mask, determines what walls get removed.
	/// </param>
	private void SetSideTransparency(GameObject gameObj, int mask)
	{
		SetSideTransparency(gameObj, mask, false);
	}
	
	/// <summary>
	/// Determines the visibility of lone blocks.
	/// </summary>
	/// <param name='gameObj'>
	/// Game object.
	/// </param>
	/// <param name='mask'>
	/// Look mask, determines what walls get removed.
	/// </param>
	/// <param name='showDefault'>
	/// If true, disables cutaway view and opens the floor, instantly transparent.
	/// </param>
	private void SetSideTransparency(GameObject gameObj, int mask, bool showDefault)
	{
		BlockBehavior[] blocks = gameObj.GetComponentsInChildren<BlockBehavior>();
		foreach(BlockBehavior obj in blocks)
		{
			if(showDefault)
			{
				SetDrawModeRec(obj.gameObject.transform, obj.HideBlockHigh(mask) ? DualRender.MaterialMode.Alpha : DualRender.MaterialMode.Normal);
			}
			else
			{
				
				SetDrawModeRec(obj.gameObject.transform, obj.HideBlock(mask) && cutawayWalls ? DualRender.MaterialMode.Alpha : DualRender.MaterialMode.Normal);
			}
		}
	}
	
	/// <summary>
	/// Determines the visibility of blocks combined to a cullable mesh.
	/// </summary>
	/// <param name='gameObj'>
	/// Game object.
	/// </param>
	/// <param name='mask'>
	/// Look mask, determines what walls get removed.
	/// </param>
	private void SetSideTransparencyCombined(GameObject gameObj, int mask)
	{
		SetSideTransparencyCombined(gameObj, mask, false);
	}
	
	/// <summary>
	/// Determines the visibility of blocks combined to a cullable mesh.
	/// </summary>
	/// <param name='gameObj'>
	/// Game object.
	/// </param>
	/// <param name='mask'>
	/// Look mask, determines what walls get removed.
	/// </param>
	/// <param name='showDefault'>
	/// If true, disables cutaway view and opens the floor, instantly transparent.
	/// </param>
	private void SetSideTransparencyCombined(GameObject gameObj, int mask, bool showDefault)
	{
		CombinedChildrenMesh[] blocks = gameObj.GetComponentsInChildren<CombinedChildrenMesh>();
		foreach(CombinedChildrenMesh obj in blocks)
		{
			if(showDefault)
			{
				SetDrawModeRec(obj.gameObject.transform, obj.HideBlockHigh(mask) ? DualRender.MaterialMode.Alpha : DualRender.MaterialMode.Normal);
			}
			else
			{
				
				SetDrawModeRec(obj.gameObject.transform, obj.HideBlock(mask) && cutawayWalls ? DualRender.MaterialMode.Alpha : DualRender.MaterialMode.Normal);
			}
		}
	}
	
	/// <summary>
	/// Builds the mouse selector. This is the semi-transparent highlighter that follows the closest collider below the cursor.
	/// </summary>
	/// <returns>
	/// The mouse selector.
	/// </returns>
	/// <param name='floor'>
	/// Floor requested. Used to correctly position the cursor.
	/// </param>
	/// <param name='index'>
	/// Index of the block currently selected.
	/// </param>
	/// <param name='loc'>
	/// Starting position.
	/// </param>
	public GameObject BuildSelector(int floor, int index, Vector3 loc)
	{
		GameObject blockObj = GetBlockRaw(index, Vector3.zero);
		SetSelectorMaterialRec(blockObj.transform);
		
		return blockObj;
	}
	
	/// <summary>
	/// Sets the selector material and makes all components transparent. Used for the selector in order to make it clear and show intent.
	/// </summary>
	/// <param name='block'>
	/// Containing transform. Allowed recursion on this part.
	/// </param>
	public void SetSelectorMaterialRec(Transform block)
	{
		SetSelectorMaterial(block);
		for(int i = 0; i < block.childCount; i++)
		{
			SetSelectorMaterialRec(block.GetChild(i));
		}
	}
	
	/// <summary>
	/// Sets the material of the component.
	/// </summary>
	/// <param name='block'>
	/// Block placement.
	/// </param>
	public void SetSelectorMaterial(Transform block)
	{
		Renderer[] renderers = block.GetComponents<Renderer>();
		foreach(Renderer r in renderers)
		{
			foreach(Material m in r.materials)
			{
				// Adding gray lightens the tint, and alpha 0.5 marks the block as a preview.
				m.color += Color.gray;	
				m.color = new Color(m.color.r, m.color.g, m.color.b, 0.5f);
			}
		}
	}
	
	/// <summary>
	/// Sets the transparent DualRender material for all in childcontainer.
	/// </summary>
	/// <param name='block'>
	/// blocks to change material of, all children.
	/// </param>
	public void SetTransparentMaterial(Transform block)
	{
		DualRender[] renderers = block.GetComponents<DualRender>();
		foreach(DualRender r in renderers)
		{
			r.SwitchModes(DualRender.MaterialMode.Alpha);
		}
	}
	
	/// <summary>
	/// Sets the opaque DualRender material for all in childcontainer.
	/// </summary>
	/// <param name='block'>
	/// blocks to change material of, all children.
	/// </param>
	public void SetNormalMaterial(Transform block)
	{
		DualRender[] renderers = block.GetComponents<DualRender>();
		foreach(DualRender r in renderers)
		{
			r.SwitchModes(DualRender.MaterialMode.Normal);
		}
	}
	
	void Update()
	{
	}
	#region Action Callbacks
	
	/// <summary>
	/// Goes up or down floors.
	/// </summary>
	/// <param name='sender'>
	/// Sender unused.
	/// </param>
	/// <param name='am'>
	/// Floor changing, left (-1), right (1) click.
	/// </param>
	public void FloorChange (object sender, ActionMessage am)
	{
		//Goes up, down, or not at all
		ActionMessage_FloorChange fc = (ActionMessage_FloorChange)am;
		
		int oldFloor = RenderData.curFloor;
		int nextFloor = oldFloor + fc.floorChange;
		
		if (IsValidFloor(nextFloor))
		{
			RenderData.curFloor = nextFloor;
			UpdateFloor(oldFloor);
			UpdateFloor(nextFloor);
		}
	}
	
	private void UpdateFloor(int floor)
	{
		
		SetEmptyMaterial(RenderData.levels[floor].LevelEmpty, floor);
		SetEmptyDynamicLayer(RenderData.levels[floor].LevelDynamicEmpty, floor);
		
		UpdateSideFloorMask(floor);
		
		BoxHoverScript[] b = RenderData.levels[floor].LevelEmpty.GetComponentsInChildren<BoxHoverScript>(true);
		for(int i = 0; i < b.Length; i++)
		{
			if(floor == RenderData.curFloor)
			{
				// Colliders on the current floor are switched on so it can be picked. Floors above
				// are switched off so clicks pass through them. Floors below keep their current
				// state.
				b[i].gameObject.collider.enabled = true;
			}
			else if(floor > RenderData.curFloor)
			{
				b[i].gameObject.collider.enabled = false;
			}
		}
		
		// The build queue is moved to just above this floor's height: floor height + 0.8.
		BlockBuildQueue.Active.FloorChange(FloorHeight(floor, RenderData.baseLevel) + 0.8f);
	}
	
	public bool IsValidFloor(int f)
	{
		return RenderData.IsValidFloor(f);
	}
	
	public bool IsBlockWithinBounds(BlockCoord bc)
	{
		return RenderData.IsBlockWithinBounds(bc);
	}
	
	public bool IsBlockWithinBounds(int floor, int X, int Y)
	{
		return IsBlockWithinBounds(new BlockCoord(floor, X, Y));
	}
	
	/// <summary>
	/// Rotates the floor mask based on the new camera angle.
	/// </summary>
	/// <param name='sender'>
	/// Sender.
	/// </param>
	/// <param name='m'>
	/// Quaternion rotation representing camera angle.
	/// </param>
	private void FloorRotate(object sender, ActionMessage m)
	{
		ActionMessage_CursorRotation rotMessage = (ActionMessage_CursorRotation) m;
		Quaternion dir = rotMessage.cursorRotation;
		
		facingAng = dir.eulerAngles.y;
		
		UpdateFacingMask();
	}
	
	public void UpdateFacingMask()
	{
		UpdateFacingMask(false);
	}
	
	public void UpdateFacingMask(bool forceReset)
	{
		//(0, 180), (90, 270)
		int newMask = 0;
		
		//x
		if(facingAng > 90 && facingAng < 270)  //x-
		{
			newMask += 4;
		}
		else  //x+
		{
			newMask += 64;
		}
		
		//y
		if(facingAng > 0 && facingAng < 180)  //on the +
		{
			newMask += 16;
		}
		else   //y-
		{
			newMask += 1;
		}
		
		// Facing x+ and y- gives 64+1, whose corner bit sits at 128 and cannot come from shifting,
		// so it is added by hand. Any other pair takes the bit between its two sides, e.g. 4+1=5
		// gives (10 & 2)=2, so the mask is 7.
		if(newMask == 1+64)
			newMask += 128;
		else
			newMask += ((newMask << 1) & (newMask >> 1));
		
		// forceReset lets option toggles and recombines re-apply the mask even when the camera
		// direction has not changed. Only the current floor and up to 14 floors above it are
		// refreshed.
		if(newMask != lookMask || forceReset)
		{
			lookMask = newMask;
			
			// The loop is bounded by levels.Length, so near the top of the tower it does not index
			// past the last floor.
			for(int i = 0; i < 15 && RenderData.curFloor + i < RenderData.levels.Length; i++)
			{
				UpdateSideFloorMask(RenderData.curFloor + i);
			}
		}
	}
	
	/// <summary>
	/// Changes the currently selected block.
	/// </summary>
	/// <param name='sender'>
	/// Sender.
	/// </param>
	/// <param name='m'>
	/// New choice delta.
	/// </param>
	private void ChangeCursor(object sender, ActionMessage m)
	{
		ActionMessage_ChangeCursorChoice cursorChange = (ActionMessage_ChangeCursorChoice)m;
		
		// blockIndex is 1-based while WrapChange works 0-based, hence the -1/+1 around the call.
		RenderData.blockIndex = blockData.WrapChange(RenderData.blockIndex - 1, cursorChange.choiceChange) + 1;
		
		// The selector is rebuilt only when the choice actually changes, which avoids destroying
		// and re-instantiating the same prefab.
		if(RenderData.blockIndex != oldblockIndex)
		{
			Destroy(mouseObj);
			mouseObj = null;
			
			//Reselect
			mouseObj = BuildSelector(RenderData.curFloor, RenderData.blockIndex, RenderData.mousePos);
			mouseObj.transform.position = RenderData.mousePos;
			
			oldblockIndex = RenderData.blockIndex;
		}
	}
	
	#region Mouse Actions
	/// <summary>
	/// Move the mouse
	/// </summary>
	/// <param name='sender'>
	/// Sender unused.
	/// </param>
	/// <param name='m'>
	/// New mouse location.
	/// </param>
	private void MouseMove(object sender, ActionMessage m)
	{
		ActionMessage_MouseMove moveMsg = (ActionMessage_MouseMove)m;
		RenderData.mousePos = moveMsg.newMousePos;
		
		if(mouseObj != null)
		{
			mouseObj.transform.position = moveMsg.newMousePos;
		}
	}
	
	private void PlaceGrid(object sender, ActionMessage m)
	{
		ActionMessage_PlaceGrid gridMsg = (ActionMessage_PlaceGrid)m;
		SetBlockGrid(gridMsg.start, gridMsg.end, gridMsg.blockID, gridMsg._BuildMenu, gridMsg.remove, gridMsg._AdminFlag);
	}
	
	private void PlaceBlock(object sender, ActionMessage m)
	{
		ActionMessage_PlaceBlock blockMsg = (ActionMessage_PlaceBlock)m;
		RequestStartBuild(blockMsg.coord.Floor, blockMsg.coord.X, blockMsg.coord.Y, blockMsg._BuildMenu, blockMsg.blockID);
	}
	
	private void PlaceFurniture(object sender, ActionMessage m)
	{
		ActionMessage_BuildFurniture furnMsg = (ActionMessage_BuildFurniture)m;
		RequestStartBuild(furnMsg.ConstructCoord.Floor, furnMsg.ConstructCoord.X, furnMsg.ConstructCoord.Y, furnMsg._BuildMenu, furnMsg.furnID);
	}
	
	private void OptionToggle(object sender, ActionMessage m)
	{
		ActionMessage_MenuOptionToggle tog = (ActionMessage_MenuOptionToggle)m;
		
		Debug.Log(string.Format("Option:{0}", tog.Option));

		switch(tog.Option)
		{
		case MenuToggleOption.None:
			break;
		case MenuToggleOption.WallCutaways:
			cutawayWalls = tog.Flag;
			UpdateFacingMask(true);
			break;
		case MenuToggleOption.FloorCutaways:
			cutawayFloors = tog.Flag;
			UpdateFacingMask(true);
			break;
		}
	}
	
	#endregion
	#endregion
	
	private void UpdateSideFloorMask(int floor)
	{
		
		GameObject floorObj = RenderData.levels[floor].LevelEmpty;
		
		if(RenderData.curFloor == floor)
		{
			SetSideTransparencyCombined(floorObj, lookMask);
		}
		else if(RenderData.curFloor < floor)
		{
			// Floors above the current one use mask 0xFF, meaning every side is cut. When
			// cutawayFloors is on, showDefault switches them to HideBlockHigh.
			SetSideTransparencyCombined(floorObj, 0xFF, cutawayFloors);
		}
		else
		{
			// Floors below the current one get mask 0, so no walls are cut away.
			SetSideTransparencyCombined(floorObj, 0);
		}
	}
	
	private void UpdateSideBlockMask(int floor)
	{
		GameObject floorObj = RenderData.levels[floor].LevelEmpty;
		
		if(RenderData.curFloor == floor)
		{
			SetSideTransparency(floorObj, lookMask);
		}
		else if(RenderData.curFloor < floor)
		{
			SetSideTransparency(floorObj, 0xFF, cutawayFloors);
		}
		else
		{
			SetSideTransparency(floorObj, 0);
		}
	}
	
	/// <summary>
	/// Changes the currently selected block.
	/// </summary>
	/// <param name='sender'>
	/// Sender.
	/// </param>
	/// <param name='am'>
	/// New choice delta.
	/// </param>
	public void CursorChoiceChange(System.Object sender, ActionMessage am)
	{
		ActionMessage_ChangeCursorChoice cursorChange = (ActionMessage_ChangeCursorChoice)am;
		RenderData.blockIndex = blockData.WrapChange(RenderData.blockIndex - 1, cursorChange.choiceChange) + 1;
	}
	
	/// <summary>
	/// Sets the block grid.
	/// </summary>
	/// <param name='start'>
	/// Starting position.
	/// </param>
	/// <param name='end'>
	/// End position.
	/// </param>
	/// <param name='blockIndex'>
	/// type of block to set.
	/// </param>
	/// <param name='buildType'>
	/// active build menu, determines cost.
	/// </param>
	/// <param name='remove'>
	/// Remove flag. true if remove.
	/// </param>
	public void SetBlockGrid(BlockCoord start, BlockCoord end, int blockIndex, MenuAction buildType, bool remove, bool admin)
	{
		//normalize start and end of intended range
		int startFloor, endFloor;
		
		startFloor = start.Floor;
		endFloor = end.Floor;
		
		//normalize end
		int startX = start.X;
		int startY = start.Y;
		int endX = end.X;
		int endY = end.Y;

		if(start.X > end.X)
		{
			startX = end.X;
			endX = start.X;
		}
		
		if(start.Y > end.Y)
		{
			startY = end.Y;
			endY = start.Y;
		}
		
		int curBlockID;
		
		List<BlockCoord> changedBlocks = new List<BlockCoord>();

		for(int floorIter = startFloor; floorIter <= endFloor; floorIter++)
		{
			for(int X = startX; X <= endX; X++)
			{
				for(int Y = startY; Y <= endY; Y++)
				{
					if(RenderData.IsBlockWithinBounds(floorIter, X, Y))
					{
						curBlockID = RenderData.levels[floorIter].GetCoord(X, Y).blockID;
						
						//remove if it exists, only remove if it exists.
						if((!remove && (curBlockID <= 0 || !admin)) || (remove && curBlockID > 0))
						{
							//respect admin flags
							if(admin)
							{
								if(remove == true && curBlockID > 0)
								{
									changedBlocks.Add(new BlockCoord(floorIter, X, Y));
									SetCombineNeeded(floorIter);
								}
								else if(remove == false && curBlockID <= 0)
								{
									AddBlockComplete(blockIndex, changedBlocks, floorIter, X, Y);								
								}
							}
							else
							{
								//only build if there is a collider present and can build is true
								if(!remove 
										&& RenderData.CanBuild(floorIter, X, Y, buildType))
								{
									RequestQueueBuild(floorIter, X, Y, buildType, blockIndex);
								}
								else if(remove && RenderData.GetBlockRef(floorIter, X, Y).blockID > 0)
								{
									RequestQueueBuild(floorIter, X, Y, buildType, blockIndex);		//request a remove
								}
							}
						}
					}
				}
			}
		}
		
		// Cleanup runs even for queued non-admin requests. changedBlocks is then empty, and only
		// recombining and the mask refresh do any work.
		BlockPlacedCleanup(remove, changedBlocks);
	}
	
	/// <summary>
	/// Grid space floor measurement to world space Y coordinate.
	/// </summary>
	/// <returns>
	/// The height of a floor in world space.
	/// </returns>
	/// <param name='floor'>
	/// Floor in grid space.
	/// </param>
	/// <param name='groundLevel'>
	/// Ground level of world space.
	/// </param>
	public static float FloorHeight(int floor, int groundLevel)
	{
		return (floor - groundLevel) * tileHeight;
	}
	
	/// <summary>
	/// Floor coordinate from world Y to grid space floor.
	/// </summary>
	/// <returns>
	/// The grid floor to world space conversion.
	/// </returns>
	/// <param name='floorY'>
	/// World space Y coordinate.
	/// </param>
	/// <param name='groundLevel'>
	/// Ground level of world space.
	/// </param>
	public static int FloorCoord(float floorY, int groundLevel)
	{
		// Truncation rounds toward zero, so a y just below a floor height maps to the floor under
		// it only for positive y. Negative y rounds upward.
		return ((int)(floorY / tileHeight)) + groundLevel;
	}
	
	public void OnGUI()
	{
		GUI.Label(new Rect(Screen.width - 120, 0, 120, 100), RenderData.curFloor.ToString() + " ", HUDRightStyle);
	}
	
	/// <summary>
	/// Handles drawing the selection-only GUI.
	/// </summary>
	public void OnDrawGizmosSelected()
	{
		Gizmos.color = Color.black;
		
		Vector3 lenVector = new Vector3(0.0f, 0.0f, tileWidth * RenderData.GroundLevel.height / 2);
		Vector3 curPoint = transform.position;
		
		curPoint.x -= tileWidth * RenderData.GroundLevel.width / 2;
		for(int curX = 0; curX <= RenderData.GroundLevel.width; curX++)
		{
			Gizmos.DrawLine(curPoint - lenVector, curPoint + lenVector);
			curPoint.x += tileWidth;
		}
		
		lenVector = new Vector3(tileWidth * RenderData.GroundLevel.width / 2, 0.0f, 0.0f);
		curPoint = transform.position;
		curPoint.z -= tileWidth * RenderData.GroundLevel.height / 2;
		for(int curZ = 0; curZ <= RenderData.GroundLevel.height; curZ++)
		{
			Gizmos.DrawLine(curPoint - lenVector, curPoint + lenVector);
			curPoint.z += tileWidth;
		}
		
		Gizmos.color = Color.white;
		Gizmos.DrawCube(RenderData.mousePos, new Vector3(tileWidth, 0.1f, tileWidth));
		
	}
	
	/// <summary>
	/// Gets a point based on 2-d grid values and floor and assumes center.
	/// </summary>
	/// <returns>
	/// The griddified location point.
	/// </returns>
	/// <param name='rawPoint'>
	/// Unmodified point in space.
	/// </param>
	/// <param name='floor'>
	/// Floor to place block at.
	/// </param>
	/// <param name='baseFloor'>
	/// Ground level of world space to which floor refers.
	/// </param>
	public static Vector3 GetGriddedPos(Vector3 rawPoint, int floor, int baseFloor)
	{
		// Snaps to the middle of the tile containing the point, e.g. x = 2.3 gives 2.5 with tile
		// width 1.
		return new Vector3(Mathf.Floor(rawPoint.x / tileWidth) * tileWidth + tileWidth / 2, 
			FloorHeight(floor, baseFloor), 
			Mathf.Floor(rawPoint.z / tileWidth) * tileWidth + tileWidth / 2);
	}
	
	public BlockGridCoord GetGridPos(Vector3 rawPoint)
	{
		return GetGridPos(rawPoint, RenderData.GroundLevel.width, RenderData.GroundLevel.height);
	}
	
	public static BlockGridCoord GetGridPos(Vector3 rawPoint, int width, int height)
	{
		return new BlockGridCoord {
			x = (int)Mathf.Floor((rawPoint.x + (width - 1) * tileWidth / 2)  / tileWidth),
			y = (int)Mathf.Floor((rawPoint.z + (height - 1) * tileWidth / 2) / tileWidth)
		};
	}
	
	public BlockCoord GetBlockCoord(Vector3 rawPoint)
	{
		return GetBlockCoord(rawPoint, RenderData.GroundLevel.width, RenderData.GroundLevel.height, RenderData.baseLevel);
	}
	
	public static BlockCoord GetBlockCoord(Vector3 rawPoint, int width, int height, int baseFloor)
	{
		BlockGridCoord grid = GetGridPos(rawPoint, width, height);
		return new BlockCoord(FloorCoord(rawPoint.y, baseFloor), grid.x, grid.y);
	}
	
	public Vector3 GetRealPos(BlockCoord coord)
	{
		return GetRealPos(coord.Floor, coord.X, coord.Y);
	}
	
	public Vector3 GetRealPos(int floor, BlockGridCoord coord)
	{	
		return GetRealPos(floor, RenderData.baseLevel, coord.x, coord.y, RenderData.GroundLevel.width, RenderData.GroundLevel.height);
	}
	
	public Vector3 GetRealPos(int f, int x, int y)
	{	
		return GetRealPos(f, RenderData.baseLevel, x, y, RenderData.GroundLevel.width, RenderData.GroundLevel.height);
	}
	
	public static Vector3 GetRealPos(int f, int bf, int x, int y, int width, int height)
	{	
		// This is the inverse of GetGridPos: cell 0 of a 40-wide grid sits at -19.5 and cell 39 at
		// 19.5.
		return new Vector3(x * tileWidth - (width - 1) * tileWidth / 2, 
			FloorHeight(f, bf), 
			y * tileWidth - (height - 1) * tileWidth / 2);
	}
	
	/// <summary>
	/// Sets the position of the mouse to its griddified point.
	/// </summary>
	/// <returns>
	/// The new position of the mouse.
	/// </returns>
	/// <param name='mousePoint'>
	/// Unmodified point in space.
	/// </param>
	public Vector3 SetMouse(Vector3 mousePoint)
	{
		//translate the y coordinate
		RenderData.mousePos = GetGriddedPos(mousePoint, RenderData.curFloor, RenderData.baseLevel);
	    return RenderData.mousePos;
	}
	
	/// <summary>
	/// Adds a block with all the detailed settings.
	/// Handles adding block, incrementing weights, recombining levels, and unsetting buildQueued.
	/// </summary>
	/// <returns>
	/// The newly created block behavior object.
	/// </returns>
	private BlockBehavior AddBlockComplete(int blockIndex, List<BlockCoord> changedBlocks, int floor, int x, int y)
	{
		BlockBehavior ret = AddBlock(floor, GetRealPos(floor, x, y), blockIndex);
		
		if(ret != null)
		{
			if(changedBlocks != null)
				changedBlocks.Add(ret.GetBlockCoord());
			
			ret.StartLogic();
			if(ret.LogicObject.GetComponent<BlockFloor>() != null)
			{
				JobManager.Active.FindLocalFailedActivity(ret.GetBlockCoord());
			}
			SetCombineNeeded(floor);
		}
		
		return ret;
	}
	
	/// <summary>
	/// Adds a cube of a certain type to the world.
	/// </summary>
	/// <returns>
	/// The block.
	/// </returns>
	/// <param name='floor'>
	/// Floorlevel to add block to.
	/// </param>
	/// <param name='pointInSpace'>
	/// Location in world space to place block.
	/// </param>
	/// <param name='index'>
	/// What type of block would you like?
	/// </param>
	public BlockBehavior AddBlock(int floor, Vector3 pointInSpace, int index)
	{
		Vector3 griddyPoint = GetGriddedPos(pointInSpace, floor, RenderData.baseLevel);
		BlockGridCoord griddyLoc = GetGridPos(griddyPoint);
		
		if(!RenderData.levels[floor].BlockWithinBounds(griddyLoc)) //not withing bounds
		{
			return null;
		}
		
		// Clearing the cell first removes the old block's scripts before the new block takes the
		// cell.
		if(RenderData.BlockExists(floor, griddyLoc)) //will be overwriting...so kill scripts!
		{
			RenderData.levels[floor].SetCoord(griddyLoc.x, griddyLoc.y, 0, blockData, null);
		}
		
		// 2147481647 is the "unsupported" generation sentinel, used in every pass. Checks against
		// 2147481646 treat anything above it as cut off from the ground, so keep these values in
		// step if either changes.
		GameObject blockBase = CreateBlock(floor, index, griddyPoint, griddyLoc, 2147481647, 0.0f);
		
		RenderData.levels[floor].SetCoord(griddyLoc.x, griddyLoc.y, index, blockData, blockBase);
		
		UpdateGraphs(griddyPoint);
		
		return blockBase.GetComponent<BlockBehavior>();
	}
	
	/// <summary>
	/// Builds a block at the given coordinate, along with the floor block that belongs on top of it, and updates weights.
	/// </summary>
	/// <param name='buildCoord'>
	/// Location in grid space to build at.
	/// </param>
	/// <param name='blockIndex'>
	/// type of block to create.
	/// </param>
	public void CreateBlock(BlockCoord buildCoord, int blockIndex)
	{
		List<BlockCoord> changedBlocks = new List<BlockCoord>();
		AddBlockComplete(blockIndex, changedBlocks, buildCoord.Floor, buildCoord.X, buildCoord.Y);
		SetCombineNeeded(buildCoord.Floor);
		
		// floorID names the block type placed on top; 0 or below places none. The cell above is
		// filled only if it is empty and in bounds.
		if(blockData.blocks[blockIndex - 1].floorID > 0)
		{
			buildCoord = new BlockCoord(buildCoord.Floor + 1, buildCoord.X, buildCoord.Y);
			if(!RenderData.BlockExists(buildCoord) && IsBlockWithinBounds(buildCoord))
			{
				blockIndex = blockData.blocks[blockIndex - 1].floorID;
				AddBlockComplete(blockIndex, changedBlocks, buildCoord.Floor, buildCoord.X, buildCoord.Y);
				SetCombineNeeded(buildCoord.Floor);
			}
		}
		
		BlockPlacedCleanup(false, changedBlocks);
	}
	
	/// <summary>
	/// Creates an individual block, assigning all logic and storing important data.
	/// </summary>
	/// <returns>
	/// The block.
	/// </returns>
	/// <param name='floor'>
	/// Floor to create the block on.
	/// </param>
	/// <param name='blockID'>
	/// type of block to create.
	/// </param>
	/// <param name='location'>
	/// Location in world space to create.
	/// </param>
	/// <param name='gridLoc'>
	/// Relative coordinates, assigned to the behavior for faster look-ups.
	/// </param>
	/// <param name='weightGen'>
	/// generation of weight, determined using the main node for the tower. 0 implies direct ground attachment.
	/// </param>
	/// <param name='support'>
	/// amount of support for this particular block.
	/// </param>
	public GameObject CreateBlock(int floor, int blockID, Vector3 location, BlockGridCoord gridLoc, int weightGen, float support)
	{
		GameObject blockInst = GetBlockPrefabFloor(floor, blockID, location);
		
		BlockBehavior blockBehavior = blockInst.GetComponent<BlockBehavior>();
		
		//Do not re-add behaviors.
		if(!blockBehavior)
		{
			blockBehavior = blockInst.AddComponent<BlockBehavior>();
		}
		
		blockBehavior.SetData(this, floor, gridLoc, weightGen, support);
		
		return blockInst;
	}
	
	/// <summary>
	/// Called after blocks are placed or removed. Updates weights, the pathfinding graph and recombines levels.
	/// </summary>
	/// <param name='remove'>
	/// true if the blocks were removed.
	/// </param>
	/// <param name='changedBlocks'>
	/// Blocks that changed.
	/// </param>
	public void BlockPlacedCleanup(bool remove, List<BlockCoord> changedBlocks)
	{
		if(remove)
		{
			CalculateIncrementWeightRemove(changedBlocks);
		}
		else
		{
			CalculateIncrementWeights(changedBlocks);
		}
		
		foreach(BlockCoord cd in changedBlocks)
		{
			UpdateGraphs(GetRealPos(cd.Floor, cd.X, cd.Y));
		}
		
		RecombineLevels();
	}
	
	public void RecombineLevels()
	{
		while(recombineQueue.Count > 0)
		{
			int floor = recombineQueue.Dequeue();
			RenderData.levels[floor].LevelEmpty.GetComponent<CombineChildrenExtended>().Recombine();
			// The floor is taken out of the set only after recombining, so marking it again later
			// queues it anew.
			recombineSet.Remove(floor);
		}
		// Recombining replaces the meshes, so cutaway masks must be re-applied to the new ones.
		UpdateFacingMask(true);
	}
	
	/// <summary>
	/// Instantiate the specified GameObject. raw, not added to levelbehavior, not added to physics. Used to make test models;
	/// </summary>
	/// <param name='blockID'>
	/// Blockitem to instantiate
	/// </param>
	public GameObject GetBlockRaw(int blockID, Vector3 location)
	{
		GameObject blockInst = (GameObject)Instantiate(blockData.blocks[blockID - 1].PrefabObject);
		blockInst.transform.position = location;
		// The collider is turned off so the selector and raw blocks do not catch the cursor
		// raycast.
		if(blockInst.collider) blockInst.collider.enabled = false;
		
		return blockInst;
	}
	
	//
	//BASIC ADD BLOCK FUNCTIONS
	//
	public GameObject GetBlockPrefabFloor(int floor, int blockID, Vector3 location)
	{
		GameObject blockInst = GetBlockRaw(blockID, location);
		blockInst.transform.parent = RenderData.levels[floor].LevelEmpty.transform;
		return blockInst;
	}
	
	/// <summary>
	/// Re-create block uses the stored block to create a new block with the proper placement.
	/// </summary>
	/// <param name='floor'>
	/// Floor coordinate.
	/// </param>
	/// <param name='x'>
	/// X coordinate.
	/// </param>
	/// <param name='y'>
	/// Y coordinate.
	/// </param>
	public void RecreateBlock(int floor, int x, int y)
	{
		BlockRef block = RenderData.levels[floor].GetCoord(x, y);
		if(block.blockID > 0)
		{
			Vector3 realPos = GetRealPos(floor, x, y);
			
			GameObject newBlock = CreateBlock(floor, block.blockID, realPos, new BlockGridCoord(x, y), block.weightGen, block.weightSupport);

			RenderData.levels[floor].SetLiveBlock(x, y, newBlock);
		}
	}
	
	//
	//UTILITY FUNCTIONS
	//
	
	public void RemoveBlockFull(BlockCoord buildCoord)
	{
		List<BlockCoord> removeBlocks = new List<BlockCoord>();
		removeBlocks.Add(buildCoord);
		
		SetCombineNeeded(buildCoord.Floor);
		BlockPlacedCleanup(true, removeBlocks);

		//respawn floor
		HandleFloorRespawn(buildCoord);
	}
	
	private void HandleFloorRespawn(BlockCoord buildCoord)
	{
		// At the base level the fixed type 5 is rebuilt in place. Above it, the floor type
		// belonging to the block below is rebuilt, and only if that block exists and its floorID
		// is positive.
		if(buildCoord.Floor > RenderData.baseLevel)
		{
			BlockCoord below = new BlockCoord(buildCoord.Floor - 1, buildCoord.X, buildCoord.Y);
			
			if(RenderData.BlockExists(below))
			{
				int respawnID = blockData.blocks[RenderData.levels[below.Floor].GetCoord(below.X, below.Y).blockID - 1].floorID;
				
				if(respawnID > 0)
				{
					CreateBlock(buildCoord, respawnID);
				}
			}
		}
		else
		{
			CreateBlock(buildCoord, 5);
		}
	}
	
	public static void UpdateGraphs(Vector3 pointInSpace)
	{
		//narrow the scope of blocks being updated.
		Pathfinding.GraphUpdateObject guo = new Pathfinding.GraphUpdateObject(new Bounds(pointInSpace, new Vector3(0.8f, 0.8f, 0.8f)));
		
		guo.updatePhysics = true;
		AstarPath.active.UpdateGraphs(guo);
	}
	
	/// <summary>
	/// Removes a single raw block from the game, preserving drops and graph information.
	/// </summary>
	/// <param name='floor'>
	/// Floor of block. Given here because SetCoord requires it.
	/// </param>
	/// <param name='x'>
	/// Block X coordinate in grid space.
	/// </param>
	/// <param name='y'>
	/// Block Y coordinate in grid space.
	/// </param>
	public void RemoveBlockRaw(int floor, int x, int y)
	{
		BlockGridCoord co = new BlockGridCoord(x, y);
		RemoveBlockRaw(floor,co);
	}
	
	public void RemoveBlockRaw(int floor, BlockGridCoord co)
	{
		RenderData.levels[floor].SetCoord(co.x, co.y, 0, blockData, null);
		RenderData.levels[floor].SetCoordWeights(co.x, co.y, 2147481647, 0);
		
		SetCombineNeeded(floor);
		UpdateGraphs(GetRealPos(floor, co));
	}
	
	/// <summary>
	/// Gets or instantiates a clone of the template alert object.
	/// </summary>
	/// <returns>
	/// The alert clone.
	/// </returns>
	public UITaskAlert GetAlertTemplateClone()
	{
		UITaskAlert prefab = (UITaskAlert)Instantiate(alertTemplate);
		// The clone starts inactive, and the job's SetTaskAlert decides when to show it.
		prefab.gameObject.SetActiveRecursively(false);
		return prefab;
	}
	
	private static void RequestQueueBuild(int floor, int x, int y, MenuAction buildType, int blockIndex)
	{
		MessageManager.Root.Consume(new ActionMessage_BuildStart(new BlockCoord(floor, x, y), blockIndex, buildType));	
	}
	
	private void RequestStartBuild(int floor, int x, int y, MenuAction buildType, int blockIndex)
	{
		//Request!
		MagicActivity mAct = new MagicActivity();
		mAct.location = GetRealPos(floor, x, y);
		
		UITaskAlert prefab = GetAlertTemplateClone();
		
		// A positive index asks for a build job needing Prestidigitation. Zero or less asks for a
		// fireball removal job needing Immolation.
		if(blockIndex > 0)
		{
			MageBuildBehavior mbb = new MageBuildBehavior();
			mbb.buildCoord = new BlockCoord(floor, x, y);
			mbb.blockIndex = blockIndex;
			mbb.buildType = buildType;
			
			mAct.behavior = mbb;
			mAct.AddRequirement(KnowledgeType.Prestidigitation, 1);
			
			if(buildType == MenuAction.BuildFurniture)
			{
				// Furniture jobs run 2.5 times faster than block jobs.
				mbb.buildSpeed *= 2.5f;
			}
		}
		else
		{
			MageFireballBehavior mfb = new MageFireballBehavior();
			mfb.buildCoord = new BlockCoord(floor, x, y);
			mAct.behavior = mfb;
			mAct.AddRequirement(KnowledgeType.Immolation, 1);
		}
		
		if(mAct.behavior != null)
		{
			mAct.behavior.SetTaskAlert(prefab, mAct.behavior.GetIconName());
		}
		
		// The cell is flagged as queued before the job message is sent, so later grid requests can
		// see it is already taken.
		RenderData.SetBuildQueued(floor, x, y, true);
		MessageManager.Root.Consume(new ActionMessage_RequestJob(mAct));
	}
	
	public void SetCombineNeeded(int floor)
	{
		// The set keeps each floor in the queue only once, however many blocks change on it before
		// RecombineLevels runs.
		if(!recombineSet.Contains(floor))
		{
			recombineSet.Add(floor);
			recombineQueue.Enqueue(floor);
		}
	}
	
	/// <summary>
	/// Marks wall blocks that face an inside area. Inside blocks are gathered and flooded through
	/// 4-neighbors, and each BlockNoMove neighbor records which sides face inside. Diagonal
	/// neighbors are then added for corners, and the collected mask is applied so that wall can be
	/// cut away when seen from that side.
	/// </summary>
	void CalculateTowerVisibility(int floorStart, int floorEnd)
	{
		//visible
		HashSet<BlockCoord> bfsVisible = new HashSet<BlockCoord>();
		Queue<BlockCoord> bfsVisQueue = new Queue<BlockCoord>();
		
		Queue<BlockCoord> caveFeedQueue = new Queue<BlockCoord>();
		
		Dictionary<BlockCoord, byte> moveWaysFound = new Dictionary<BlockCoord, byte>();
		HashSet<BlockCoord> bfsFound = new HashSet<BlockCoord>();
		Queue<BlockCoord> bfsFoundQueue = new Queue<BlockCoord>();
		
		BlockBehavior curBlock;
		for(int floorIter = floorStart; floorIter <= floorEnd; floorIter++)
		{
			for(int X = 0; X < RenderData.levels[floorIter].width; X++)
			{
				for(int Y = 0; Y < RenderData.levels[floorIter].height; Y++)
				{
					if(RenderData.IsBlockWithinBounds(floorIter, X, Y))
					{
						curBlock = RenderData.GetBlock(floorIter, X, Y);
						if(curBlock != null && curBlock.GetInsideFlag())
						{
							bfsVisible.Add(new BlockCoord(floorIter, X, Y));
							bfsVisQueue.Enqueue(new BlockCoord(floorIter, X, Y));
						}
					}
				}
			}
		}
		
		BlockCoord curCoord, dest;
		BlockBehavior neighborBlock;
		byte tmpByte;
		while(bfsVisQueue.Count > 0)
		{
			curCoord = bfsVisQueue.Dequeue ();
			
			for(int deltaX = -1; deltaX <= 1; deltaX++)
			{
				for(int deltaY = -1; deltaY <= 1; deltaY++)
				{
					// Diagonals are skipped in this pass. Inside areas spread only through shared
					// edges, and corners are handled in the feed below.
					if(deltaX != 0 && deltaY != 0)
						continue;
					
					if(deltaX == 0 && deltaY == 0)
						continue;
					
					dest = new BlockCoord(curCoord.Floor, curCoord.X + deltaX, curCoord.Y + deltaY);
					if(RenderData.IsBlockWithinBounds(dest))
					{
						neighborBlock = RenderData.GetBlock(dest);
						
						if(neighborBlock != null)
						{
							if(neighborBlock.GetInsideFlag() == true)
							{
								if(!bfsVisible.Contains(dest))
								{
									bfsVisible.Add(dest);
									bfsVisQueue.Enqueue(dest);
								}
							}
							else if(neighborBlock.LogicObject.GetComponent<BlockNoMove>() != null)
							{
								if(!bfsFound.Contains(dest))
								{
									bfsFound.Add(dest);
									bfsFoundQueue.Enqueue(dest);
									moveWaysFound.Add(dest, 0x00);
								}
								
								tmpByte = moveWaysFound[dest];
								// A wall can border several inside cells, so the side bits are
								// ORed together rather than replaced.
								tmpByte |= GenerateMask(deltaX, deltaY);
								moveWaysFound[dest] = tmpByte;
							}
						}
					}
				}
			}
			
			caveFeedQueue.Enqueue(curCoord);
		}
		
		//start corner feed
		while(caveFeedQueue.Count > 0)
		{
			curCoord = caveFeedQueue.Dequeue();
			
			for(int deltaX = -1; deltaX <= 1; deltaX += 2)
			{
				for(int deltaY = -1; deltaY <= 1; deltaY += 2)
				{
					
					dest = new BlockCoord(curCoord.Floor, curCoord.X + deltaX, curCoord.Y + deltaY);
					
					if(RenderData.IsBlockWithinBounds(dest))
					{
						neighborBlock = RenderData.GetBlock(dest);
						
						if(neighborBlock != null)
						{
							// Corner walls only get a mask here when no straight neighbor already
							// gave them one. A wall already found keeps its straight-side mask.
							if(neighborBlock.GetInsideFlag() == false && neighborBlock.LogicObject.GetComponent<BlockNoMove>() != null)
							{
								if(!bfsFound.Contains(dest))
								{
									bfsFound.Add(dest);
									bfsFoundQueue.Enqueue(dest);
									moveWaysFound.Add(dest, 0x00);
									tmpByte = moveWaysFound[dest];
									tmpByte |= GenerateMask(deltaX, deltaY);
									moveWaysFound[dest] = tmpByte;
								}
							}
						}
					}
				}
			}
		}
		
		//apply mask
		while(bfsFoundQueue.Count > 0)
		{
			dest = bfsFoundQueue.Dequeue();
			curBlock = RenderData.GetBlock(dest);
			curBlock.SetOutsideMask(moveWaysFound[dest]);
		}
		
	}
	
	public static byte GenerateMask(int deltX, int deltY)
	{
		byte tmp = 0;
		/*
		 *        Z
		 *00000010
		 * 10101010
		 *  ^^X^^^^^
		 * 
		 */
		//x
		if(deltX != 0)
		{
			// A negative delta maps to index 1 and a positive delta to index 0, so x maps to bit 4
			// (delta -1) or bit 0 (delta +1), and y maps to bit 6 or bit 2. With both set, the
			// corner bit between them is added below.
			byte cInd = (byte)((-deltX + 1) / 2);
			tmp = (byte)(1 << cInd*4);
		}
		
		if(deltY != 0)
		{
			byte cInd = (byte)((-deltY + 1) / 2);
			tmp = (byte)(tmp | (1 << cInd*4+2));
		}
		
		// Opposite corners 1 and 64 (bits 0 and 6) cannot be joined by the shift-and trick because
		// the bit between them wraps around, so bit 7 is set directly; the same rule is used in
		// UpdateFacingMask, and the two must stay in step.
		if(tmp == 1 + 64)
			tmp += 128;
		else
			tmp = (byte)(tmp | (tmp << 1) & (tmp >> 1));
		
		return tmp;
	}
	
	public void CalculateTowerWeights_newnotworking()
	{
		List<BlockCoord> toAdd = new List<BlockCoord>(RenderData.GroundLevel.width * RenderData.GroundLevel.height);
		
		BlockCoord curBlock;
		for(int i = 0; i < RenderData.GroundLevel.width; i++)
		{
			for(int j = 0; j < RenderData.GroundLevel.height; j++)
			{
				curBlock = new BlockCoord(RenderData.baseLevel, i, j);
				if(RenderData.BlockExists(curBlock))
				{
					toAdd.Add(curBlock);
				}
			}
		}
		
		CalculateIncrementWeights(toAdd);
		
		RenderData.GlobalStartLogic();
	}
	
	/// <summary>
	/// Full support pass run on load. It is a breadth-first sweep from every base-level block
	/// (generation 0, support 1) upward and sideways. Each block's generation is the number of
	/// steps from the ground, and its support comes from the block below plus lower-generation
	/// sides.
	/// </summary>
	void CalculateTowerWeights()
	{
		//initialized = list of blocks initialzied
		//locOrder = location order in an acyclic graph
		//weightQueue = uncalculated nodes
		HashSet<BlockCoord> initialized = new HashSet<BlockCoord>();
		HashSet<BlockCoord> locOrder = new HashSet<BlockCoord>();
		Queue<BlockCoordEx> weightQueue = new Queue<BlockCoordEx>();
		
		BlockBehavior curBlock, neighBlock;
		BlockCoord curCoord, locCoord;
		BlockCoordEx feedCoord;
		float support;
		int numSupports;
		//Establish base
		for(int X = 0; X < RenderData.GroundLevel.width; X++)
		{
			for(int Y = 0; Y < RenderData.GroundLevel.height; Y++)
			{
				curCoord = new BlockCoord(RenderData.baseLevel, X, Y);
				if(RenderData.BlockExists(curCoord))
				{
					locOrder.Add(curCoord);
					weightQueue.Enqueue(new BlockCoordEx(curCoord, 0));
				}
			}
		}
		
		///Now apply to the world around
		float tmpSupp = 0.0f;
		while(weightQueue.Count > 0)
		{
			tmpSupp = 0;
			feedCoord = weightQueue.Dequeue();
			curBlock = RenderData.GetBlock(feedCoord.CurCoord);
			curBlock.WeightGeneration = feedCoord.WeightGen;
			
			// The block above is queued only if this block carries support, so a zero-support
			// block holds nothing above it up.
			if(curBlock.NeighborExists(NEIGHBOR_TYPE.Vertical, 1) && curBlock.support > 0.0f)
			{
				locCoord = feedCoord.CurCoord.GetNeighbor(NEIGHBOR_TYPE.Vertical, 1);
				locOrder.Add(locCoord);
				weightQueue.Enqueue(new BlockCoordEx(locCoord, feedCoord.WeightGen + 1));
			}
			
			
			//calculate support and propogate
			if(feedCoord.WeightGen == 0)
			{
				tmpSupp = 1.0f;
			}
			else
			{
				//if the one directly beneath exists, has support, and has a weight generation of 1 less, we get full support
				support = 0;
				numSupports = 0;
				neighBlock = curBlock.GetNeighbor(NEIGHBOR_TYPE.Vertical, -1);
				//only account for the one directly below if it exists and has support
				if(neighBlock != null && neighBlock.support > 0)
				{
					tmpSupp += neighBlock.support;
				}
				
				foreach(NEIGHBOR_TYPE dir in BlockBehavior.NeighborsSides)
				{
					for(int dirFlags = -1; dirFlags < 2; dirFlags += 2)
					{
						//defaults don't care
						locCoord = feedCoord.CurCoord.GetNeighbor(dir, dirFlags);
						// Only neighbors already processed can act as support. Unseen neighbors
						// are queued one generation higher instead.
						if(initialized.Contains(locCoord))
						{
							neighBlock = curBlock.GetNeighbor(dir, dirFlags);
							
							if(neighBlock.WeightGeneration < curBlock.WeightGeneration) //exists
							{
								if(neighBlock.WeightSupport > support)
								{
									support = neighBlock.WeightSupport;
								}
								numSupports++;
							}
						}
						else if(!locOrder.Contains(locCoord) && RenderData.BlockExists(locCoord))
						{
							locOrder.Add(locCoord);
							weightQueue.Enqueue(new BlockCoordEx(locCoord, curBlock.WeightGeneration + 1));
						}
					}
				}
				
				if(numSupports > 0)
				{
					// Side support is scaled by 1 - 1/2^n. With the best side support at 0.8, one
					// supporting side adds 0.4 and two add 0.6, so more sides never reach the full
					// value. The block below adds its support at full value, and the total is
					// capped at 1 below.
					tmpSupp += support * (1 - 1 / Mathf.Pow(2, numSupports));
				}
				
			}
			
			if(tmpSupp > 1)
			{
				tmpSupp = 1;
			}
			
			curBlock.WeightSupport = tmpSupp;
			initialized.Add(feedCoord.CurCoord);
			locOrder.Remove(feedCoord.CurCoord);
		}
		
		RenderData.GlobalStartLogic();
	}
	
	/// <summary>
	/// Adding blocks: each new block takes its generation from its lowest neighbor plus one. The
	/// change then spreads to any neighbor whose generation would drop, so only the affected region
	/// is revisited.
	/// </summary>
	void CalculateIncrementWeights(List<BlockCoord> toAdd)
	{
		HashSet<BlockCoord> locOrder = new HashSet<BlockCoord>();
		Queue<BlockCoordEx> weightQueue = new Queue<BlockCoordEx>();
		
		BlockBehavior curBlock, neighBlock;
		BlockCoord locCoord;
		BlockCoordEx feedCoord;
		
		foreach(BlockCoord bc in toAdd)
		{
			curBlock = RenderData.GetBlock(bc);
			if(curBlock != null)
			{
				if(curBlock.floor <= RenderData.baseLevel)
				{
					curBlock.WeightGeneration = 0;
				}
				else
				{
					curBlock.WeightGeneration = curBlock.GetMinNeighborGen() + 1;
					// GetMinNeighborGen + 1 can overflow to negative when every neighbor holds the
					// sentinel. The result is clamped back to the sentinel so the block still
					// counts as unsupported.
					if(curBlock.WeightGeneration < 0)
						curBlock.WeightGeneration = 2147481647;
				}
				locOrder.Add(bc);
				weightQueue.Enqueue(new BlockCoordEx(bc, curBlock.WeightGeneration));
			}
		}
		
		///Now apply to the world around
		float tmpSupp = 0.0f;
		while(weightQueue.Count > 0)
		{
			tmpSupp = 0;
			feedCoord = weightQueue.Dequeue();
			curBlock = RenderData.GetBlock(feedCoord.CurCoord);
			curBlock.WeightGeneration = feedCoord.WeightGen;
			
			if(curBlock.NeighborExists(NEIGHBOR_TYPE.Vertical, 1) && curBlock.support > 0.0f)
			{
				locCoord = feedCoord.CurCoord.GetNeighbor(NEIGHBOR_TYPE.Vertical, 1);
				neighBlock = RenderData.GetBlock(locCoord);
				if(neighBlock != null)
				{
					// A neighbor is re-queued only when the new path gives it a strictly lower
					// generation. This keeps the flood from cycling.
					if(neighBlock.WeightGeneration > feedCoord.WeightGen + 1)
					{
						locOrder.Add(locCoord);
						weightQueue.Enqueue(new BlockCoordEx(locCoord, feedCoord.WeightGen + 1));
					}
				}
			}
			
			
			//calculate support and propogate
			if(feedCoord.WeightGen == 0)
			{
				tmpSupp = 1.0f;
			}
			else
			{
				float support = 0;
				int numSupports = 0;
				
				//if the one directly beneath exists, has support, and has a weight generation of 1 less, we get full support
				neighBlock = curBlock.GetNeighbor(NEIGHBOR_TYPE.Vertical, -1);
				//only account for the one directly below if it exists and has support
				if(neighBlock != null && neighBlock.support > 0)
				{
					tmpSupp += neighBlock.support;
				}
				
				foreach(NEIGHBOR_TYPE dir in BlockBehavior.NeighborsSides)
				{
					for(int dirFlags = -1; dirFlags < 2; dirFlags += 2)
					{
						locCoord = feedCoord.CurCoord.GetNeighbor(dir, dirFlags);
						neighBlock = curBlock.GetNeighbor(dir, dirFlags);
						if(neighBlock != null)
						{
							if(neighBlock.WeightGeneration > feedCoord.WeightGen + 1)
							{
								locOrder.Add(locCoord);
								weightQueue.Enqueue(new BlockCoordEx(locCoord, curBlock.WeightGeneration + 1));
							}
							else if(neighBlock.WeightGeneration < feedCoord.WeightGen) //exists
							{
								if(neighBlock.WeightSupport > support)
								{
									support = neighBlock.WeightSupport;
								}
								numSupports++;
							}
						}
					}
				}
				
				if(numSupports > 0)
				{
					// This uses the same 1 - 1/2^n weighting as the full pass. For example, best
					// 1.0 with 3 sides gives 0.875. Keep the formula identical in all three weight
					// passes, or incremental updates will drift from a full reload.
					tmpSupp += support * (1 - 1 / Mathf.Pow(2, numSupports));
				}
			}
		
			if(tmpSupp > 1)
			{
				tmpSupp = 1;
			}
			curBlock.WeightSupport = tmpSupp;
			
			locOrder.Remove(feedCoord.CurCoord);
		}
	}
	
	/// <summary>
	/// Removal pass, in stages. First the removed blocks are cleared and every block whose
	/// generation chain ran through them is collected. Those blocks are then reset to the sentinel.
	/// Next, the leaf blocks that still touch untouched, settled blocks are found. Generations are
	/// regrown from those leaves in ascending order, and any touched block never reached is finally
	/// removed.
	/// </summary>
	void CalculateIncrementWeightRemove(List<BlockCoord> toAdd)
	{
		HashSet<BlockCoord> locOrder = new HashSet<BlockCoord>();
		
		List<BlockCoord> touchedNodes = new List<BlockCoord>(200);
		Queue<BlockCoordEx> feedQueue = new Queue<BlockCoordEx>();
		
		List<BlockCoordEx> leafNode = new List<BlockCoordEx>(100);
		Queue<BlockCoordEx> weightQueue = new Queue<BlockCoordEx>();
		
		HashSet<BlockCoord> initialized = new HashSet<BlockCoord>();
		HashSet<BlockCoord> cuttable = new HashSet<BlockCoord>();
		
		BlockBehavior curBlock, neighBlock;
		BlockCoord locCoord;
		BlockCoordEx feedCoord;
		
		//set the base
		foreach(BlockCoord bc in toAdd)
		{
			curBlock = RenderData.GetBlock(bc);
			
			Debug.Log(string.Format("Start! Floor: {0}, X: {1}, Y: {2}", bc.Floor, bc.X, bc.Y));
			
			locOrder.Add(bc);
			
			///Reflect that you're changing!
			locCoord = bc.GetNeighbor(NEIGHBOR_TYPE.Vertical, 1);
			neighBlock = RenderData.GetBlock(locCoord);
			// The block above only depends on this one when this block carries support and has the
			// lower generation. Otherwise the block above is grounded some other way and is left
			// out of the rebuild.
			if(neighBlock != null && (curBlock.support > 0) && curBlock.WeightGeneration < neighBlock.WeightGeneration)
			{
				feedQueue.Enqueue(new BlockCoordEx(locCoord, neighBlock.WeightGeneration));
				locOrder.Add(locCoord);
				Debug.Log("Floor: " + locCoord.Floor + ", X: " + locCoord.X + ", Y: " + locCoord.Y);
			}
			
			foreach(NEIGHBOR_TYPE dir in BlockBehavior.NeighborsSides)
			{
				for(int dirFlags = -1; dirFlags < 2; dirFlags += 2)
				{
					//defaults don't care
					locCoord = bc.GetNeighbor(dir, dirFlags);
					neighBlock = RenderData.GetBlock(locCoord);
					if(neighBlock != null && curBlock.WeightGeneration < neighBlock.WeightGeneration)
					{
						feedQueue.Enqueue(new BlockCoordEx(locCoord, neighBlock.WeightGeneration));
						locOrder.Add(locCoord);
						Debug.Log(string.Format("Floor: {0}, X: {1}, Y: {2}", locCoord.Floor, locCoord.X, locCoord.Y));
					}
				}
			}
			
			
			// The grid cell is cleared only after its neighbors have been read through it, because
			// GetBlock on this coordinate returns null afterwards.
			RenderData.levels[bc.Floor].SetCoord(bc.X, bc.Y, 0, blockData, null);
			RenderData.levels[bc.Floor].SetCoordWeights(bc.X, bc.Y, 2147481647, 0.0f);
		}
		
		while(feedQueue.Count > 0)
		{
			feedCoord = feedQueue.Dequeue();
			touchedNodes.Add(feedCoord.CurCoord);
			curBlock = RenderData.GetBlock(feedCoord.CurCoord);
			if(curBlock == null)
				continue;
			
			foreach(NEIGHBOR_TYPE dir in BlockBehavior.NeighborsAll)
			{
				// Vertical neighbors start at +1, so the flood only spreads upward. Blocks below a
				// removed block cannot have depended on it.
				for(int dirFlags = (dir == NEIGHBOR_TYPE.Vertical) ? 1 : -1; dirFlags < 2; dirFlags += 2)
				{
					//defaults don't care
					locCoord = feedCoord.CurCoord.GetNeighbor(dir, dirFlags);
					neighBlock = RenderData.GetBlock(locCoord);
					if(neighBlock != null && !toAdd.Contains(locCoord) && curBlock.WeightGeneration < neighBlock.WeightGeneration)
					{
						if(dir != NEIGHBOR_TYPE.Vertical || (curBlock != null && curBlock.support > 0))
						{
							if(!locOrder.Contains(locCoord))
							{
								feedQueue.Enqueue(new BlockCoordEx(locCoord, neighBlock.WeightGeneration));
								locOrder.Add(locCoord);
								Debug.Log("Floor: " + locCoord.Floor + ", X: " + locCoord.X + ", Y: " + locCoord.Y);
							}
						}
					}
				}
			}
		}
		
		Debug.Log(string.Format("Broken node count: {0}", touchedNodes.Count));
		
		foreach(BlockCoord bc in touchedNodes)
		{
			curBlock = RenderData.GetBlock(bc);
			if(curBlock != null)
			{
				curBlock.WeightGeneration = 2147481647;
			}
		}
		
		//find leaf nodes
		bool isLeafNode;
		foreach(BlockCoord bc in touchedNodes)
		{
			isLeafNode = false;
			
			//is there change?
			curBlock = RenderData.GetBlock(bc);
			if(curBlock != null)
			{
				foreach(var dir in BlockBehavior.NeighborsAll)
				{
					// Vertical neighbors are only checked downward here (dirFlags -1), matching
					// the rule that a block rests on the one beneath it.
					for(int dirFlags = -1; dirFlags < ((dir == NEIGHBOR_TYPE.Vertical) ? 0 : 2); dirFlags += 2)
					{
						//defaults don't care
						locCoord = bc.GetNeighbor(dir, dirFlags);
						neighBlock = RenderData.GetBlock(locCoord);
						if(neighBlock != null && (dir != NEIGHBOR_TYPE.Vertical || curBlock.support > 0))
						{
							if(!locOrder.Contains(locCoord))
							{			
								isLeafNode = true;
								Debug.Log(string.Format("Leaf Floor: {0}, X: {1}, Y: {2}", bc.Floor, bc.X, bc.Y));
								break;
							}
						}
					}
					 
					if(isLeafNode)
					{
						break;
					}
				}
			}
			
			if(isLeafNode)
			{
				// The starting generation is one more than the lowest settled neighbor outside the
				// broken set. leafNode.Sort() then orders the leaves so those nearest the ground
				// are fed first.
				leafNode.Add(new BlockCoordEx(bc, curBlock.GetMinNeighborGen(locOrder) + 1));
				cuttable.Add(bc);
			}
		}
		
		Debug.Log(string.Format("Leaf node count: {0}", leafNode.Count));
		
		
		// If nothing in the broken set touches a settled block, the whole set is cut off from the
		// ground and is removed at once.
		if(leafNode.Count == 0 && touchedNodes.Count > 0)
		{
			foreach(BlockCoord co in touchedNodes)
			{
				RemoveBlockRaw(co.Floor, new BlockGridCoord(co.X, co.Y));
			}
			
			return;
		}
		
		leafNode.Sort();
		
		for(int i = 0; i < leafNode.Count; i++)
		{
			weightQueue.Enqueue(leafNode[i]);
		}
		
		leafNode.Clear();
		
		int maxWeightGen = int.MaxValue;
		
		if(weightQueue.Count > 0)
		{
			maxWeightGen = weightQueue.Peek().WeightGen;
		}
		
		// Only leaves up to the current lowest generation are fed in. Higher ones wait, so a block
		// gets its generation from the nearest grounded side first.
		while(weightQueue.Count > 0 && weightQueue.Peek().WeightGen <= maxWeightGen)
		{
			feedQueue.Enqueue(weightQueue.Dequeue());
		}
		
		///Now apply to the world around
		float tmpSupp = 0.0f;
		while(feedQueue.Count > 0)
		{
			tmpSupp = 0;
			feedCoord = feedQueue.Dequeue();
			if(locOrder.Contains(feedCoord.CurCoord))
			{
				curBlock = RenderData.GetBlock(feedCoord.CurCoord);
				if(curBlock != null)
				{
					curBlock.WeightGeneration = curBlock.GetMinNeighborGen(locOrder) + 1;
					
					if(curBlock.NeighborExists(NEIGHBOR_TYPE.Vertical, 1) && curBlock.support > 0.0f)
					{
						locCoord = feedCoord.CurCoord.GetNeighbor(NEIGHBOR_TYPE.Vertical, 1);
						neighBlock = RenderData.GetBlock(locCoord);
						if(neighBlock != null && locOrder.Contains(locCoord) && !initialized.Contains(locCoord))
						{
							feedQueue.Enqueue(new BlockCoordEx(locCoord, curBlock.WeightGeneration + 1));
						}
					}
					
					
					//calculate support and propogate
					if(curBlock.WeightGeneration == 0)
					{
						tmpSupp = 1.0f;
					}
					else
					{
						//if the one directly beneath exists, has support, and has a weight generation of 1 less, we get full support
						float support = 0;
						int numSupports = 0;
						neighBlock = curBlock.GetNeighbor(NEIGHBOR_TYPE.Vertical, -1);
						//only account for the one directly below if it exists and has support
						if(neighBlock != null && neighBlock.support > 0)
						{
							tmpSupp += neighBlock.support;
						}
							
						foreach(NEIGHBOR_TYPE dir in BlockBehavior.NeighborsSides)
						{
							for(int dirFlags = -1; dirFlags < 2; dirFlags += 2)
							{
								//defaults don't care
								locCoord = feedCoord.CurCoord.GetNeighbor(dir, dirFlags);
								neighBlock = curBlock.GetNeighbor(dir, dirFlags);
								if(neighBlock != null && !initialized.Contains(locCoord))
								{
									if(locOrder.Contains(locCoord))
									{
										feedQueue.Enqueue(new BlockCoordEx(locCoord, curBlock.WeightGeneration + 1));
									}
									else if(neighBlock.WeightGeneration < curBlock.WeightGeneration) //exists
									{
										if(neighBlock.WeightSupport > support)
										{
											support = neighBlock.WeightSupport;
										}
										numSupports++;
									}
								}
							}
						}
						
						if(numSupports > 0)
						{
							// This uses the same support formula as the other passes. Only sides
							// already settled outside locOrder with a lower generation count as
							// support.
							tmpSupp += support * (1 - 1 / Mathf.Pow(2, numSupports));
						}
					}
					
					Debug.Log(string.Format("{0} > {1}?", curBlock.WeightGeneration, 2147481646));
					// A generation above the sentinel threshold, or a negative one from int
					// overflow, means no path to the ground was found, so the block is removed as
					// unsupported.
					if(curBlock.WeightGeneration < 0 || curBlock.WeightGeneration > 2147481646)//dummy generation check
					{
						RemoveBlockRaw(feedCoord.CurCoord.Floor, new BlockGridCoord(feedCoord.CurCoord.X, feedCoord.CurCoord.Y));
					}
					
					if(tmpSupp > 1)
					{
						tmpSupp = 1;
					}
					
					curBlock.WeightSupport = tmpSupp;
				}
				
				locOrder.Remove(feedCoord.CurCoord);
				initialized.Add(feedCoord.CurCoord);
			}
			
			//if nothing is left, add the minimum resurrection
			if(feedQueue.Count > 0)
			{
				if(maxWeightGen < feedQueue.Peek().WeightGen)
				{
					maxWeightGen = feedQueue.Peek().WeightGen;
				}
			}
			
			// Once the working queue runs empty, the next waiting leaves are released even if
			// their generation is higher, so every leaf is eventually processed.
			while(weightQueue.Count > 0 && (weightQueue.Peek().WeightGen <= maxWeightGen || feedQueue.Count == 0))
			{
				feedQueue.Enqueue(weightQueue.Dequeue());
			}
		}
		
		foreach(BlockCoord bc in touchedNodes)
		{
			BlockBehavior bb = RenderData.GetBlock(bc);
			// A touched block that was never reached, or that ended with a sentinel or overflowed
			// generation, has no support path and is removed.
			if(!initialized.Contains(bc) || (bb != null && (bb.WeightGeneration < 0 || bb.WeightGeneration > 2147481646)))
			{
				RemoveBlockRaw(bc.Floor, new BlockGridCoord(bc.X, bc.Y));
			}
		}
	}
}
