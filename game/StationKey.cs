/*
 * Identifies a station by block coordinate and station type. Equality, hashing and ordering all
 * combine both fields, and ordering compares the coordinate first and the type second. Nil is a
 * single shared instance, created on first use, with an undefined coordinate and type None.
 */
using UnityEngine;
using System;

public class StationKey : IComparable {
    static StationKey _nil;
    public BlockCoord key;
    public Station_Type type;
    protected StationKey()
    {
        key = BlockCoord.undefined;
        type = Station_Type.None;
    }

    public StationKey(BlockCoord coord, Station_Type st)
    {
        key=coord;
        type=st;
    }

    public static StationKey Nil { get { if (_nil == null) _nil = new StationKey(); return _nil; } }

    public override bool Equals(object obj)
    {
        StationKey other = (StationKey)obj;

        return key.Equals(other.key) && type == other.type;
    }

    public override int GetHashCode()
    {
        return key.GetHashCode()*100 + (int)type;
    }

    public int CompareTo(object a)
    {
        StationKey b = (StationKey)a;

        int ans = key.CompareTo(b.key);
        if (ans == 0)
        {
            return (int)type - (int)b.type;
        }

        return ans;

    }
}
