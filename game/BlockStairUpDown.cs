using UnityEngine;
using System.Collections.Generic;
using Pathfinding;

public class BlockStairUpDown : MonoBehaviour {

    // Use this for initialization
    void Start () {  
        // Assumes this component sits on a child of the stair block, so the parent carries the
        // BlockBehavior that gives floor and position.
        BlockBehavior b = transform.parent.GetComponent<BlockBehavior>();
        // Checks the floors directly above and below; each link is made only when the block there
        // also has a BlockStairUpDown on its LogicObject.
        SafeFloorLink(b.floor + 1, b.position, b);
        SafeFloorLink(b.floor - 1, b.position, b);
    }

    public void OnEnable()
    {
    }
    public void OnDisable()
    {

    }

    /// <summary>
    /// Create a UserConnection (for A*) only if a stair-up or stair-down is found.
    /// </summary>
    /// <param name="floor">Floor to look at</param>
    /// <param name="coord">Coordinate to use in looking at floor</param>
    /// <param name="b">Block behavior of the stair to attach to</param>
    public void SafeFloorLink(int floor, BlockGridCoord coord, BlockBehavior b)
    {
        // Floors outside the level's range are skipped, so a stair on the top or bottom floor
        // links only one way.
        if (floor >= 0 && floor < b.level.RenderData.levels.Length)
        {
            GameObject go = b.level.RenderData.levels[floor].GetLiveBlock(coord.x, coord.y);
            if(go)
            {
                BlockBehavior otherB = go.GetComponent<BlockBehavior>();
                if (otherB)
                {
                    BlockStairUpDown stairUpDown = otherB.LogicObject.GetComponent<BlockStairUpDown>();
                    if (stairUpDown)
                    {
                        CreateNewUserConnection(b.level.GetRealPos(b.floor, coord), b.level.GetRealPos(floor, coord));
                    }
                }
            }
        }
    }

    /// <summary>
    /// Create Link for Astar Pathfinding, links for the blocks above and below the current block so agents can path between floors
    /// </summary>
    public void CreateNewUserConnection(Vector3 start, Vector3 end)
    {
        // The link array is copied into a list, extended by one connection and written back, so
        // existing links are kept.
        UserConnection[] arr = AstarPath.active.astarData.userConnections;
        List<UserConnection> curLinks = new List<UserConnection>(arr);
        UserConnection connect = new UserConnection();

        connect.p1 = start;
        connect.p2 = end;

        curLinks.Add(connect);

        AstarPath.active.astarData.userConnections = curLinks.ToArray();
        // ApplyLinks must run after the array is replaced, otherwise the graph does not see the
        // new connection.
        AstarPath.active.ApplyLinks();
    }

    // Update is called once per frame
    void Update () {	
	}
}
