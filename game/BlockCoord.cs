/*
 * Integer cell coordinates with value equality, hashing and ordering, so cells can serve as hash
 * keys and be sorted floor by floor. The static offsets and GetNeighbor step from a cell along one
 * axis.
 */
using System;

/// <summary>
/// A cell of the tower: floor, then X and Y on that floor. Orders by floor, then X, then Y.
/// </summary>
[Serializable]
public struct BlockCoord : IComparable
{
	public int Floor;
	public int X;
	public int Y;

	/// <summary>
	/// Offsets for operator +: up and down change Floor, left and right change X, and forward and
	/// back change Y.
	/// </summary>
	public static readonly BlockCoord up = new BlockCoord(1, 0, 0);
	public static readonly BlockCoord down = new BlockCoord(-1, 0, 0);
	public static readonly BlockCoord left = new BlockCoord(0, -1, 0);
	public static readonly BlockCoord right = new BlockCoord(0, 1, 0);
	public static readonly BlockCoord forward = new BlockCoord(0, 0, 1);
	public static readonly BlockCoord back = new BlockCoord(0, 0, -1);
	// No cell of any level lies here.
	public static readonly BlockCoord undefined = new BlockCoord(int.MinValue, int.MinValue, int.MinValue);

	public BlockCoord(int floor, int x, int y)
	{
		Floor = floor;
		X = x;
		Y = y;
	}

	/// <summary>
	/// Moves dir cells along the one axis that type names; for example, (2, 5, 5) with XAxis and -1
	/// gives (2, 4, 5). A type matching none of the three returns the cell unchanged.
	/// </summary>
	public BlockCoord GetNeighbor(NEIGHBOR_TYPE type, int dir)
	{
		return new BlockCoord(Floor + (type == NEIGHBOR_TYPE.Vertical ? dir : 0),
			X + (type == NEIGHBOR_TYPE.XAxis ? dir : 0),
			Y + (type == NEIGHBOR_TYPE.YAxis ? dir : 0));
	}

	public static BlockCoord operator +(BlockCoord a, BlockCoord b)
	{
		return new BlockCoord(a.Floor + b.Floor, a.X + b.X, a.Y + b.Y);
	}

	public static bool operator ==(BlockCoord a, BlockCoord b)
	{
		return a.Floor == b.Floor && a.X == b.X && a.Y == b.Y;
	}

	public static bool operator !=(BlockCoord a, BlockCoord b)
	{
		return !(a == b);
	}

	public override bool Equals(object obj)
	{
		return obj is BlockCoord && this == (BlockCoord)obj;
	}

	public override int GetHashCode()
	{
		// Mixes the three fields with the multiplier 397 and XOR, so equal cells always hash
		// alike.
		return (Floor * 397 ^ X) * 397 ^ Y;
	}

	public int CompareTo(object obj)
	{
		BlockCoord other = (BlockCoord)obj;
		if(Floor != other.Floor)
			return Floor.CompareTo(other.Floor);
		if(X != other.X)
			return X.CompareTo(other.X);
		return Y.CompareTo(other.Y);
	}

	public override string ToString()
	{
		return string.Format("({0}, {1}, {2})", Floor, X, Y);
	}
}
