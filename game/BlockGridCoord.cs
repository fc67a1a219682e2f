using System;

/// <summary>
/// A cell on one floor.
/// </summary>
[Serializable]
public struct BlockGridCoord
{
	public int x;
	public int y;

	public BlockGridCoord(int x, int y)
	{
		this.x = x;
		this.y = y;
	}
}
