/*
 * Tests save files, the order of queued builds across floors, the block a type places on top of
 * itself, and the removal of blocks that lose their support. Each test starts from a new world.
 * Worlds are saved with LevelSerializer.Save and read back with World.Load, which reloads the
 * scene. The compared LevelData is kept from before the reload.
 */
using NUnit.Framework;
using UnityEngine;

/// <summary>
/// Save files, the build queue's order and the support of blocks.
/// </summary>
[TestFixture]
public class WorldTests : WorldFixture
{
	[Test]
	public void SavedWorldLoadsWithItsBlocksQueuedBuildAndFurniture()
	{
		World.Level.CreateBlock(new BlockCoord(0, 1, 1), 3);
		BlockCoord queued = new BlockCoord(0, 20, 22);
		World.Send(new ActionMessage_PlaceGrid(queued, queued, 3, MenuAction.BuildWall, false, false));
		BlockCoord desk = new BlockCoord(0, 19, 20);
		// The desk is created straight through FurnitureManager, without a job.
		FurnitureManager.Active.CreateFurniture(new FurnitureDetail(desk, 1));
		EngineHost.RunFrames(2);
		// The old LevelData is kept so the loaded one can be compared with it.
		LevelData saved = World.Level.RenderData;
		LevelSerializer.Save(saved, "saves/world.dat");

		World.Load("saves/world.dat");
		Assert.AreNotSame(saved, World.Level.RenderData);
		// The load makes a new object, yet its Equals must find the same floors.
		Assert.IsTrue(saved.Equals(World.Level.RenderData), "the floors come back");
		// The loaded wall must again have BlockNoMove on its logic object, not only its block id.
		Assert.IsNotNull(World.Level.RenderData.GetBlock(0, 1, 1).LogicObject.GetComponent<BlockNoMove>(), "the wall stands again");
		Assert.IsTrue(BlockBuildQueue.Active.QueuedBlockExists(queued), "the queued build");
		Assert.AreEqual(1, World.JobCount, "its job");
		Assert.IsTrue(StationManager.Active.stations.ContainsKey(new StationKey(desk, Station_Type.Study)), "the furniture");
	}

	[Test]
	public void QueuedBlockAboveAnotherWaitsForIt()
	{
		BlockCoord lower = new BlockCoord(0, 20, 22);
		BlockCoord upper = new BlockCoord(1, 20, 22);
		World.Send(new ActionMessage_PlaceGrid(lower, lower, 3, MenuAction.BuildWall, false, false));
		World.Send(new ActionMessage_PlaceGrid(upper, upper, 3, MenuAction.BuildWall, false, false));
		EngineHost.RunFrame();
		// The upper block has nothing under it yet, so only the lower wall gets a job.
		Assert.AreEqual(1, World.JobCount, "only the lower block is asked for");
		Assert.AreEqual(lower, World.Jobs()[0].behavior.GetTarget());
		Assert.IsTrue(BlockBuildQueue.Active.QueuedBlockExists(upper));

		// The 4000 frames cover two builds in a row.
		World.RunUntil(() => World.Cell(1, 20, 22).blockID == 3, 4000, "the upper block is built after the lower");
		Assert.AreEqual(3, World.Cell(0, 20, 22).blockID);
	}

	[Test]
	public void ABlockGetsTheFloorItsTypeNamesOnTopUpToTheTopFloor()
	{
		// A wall on floor 23 still puts its floor on floor 24, while a floor block (1) puts
		// nothing above it.
		World.Level.CreateBlock(new BlockCoord(23, 20, 22), 3);
		Assert.AreEqual(1, World.Cell(24, 20, 22).blockID, "a wall's floor on the top floor");
		World.Level.CreateBlock(new BlockCoord(1, 21, 22), 1);
		Assert.AreEqual(0, World.Cell(2, 21, 22).blockID, "nothing on top of a floor");
	}

	[Test]
	public void BlockLeftWithoutSupportIsRemoved()
	{
		// Two pillars of walls, joined at floor 2 by a bridge.
		for(int floor = 0; floor < 3; floor++)
		{
			// Left pillar at x 1, right pillar at x 3, each on floors 0 to 2; the bridge cell on
			// floor 2 is at x 2.
			World.Level.CreateBlock(new BlockCoord(floor, 1, 1), 3);
			World.Level.CreateBlock(new BlockCoord(floor, 3, 1), 3);
		}
		World.Level.CreateBlock(new BlockCoord(2, 2, 1), 3);

		// With the left pillar cut at floor 1, its top is still held through the bridge to the
		// right pillar.
		World.Level.RemoveBlockFull(new BlockCoord(1, 1, 1));
		Assert.AreEqual(3, World.Cell(2, 1, 1).blockID, "still held up through the bridge");
		Assert.AreEqual(3, World.Cell(2, 2, 1).blockID);

		// With both pillars cut at floor 1, all three cells on floor 2 fall, while the floor 0
		// blocks stay.
		World.Level.RemoveBlockFull(new BlockCoord(1, 3, 1));
		Assert.AreEqual(0, World.Cell(2, 1, 1).blockID, "nothing holds it up");
		Assert.AreEqual(0, World.Cell(2, 2, 1).blockID);
		Assert.AreEqual(0, World.Cell(2, 3, 1).blockID);
		Assert.AreEqual(3, World.Cell(0, 1, 1).blockID, "the ground pillars stand");
	}
}
