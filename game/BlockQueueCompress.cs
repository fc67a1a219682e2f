/*
 * Stores a build-queue subtree compactly. Each node keeps its menu action, its block id and a
 * one-byte offset from its parent instead of a full coordinate, and its children are stored the
 * same way recursively.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using System.Runtime.Serialization.Formatters.Binary;
[Serializable]
public class BlockQueueCompress
{
    [SerializeField]
     public byte direction;

    [SerializeField]
    public MenuAction menuType;

    [SerializeField]
    public int blockID;

    [SerializeField]
    public BlockQueueCompress[] children;

    public BlockQueueCompress(BlockCoord parent, BuildQueueNode child)
    {
        direction=GetDirection(parent, child.key);
        menuType=child.menuType;
        blockID=child.blockID;
        List<BlockQueueCompress> work = new List<BlockQueueCompress>();
        // Children form a linked list that starts at child.child and follows next until the
        // BuildQueueNode.Nil sentinel. Each child is encoded relative to this node's key.
        for (BuildQueueNode node = child.child; node!=BuildQueueNode.Nil; node=node.next)
        {
            work.Add(new BlockQueueCompress(child.key, node));
        }
        children=work.ToArray();
    }

    /// <summary>
    /// Packs each axis delta plus one into two bits: floor in bits 4-5, X in bits 2-3, Y in bits
    /// 0-1 (shifts bind looser than addition). Same floor, X +1, Y -1 gives 16 + 8 + 0 = 24. Each
    /// delta must be -1, 0 or 1, or it spills into the neighbouring bits.
    /// </summary>
    public static byte GetDirection(BlockCoord p, BlockCoord c)
    {
        byte ans = 0;
        ans += (byte)(c.Floor - p.Floor + 1 << 4);
        ans += (byte)(c.X - p.X + 1 << 2);
        ans += (byte)(c.Y - p.Y + 1 << 0);
        return ans;
    }
}
