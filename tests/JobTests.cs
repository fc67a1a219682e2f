/*
 * Checks that requested jobs are taken by a mage who walks to the cell and builds, destroys or
 * places furniture, and also checks cancelling, waiting on unreachable cells, climbing stairs and
 * resuming after a save. Requests go in as messages through World.Send or as typed lines through
 * HostInput.Run. Each test then runs frames until the expected block or job count holds, within a
 * frame limit. FrameWithNoMageOn checks mage positions after each frame, so walking rules are
 * tested for the whole run and not only at its end.
 */
using NUnit.Framework;
using UnityEngine;

/// <summary>
/// A request made by the player is carried out by a mage who walks there.
/// </summary>
[TestFixture]
public class JobTests : WorldFixture
{
	static void RequestWall(BlockCoord cell)
	{
		// Both corners are the same cell, so the grid covers one cell; 3 is the wall's block
		// index.
		World.Send(new ActionMessage_PlaceGrid(cell, cell, 3, MenuAction.BuildWall, false, false));
	}

	/// <summary>
	/// The mage who gained Prestidigitation experience.
	/// </summary>
	static MageBehavior Builder()
	{
		// Counts on only the builder having gained experience; returns the first such mage, or
		// null if none did.
		foreach(MageBehavior mage in Object.FindObjectsOfType(typeof(MageBehavior)))
		{
			if(mage.knowledge[KnowledgeType.Prestidigitation].levelExp > 0)
				return mage;
		}
		return null;
	}

	[Test]
	public void WallIsBuiltByAMageWhoWalkedNextToIt()
	{
		BlockCoord wall = new BlockCoord(0, 20, 22);
		RequestWall(wall);
		World.RunUntil(() => World.Cell(0, 20, 22).blockID == 3, 2000, "the wall stands");

		// Building a wall also puts a floor block (1) on the cell one floor up.
		Assert.AreEqual(1, World.Cell(1, 20, 22).blockID, "its floor on top");
		Assert.IsFalse(World.Cell(0, 20, 22).buildQueued);
		Assert.IsFalse(BlockBuildQueue.Active.QueuedBlockExists(wall));
		MageBehavior builder = Builder();
		Assert.IsNotNull(builder, "a mage gained Prestidigitation experience");
		// 1.5 tiles allows a diagonal neighbour, which is about 1.41 tiles away.
		Assert.LessOrEqual(Vector3.Distance(builder.transform.position, World.Level.GetRealPos(wall)), 1.5f, "the builder stands next to the wall");
		// The marker and the alert are checked only after one more frame.
		EngineHost.RunFrame();
		Assert.IsEmpty(Object.FindObjectsOfType(typeof(BlockBuildAlert)), "the marker is gone");
		Assert.IsEmpty(Object.FindObjectsOfType(typeof(UITaskAlert)), "the alert is gone");
		Assert.AreEqual(0, World.JobCount);
	}

	[Test]
	public void ExperienceAtTheTopLevelAddsUpWithoutAHigherLevel()
	{
		// Every mage starts at level 5 with 999 experience, so one build should take the builder
		// to exactly 1000 with no level change.
		foreach(MageData mage in MageManager.Active.mageData)
		{
			if(mage != null)
				mage.knowledge[KnowledgeType.Prestidigitation] = new KnowledgeLevel(KnowledgeType.Prestidigitation, 5, 999);
		}
		RequestWall(new BlockCoord(0, 20, 22));
		World.RunUntil(() => World.Cell(0, 20, 22).blockID == 3, 2000, "the wall stands");

		int gained = 0;
		foreach(MageBehavior mage in Object.FindObjectsOfType(typeof(MageBehavior)))
		{
			Assert.AreEqual(5, mage.knowledge[KnowledgeType.Prestidigitation].level);
			if(mage.knowledge[KnowledgeType.Prestidigitation].levelExp == 1000)
				gained++;
		}
		// Exactly one mage may reach 999 + 1 = 1000; the others stay at 999.
		Assert.AreEqual(1, gained, "the builder's experience");
	}

	[Test]
	public void RemoveRequestTakesAWallDown()
	{
		BlockCoord wall = new BlockCoord(0, 20, 22);
		World.Level.CreateBlock(wall, 3);
		EngineHost.RunFrames(2);
		// Block 0 with MenuAction.Destroy asks for the wall to be removed; the job appears after
		// one frame.
		World.Send(new ActionMessage_PlaceGrid(wall, wall, 0, MenuAction.Destroy, true, false));
		EngineHost.RunFrame();
		Assert.IsInstanceOf<MageFireballBehavior>(World.Jobs()[0].behavior);

		World.RunUntil(() => World.Cell(0, 20, 22).blockID != 3, 2000, "the wall is down");
		// The base floor takes back its ground; the floor that stood on the wall goes with it.
		Assert.AreEqual(5, World.Cell(0, 20, 22).blockID);
		Assert.AreEqual(0, World.Cell(1, 20, 22).blockID);
		// The job must leave the lists within 10 frames of the wall going down.
		World.RunUntil(() => World.JobCount == 0, 10, "the job is done");
		// The pieces fall, hit the ground and explode.
		World.RunUntil(() => Object.FindObjectsOfType(typeof(BlockDeath)).Length == 0, 100, "the pieces are gone");
		Assert.IsNotEmpty(Object.FindObjectsOfType(typeof(KillParticle)), "in an explosion");
	}

	[Test]
	public void FurnitureRequestPlacesFurnitureAndItsStation()
	{
		BlockCoord desk = new BlockCoord(0, 20, 19);
		// The furniture is in the build queue straight after the message, before any frame runs.
		World.Send(new ActionMessage_BuildFurniture(desk, 1, MenuAction.BuildFurniture));
		Assert.IsTrue(BlockBuildQueue.Active.QueuedFurnExists(desk));

		World.RunUntil(() => StationManager.Active.stations.ContainsKey(new StationKey(desk, Station_Type.Study)), 2000, "the desk's station registers");
		Assert.IsFalse(BlockBuildQueue.Active.QueuedFurnExists(desk));
		Assert.AreEqual(0, World.JobCount);
	}

	[Test]
	public void UnreachableJobWaitsUntilAFloorAppearsBesideIt()
	{
		// Walls close the corner cell off from the rest of the floor.
		World.Level.CreateBlock(new BlockCoord(0, 21, 18), 3);
		// With walls at (21,18), (21,19) and (22,19), the cell (22,18) has no open floor beside
		// it.
		World.Level.CreateBlock(new BlockCoord(0, 21, 19), 3);
		World.Level.CreateBlock(new BlockCoord(0, 22, 19), 3);
		EngineHost.RunFrames(3);
		RequestWall(new BlockCoord(0, 22, 18));
		// A job that cannot be reached goes into the failed list rather than being dropped.
		World.RunUntil(() => JobManager.Active.data.failed.Count == 1, 1000, "the job is put aside");

		// No frame runs before the check, so creating the block must move the failed job back
		// straight away.
		World.Level.CreateBlock(new BlockCoord(0, 21, 19), 1);
		Assert.AreEqual(0, JobManager.Active.data.failed.Count, "a floor beside it puts it back");
		World.RunUntil(() => World.Cell(0, 22, 18).blockID == 3, 3000, "the wall is built");
	}

	[Test]
	public void MageClimbsAStairToBuildAbove()
	{
		World.Level.CreateBlock(new BlockCoord(0, 19, 22), 2);
		// A stair (2) puts its top (4) on the floor above.
		Assert.AreEqual(4, World.Cell(1, 19, 22).blockID, "the stair's top");
		EngineHost.RunFrames(3);
		// Only the top of the stair stands beside this cell.
		RequestWall(new BlockCoord(2, 19, 22));
		World.RunUntil(() => World.Cell(2, 19, 22).blockID == 3, 3000, "the wall is built");
		// The builder ends on floor 1, so it went up the stair and did not build from below.
		Assert.AreEqual(1, World.Level.GetBlockCoord(Builder().transform.position).Floor, "the builder went up");
	}

	[Test]
	public void CancelledJobIsNotBuilt()
	{
		BlockCoord wall = new BlockCoord(0, 20, 22);
		RequestWall(wall);
		// Twenty frames let the job get under way before it is cancelled.
		EngineHost.RunFrames(20);
		World.Send(new ActionMessage_CancelBuild(wall));

		// 600 frames would be enough for the wall to appear if the cancel had not removed the job.
		EngineHost.RunFrames(600);
		Assert.AreEqual(1, World.Cell(0, 20, 22).blockID, "still the floor");
		Assert.IsFalse(World.Cell(0, 20, 22).buildQueued);
		Assert.AreEqual(0, World.JobCount);
		Assert.IsEmpty(Object.FindObjectsOfType(typeof(BlockBuildAlert)));
		Assert.IsEmpty(Object.FindObjectsOfType(typeof(UITaskAlert)));
	}

	[Test]
	public void GameSavedMidJobGoesOnAfterLoading()
	{
		BlockCoord wall = new BlockCoord(0, 20, 22);
		RequestWall(wall);
		EngineHost.RunFrame();
		// Jobs() lists queued jobs first, then assigned, then failed, so this is the only job.
		MageBuildBehavior work = (MageBuildBehavior)World.Jobs()[0].behavior;
		World.RunUntil(() => work.progress > 300, 2000, "the work is under way");
		// A second mage is on its way to this one when the game is saved.
		RequestWall(new BlockCoord(0, 18, 18));
		EngineHost.RunFrame();
		// Saved while one job is past 300 progress and a second is assigned with its mage still
		// walking.
		LevelSerializer.Save(World.Level.RenderData, "saves/midjob.dat");

		World.Load("saves/midjob.dat");
		Assert.IsTrue(World.Cell(0, 20, 22).buildQueued);
		// Both jobs must come back as assigned, not queued again.
		Assert.AreEqual(2, JobManager.Active.data.assigned.Count, "the jobs are back with their mages");
		MageBuildBehavior loaded = (MageBuildBehavior)World.Jobs()[0].behavior;
		Assert.Greater(loaded.progress, 300f, "it goes on from where it was");
		World.RunUntil(() => World.Cell(0, 20, 22).blockID == 3, 1000, "the wall stands");
		World.RunUntil(() => World.Cell(0, 18, 18).blockID == 3, 2000, "the mage on its way built the other");
		EngineHost.RunFrame();
		Assert.IsEmpty(Object.FindObjectsOfType(typeof(BlockBuildAlert)));
	}

	/// <summary>
	/// Fails when a mage stands on a cell of that block; runs one frame.
	/// </summary>
	static void FrameWithNoMageOn(int blockID)
	{
		// The frame runs before the check, so the positions tested are the ones after this frame.
		EngineHost.RunFrame();
		foreach(MageBehavior mage in Object.FindObjectsOfType(typeof(MageBehavior)))
		{
			// GetBlockCoord counts a cell from its centre on; the one around the mage is half a tile
			// further.
			BlockCoord cell = World.Level.GetBlockCoord(mage.transform.position + new Vector3(0.5f, 0f, 0.5f));
			// The message names the cell, so a failure shows where the mage stood.
			Assert.AreNotEqual(blockID, World.Cell(cell.Floor, cell.X, cell.Y).blockID, "a mage at " + cell);
		}
	}

	[Test]
	public void MagesWalkOnlyOnFloorsToBuildARingOfWalls()
	{
		foreach(string line in new string[] { "key B", "frames 8", "key W", "" })
		{
			HostInput.Run(line);
		}
		// Picks the border of the 5 by 5 square from 18 to 22: 25 cells minus the 9 inside leaves
		// 16 walls.
		for(int x = 18; x <= 22; x++)
		{
			for(int y = 18; y <= 22; y++)
			{
				if(x == 18 || x == 22 || y == 18 || y == 22)
					HostInput.Run("click 0 " + x + " " + y);
			}
		}
		// Stops when the jobs run out or after 4000 frames; every frame fails if a mage stands on
		// a cell whose block is 5.
		for(int i = 0; i < 4000 && World.JobCount > 0; i++)
		{
			FrameWithNoMageOn(5);
		}
		Assert.AreEqual(0, World.JobCount, "all 16 built");
	}

	[Test]
	public void WallBuiltAcrossAMagesRouteStopsItAndItGoesAnotherWay()
	{
		foreach(MageBehavior mage in Object.FindObjectsOfType(typeof(MageBehavior)))
		{
			// Every mage starts at (18,18), so the route to (22,22) crosses the open floor.
			mage.transform.position = World.Level.GetRealPos(new BlockCoord(0, 18, 18));
		}
		RequestWall(new BlockCoord(0, 22, 22));
		AStarAI walker = null;
		// Waits for any pathfinder that has a path and keeps it in walker.
		World.RunUntil(() => (walker = (AStarAI)System.Array.Find(Object.FindObjectsOfType(typeof(AStarAI)), ai => ((AStarAI)ai).path != null)) != null, 100, "a mage sets off");
		Assert.GreaterOrEqual(walker.path.vectorPath.Length, 3, "a route of more than one step");
		// With at least 3 points, point 1 lies on the route but is not its end, so this wall
		// blocks the path already chosen.
		World.Level.CreateBlock(World.Level.GetBlockCoord(walker.path.vectorPath[1]), 3);
		for(int i = 0; i < 3000 && World.JobCount > 0; i++)
		{
			// Fails on any frame where a mage stands inside the new wall.
			FrameWithNoMageOn(3);
		}
		Assert.AreEqual(0, World.JobCount, "the job is done");
	}
}
