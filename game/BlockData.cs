using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Every block type, indexed by block id - 1.
/// </summary>
[Serializable]
public class BlockData : ScriptableObject
{
	[SerializeField] public List<Block> blocks = new List<Block>();

	/// <summary>
	/// Wraps an index around the block count, as LevelData.WrapChange does over floors.
	/// </summary>
	public int WrapChange(int orig, int chg)
	{
		return (orig + chg + blocks.Count) % blocks.Count;
	}
}
