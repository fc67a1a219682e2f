/*
 * Turns build and furniture requests into marker objects and queue entries. BuildStart and
 * BuildFurniture messages spawn a copy of queueTemplate at the requested coordinate and insert the
 * coordinate into one of two BuildQueueLists. Each frame, Update pops every ready node from the
 * block list and sends it on as an ActionMessage_PlaceBlock. Level must be set after both lists
 * exist, because its setter hands the level's RenderData to each list. Saved queues are read with
 * GetBlockData and GetFurnData and restored with LoadBlocks and LoadFurn.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Queues block and furniture construction requests.
/// </summary>
public class BlockBuildQueue : MonoBehaviour
{
    /// <summary>
    /// Filled lazily by the Active getter from the first BlockBuildQueue found in the scene.
    /// </summary>
    protected static BlockBuildQueue _active;

    public LevelRender _level;

    public Transform queueTemplate;

    /// <summary>
    /// Separate lists for blocks and furniture; only queuedBlocks is drained by Update.
    /// </summary>
    protected internal BuildQueueList queuedBlocks;
    protected internal BuildQueueList queuedFurn;

    public static BlockBuildQueue Active
    {
        get
        {
            if (_active == null)
            {
                _active = FindObjectOfType(typeof(BlockBuildQueue)) as BlockBuildQueue;
            }
            return _active;
        }
    }

    public LevelRender Level
    {
        get { return _level; }
        // The lists must already exist, so assigning Level before Start has run would fail on the
        // null lists.
        set { _level = value; 
            queuedBlocks.ld = _level.RenderData;
            queuedFurn.ld = _level.RenderData;
        }
    }

    // Use this for initialization
    void Start()
    {
        queuedBlocks = new BuildQueueList();
        queuedFurn = new BuildQueueList();
        if (_level == null)
        {
            Level = LevelRender.Active;
        }
        else
        {
            // Assigning the field to itself re-runs the setter, pushing an inspector-assigned
            // level's RenderData into the freshly created lists.
            Level = Level;
        }

        MessageManager.Root.Subscribe(ActionMessageType.BuildStart, new MessageReceivedEventHandler(this.BuildStart));
        MessageManager.Root.Subscribe(ActionMessageType.BuildFurniture, new MessageReceivedEventHandler(this.BuildFurn));
    }

    public void LoadBlocks(BlockQueueRoot[] data)
    {

        for (int i = 0; i < data.Length; i++)
        {
            data[i].AddTo(this, false);
        }

        // Entries that are already ready get popped here without sending place messages, so
        // restored entries are not built at once by the next Update.
        MoveCurrentNodeAhead();
    }

    public void LoadFurn(BlockQueueRoot[] data)
    {

        for (int i = 0; i < data.Length; i++)
        {
            data[i].AddTo(this, true);
        }

        MoveCurrentNodeFurnAhead();
    }

    public BlockQueueRoot[] GetBlockData()
    {
        return GetListData(queuedBlocks);
    }
    public BlockQueueRoot[] GetFurnData()
    {
        return GetListData(queuedFurn);
    }


    public BlockQueueRoot[] GetListData(BuildQueueList parent)
    {

        BuildQueueNode node = parent.root;
        List<BuildQueueNode> data = new List<BuildQueueNode>();
        // Walks the linked list from root through next until the Nil node; an empty list yields an
        // empty array.
        while (node != BuildQueueNode.Nil)
        {
            data.Add(node);
            node = node.next;
        }

        BlockQueueRoot[] bRoots = new BlockQueueRoot[data.Count];

        for (int i = 0; i < bRoots.Length; i++)
        {
            bRoots[i] = new BlockQueueRoot(data[i]);
        }

        return bRoots;
    }

    // Update is called once per frame
    void Update()
    {
        // A Peek result equal to the Nil key means no node is ready, which ends the loop.
        while (queuedBlocks.Peek() != BuildQueueNode.Nil.key)
        {
            BuildQueueNode nextNode = queuedBlocks.Pop();
            MessageManager.Root.Consume(new ActionMessage_PlaceBlock(nextNode.key, nextNode.blockID, nextNode.menuType));
        }

    }

    public void MoveCurrentNodeAhead()
    {

        while (queuedBlocks.Peek() != BuildQueueNode.Nil.key)
        {
            queuedBlocks.Pop();
        }

    }
    public void MoveCurrentNodeFurnAhead()
    {

        while (queuedFurn.Peek() != BuildQueueNode.Nil.key)
        {
            queuedFurn.Pop();
        }

    }

    public void FloorChange(float cursorHeight)
    {
        // Passing true also includes inactive hover boxes. Boxes above the cursor height lose
        // their colliders, so only the current floor and those below it can be picked.
        BoxHoverScript[] boxes = GetComponentsInChildren<BoxHoverScript>(true);
        for (int i = 0; i < boxes.Length; i++)
        {
            if (boxes[i].transform.position.y > cursorHeight)
            {
                boxes[i].gameObject.collider.enabled = false;
            }
            else
            {
                boxes[i].gameObject.collider.enabled = true;
            }
        }
    }

    public void BuildStart(object sender, ActionMessage am)
    {
        ActionMessage_BuildStart ams = (ActionMessage_BuildStart)am;
        SetupBuildQueue(ams.ConstructCoord, ams._BuildMenu, ams.blockID);
    }

    public void SetupBuildQueue(BlockCoord constructCoord, MenuAction ma, int bID)
    {

        GameObject go = (GameObject)Instantiate(queueTemplate.gameObject);
        BlockBuildAlert bba;
        
        bba = go.AddComponent<BlockBuildAlert>();
        bba.alertCoord = constructCoord;
        
        go.transform.parent = transform;

        go.transform.position = LevelRender.GetRealPos(constructCoord.Floor, 
                                                        _level.RenderData.baseLevel,
                                                        constructCoord.X, constructCoord.Y,
                                                        _level.RenderData.GroundLevel.width, _level.RenderData.GroundLevel.height);

        // The child with a BlockNoMove component sits at the marker's position, and the graph
        // update at that spot lets pathfinding account for it.
        GameObject op = new GameObject();
        op.transform.parent = go.transform;
        op.transform.localPosition = Vector3.zero;
        op.transform.localScale = Vector3.one;

        op.AddComponent<BlockNoMove>();

        LevelRender.UpdateGraphs(op.transform.position);

        // The second child sits one tile height up and carries the box top for the coordinate
        // above.
        GameObject top = new GameObject();
        top.transform.parent = go.transform;
        top.transform.localPosition = Vector3.up * LevelRender.tileHeight;
        top.transform.localScale = Vector3.one;

        BlockFloor.CreateBoxTop(top, constructCoord + BlockCoord.up);

        queuedBlocks.Insert(constructCoord, ma, bID);
    }

    public void RemoveQueuedBlock(BlockCoord constructCoord)
    {
        queuedBlocks.Delete(constructCoord);
    }

    public bool QueuedBlockExists(BlockCoord constructCoord)
    {
        return queuedBlocks.Contains(constructCoord);
    }

    public void TryBuilding(BlockCoord newBlockCoord)
    {
        if (QueuedBlockExists(newBlockCoord))
        {
            // When the parent this node has now differs from the one FindParent picks for the
            // coordinate, the node is deleted and reinserted so its place in the list matches the
            // current level.
            BuildQueueNode node = queuedBlocks.Get(newBlockCoord);
            if (!node.parent.key.Equals(queuedBlocks.FindParent(newBlockCoord).key))
            {
                queuedBlocks.Delete(newBlockCoord);
                queuedBlocks.Insert(node);
            }
        }
        
    }

    public void SetupBuildQueueFurn(BlockCoord constructCoord, MenuAction ma, int bID)
    {

        GameObject go = (GameObject)Instantiate(queueTemplate.gameObject);
        BlockBuildAlert bba;

        bba = go.AddComponent<BlockBuildAlert>();
        bba.alertCoord = constructCoord;
        // Furniture markers get no BlockNoMove child and no box top, unlike SetupBuildQueue.
        bba.furn = true;

        go.transform.parent = transform;

        go.transform.position = LevelRender.GetRealPos(constructCoord.Floor,
                                                        _level.RenderData.baseLevel,
                                                        constructCoord.X, constructCoord.Y,
                                                        _level.RenderData.GroundLevel.width, _level.RenderData.GroundLevel.height);
        queuedFurn.Insert(constructCoord, ma, bID);
    }

    private void BuildFurn(object sender, ActionMessage m)
    {
        ActionMessage_BuildFurniture ams = (ActionMessage_BuildFurniture)m;
        SetupBuildQueueFurn(ams.ConstructCoord, ams._BuildMenu, ams.furnID);
    }

    public void RemoveQueuedFurn(BlockCoord constructCoord)
    {
        queuedFurn.Delete(constructCoord);
    }

    public bool QueuedFurnExists(BlockCoord constructCoord)
    {
        return queuedFurn.Contains(constructCoord);
    }
}
