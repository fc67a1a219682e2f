/*
 * A plain three-float copy of a Vector3 that LevelData and MageData store in serialized data;
 * GetVector3 rebuilds the vector.
 */
using System;
using UnityEngine;
using System.Runtime.Serialization.Formatters.Binary;

[Serializable]
public struct Vector3Serialize
{
    public float x, y, z;
    public Vector3Serialize(float _x, float _y, float _z)
    {
        x = _x;
        y = _y;
        z = _z;
    }

    public Vector3Serialize(Vector3 v)
    {
        x = v.x;
        y = v.y;
        z = v.z;
    }

    public Vector3 GetVector3()
    {
        return new Vector3(x, y, z);
    }
}
