using System.Collections.Generic;

namespace Pathfinding
{
	/// <summary>
	/// Stand-in for A*'s NavGraph, written for this project: the base of the graphs AstarPath
	/// holds. nodes is empty until the graph is scanned.
	/// </summary>
	public abstract class NavGraph
	{
		public Node[] nodes = new Node[0];

		public abstract void Scan();

		// Re-checks the nodes in the update's area.
		internal abstract void UpdateArea(GraphUpdateObject o);

		// Adds the walkable nodes one move away from node inside this graph.
		internal abstract void AddConnections(Node node, List<Node> into);
	}
}
