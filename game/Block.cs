using System;
using UnityEngine;

/// <summary>
/// A block type: its prefab, and the block type that goes on top of it when it is built.
/// </summary>
[Serializable]
public class Block
{
	[SerializeField] public UnityEngine.Object PrefabObject;
	[SerializeField] public string Name;
	[SerializeField] public int ID;
	// A value outside the floors means nothing goes on top.
	[SerializeField] public int floorID;
}
