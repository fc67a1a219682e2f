namespace Pathfinding
{
	/// <summary>
	/// Stand-in for A*'s AstarData, written for this project: the graphs of an AstarPath and the
	/// links (userConnections) that AstarPath.ApplyLinks makes between them.
	/// </summary>
	public class AstarData
	{
		public NavGraph[] graphs = new NavGraph[0];
		public UserConnection[] userConnections = new UserConnection[0];

		public void AddGraph(NavGraph graph)
		{
			NavGraph[] more = new NavGraph[graphs.Length + 1];
			graphs.CopyTo(more, 0);
			more[graphs.Length] = graph;
			graphs = more;
		}
	}
}
