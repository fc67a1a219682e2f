using System;
using UnityEngine;

/// <summary>
/// One saved cell of a floor. The live block object is not saved.
/// </summary>
[Serializable]
public class BlockRef
{
	[SerializeField] public int blockID;
	[SerializeField] public bool buildQueued;
	// An empty cell carries the "unsupported" generation sentinel.
	[SerializeField] public int weightGen = int.MaxValue - 2000;
	[SerializeField] public float weightSupport;

	[NonSerialized] GameObject liveBlock;

	/// <summary>
	/// The block type of blockID, null for an empty cell.
	/// </summary>
	public Block IDref
	{
		get { return blockID > 0 ? LevelRender.Active.blockData.blocks[blockID - 1] : null; }
	}

	/// <summary>
	/// How much the block type holds up what is above it; 0 for an empty cell.
	/// </summary>
	public float support
	{
		get { return IDref == null ? 0f : PrefabBehavior.support; }
	}

	BlockBehavior PrefabBehavior
	{
		get { return ((GameObject)IDref.PrefabObject).GetComponent<BlockBehavior>(); }
	}

	/// <summary>
	/// A wall may go on an empty cell or on a floor block, when nothing is queued there.
	/// </summary>
	public bool CanBuildWall()
	{
		return !buildQueued && (blockID == 0 || IsWalkable());
	}

	/// <summary>
	/// A mage can stand on a floor block.
	/// </summary>
	public bool IsWalkable()
	{
		return IDref != null && PrefabBehavior.LogicObject != null && PrefabBehavior.LogicObject.GetComponent<BlockFloor>() != null;
	}

	public GameObject GetLiveBlock()
	{
		return liveBlock;
	}

	public void SetLiveBlock(GameObject go)
	{
		liveBlock = go;
	}
}
