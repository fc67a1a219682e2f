/*
 * Turns a compressed build-queue tree back into absolute build requests. A root holds a full
 * coordinate, while its children stay as relative BlockQueueCompress nodes. AddTo walks the tree
 * breadth first, decodes each child's direction against its parent's coordinate and passes every
 * node to the target queue, either as a block or as furniture.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using System.Runtime.Serialization.Formatters.Binary;
using System.Collections;

[Serializable]
public class BlockQueueRoot
{
    [SerializeField]
    public BlockCoord rootStart;

    [SerializeField]
    public MenuAction menuType;

    [SerializeField]
    public int blockID;

    [SerializeField]
    public BlockQueueCompress[] children;

    /// <summary>
    /// Promotes a compressed child to a root by decoding its direction against the parent
    /// coordinate. The children array is shared with the source node, not copied.
    /// </summary>
    public BlockQueueRoot(BlockQueueCompress node, BlockCoord parent)
    {
        rootStart=GetNewCoord(parent, node.direction);
        menuType=node.menuType;
        blockID=node.blockID;
        children=node.children;
    }

    public BlockQueueRoot(BuildQueueNode source)
    {
        rootStart = source.key;
        menuType = source.menuType;
        blockID = source.blockID;
        List<BlockQueueCompress> work = new List<BlockQueueCompress>();
        for (BuildQueueNode node = source.child; node != BuildQueueNode.Nil; node = node.next)
        {
            work.Add(new BlockQueueCompress(source.key, node));
        }
        children = work.ToArray();
    }

    public void AddTo(BlockBuildQueue target, bool furn)
    {


        // Breadth first: a node is registered before its children, and each child's coordinate can
        // only be computed once its parent's coordinate has been decoded.
        Queue<BlockQueueRoot> traversal = new Queue<BlockQueueRoot>();
        traversal.Enqueue(this);
        while (traversal.Count > 0)
        {
            BlockQueueRoot node = traversal.Dequeue();
            if (!furn)
            {
                target.SetupBuildQueue(node.rootStart, node.menuType, node.blockID);
            }
            else
            {
                target.SetupBuildQueueFurn(node.rootStart, node.menuType, node.blockID);
            }

            for (int i = 0; i < node.children.Length; i++)
            {
                traversal.Enqueue(new BlockQueueRoot(node.children[i], node.rootStart));
            }
        }
    }

    /// <summary>
    /// Reverses BlockQueueCompress.GetDirection by masking each two-bit field and subtracting one.
    /// For example, 24 gives floor 0, X +1 and Y -1.
    /// </summary>
    public static BlockCoord GetNewCoord(BlockCoord start, byte direction)
    {
        int floorAdd = ((direction & 48) >> 4) - 1;
        int xAdd = ((direction & 12) >> 2) - 1;
        int yAdd = (direction & 3) - 1;
        return new BlockCoord(start.Floor + floorAdd,
            start.X + xAdd, start.Y + yAdd);


    }
}
