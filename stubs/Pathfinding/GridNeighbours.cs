namespace Pathfinding
{
	/// <summary>
	/// Stand-in for A*'s choice of grid moves (A* names it NumNeighbours; the game declares an enum
	/// of that name itself, so the stand-in's has its own name): Four moves straight only, Eight
	/// diagonally too.
	/// </summary>
	public enum GridNeighbours
	{
		Four,
		Eight
	}
}
