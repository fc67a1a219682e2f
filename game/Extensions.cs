/*
 * Extension methods that walk Unity hierarchies and copy pathfinding grid graph settings, each
 * working on its own with no shared state.
 */
using UnityEngine;
using Pathfinding;

public static class Extensions {
	public static void SetAllRenderers(this MonoBehaviour script, bool flag)
	{
		Component[] filters = script.GetComponentsInChildren(typeof(MeshFilter));
		for(int i = 0; i < filters.Length; i++) {
			MeshFilter filter = (MeshFilter)filters[i];
			Renderer r = filter.renderer;
			// Filters without a renderer are skipped, and renderers on inactive objects keep their
			// current state.
			if(r != null && filter.gameObject.active) {
				r.enabled = flag;
			}
		}
	}
	
	public static void SetLayerRec(this GameObject go, int newLayer) {
        go.layer = newLayer;
        for(int i = 0; i < go.transform.childCount; i++) {
            // Depth-first recursion, so every descendant at any depth gets the layer.
            go.transform.GetChild(i).gameObject.SetLayerRec(newLayer);
        }
    }
	
	public static void DestroyAncestorTree(this GameObject go) {
		// Climbs parent links and destroys only the topmost object, which takes its whole
		// hierarchy with it in Unity.
		if(go.transform.parent != null) {
			go.transform.parent.gameObject.DestroyAncestorTree();
		} else {
			GameObject.Destroy(go);
		}
	}

    public static GridGraph Clone(this GridGraph g) {
        // Builds a fresh graph from the listed settings; any setting not named here keeps the new
        // graph's default.
        return new GridGraph {
            unclampedSize = g.unclampedSize,
            cutCorners = g.cutCorners,
            neighbours = g.neighbours,
            center = g.center,
            rotation = g.rotation,
            nodeSize = g.nodeSize,
            collision = g.collision,
            maxClimb = g.maxClimb,
            maxClimbAxis = g.maxClimbAxis,
            maxSlope = g.maxSlope,
            erodeIterations = g.erodeIterations,
            penaltyAngle = g.penaltyAngle,
            penaltyAngleFactor = g.penaltyAngleFactor,
            penaltyPosition = g.penaltyPosition,
            penaltyPositionOffset = g.penaltyPositionOffset,
            penaltyPositionFactor = g.penaltyPositionFactor,
            aspectRatio = g.aspectRatio
        };
    }
}
