/*
 * On Start, turns the block into a 1×1×1 obstacle collider on the Obstacles layer and refreshes
 * the pathfinding graph at its position. It then adds up to four thin hover boxes on its sides,
 * each targeting the neighbouring cell. The block's coordinate comes from a BlockBehavior
 * ancestor, or failing that from a BlockBuildAlert ancestor.
 */
using UnityEngine;

public class BlockNoMove : MonoBehaviour
{
	protected internal BoxHoverScript[] walls;
	protected internal BlockBehavior bb;
	// Use this for initialization
	void Start ()
	{
		// DestroyImmediate removes the old collider at once, so the casts of gameObject.collider
		// below reach the newly added box and not a collider that is still pending destruction.
		if(collider) DestroyImmediate (collider);
		gameObject.AddComponent(typeof(BoxCollider));
		((BoxCollider) gameObject.collider).center = new Vector3(0,0.5f,0);
		((BoxCollider) gameObject.collider).size = new Vector3(1,1,1);
		
		gameObject.layer = (int)LayerReference.Obstacles;
		
		BlockBehavior.UpdateGraph(transform.position);

		bb = BlockBehavior.GetBlockBehaviorAncestor(gameObject);
		
		BlockCoord myCoord;
		if(bb)
			myCoord = bb.GetBlockCoord();
		else
		{
			var bba = gameObject.GetBehaviorAncestor<BlockBuildAlert>();
			myCoord = bba.alertCoord;
		}
		
		walls = new BoxHoverScript[4];
		walls[0] = CreateWall (myCoord, transform, 1, 0);
		walls[1] = CreateWall (myCoord, transform, -1, 0);
		walls[2] = CreateWall (myCoord, transform, 0, -1);
		walls[3] = CreateWall (myCoord, transform, 0, 1);
	}
	
	public static BoxHoverScript CreateWall(BlockCoord bCoord, Transform t, int x, int y)
	{
		// Returns null when no wall can be built there, so any entry of walls may be null.
		if(!LevelRender.Active.RenderData.CanBuildWall(bCoord.Floor, bCoord.X + x, bCoord.Y + y)) return null;
		
		var o = new GameObject();			
		o.transform.parent = t;
		o.transform.localPosition = new Vector3(x, 0, y);
		o.transform.localScale = Vector3.one;
		o.layer = (int)LayerReference.NGUIGlobal;

		var bc = (BoxCollider) o.AddComponent(typeof(BoxCollider));
		if(y == 0)
		{
			// For x = 1 the object sits at local x 1 and the box centre at 0.5625, so the box
			// spans 0.5 to 0.625, just outside this block's face.
			bc.center = new Vector3(-0.4375f*x,0.5f, 0);
			bc.size = new Vector3(0.125f, 1, 1);
		}
		else
		{
			bc.center = new Vector3(0, 0.5f , -0.4375f*y);
			bc.size = new Vector3(1, 1, 0.125f);
		}
		
		var b = o.AddComponent<BoxHoverScript>();
		
		// Note: this will not work for planars
		b.targetCoord = new BlockCoord(bCoord.Floor, bCoord.X + x, bCoord.Y + y);
		b.centerCoord = new BlockCoord(bCoord.Floor, bCoord.X, bCoord.Y);
		b.playerController = PlayerControllerNormal.Active;
		return b;
	}
	
	// Update is called once per frame
	void Update ()
	{

	}
}
