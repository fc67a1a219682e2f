/*
 * Builds the game scene and its prefabs in code. Register makes the two shared block materials,
 * registers the explosion resource, and hands Build to EngineHost under the scene name. Start
 * leaves a GameLoad carrier that survives the level load, then loads that scene. Build creates the
 * managers, the player, the A* grid graph, a ground collider and the UI, and passes templates and
 * data into each component's fields. Each block or furniture prefab gets a drawn child using the
 * shared materials and a logic child that holds its scripts, so Register must run before Build.
 */
using System;
using System.Reflection;
using Pathfinding;
using UnityEngine;

/// <summary>
/// The game scene and its prefabs, built in code as the scene and prefab files held them. Objects
/// are created in the order they start (the game's script execution order). Art is a blank
/// placeholder: an empty mesh and plain materials.
/// </summary>
public static class GameScene
{
	/// <summary>
	/// RegisterScene and Application.LoadLevel both use this name, so the scene registered here is
	/// the one Start loads.
	/// </summary>
	public const string Name = "MageTowerProject";

	/// <summary>
	/// Shared by every DrawObject built here; they stay null until Register sets them.
	/// </summary>
	static Material normalMaterial;
	static Material alphaMaterial;

	/// <summary>
	/// Registers the scene and the resources the scripts load by name.
	/// </summary>
	public static void Register()
	{
		normalMaterial = new Material();
		normalMaterial.name = "Block";
		alphaMaterial = new Material();
		alphaMaterial.name = "BlockAlpha";
		// The same white as the normal material but with alpha 0.3; each DualRender gets it as its
		// alpha material.
		alphaMaterial.color = new Color(1f, 1f, 1f, 0.3f);

		// The explosion prefab is registered under the same name it was created with, and
		// KillParticle is its only script here.
		GameObject explosion = EngineHost.CreatePrefab("CubeExplosion");
		explosion.AddComponent<KillParticle>();
		EngineHost.RegisterResource("CubeExplosion", explosion);

		// Build is handed over rather than run here, so the scene's objects are made only when
		// EngineHost calls it for this name.
		EngineHost.RegisterScene(Name, Build);
	}

	/// <summary>
	/// Starts as the File menu would: a GameLoad carrier for a new world, or for the save file
	/// given, then the game scene.
	/// </summary>
	public static void Start(string savePath)
	{
		// A carrier found by the GameLoad tag is reused. Only a carrier made here gets a
		// GameLoadBehavior added.
		GameObject carrier = GameObject.FindWithTag("GameLoad");
		if(carrier == null)
		{
			carrier = new GameObject("GameLoad");
			carrier.AddComponent<GameLoadBehavior>();
		}
		GameLoadBehavior load = carrier.GetComponent<GameLoadBehavior>();
		// A null path means a new world. For example, Start(null) gives newLevel true and an empty
		// filePath, while Start("saves/a.dat") gives newLevel false and that path.
		load.newLevel = savePath == null;
		load.filePath = savePath ?? string.Empty;
		// The carrier must outlive the scene change that LoadLevel starts, or its newLevel and
		// filePath would be lost with the old scene.
		UnityEngine.Object.DontDestroyOnLoad(carrier);
		Application.LoadLevel(Name);
	}

	static void Build()
	{
		// MessageManager comes first because PlayerControllerNormal subscribes through
		// MessageManager.Root in its Awake, and Root finds the instance with FindObjectOfType.
		new GameObject("MessageManager").AddComponent<MessageManager>();

		BlockBuildQueue queue = new GameObject("BlockBuildQueue").AddComponent<BlockBuildQueue>();
		queue.queueTemplate = EngineHost.CreatePrefab("QueueMarker").transform;

		// LevelRender is made before the player, whose Start calls
		// LevelRender.Active.SpawnSelector.
		LevelRender level = new GameObject("LevelRender").AddComponent<LevelRender>();
		level.blockData = BuildBlockData();
		level.alertTemplate = BuildAlertTemplate();
		level.HUDRightStyle = new GUIStyle();
		// The scene held an empty level, which the build queue reads until the world is made.
		typeof(LevelRender).GetField("_renderData", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(level, new LevelData());

		// The furniture manager gets the study desk data and a fresh, empty save data object.
		FurnitureManager furniture = new GameObject("FurnitureManager").AddComponent<FurnitureManager>();
		furniture.furnData = BuildFurnitureData();
		furniture.data = new FurnitureManagerData();

		new GameObject("StationManager").AddComponent<StationManager>();
		new GameObject("JobManager").AddComponent<JobManager>();
		new GameObject("MageManager").AddComponent<MageManager>().magePrefab = BuildMagePrefab();
		new GameObject("UIManager").AddComponent<UIManager>();
		// This one controller is passed to both window openers below, for each UIParentChild to
		// hide and show.
		PlayerControllerNormal player = new GameObject("Player").AddComponent<PlayerControllerNormal>();

		// A 40 by 40 grid of 1-unit nodes centred on the origin, matching the 40 by 40 ground box
		// below. It uses eight neighbours but does not cut corners.
		GameObject pathfinder = new GameObject("AStar");
		AstarPath astar = pathfinder.AddComponent<AstarPath>();
		GridGraph graph = new GridGraph();
		graph.unclampedSize = new Vector2(40f, 40f);
		graph.nodeSize = 1f;
		graph.center = Vector3.zero;
		graph.neighbours = GridNeighbours.Eight;
		graph.cutCorners = false;
		// Each node's collision test uses a 0.9 by 0.9 shape against the Obstacles layer, which
		// BuildBlockData gives the logic child of Wall and Crystal.
		graph.collision.diameter = 0.9f;
		graph.collision.height = 0.9f;
		// Shifting 1 left by a layer number gives that layer's one-bit mask; for example, layer 3
		// gives 8.
		graph.collision.mask = 1 << (int)LayerReference.Obstacles;
		// The height test looks only at the Ground layer, which BuildBlockData gives to Floor,
		// Stair and StairTop.
		graph.collision.heightMask = 1 << (int)LayerReference.Ground;
		astar.astarData.AddGraph(graph);
		// AStarGraphExpand is given the LevelRender made above.
		pathfinder.AddComponent<AStarGraphExpand>().level = level;

		// Catches falling pieces; it lies below the reach of the graph's ground test, so the
		// graph counts only floor blocks as walkable, as the game does.
		GameObject ground = new GameObject("Ground");
		ground.layer = (int)LayerReference.Ground;
		BoxCollider groundBox = ground.AddComponent<BoxCollider>();
		// A centre of -0.35 and a height of 0.1 put the box between y -0.4 and y -0.3.
		groundBox.center = new Vector3(0f, -0.35f, 0f);
		groundBox.size = new Vector3(40f, 0.1f, 40f);

		// The UI follows the world objects. The build menu and mage window need the player for
		// their openers.
		BuildCrystalPanel();
		BuildBuildMenu(player);
		BuildFileMenu();
		BuildOptions();
		BuildMageWindow(player);
		BuildMaterialChoice();
		// UIVersionText writes into the UILabel on its own object each Update, so the label is
		// added beside it.
		UIVersionText version = Child(null, "Version").AddComponent<UIVersionText>();
		version.gameObject.AddComponent<UILabel>();
	}

	#region World prefabs

	/// <summary>
	/// Six block types with ids 1 to 6. For example, Wall is id 3 with floor id 1, weight 1 and
	/// support 1, has Outside placement, and sits on Obstacles with BlockNoMove. Ground has no
	/// logic scripts and stays on Default.
	/// </summary>
	static BlockData BuildBlockData()
	{
		BlockData data = ScriptableObject.CreateInstance<BlockData>();
		AddBlock(data, 1, 0, BlockPrefab("Floor", 0.5f, 0f, BlockBehavior.OutsidePlacement.Inside, LayerReference.Ground, typeof(BlockFloor)));
		AddBlock(data, 2, 4, BlockPrefab("Stair", 1f, 1f, BlockBehavior.OutsidePlacement.Inside, LayerReference.Ground, typeof(BlockFloor), typeof(BlockStairUpDown)));
		AddBlock(data, 3, 1, BlockPrefab("Wall", 1f, 1f, BlockBehavior.OutsidePlacement.Outside, LayerReference.Obstacles, typeof(BlockNoMove)));
		AddBlock(data, 4, 0, BlockPrefab("StairTop", 0.5f, 0f, BlockBehavior.OutsidePlacement.Inside, LayerReference.Ground, typeof(BlockFloor), typeof(BlockStairUpDown)));
		AddBlock(data, 5, 0, BlockPrefab("Ground", 0f, 1f, BlockBehavior.OutsidePlacement.Outside, LayerReference.Default));
		AddBlock(data, 6, 0, BlockPrefab("Crystal", 0f, 1f, BlockBehavior.OutsidePlacement.Outside, LayerReference.Obstacles, typeof(BlockNoMove), typeof(BlockCrystralPower)));
		return data;
	}

	/// <summary>
	/// Each block is named after its prefab, and its id, floor id and prefab come from the
	/// arguments.
	/// </summary>
	static void AddBlock(BlockData data, int id, int floorID, GameObject prefab)
	{
		Block block = new Block();
		block.ID = id;
		block.Name = prefab.name;
		block.floorID = floorID;
		block.PrefabObject = prefab;
		data.blocks.Add(block);
	}

	/// <summary>
	/// A block: BlockBehavior on the root, the model on a DrawObject child, the logic on a
	/// LogicObject child.
	/// </summary>
	static GameObject BlockPrefab(string name, float weight, float support, BlockBehavior.OutsidePlacement placement, LayerReference logicLayer, params Type[] logic)
	{
		GameObject root = EngineHost.CreatePrefab(name);
		GameObject draw = DrawObject(root);
		GameObject logicObject = PrefabChild(root, "LogicObject");
		logicObject.layer = (int)logicLayer;
		// Scripts are added in the order given; an empty list leaves the logic child with none.
		foreach(Type script in logic)
		{
			logicObject.AddComponent(script);
		}
		// BlockBehavior is added after both children exist, so its DrawObject and LogicObject can
		// be set at once.
		BlockBehavior block = root.AddComponent<BlockBehavior>();
		block.weight = weight;
		block.support = support;
		block.OutsideLocation = placement;
		block.DrawObject = draw.transform;
		block.LogicObject = logicObject.transform;
		return root;
	}

	/// <summary>
	/// Each drawn child gets an empty mesh and the shared normal material. Its DualRender gets both
	/// shared materials, so Register must have set them first.
	/// </summary>
	static GameObject DrawObject(GameObject root)
	{
		GameObject draw = PrefabChild(root, "DrawObject");
		draw.AddComponent<MeshFilter>().sharedMesh = new Mesh();
		draw.AddComponent<MeshRenderer>().sharedMaterials = new Material[] { normalMaterial };
		DualRender dual = draw.AddComponent<DualRender>();
		dual.normalMaterials.Add(normalMaterial);
		dual.alphaMaterials.Add(alphaMaterial);
		return draw;
	}

	/// <summary>
	/// One furniture entry: the study desk with id 1, whose logic child is a Study station. The
	/// Study Desk menu item's build index 1 matches this id.
	/// </summary>
	static FurnitureData BuildFurnitureData()
	{
		GameObject root = EngineHost.CreatePrefab("StudyDesk");
		GameObject draw = DrawObject(root);
		GameObject logicObject = PrefabChild(root, "LogicObject");
		logicObject.AddComponent<StationBehavior>().StationType = Station_Type.Study;
		FurnitureBehavior behavior = root.AddComponent<FurnitureBehavior>();
		behavior.DrawObject = draw.transform;
		behavior.LogicObject = logicObject.transform;

		Furniture desk = new Furniture("Study Desk");
		desk.ID = 1;
		desk.PrefabObject = root;
		FurnitureData data = ScriptableObject.CreateInstance<FurnitureData>();
		data.furniture.Add(desk);
		return data;
	}

	/// <summary>
	/// The mage prefab is on the Mage layer and carries movement, pathfinding and floor-change
	/// scripts next to MageBehavior.
	/// </summary>
	static GameObject BuildMagePrefab()
	{
		GameObject mage = EngineHost.CreatePrefab("Mage");
		mage.layer = (int)LayerReference.Mage;
		mage.AddComponent<MageBehavior>();
		mage.AddComponent<AStarAI>();
		mage.AddComponent<Seeker>();
		mage.AddComponent<CharacterController>();
		mage.AddComponent<FloorChangeBehavior>();
		return mage;
	}

	/// <summary>
	/// The task alert template has an icon sprite and a progress slider on child prefabs.
	/// </summary>
	static UITaskAlert BuildAlertTemplate()
	{
		GameObject root = EngineHost.CreatePrefab("TaskAlert");
		root.AddComponent<CopyLocation>();
		UITaskAlert alert = root.AddComponent<UITaskAlert>();
		alert.typeIcon = PrefabChild(root, "Icon").AddComponent<UISlicedSprite>();
		alert.progress = PrefabChild(root, "Progress").AddComponent<UISlider>();
		return alert;
	}

	#endregion

	#region UI

	/// <summary>
	/// The crystal power panel has two sliders and two labels, one of each for power and for
	/// stress.
	/// </summary>
	static void BuildCrystalPanel()
	{
		GameObject panel = Child(null, "CrystalPower");
		CrystalPowerBehavior crystal = panel.AddComponent<CrystalPowerBehavior>();
		crystal.power = Child(panel, "PowerSlider").AddComponent<UISlider>();
		crystal.stress = Child(panel, "StressSlider").AddComponent<UISlider>();
		crystal.powerText = Child(panel, "PowerText").AddComponent<UILabel>();
		crystal.stressText = Child(panel, "StressText").AddComponent<UILabel>();
	}

	/// <summary>
	/// The build menu and the button that opens it.
	/// </summary>
	static void BuildBuildMenu(PlayerControllerNormal player)
	{
		// The furniture submenu is built first so the Furniture item can point to it as its child
		// menu.
		MenuData furniture = ScriptableObject.CreateInstance<MenuData>();
		furniture.menuItems.Add(MenuItem("Study Desk", KeyCode.T, MenuAction.BuildFurniture, 1, null));
		MenuData root = ScriptableObject.CreateInstance<MenuData>();
		// Build indices 3, 1 and 2 are the block ids of Wall, Floor and Stair in BuildBlockData.
		// The Furniture item has no action and opens its submenu instead.
		root.menuItems.Add(MenuItem("Build Wall", KeyCode.W, MenuAction.BuildWall, 3, null));
		root.menuItems.Add(MenuItem("Build Floor", KeyCode.F, MenuAction.BuildFloor, 1, null));
		root.menuItems.Add(MenuItem("Build Stair", KeyCode.S, MenuAction.BuildStaircase, 2, null));
		root.menuItems.Add(MenuItem("Furniture", KeyCode.U, MenuAction.None, 0, furniture));
		// Destroy and Cancel carry build index 0. PlayerControllerNormal sets the cursor choice
		// only for a block tool with an id above 0.
		root.menuItems.Add(MenuItem("Destroy", KeyCode.D, MenuAction.Destroy, 0, null));
		root.menuItems.Add(MenuItem("Cancel", KeyCode.C, MenuAction.Cancel, 0, null));

		// The button and layer prefabs are given to UIMenuMaster as templates, not placed in the
		// scene.
		GameObject button = EngineHost.CreatePrefab("MenuButton");
		button.AddComponent<BoxCollider>();
		UIFlyout flyout = button.AddComponent<UIFlyout>();
		PrefabChild(button, "Label").AddComponent<UILabel>();
		// The shortcut wakes a moment after its layer opens, so the key that opened it doesn't pick.
		button.AddComponent<DelayBehavior>().toEnable = button.AddComponent<UIKeyClick>();
		GameObject layer = EngineHost.CreatePrefab("MenuLayer");
		UIFlyoutParent layerParent = layer.AddComponent<UIFlyoutParent>();
		// Buttons in a menu layer are laid out 120 units apart.
		layer.AddComponent<UIGrid>().cellWidth = 120f;

		GameObject menu = Child(null, "BuildMenu");
		UIMenuMaster master = menu.AddComponent<UIMenuMaster>();
		master.data = root;
		master.ButtonTemplate = flyout;
		master.MenuLayerTemplate = layerParent;

		Opener("BuildButton", menu, player, KeyCode.B);
	}

	/// <summary>
	/// A button that opens and closes a window, hiding the player while it is open.
	/// </summary>
	static void Opener(string name, GameObject window, PlayerControllerNormal player, KeyCode key)
	{
		// Clickable gives the opener the collider a click needs. Its UIParentChild gets the window
		// to open and the player to hide.
		GameObject opener = Clickable(null, name);
		UIParentChild parentChild = opener.AddComponent<UIParentChild>();
		parentChild.childMenu = window.transform;
		parentChild.playerController = player;
		// The shortcut key is B for the build menu and M for the mage window.
		opener.AddComponent<UIKeyClick>().shortcutKey = key;
	}

	static MenuItemData MenuItem(string name, KeyCode key, MenuAction action, int buildIndex, MenuData child)
	{
		MenuItemData item = new MenuItemData();
		item.DisplayName = name;
		item.shortcutKey = key;
		item.clickAction = action;
		item.buildIndex = buildIndex;
		item.childMenu = child;
		return item;
	}

	/// <summary>
	/// New, Load (and its window), Save, Save As (and its window) and Quit.
	/// </summary>
	static void BuildFileMenu()
	{
		GameObject fileMenu = Child(null, "FileMenu");
		fileMenu.tag = "FileMenu";
		Clickable(fileMenu, "New").AddComponent<GameNewClickBehavior>();

		GameObject loadWindow = Child(fileMenu, "LoadWindow");
		UILoadMenu loadMenu = loadWindow.AddComponent<UILoadMenu>();
		// Escape closes the load window.
		loadWindow.AddComponent<UIKeyDisable>().disableKey = KeyCode.Escape;
		GameObject entry = EngineHost.CreatePrefab("SaveEntry");
		entry.AddComponent<BoxCollider>();
		entry.AddComponent<UICheckbox>();
		PrefabChild(entry, "Label").AddComponent<UILabel>();
		loadMenu.buttonTemplate = entry.transform;
		loadMenu.gridRoot = Child(loadWindow, "Saves").AddComponent<UIGrid>();
		GameObject loadGame = Child(loadWindow, "LoadGame");
		loadGame.AddComponent<GameLoadClickBehavior>();
		// The Load Game collider starts disabled, so nothing can click it until it is enabled
		// again.
		loadMenu.loadBox = loadGame.AddComponent<BoxCollider>();
		loadMenu.loadBox.enabled = false;
		loadMenu.realText = Child(loadGame, "Label").AddComponent<UILabel>();
		loadMenu.realText.text = "Load";

		GameObject load = Clickable(fileMenu, "Load");
		load.tag = "LoadButton";
		load.AddComponent<UIButtonColor>().tweenTarget = Child(load, "Background");
		load.GetComponent<UIButtonColor>().tweenTarget.AddComponent<UISprite>();
		load.AddComponent<UIButtonSound>();
		// Clicking Load targets the load window. The Yes button below uses the same script in
		// Disable mode to close the save window.
		load.AddComponent<UIEnableClick>().toEnable = loadWindow.transform;

		Clickable(fileMenu, "Save").AddComponent<GameSaveClickBehavior>();

		GameObject saveWindow = Child(fileMenu, "SaveWindow");
		UISaveMenu saveMenu = saveWindow.AddComponent<UISaveMenu>();
		saveMenu.input = Child(saveWindow, "Name").AddComponent<UIInput>();
		// The name field has the keyboard while the window is open; the other shortcuts wait, and
		// Escape closes it.
		saveWindow.AddComponent<UISelectOnEnable>().toSelect = saveMenu.input.gameObject;
		saveWindow.AddComponent<UIDisableKeyClick>();
		saveWindow.AddComponent<UIKeyDisable>().disableKey = KeyCode.Escape;
		// The SaveGame button's script is given the save menu, which holds the typed name and the
		// overwrite window.
		Clickable(saveWindow, "SaveGame").AddComponent<GameSaveAsClickBehavior>().saveMenu = saveMenu;
		GameObject overwrite = Child(saveWindow, "OverwriteWindow");
		saveMenu.overwriteWindow = overwrite.transform;
		saveMenu.overwriteLabel = Child(overwrite, "Question").AddComponent<UILabel>();
		// Yes carries the plain save script and also closes the Save As window.
		GameObject yes = Clickable(overwrite, "Yes");
		yes.AddComponent<GameSaveClickBehavior>();
		UIEnableClick closeSave = yes.AddComponent<UIEnableClick>();
		closeSave.toEnable = saveWindow.transform;
		closeSave.enableMode = BoolToggle.Disable;

		GameObject saveAs = Clickable(fileMenu, "SaveAs");
		saveAs.AddComponent<UIEnableClick>().toEnable = saveWindow.transform;
		Clickable(fileMenu, "Quit").AddComponent<UIQuitClick>();

		// Both windows are hidden last, after all their children exist, so the children start
		// inactive too.
		loadWindow.SetActiveRecursively(false);
		saveWindow.SetActiveRecursively(false);
	}

	static void BuildOptions()
	{
		GameObject options = Child(null, "Options");
		// Both cutaway options start checked.
		Toggle(options, "WallCutaways", MenuToggleOption.WallCutaways);
		Toggle(options, "FloorCutaways", MenuToggleOption.FloorCutaways);
	}

	static void Toggle(GameObject parent, string name, MenuToggleOption option)
	{
		GameObject box = Clickable(parent, name);
		box.AddComponent<UICheckbox>().isChecked = true;
		box.AddComponent<UIToggleOption>().OptionType = option;
	}

	/// <summary>
	/// The mage window, opened by its button, and its detail panel.
	/// </summary>
	static void BuildMageWindow(PlayerControllerNormal player)
	{
		GameObject window = Child(null, "MageWindow");
		UIMageManagerWindow mages = window.AddComponent<UIMageManagerWindow>();
		mages.lineAnchor = Child(window, "Lines").AddComponent<UIGrid>();
		mages.headerAnchor = Child(window, "Headers").AddComponent<UIGrid>();
		mages.headerTemplate = IconPrefab("Header");

		GameObject detail = Child(window, "MageDetail");
		UIMageDetail mageDetail = detail.AddComponent<UIMageDetail>();
		mageDetail.knowledgeGrid = Child(detail, "Knowledge").AddComponent<UIGrid>();
		mageDetail.mageNameLabel = Child(detail, "Name").AddComponent<UILabel>();
		mageDetail.mageTitleLabel = Child(detail, "Title").AddComponent<UILabel>();
		GameObject knowledge = EngineHost.CreatePrefab("KnowledgeLine");
		UIKnowledgeDetail knowledgeDetail = knowledge.AddComponent<UIKnowledgeDetail>();
		GameObject levels = PrefabChild(knowledge, "Levels");
		knowledgeDetail.levelGrid = levels.AddComponent<UIGrid>();
		// One level sprite for each entry of expRequirement after the first, with objectID equal
		// to its level. For example, a length of 4 gives Level1 to Level3.
		for(int level = 1; level < KnowledgeLevel.expRequirement.Length; level++)
		{
			PrefabChild(levels, "Level" + level).AddComponent<UIEnableDisableSprite>().objectID = level;
		}
		knowledgeDetail.expSlider = PrefabChild(knowledge, "Exp").AddComponent<UISlider>();
		// The icon prefab is reparented under the knowledge line and becomes its sprite.
		GameObject icon = IconPrefab("Icon").gameObject;
		icon.transform.parent = knowledge.transform;
		knowledgeDetail.sprite = icon.transform;
		mageDetail.lineTemplate = knowledgeDetail;
		mages.detailWindow = mageDetail;

		GameObject line = EngineHost.CreatePrefab("MageLine");
		line.AddComponent<BoxCollider>();
		UIMageLine mageLine = line.AddComponent<UIMageLine>();
		mageLine.mageName = PrefabChild(line, "Name").AddComponent<UILabel>();
		mageLine.activitySprite = PrefabChild(line, "Activity").AddComponent<UISlicedSprite>();
		mageLine.checkboxParent = PrefabChild(line, "Studies").AddComponent<UIGrid>();
		// The study box is the checkbox template for each mage line. Its level label is shown by
		// UIStudyLevels.
		GameObject study = EngineHost.CreatePrefab("StudyBox");
		study.AddComponent<BoxCollider>();
		study.AddComponent<UICheckbox>();
		study.AddComponent<UIStudyBox>();
		study.AddComponent<UIStudyLevels>().levelLabel = PrefabChild(study, "Level").AddComponent<UILabel>();
		mageLine.checkboxTemplate = study.transform;
		mages.lineTemplate = mageLine;

		// The opener is made before the window is hidden; M opens it.
		Opener("MageButton", window, player, KeyCode.M);
		window.SetActiveRecursively(false);
	}

	static UISprite IconPrefab(string name)
	{
		GameObject icon = EngineHost.CreatePrefab(name);
		// Hovered for its tooltip.
		icon.AddComponent<BoxCollider>();
		UISprite sprite = icon.AddComponent<UISprite>();
		icon.AddComponent<UIKnowledgeTypeIcon>();
		icon.AddComponent<UITooltipSource>();
		return sprite;
	}

	static void BuildMaterialChoice()
	{
		GameObject choice = Child(null, "MaterialChoice");
		UIMaterialChoice material = choice.AddComponent<UIMaterialChoice>();
		material.countLabel = Child(choice, "Count").AddComponent<UILabel>();
		// With maxCount 10, Add stops at 10 and All jumps straight to 10.
		material.maxCount = 10;
		// One button per CountModify value, named after it (for example Add), each pointing back
		// to this choice.
		foreach(CountModify modify in Enum.GetValues(typeof(CountModify)))
		{
			GameObject button = Clickable(choice, modify.ToString());
			UICountModify count = button.AddComponent<UICountModify>();
			count.parent = material;
			count.modifyType = modify;
		}
	}

	#endregion

	/// <summary>
	/// With a null parent the object stays a scene root; these are plain objects, unlike
	/// PrefabChild's.
	/// </summary>
	static GameObject Child(GameObject parent, string name)
	{
		GameObject go = new GameObject(name);
		if(parent != null)
		{
			go.transform.parent = parent.transform;
		}
		return go;
	}

	/// <summary>
	/// A child with the collider that NGUI's camera needs to reach a widget.
	/// </summary>
	static GameObject Clickable(GameObject parent, string name)
	{
		GameObject go = Child(parent, name);
		go.AddComponent<BoxCollider>();
		return go;
	}

	/// <summary>
	/// PrefabChild makes a prefab part through CreatePrefab and places it under the given parent,
	/// which must not be null.
	/// </summary>
	static GameObject PrefabChild(GameObject parent, string name)
	{
		GameObject go = EngineHost.CreatePrefab(name);
		go.transform.parent = parent.transform;
		return go;
	}
}
