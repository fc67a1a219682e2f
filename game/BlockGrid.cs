using System;
using UnityEngine;

/// <summary>
/// One floor of the tower: width x height cells, plus the containers of its live objects, which
/// are not saved.
/// </summary>
[Serializable]
public class BlockGrid
{
	[SerializeField] public int width;
	[SerializeField] public int height;
	[SerializeField] BlockRef[,] cells;

	[NonSerialized] GameObject levelEmpty;
	[NonSerialized] GameObject levelDynamicEmpty;

	public BlockGrid(int size) : this(size, size)
	{
	}

	BlockGrid(int gridWidth, int gridHeight)
	{
		width = gridWidth;
		height = gridHeight;
		cells = new BlockRef[width, height];
		for(int x = 0; x < width; x++)
		{
			for(int y = 0; y < height; y++)
			{
				cells[x, y] = new BlockRef();
			}
		}
	}

	/// <summary>
	/// Restores a saved floor, reading the runs in the order BlockGridCompress wrote them.
	/// </summary>
	public BlockGrid(BlockGridCompress compressed) : this(compressed.width, compressed.height)
	{
		int run = 0;
		int used = 0;
		for(int y = 0; y < height; y++)
		{
			for(int x = 0; x < width; x++)
			{
				BlockRefCompress source = compressed.data[run];
				BlockRef cell = GetCoord(y, x);
				cell.blockID = source.blockID;
				cell.buildQueued = source.buildQueued;
				cell.weightGen = source.weightGen;
				cell.weightSupport = source.weightSupport;
				if(++used == source.count)
				{
					run++;
					used = 0;
				}
			}
		}
	}

	public GameObject LevelEmpty
	{
		get { return levelEmpty; }
	}

	public GameObject LevelDynamicEmpty
	{
		get { return levelDynamicEmpty; }
	}

	public void SetEmpty(GameObject go)
	{
		levelEmpty = go;
	}

	public void SetDynamicEmpty(GameObject go)
	{
		levelDynamicEmpty = go;
	}

	public BlockRef GetCoord(int x, int y)
	{
		return cells[x, y];
	}

	/// <summary>
	/// Sets the cell's block. A live block already standing there has its scripts killed first:
	/// it is detached to fall and explode.
	/// </summary>
	public void SetCoord(int x, int y, int id, BlockData data, GameObject live)
	{
		BlockRef cell = cells[x, y];
		GameObject old = cell.GetLiveBlock();
		if(old != null && old != live)
		{
			BlockBehavior oldBehavior = old.GetComponent<BlockBehavior>();
			if(oldBehavior != null)
			{
				oldBehavior.CombineForDestroy();
			}
		}
		cell.blockID = id;
		cell.SetLiveBlock(live);
	}

	public void SetCoordWeights(int x, int y, int gen, float support)
	{
		cells[x, y].weightGen = gen;
		cells[x, y].weightSupport = support;
	}

	public GameObject GetLiveBlock(int x, int y)
	{
		return cells[x, y].GetLiveBlock();
	}

	public void SetLiveBlock(int x, int y, GameObject go)
	{
		cells[x, y].SetLiveBlock(go);
	}

	public bool BlockWithinBounds(int x, int y)
	{
		return x >= 0 && x < width && y >= 0 && y < height;
	}

	public bool BlockWithinBounds(BlockGridCoord coord)
	{
		return BlockWithinBounds(coord.x, coord.y);
	}

	/// <summary>
	/// Equal when every saved cell is; supports within 0.001 count as equal, as the save's runs
	/// merge them.
	/// </summary>
	public override bool Equals(object obj)
	{
		BlockGrid other = obj as BlockGrid;
		if(other == null || other.width != width || other.height != height)
			return false;
		for(int x = 0; x < width; x++)
		{
			for(int y = 0; y < height; y++)
			{
				BlockRef a = cells[x, y];
				BlockRef b = other.cells[x, y];
				if(a.blockID != b.blockID || a.buildQueued != b.buildQueued || a.weightGen != b.weightGen || Mathf.Abs(a.weightSupport - b.weightSupport) >= 0.001f)
					return false;
			}
		}
		return true;
	}

	public override int GetHashCode()
	{
		int hash = width;
		foreach(BlockRef cell in cells)
		{
			hash = hash * 31 + cell.blockID;
		}
		return hash;
	}
}
