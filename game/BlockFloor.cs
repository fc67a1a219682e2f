using UnityEngine;

/// <summary>
/// A floor piece. It swaps its collider for a thin top box and adds layer-14 click zones for
/// building on top and on open sides.
/// </summary>
public class BlockFloor : MonoBehaviour
{

	public BoxHoverScript[] sideBox = new BoxHoverScript[4];

	// Use this for initialization
	void Start ()
	{
		// Removes the existing collider so the thin top box is the floor's only one.
		if(collider) Destroy (collider);
		
		// Create invis. box on top
		BlockCoord myCoord = BlockBehavior.GetBlockBehaviorAncestor(gameObject).GetBlockCoord();
		
		CreateBoxTop (gameObject, myCoord);
	}
	
	/** Directly sets up the invis hitbox on top of the floor
	 **/
	public static BoxHoverScript CreateBoxTop(GameObject go, BlockCoord target)
	{
		var bc = (BoxCollider) go.AddComponent(typeof(BoxCollider));
		bc.center = new Vector3(0, 0.0625f, 0);
		// 0.125 tall with its center at 0.0625, so it spans y 0 to 0.125.
		bc.size = new Vector3(1, 0.125f, 1);
		
		// The graph is updated after the new collider exists, so pathfinding sees it.
		BlockBehavior.UpdateGraph(go.transform.position);
		
		var o = new GameObject();			
		o.transform.parent = go.transform;
		o.transform.localPosition = Vector3.zero;
		o.transform.localScale = Vector3.one;
		// Layer 14 holds all the hover click zones made here and in BlockNoMove.
		o.layer = (int)LayerReference.NGUIGlobal;
			
		

		bc = (BoxCollider) o.AddComponent(typeof(BoxCollider));
		// Note: may want a height > 0.
		
		// Note: letting player click "3D" the top box might be nice
		// Just small now for now, it conflicts with build box beh.
		bc.center = new Vector3(0, 0.0625f, 0);
		bc.size = new Vector3(1, 0.125f, 1);
		BoxHoverScript b = o.AddComponent<BoxHoverScript>();
	
		b.targetCoord = target;
		b.centerCoord = target;
		b.playerController = PlayerControllerNormal.Active;
		
		return b;
		
	}
	
	public void UpdateSideBox (BlockCoord center, int x, int y, bool blockExists)
	{
		// Expects exactly one of x and y to be ±1. x -1 maps to 0, x 1 to 1, y -1 to 2, and y 1 to
		// 3.
		int index = x == 0 ? 2 + (y+1)/2 : (x+1)/2;
		// A zone is created when the neighbor is empty and removed once a block appears there.
		// Otherwise nothing changes.
		if(sideBox[index] == null && !blockExists)
		{
			var o = new GameObject();			
			o.transform.parent = gameObject.transform;
			o.transform.localPosition = Vector3.zero;
			o.transform.localScale = Vector3.one;
			o.layer = (int)LayerReference.NGUIGlobal;

			var bc = (BoxCollider) o.AddComponent(typeof(BoxCollider));
			// The center sits 0.375 toward the side, so the 0.25-wide strip covers 0.25 to 0.5
			// from the middle.
			bc.center = new Vector3(x * (0.5f - 0.125f), 0.065f, y * (0.5f - 0.125f));
			if(x == 0) bc.size = new Vector3(1, 0.13f, 0.25f);
			else bc.size = new Vector3(0.25f, 0.13f,1);
			
			var b = o.AddComponent<BoxHoverScript>();
		
			b.targetCoord = center + new BlockCoord(0, x, y);
			b.centerCoord = center;
			b.playerController = PlayerControllerNormal.Active;
			
			sideBox[index] = b;
		}
		else if(sideBox[index] != null && blockExists)
		{
			Destroy(sideBox[index].gameObject);
			sideBox[index] = null;
		}
	}
	
	// Update is called once per frame
	void Update ()
	{
	
	}
}
