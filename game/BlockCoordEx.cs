using System;

/// <summary>
/// A cell with the weight generation it is fed with; sorts lowest generation first.
/// </summary>
public class BlockCoordEx : IComparable<BlockCoordEx>
{
	public BlockCoord CurCoord;
	public int WeightGen;

	public BlockCoordEx(BlockCoord coord, int weightGen)
	{
		CurCoord = coord;
		WeightGen = weightGen;
	}

	public int CompareTo(BlockCoordEx other)
	{
		return WeightGen.CompareTo(other.WeightGen);
	}
}
