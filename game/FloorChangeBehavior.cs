/*
 * Each frame, compares the floor under this object with the level's current floor and moves the
 * object to the lower, current or higher layer.
 */
using UnityEngine;

public class FloorChangeBehavior : MonoBehaviour {

    protected LevelRender lr;
    protected int floor;
    protected int oldCurFloor;
    void Start () {
        // The level must be active before Start, because Update reads lr without a null check.
        lr = LevelRender.Active;
	}
	
	// Update is called once per frame
	void Update () {
	    int newFloor = GetFloor(transform.position);
        // The layer is reassigned only when the object's floor or the viewed floor has changed
        // since the last frame.
        if(newFloor != floor || oldCurFloor != lr.CurFloor) {
            if(newFloor < lr.CurFloor) {
                this.gameObject.layer = (int)LayerReference.LowerLayer;
            } else if(newFloor > lr.CurFloor) {
                this.gameObject.layer = (int)LayerReference.HigherLayer;
            } else {
                this.gameObject.layer = (int)LayerReference.CurrentLayer;
            }
            floor = newFloor;
        }
	    // Stored every frame so that a change of the viewed floor alone still triggers an update.
	    oldCurFloor = lr.CurFloor;
	}

    public int GetFloor(Vector3 pos) {
        // Floors count from baseLevel, as lr.CurFloor does. With tileHeight 1, y 0.85 gives baseLevel + 1.
        return lr.RenderData.baseLevel + (int)((pos.y + 0.2f) / LevelRender.tileHeight);
    }
}
