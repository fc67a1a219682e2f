/*
 * Registers a station with the station manager when enabled and removes it when disabled. The
 * station is keyed by its type and by the block cell of its enclosing furniture. MoveToLocation
 * places a character at the stand point and turns it relative to that furniture.
 */
using UnityEngine;

public class StationBehavior : MonoBehaviour {
    public Transform StandLocation;
    BlockCoord bc;
    public Station_Type StationType;
    public int score = 0;
    public FurnitureBehavior furnB;
    void OnEnable() {
        // A FurnitureBehavior ancestor is required, because its transform is read on the next
        // line.
        furnB = GameObjectExtensions.GetBehaviorAncestor<FurnitureBehavior>(gameObject);
        bc = LevelRender.Active.GetBlockCoord(furnB.transform.position);
        StationManager.Active.AddStationFull(StationType, bc, score, this);
    }

    void OnDisable() {
        if (StationManager.Active != null) {
            // Removes the entry by the same type and cell that were stored on enable.
            StationManager.Active.RemoveStation(StationType, bc);
        }
    }

    // Use this for initialization
    void Start() {

    }

    // Update is called once per frame
    void Update() {

    }

    public void MoveToLocation(MageBehavior mb) { //character xform
        if (StandLocation != null) {
            mb.transform.position = StandLocation.position;
            if (furnB != null) {
                // Keeps the character's x and z angles and sets its yaw to the furniture's yaw
                // minus 90; for example, a yaw of 180 gives 90.
                mb.transform.localRotation = Quaternion.Euler((mb.transform.localRotation.eulerAngles.x), (furnB.transform.localRotation.eulerAngles.y - 90), (mb.transform.localRotation.eulerAngles.z)); 
            }
        }
    }
}
