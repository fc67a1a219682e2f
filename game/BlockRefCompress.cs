/*
 * Snapshot of one grid cell used as a run-length entry: the block's id, queued flag and weights,
 * plus count for how many consecutive cells share them.
 */
using System;
using UnityEngine;
using System.Runtime.Serialization.Formatters.Binary;

[Serializable]
public class BlockRefCompress{
    [SerializeField]
    public int blockID;
    [SerializeField]
    public bool buildQueued;
    [SerializeField]
    public int weightGen;
    [SerializeField]
    public float weightSupport;
    [SerializeField]
    public int count=1;
     
    public BlockRefCompress(BlockRef b)
    {
        blockID=b.blockID;
        buildQueued =   b.buildQueued;
     weightGen=b.weightGen;
     weightSupport=b.weightSupport;
    }
    public override bool Equals(object obj)
    {
        BlockRefCompress br=obj as BlockRefCompress;
        return Equals(br);
    }

    public bool Equals(BlockRefCompress brc)
    {
            if (brc==null)
            {
                return false;
            }

            // count is left out of the comparison, and weightSupport matches within 0.001, so 0.5
            // and 0.5004 merge into one run.
            return blockID==brc.blockID && buildQueued==brc.buildQueued && weightGen==brc.weightGen && Mathf.Abs(weightSupport-brc.weightSupport)<0.001f;
    }

    public override int GetHashCode()
    {
            // Uses only buildQueued and blockID, so cells that are equal under the tolerant weight
            // check still hash alike.
            return (buildQueued?1073741823:0) + blockID;
    }
}
