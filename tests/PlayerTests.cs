/*
 * Drives the player's input through HostInput lines such as key, click, hover, type and frames. It
 * then checks the menus, tools, windows and the changes they make to the world. Type runs the
 * lines in order against a fresh world from WorldFixture. Find returns a GameObject by name
 * through HostInput.FindActive, and a null result is read as that window or menu being closed.
 * Some checks reach past the input: SelectorName reads a private LevelRender field by reflection,
 * and SendMessage("OnClick") clicks a list entry directly.
 */
using System.IO;
using System.Reflection;
using NUnit.Framework;
using UnityEngine;

/// <summary>
/// The player's input, menus and windows, driven by the host's typed input.
/// </summary>
[TestFixture]
public class PlayerTests : WorldFixture
{
	static void Type(params string[] lines)
	{
		foreach(string line in lines)
		{
			HostInput.Run(line);
		}
	}

	static GameObject Find(string name)
	{
		return HostInput.FindActive(name);
	}

	/// <summary>
	/// Opens the build menu and picks an item by its shortcut, once the shortcuts are awake.
	/// </summary>
	static void Choose(string shortcut)
	{
		// The 8 frames between opening the menu and pressing the shortcut give the shortcuts time
		// to wake.
		Type("key B", "frames 8", "key " + shortcut, "");
	}

	[Test]
	public void BuildWallFromTheMenuQueuesAWallWhereClicked()
	{
		Choose("W");
		Assert.IsNull(Find("BuildMenu"), "the menu closed");
		Type("click 0 20 22", "");
		Assert.IsTrue(BlockBuildQueue.Active.QueuedBlockExists(new BlockCoord(0, 20, 22)));
		// The job's block index is 3, the wall the tool stands for.
		Assert.AreEqual(3, ((MageBuildBehavior)World.Jobs()[0].behavior).blockIndex);
	}

	[Test]
	public void DestroyToolQueuesAFireballOnTheWall()
	{
		World.Level.CreateBlock(new BlockCoord(0, 20, 22), 3);
		EngineHost.RunFrames(2);
		Choose("D");
		// The wall's face, seen from the floor cell beside it.
		Type("click 0 19 22", "");
		Assert.AreEqual(1, World.JobCount);
		Assert.IsInstanceOf<MageFireballBehavior>(World.Jobs()[0].behavior);
		// The target is the wall cell (20,22), not the floor cell (19,22) that was clicked.
		Assert.AreEqual(new BlockCoord(0, 20, 22), World.Jobs()[0].behavior.GetTarget());
	}

	[Test]
	public void SecondClickOnAQueuedCellKeepsItsOneJob()
	{
		World.Level.CreateBlock(new BlockCoord(0, 20, 22), 3);
		EngineHost.RunFrames(2);
		Choose("D");
		// The same face clicked twice still gives one fireball job.
		Type("click 0 19 22", "click 0 19 22");
		Assert.AreEqual(1, World.JobCount, "one fireball");
		World.RunUntil(() => World.Cell(0, 20, 22).blockID == 5, 2000, "the wall goes");

		// Picks the desk tool through the build menu's furniture item, waiting 8 frames after each
		// key so the shortcuts are awake.
		Type("key B", "frames 8", "key U", "frames 8", "key T", "");
		Type("click 0 20 19", "click 0 20 19");
		Assert.AreEqual(1, World.JobCount, "one desk");
		World.RunUntil(() => StationManager.Active.stations.ContainsKey(new StationKey(new BlockCoord(0, 20, 19), Station_Type.Study)), 2000, "the desk stands");
		// No job may remain within 10 frames of the desk's station appearing.
		World.RunUntil(() => World.JobCount == 0, 10, "no job left");
	}

	[Test]
	public void CancelToolDropsWhatIsPointedAt()
	{
		BlockCoord queued = new BlockCoord(0, 20, 22);
		// One queued wall and one destroy request give the two jobs counted below.
		World.Send(new ActionMessage_PlaceGrid(queued, queued, 3, MenuAction.BuildWall, false, false));
		BlockCoord wall = new BlockCoord(0, 18, 19);
		World.Level.CreateBlock(wall, 3);
		EngineHost.RunFrames(2);
		World.Send(new ActionMessage_PlaceGrid(wall, wall, 0, MenuAction.Destroy, true, false));
		EngineHost.RunFrames(2);
		Assert.AreEqual(2, World.JobCount);

		Choose("C");
		// The queued wall's marker and the wall to go, each by its face beside the cell.
		Type("click 0 21 22", "click 0 19 19", "");
		Assert.IsFalse(BlockBuildQueue.Active.QueuedBlockExists(queued));
		Assert.IsFalse(World.Cell(0, 20, 22).buildQueued);
		Assert.IsFalse(World.Cell(0, 18, 19).buildQueued);
		Assert.AreEqual(0, World.JobCount);
		Assert.IsEmpty(Object.FindObjectsOfType(typeof(BlockBuildAlert)));
		Assert.IsEmpty(Object.FindObjectsOfType(typeof(UITaskAlert)));
	}

	static string SelectorName()
	{
		// Reads the private mouseObj GameObject of the active LevelRender; copies made from a
		// prefab carry "(Clone)" in their names.
		return ((GameObject)typeof(LevelRender).GetField("mouseObj", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(World.Level)).name;
	}

	[Test]
	public void BlockToolBuildsWhatTheSelectorShows()
	{
		Choose("W");
		Assert.AreEqual("Wall(Clone)", SelectorName());
		Type("key Delete", "");
		// Delete switches the selector from the wall to the stair top, and the job built
		// afterwards uses block 4, the stair top.
		Assert.AreEqual("StairTop(Clone)", SelectorName());
		Type("click 0 20 22", "");
		Assert.AreEqual(4, ((MageBuildBehavior)World.Jobs()[0].behavior).blockIndex);
	}

	[Test]
	public void FloorKeysChangeTheFloorInView()
	{
		Type("key PageUp");
		// PageUp moves the view from the base floor to floor 1.
		Assert.AreEqual(1, World.Level.CurFloor);
		Type("key PageDown", "key PageDown");
		Assert.AreEqual(0, World.Level.CurFloor, "no floor below the base");
	}

	[Test]
	public void TurningTheViewChangesTheCutawayMask()
	{
		// End turns the view, which must change the cutaway mask.
		int before = World.Level.lookMask;
		Type("key End");
		Assert.AreNotEqual(before, World.Level.lookMask);
	}

	[Test]
	public void OptionCheckboxesSwitchCutaways()
	{
		Type("click WallCutaways");
		// One click turns wall cutaways off and leaves floor cutaways on.
		Assert.IsFalse(World.Level.cutawayWalls);
		Assert.IsTrue(World.Level.cutawayFloors);
		Type("click FloorCutaways", "click WallCutaways");
		Assert.IsFalse(World.Level.cutawayFloors);
		Assert.IsTrue(World.Level.cutawayWalls);
		// This last click turns floor cutaways back on, so both are on again.
		Type("click FloorCutaways");
	}

	/// <summary>
	/// The selected menu button's text, without the colour of its shortcut letter.
	/// </summary>
	static string SelectedLabel()
	{
		// Strips the "[000000]" colour tag and its "[-]" end tag, which mark the shortcut letter
		// in the label.
		return UICamera.selectedObject.GetComponentInChildren<UILabel>().text.Replace("[000000]", "").Replace("[-]", "");
	}

	[Test]
	public void BuildMenuOpensMovesAndClosesWithKeys()
	{
		Type("key B");
		Assert.IsNotNull(Find("BuildMenu"));
		// The Player object is inactive while the menu is open.
		Assert.IsNull(Find("Player"), "the player waits while the menu is open");
		Assert.AreEqual("Build Wall", SelectedLabel());

		// Three steps down from Build Wall reach the fourth item, Furniture....
		Type("key DownArrow", "key DownArrow", "key DownArrow");
		Assert.AreEqual("Furniture...", SelectedLabel());
		Type("key RightArrow");
		Assert.AreEqual("Study Desk", SelectedLabel(), "the flyout opened");

		Type("key Escape");
		Assert.IsNotNull(Find("BuildMenu"), "Escape closes the flyout only");
		Type("click button3", "click button3");
		// The count of open flyouts after the two clicks shows that the second click closed the
		// flyout the first one opened.
		Assert.AreEqual(6, Object.FindObjectsOfType(typeof(UIFlyout)).Length, "a second click closes the flyout");
		Type("key Escape", "");
		Assert.IsNull(Find("BuildMenu"));
		Assert.IsNotNull(Find("Player"));
	}

	[Test]
	public void SaveAsWritesAFileTheLoadListShowsAndAsksBeforeOverwriting()
	{
		World.Level.CreateBlock(new BlockCoord(0, 20, 22), 3);
		Type("click SaveAs");
		// The name is set on the input field directly, without typed keys.
		Find("Name").GetComponent<UIInput>().text = "slot1";
		Type("click SaveGame");
		Assert.IsTrue(File.Exists(Path.Combine("saves", "slot1.dat")));
		Assert.IsNull(Find("SaveWindow"), "the window closed");

		Type("click Load");
		UICheckbox entry = null;
		// Finds the list entry by its label and takes the checkbox on the label's parent.
		foreach(UILabel label in Find("Saves").GetComponentsInChildren<UILabel>())
		{
			if(label.text == "slot1")
				entry = label.transform.parent.GetComponent<UICheckbox>();
		}
		Assert.IsNotNull(entry, "the Load list shows it");

		// The name field still holds slot1, so saving again must ask before overwriting.
		Type("click SaveAs", "click SaveGame");
		Assert.IsNotNull(Find("OverwriteWindow"), "asks before overwriting");
		StringAssert.Contains("slot1", Find("Question").GetComponent<UILabel>().text);
		Type("click Yes");
		Assert.IsNull(Find("SaveWindow"));

		// The wall is removed before loading, so it can only come back from the save.
		World.Level.RemoveBlockFull(new BlockCoord(0, 20, 22));
		entry.SendMessage("OnClick");
		Type("click LoadGame", "");
		Assert.AreEqual(3, World.Cell(0, 20, 22).blockID, "the saved world is loaded");
	}

	[Test]
	public void SaveAsTakesATypedNameWhileTheOtherShortcutsWait()
	{
		// The B key is sent while the save window is open and must be ignored.
		Type("click SaveAs", "key B");
		Assert.IsNull(Find("BuildMenu"), "no menu while the window is open");
		Type("type slot2", "click SaveGame");
		Assert.IsTrue(File.Exists(Path.Combine("saves", "slot2.dat")));
		Type("key B");
		Assert.IsNotNull(Find("BuildMenu"), "the shortcuts are back");
	}

	[Test]
	public void EscapeClosesSaveAsAndLoadWithoutActing()
	{
		Type("click SaveAs", "type gone", "key Escape");
		Assert.IsNull(Find("SaveWindow"));
		Assert.IsFalse(File.Exists(Path.Combine("saves", "gone.dat")));
		Type("click Load", "key Escape");
		Assert.IsNull(Find("LoadWindow"));
	}

	[Test]
	public void LoadGameTakesAClickOnlyOnceTheNthSaveIsChecked()
	{
		// Starting from an empty folder leaves only the two saves made here in the list.
		if(Directory.Exists("saves"))
			Directory.Delete("saves", true);
		// "a" without the wall, then "ab" with it: the name field keeps what was typed.
		Type("click SaveAs", "type a", "click SaveGame");
		World.Level.CreateBlock(new BlockCoord(0, 20, 22), 3);
		Type("click SaveAs", "type b", "click SaveGame", "click Load", "click LoadGame", "");
		Assert.IsNotNull(Find("LoadWindow"), "nothing loaded before a save is checked");

		// The test does not assume the list's order, so it reads the name of entry 2 and expects
		// the wall only if that save is "ab".
		string second = Find("Saves").transform.GetChild(1).GetComponentInChildren<UILabel>().text;
		// Entries are numbered from 1, so this checks the second save.
		Type("click SaveEntry(Clone) 2", "click LoadGame", "");
		Assert.AreEqual(second == "ab" ? 3 : 1, World.Cell(0, 20, 22).blockID, "the second save is loaded");

		// Entry 1 is checked and Escape closes the window; when the list reopens nothing is
		// checked, so LoadGame loads nothing.
		Type("click Load", "click SaveEntry(Clone) 1", "key Escape", "click Load", "click LoadGame", "");
		Assert.IsNotNull(Find("LoadWindow"), "nothing checked in the list opened again");
	}

	[Test]
	public void MageLinesAndIconsAreReachedByNumberAndARestingHoverShowsATooltip()
	{
		Type("key M", "click MageLine(Clone) 3");
		Assert.AreEqual("Mage 3", Find("MageDetail").GetComponent<UIMageDetail>().mageNameLabel.text);
		// The five frames let the hover rest long enough for the tooltip to show; icon 2 is
		// Immolation.
		Type("hover Icon 2", "frames 5");
		Assert.AreEqual(UIKnowledgeTypeIcon.GetIconToolTip(KnowledgeType.Immolation), UITooltip.CurrentText);
		Type("hover Icon 1");
		Assert.IsNull(UITooltip.CurrentText, "hidden once the mouse goes elsewhere");
	}

	[Test]
	public void FileMenuNewStartsANewWorld()
	{
		World.Level.CreateBlock(new BlockCoord(0, 20, 22), 3);
		Type("click New", "");
		// New replaces the world, so the wall cell is back to floor (1) with five mages.
		Assert.AreEqual(1, World.Cell(0, 20, 22).blockID);
		Assert.AreEqual(5, Object.FindObjectsOfType(typeof(MageBehavior)).Length);
	}

	[Test]
	public void MaterialChoiceCountsWithItsButtons()
	{
		UILabel count = Find("Count").GetComponent<UILabel>();
		Type("click Add", "click Add");
		Assert.AreEqual("2", count.text);
		Type("click Subtract");
		Assert.AreEqual("1", count.text);
		// All sets the count to the maximum, 10; Add cannot go past it and Subtract cannot go
		// below 0.
		Type("click All");
		Assert.AreEqual("10", count.text);
		Type("click Add");
		Assert.AreEqual("10", count.text, "no more than all");
		Type("click None", "click Subtract");
		Assert.AreEqual("0", count.text, "no fewer than none");
	}

	[Test]
	public void MageWindowListsTheMagesAndAStudyBoxChangesAStudy()
	{
		Type("key M", "");
		Transform lines = Find("Lines").transform;
		// One line for each of the five mages.
		Assert.AreEqual(5, lines.childCount);
		UIStudyBox box = lines.GetChild(0).GetComponentInChildren<UIStudyBox>();
		// The first line's study box starts on; two clicks turn it off and back on again.
		Assert.IsTrue(box.parentMage.GetStudyOption(box.studyType));

		box.SendMessage("OnClick");
		Assert.IsFalse(box.parentMage.GetStudyOption(box.studyType));
		box.SendMessage("OnClick");

		lines.GetChild(1).SendMessage("OnClick");
		Assert.AreEqual(MageManager.Active.mageData[1].name, Find("MageDetail").GetComponent<UIMageDetail>().mageNameLabel.text, "a line shows its mage in the detail panel");
		Type("click MageButton");
	}

	[Test]
	public void CrystalPanelShowsTheCentreCrystalsPower()
	{
		UILabel power = Find("PowerText").GetComponent<UILabel>();
		// Waits up to 200 frames for the label to read 50.
		World.RunUntil(() => power.text == "50", 200, "the crystal's 50");
	}
}
