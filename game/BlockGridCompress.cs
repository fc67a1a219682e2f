/*
 * Run-length encodes a BlockGrid for saving. Cells are visited row by row, and each run of
 * consecutive equal cells is stored as one BlockRefCompress whose count holds the run length.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using System.Runtime.Serialization.Formatters.Binary;

[Serializable]
public class BlockGridCompress
{
    [SerializeField]
     public int width, height;
    [SerializeField]
    public BlockRefCompress[] data;

    public BlockGridCompress(BlockGrid grid)
    {
        width=grid.width;
        height=grid.height;
        List<BlockRefCompress> compressData = new List<BlockRefCompress>();

            BlockRefCompress br;
            BlockRefCompress comparer=null;
            for (int y = 0; y < height; y++)
            {
                for (int x = 0; x < width; x++)
                {
                br=new BlockRefCompress(grid.GetCoord(y,x));

                // comparer is the last entry added, so a cell equal to it only increases that
                // entry's count. For example, cells A, A, B give two entries with counts 2 and 1.
                if (comparer==null || !br.Equals(comparer))
                {
                    compressData.Add(br);
                    comparer=br;
                }
                else
                {
                    comparer.count++;
                }
            }
        }

        data=compressData.ToArray();
    }
}
