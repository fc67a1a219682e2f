/*
 * Stacks copies of the single grid graph on the AstarPath component, one per floor above the
 * first, each raised one tile height higher, then rescans.
 */
using UnityEngine;
using Pathfinding;

[RequireComponent(typeof(AstarPath))]
public class AStarGraphExpand : MonoBehaviour
{
	AstarPath PathParent;
	public LevelRender level;
	// Use this for initialization
	void Start () 
	{
		Expand();
	}
	
	public void Expand()
	{
		PathParent = gameObject.GetComponent<AstarPath>();
		// Only a lone graph is expanded, so a second call adds nothing; 5 levels with baseLevel 1
		// gives i = 1..3, three clones.
		if(PathParent.graphs.Length == 1)
		{
			var Source = (GridGraph) PathParent.graphs[0];
			for(int i = 1; i < level.RenderData.levels.Length - level.RenderData.baseLevel; i++)
			{
				var CloneNavGraph = Extensions.Clone (Source);
				CloneNavGraph.center = Source.center + new Vector3(0, LevelRender.tileHeight * i, 0);
				PathParent.astarData.AddGraph(CloneNavGraph);
			}
			PathParent.Scan();
		}
	}
}
