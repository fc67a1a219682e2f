/*
 * NUnit tests that place and remove blocks in the active LevelRender, then check the block data
 * and neighbor links it reports. Each test starts from a world reloaded in SetupWorld, so no test
 * depends on another's state. The checks read BlockRef fields and walk BlockBehavior.GetNeighbor,
 * expecting BlockBehavior.Nil where no cell exists. In a BlockCoord, Vertical neighbors differ in
 * the first component, XAxis in the second and YAxis in the third.
 */
using NUnit.Framework;
using UnityEngine;

// A series of tests on the grid system of the LevelRenderer
// Mostly focused for building, so equality checks are shallow
// object.Equals(a,b), check for null ID behavior 

[TestFixture]
[Category("GameReq")]
[Category("Block")]
public class BlockBehavior_Test  {

	BlockData BD;

	// Set up a world created from the demo map, every test is completely independent
    [SetUp]
    public void SetupWorld()
    {
        LevelRender.Active.ReloadNewWorld();
		NUnit.Framework.Internal.WorkItems.WorkItem.CurrentWorkItem.SetReady();
    }

    [Test]
	public void TestFloorAdd()
	{
		// Creating block 3 at (0,1,1) also fills the cell above, (1,1,1), with block ID 1 and
		// weightGen 1, as the asserts below expect.
		LevelRender.Active.CreateBlock(new BlockCoord(0, 1, 1), 3);
		BlockRef b = LevelRender.Active.RenderData.GetBlockRef(new BlockCoord(0, 1, 1));
		Assert.AreEqual(3, b.blockID);
		// The placed block reports weightGen 0 and full support of 1, while the cell above it
		// reports weightGen 1.
		Assert.AreEqual(0, b.weightGen);
		Assert.AreEqual(1f, b.weightSupport);
		Assert.IsNotNull(b.IDref);
		b = LevelRender.Active.RenderData.GetBlockRef(new BlockCoord(1, 1, 1));
		Assert.AreEqual(1, b.blockID);
		Assert.AreEqual(1, b.weightGen);
		Assert.AreEqual(1f, b.weightSupport);
		Assert.IsNotNull(b.IDref);
		Assert.Pass();
	}

    [Test]
	public void TestFloorDelete()
	{
		LevelRender.Active.CreateBlock(new BlockCoord(0, 1, 1), 3);
		LevelRender.Active.RemoveBlockFull(new BlockCoord(0, 1, 1));
		BlockRef b = LevelRender.Active.RenderData.GetBlockRef(new BlockCoord(0, 1, 1));
		// After full removal the cell holds blockID 5 rather than 0, yet it keeps weightGen 0,
		// support 1 and a non-null IDref.
		Assert.AreEqual(5, b.blockID);
		Assert.AreEqual(0, b.weightGen);
		Assert.AreEqual(1f, b.weightSupport);
		Assert.IsNotNull(b.IDref);
		Assert.Pass();
	}
	
	// Tests the ability to delete on a wall side
    [Test]
	public void TestFloorDeleteSide()
	{
		// Three blocks are placed so that (1,1,2) is an upper-level cell beside (1,1,1); removing
		// it must leave a truly empty cell.
		LevelRender.Active.CreateBlock(new BlockCoord(0, 1, 1), 3);
		LevelRender.Active.CreateBlock(new BlockCoord(1, 1, 1), 3);
		LevelRender.Active.CreateBlock(new BlockCoord(1, 1, 2), 3);
		LevelRender.Active.RemoveBlockFull(new BlockCoord(1, 1, 2));
		BlockRef b = LevelRender.Active.RenderData.GetBlockRef(new BlockCoord(1, 1, 2));
		// An empty cell expects blockID 0, weightGen int.MaxValue-2000 (2147481647), support 0 and
		// a null IDref.
		Assert.AreEqual(0, b.blockID);
		Assert.AreEqual(int.MaxValue-2000, b.weightGen);
		Assert.AreEqual(0f, b.weightSupport);
		Assert.IsNull(b.IDref);
		Assert.Pass();
	}

    [Test]
	public void TestFloorReAdd()
	{
		// Removes the floor and the cell above it, then recreates the floor; the cell above must
		// come back with ID 1 and weightGen 1, as in TestFloorAdd.
		LevelRender.Active.CreateBlock(new BlockCoord(0, 1, 1), 3);
		LevelRender.Active.RemoveBlockFull(new BlockCoord(0, 1, 1));
		LevelRender.Active.RemoveBlockFull(new BlockCoord(1, 1, 1));
		LevelRender.Active.CreateBlock(new BlockCoord(0, 1, 1), 3);
		BlockRef b = LevelRender.Active.RenderData.GetBlockRef(new BlockCoord(0, 1, 1));
		Assert.AreEqual(3, b.blockID);
		Assert.AreEqual(0, b.weightGen);
		Assert.AreEqual(1f, b.weightSupport);
		Assert.IsNotNull(b.IDref);
		b = LevelRender.Active.RenderData.GetBlockRef(new BlockCoord(1, 1, 1));
		Assert.AreEqual(1, b.blockID);
		Assert.AreEqual(1, b.weightGen);
		Assert.AreEqual(1f, b.weightSupport);
		Assert.IsNotNull(b.IDref);
		Assert.Pass();
	}

    [Test]
    public void TestOneAddition()
    {
		LevelRender.Active.CreateBlock(new BlockCoord(0, 1, 1), 3);
        // a is the placed block and b is the cell generated above it.
        BlockBehavior a = LevelRender.Active.RenderData.GetBlock(new BlockCoord(0, 1, 1));
        BlockBehavior b = LevelRender.Active.RenderData.GetBlock(new BlockCoord(1, 1, 1));

        // Nothing lies below a, so its downward neighbor is Nil, while its X and Y neighbors on
        // the same level resolve even though no blocks were placed there.
        Assert.AreEqual(BlockBehavior.Nil, a.GetNeighbor(NEIGHBOR_TYPE.Vertical, -1));
        Assert.AreEqual(new BlockCoord(1, 1, 1), a.GetNeighbor(NEIGHBOR_TYPE.Vertical, 1).GetBlockCoord());
        Assert.AreEqual(new BlockCoord(0, 0, 1), a.GetNeighbor(NEIGHBOR_TYPE.XAxis, -1).GetBlockCoord());
        Assert.AreEqual(new BlockCoord(0, 2, 1), a.GetNeighbor(NEIGHBOR_TYPE.XAxis, 1).GetBlockCoord());
        Assert.AreEqual(new BlockCoord(0, 1, 0), a.GetNeighbor(NEIGHBOR_TYPE.YAxis, -1).GetBlockCoord());
        Assert.AreEqual(new BlockCoord(0, 1, 2), a.GetNeighbor(NEIGHBOR_TYPE.YAxis, 1).GetBlockCoord());
		
        // b links back down to a, but its other five neighbors are Nil because nothing was placed
        // beside it on the upper level.
        Assert.AreEqual(new BlockCoord(0, 1, 1), b.GetNeighbor(NEIGHBOR_TYPE.Vertical, -1).GetBlockCoord());
		Assert.AreEqual(BlockBehavior.Nil, b.GetNeighbor(NEIGHBOR_TYPE.Vertical, 1));
        Assert.AreEqual(BlockBehavior.Nil, b.GetNeighbor(NEIGHBOR_TYPE.XAxis, -1));
        Assert.AreEqual(BlockBehavior.Nil, b.GetNeighbor(NEIGHBOR_TYPE.XAxis, 1));
        Assert.AreEqual(BlockBehavior.Nil, b.GetNeighbor(NEIGHBOR_TYPE.YAxis, -1));
        Assert.AreEqual(BlockBehavior.Nil, b.GetNeighbor(NEIGHBOR_TYPE.YAxis, 1));

        // Removes both cells again after the checks.
        LevelRender.Active.RemoveBlockFull(a.GetBlockCoord());
        LevelRender.Active.RemoveBlockFull(b.GetBlockCoord());
        Assert.Pass();
    }

    [Test]
    public void TestOneDelete()
    {
        LevelRender.Active.CreateBlock(new BlockCoord(0, 1, 1), 3);
        LevelRender.Active.CreateBlock(new BlockCoord(1, 1, 1), 3);
        BlockBehavior a = LevelRender.Active.RenderData.GetBlock(new BlockCoord(0, 1, 1));
        // Only the upper block is removed, and a is read through the reference fetched before the
        // removal.
        LevelRender.Active.RemoveBlockFull(new BlockCoord(1,1,1));

        Assert.AreEqual(BlockBehavior.Nil, a.GetNeighbor(NEIGHBOR_TYPE.Vertical, -1));
        // The upward neighbor at (1,1,1) must still resolve after its removal, and a's other five
        // links must be unchanged.
        Assert.AreEqual(new BlockCoord(1, 1, 1), a.GetNeighbor(NEIGHBOR_TYPE.Vertical, 1).GetBlockCoord());
        Assert.AreEqual(new BlockCoord(0, 0, 1), a.GetNeighbor(NEIGHBOR_TYPE.XAxis, -1).GetBlockCoord());
        Assert.AreEqual(new BlockCoord(0, 2, 1), a.GetNeighbor(NEIGHBOR_TYPE.XAxis, 1).GetBlockCoord());
        Assert.AreEqual(new BlockCoord(0, 1, 0), a.GetNeighbor(NEIGHBOR_TYPE.YAxis, -1).GetBlockCoord());
        Assert.AreEqual(new BlockCoord(0, 1, 2), a.GetNeighbor(NEIGHBOR_TYPE.YAxis, 1).GetBlockCoord());

        LevelRender.Active.RemoveBlockFull(a.GetBlockCoord());
        Assert.Pass();
    }

    [Test]
    public void TestTwoAddition()
    {
        // Places two floors next to each other along the Y axis; b and d are the cells generated
        // above them.
        LevelRender.Active.CreateBlock(new BlockCoord(0, 1, 1), 3);
        LevelRender.Active.CreateBlock(new BlockCoord(0, 1, 2), 3);

        BlockBehavior a = LevelRender.Active.RenderData.GetBlock(new BlockCoord(0, 1, 1));
        BlockBehavior b = LevelRender.Active.RenderData.GetBlock(new BlockCoord(1, 1, 1));
        BlockBehavior c = LevelRender.Active.RenderData.GetBlock(new BlockCoord(0, 1, 2));
        BlockBehavior d = LevelRender.Active.RenderData.GetBlock(new BlockCoord(1, 1, 2));
        
        Assert.AreEqual(BlockBehavior.Nil, a.GetNeighbor(NEIGHBOR_TYPE.Vertical, -1));
        Assert.AreEqual(new BlockCoord(1, 1, 1), a.GetNeighbor(NEIGHBOR_TYPE.Vertical, 1).GetBlockCoord());
        Assert.AreEqual(new BlockCoord(0, 0, 1), a.GetNeighbor(NEIGHBOR_TYPE.XAxis, -1).GetBlockCoord());
        Assert.AreEqual(new BlockCoord(0, 2, 1), a.GetNeighbor(NEIGHBOR_TYPE.XAxis, 1).GetBlockCoord());
        Assert.AreEqual(new BlockCoord(0, 1, 0), a.GetNeighbor(NEIGHBOR_TYPE.YAxis, -1).GetBlockCoord());
        Assert.AreEqual(new BlockCoord(0, 1, 2), a.GetNeighbor(NEIGHBOR_TYPE.YAxis, 1).GetBlockCoord());

        Assert.AreEqual(new BlockCoord(0, 1, 1), b.GetNeighbor(NEIGHBOR_TYPE.Vertical, -1).GetBlockCoord());
        Assert.AreEqual(BlockBehavior.Nil, b.GetNeighbor(NEIGHBOR_TYPE.Vertical, 1));
        Assert.AreEqual(BlockBehavior.Nil, b.GetNeighbor(NEIGHBOR_TYPE.XAxis, -1));
        Assert.AreEqual(BlockBehavior.Nil, b.GetNeighbor(NEIGHBOR_TYPE.XAxis, 1));
        Assert.AreEqual(BlockBehavior.Nil, b.GetNeighbor(NEIGHBOR_TYPE.YAxis, -1));
        // The upper cells link to each other along Y: b's +1 neighbor is d, and d's -1 neighbor is
        // b, while their other side links stay Nil.
        Assert.AreEqual(new BlockCoord(1, 1, 2), b.GetNeighbor(NEIGHBOR_TYPE.YAxis, 1).GetBlockCoord());

        Assert.AreEqual(BlockBehavior.Nil, c.GetNeighbor(NEIGHBOR_TYPE.Vertical, -1));
        Assert.AreEqual(new BlockCoord(1, 1, 2), c.GetNeighbor(NEIGHBOR_TYPE.Vertical, 1).GetBlockCoord());
        Assert.AreEqual(new BlockCoord(0, 0, 2), c.GetNeighbor(NEIGHBOR_TYPE.XAxis, -1).GetBlockCoord());
        Assert.AreEqual(new BlockCoord(0, 2, 2), c.GetNeighbor(NEIGHBOR_TYPE.XAxis, 1).GetBlockCoord());
        // c sees a as its -Y neighbor and still resolves (0,1,3) on +Y, where nothing was placed.
        Assert.AreEqual(new BlockCoord(0, 1, 1), c.GetNeighbor(NEIGHBOR_TYPE.YAxis, -1).GetBlockCoord());
        Assert.AreEqual(new BlockCoord(0, 1, 3), c.GetNeighbor(NEIGHBOR_TYPE.YAxis, 1).GetBlockCoord());

        Assert.AreEqual(new BlockCoord(0, 1, 2), d.GetNeighbor(NEIGHBOR_TYPE.Vertical, -1).GetBlockCoord());
        Assert.AreEqual(BlockBehavior.Nil, d.GetNeighbor(NEIGHBOR_TYPE.Vertical, 1));
        Assert.AreEqual(BlockBehavior.Nil, d.GetNeighbor(NEIGHBOR_TYPE.XAxis, -1));
        Assert.AreEqual(BlockBehavior.Nil, d.GetNeighbor(NEIGHBOR_TYPE.XAxis, 1));
        Assert.AreEqual(new BlockCoord(1, 1, 1), d.GetNeighbor(NEIGHBOR_TYPE.YAxis, -1).GetBlockCoord());
        Assert.AreEqual(BlockBehavior.Nil, d.GetNeighbor(NEIGHBOR_TYPE.YAxis, 1));

        // Removes all four cells: both floors and both generated upper cells.
        LevelRender.Active.RemoveBlockFull(a.GetBlockCoord());
        LevelRender.Active.RemoveBlockFull(b.GetBlockCoord());
        LevelRender.Active.RemoveBlockFull(c.GetBlockCoord());
        LevelRender.Active.RemoveBlockFull(d.GetBlockCoord());
        Assert.Pass();
    }
}
