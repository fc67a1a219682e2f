/*
 * Ties a piece of furniture to its level cell and to the furniture manager. Its logic child stays
 * inactive from Awake until StartLogic activates it and registers the furniture. The present flag
 * makes sure each registration is matched by at most one removal on disable. CombineForDestroy
 * turns the furniture into a loose physics object, and UpdateGraph asks the pathfinder to rescan a
 * small box around a point.
 */
using UnityEngine;
using Pathfinding;

public class FurnitureBehavior : MonoBehaviour {

    public LevelRender level;
    protected BlockCoord position;
    protected int furnitureID = 0;
    public Transform DrawObject;
    public Transform DynamicDrawObject;
    public Transform LogicObject;
    public BlockCoord Position { get { return position; } }
    public int FurnitureID { get { return furnitureID; } } 
    public void SetData(LevelRender l, BlockCoord c) {
        // The furniture ID defaults to 0 when none is given.
        SetData(l, c, 0);
    }
    public void SetData(LevelRender l, BlockCoord c, int furnID) {
        level = l;
        position = c;
        furnitureID = furnID;
    }

    void Start() {

    }

    void Update() {

    }

    public void StartLogic() {
        if (LogicObject != null) {
            LogicObject.gameObject.SetActiveRecursively(true);
        }
        // The present flag stops repeated calls from adding the furniture to the manager twice.
        if (!present) {
            FurnitureManager.Active.AddFurniture(this);
            present = true;
        }
    }
    void Awake() {
        if (LogicObject != null) {
            LogicObject.gameObject.SetActiveRecursively(false);
        }
    }

    private bool present = false;

    public void OnDisable() {
        if (present) {
            // With no active manager the call is skipped, but present is still cleared.
            if (FurnitureManager.Active != null)
                FurnitureManager.Active.RemoveFurniture(this);
            present = false;
        }
    }

    public void OnDestroy() {
        // Turning the component off runs OnDisable if it was enabled, so teardown goes through the
        // same unregistering path.
        this.enabled = false;
    }

    public void CombineForDestroy() {
        // Both draw objects move under LogicObject, so this method needs DrawObject and
        // LogicObject to be set.
        DrawObject.parent = LogicObject.transform;
        if (DynamicDrawObject != null) {
            DynamicDrawObject.parent = LogicObject.transform;
        }
        this.transform.parent = null;
        // Puts the whole tree on the current layer and turns its renderers on, so the debris shows
        // whatever floor is being viewed.
        gameObject.SetLayerRec((int)LayerReference.CurrentLayer);
        this.SetAllRenderers(true);
        // Only the first collider found under LogicObject gets a Rigidbody and BlockDeath; without
        // a collider the pieces stay static.
        Collider col = this.LogicObject.GetComponentInChildren<Collider>();
        if (col != null) {
            col.gameObject.AddComponent<BlockDeath>();
            col.gameObject.AddComponent<Rigidbody>();
            col.gameObject.GetComponent<BlockDeath>().explosionPrefab = ((GameObject)Resources.Load("CubeExplosion")).transform;
        }
        // Removes only this component, so the game object and its children remain.
        Destroy(this);
    }

    public void UpdateGraphBlock() {
        UpdateGraph(transform.position);
    }

    public static void UpdateGraph(Vector3 position) {
        // The box is 0.8 units on each side around the point, and updatePhysics makes the rescan
        // recheck colliders.
        GraphUpdateObject guo = new GraphUpdateObject(new Bounds(position, new Vector3(0.8f, 0.8f, 0.8f)));
        guo.updatePhysics = true;
        AstarPath.active.UpdateGraphs(guo);
    }
}
