/*
 * ScriptableObject asset that stores the serialized list of Furniture entries, which starts empty.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

[Serializable]
public class FurnitureData : ScriptableObject {

	[SerializeField]
	public List<Furniture> furniture; // list of all furniture

	public FurnitureData() {
		furniture = new List<Furniture>();
	} // constructor

	public void OnDestroy() {	}
}
