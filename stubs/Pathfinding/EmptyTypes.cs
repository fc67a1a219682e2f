// Stand-ins for types of the A* Pathfinding Project, written for this project. The game's
// Pathfinding/ interfaces name them, and nothing calls any of their members, so they are empty.
namespace Pathfinding
{
	/// <summary>Stand-in for A*'s integer position (used by navmesh graphs, which are not here).</summary>
	public struct Int3
	{
	}

	/// <summary>Stand-in for A*'s bounding-box tree of navmesh graphs (not here).</summary>
	public class BBTree
	{
	}

	/// <summary>Stand-in for A*'s result of a graph linecast (not here).</summary>
	public struct GraphHitInfo
	{
	}

	/// <summary>Stand-in for A*'s graph serializer (graphs are not saved here).</summary>
	public class AstarSerializer
	{
	}
}
