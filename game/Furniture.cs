/*
 * Serializable record tying a Unity prefab to a name and numeric ID; a new one starts with an
 * empty name and ID -1.
 */
using UnityEngine;
using System;

[Serializable]
public class Furniture {
	[SerializeField]
	public UnityEngine.Object PrefabObject; // prefab for this object

	[SerializeField]
	public string Name;
	[SerializeField]
	public int ID;

	public Furniture() {
		Name = string.Empty;
		ID = -1;
	} // Furniture

	public Furniture(string n) : this() {
		Name = n;
	} // Furniture

	public override string	ToString() {
		return Name ??  "Furniture";
	}

	/// <summary>
	/// Prefabs match when both are null, or when this prefab's Equals accepts the other's.
	/// </summary>
	public bool	Equals(Furniture a) {
		return	((PrefabObject == null && a.PrefabObject == null)	||
				(PrefabObject != null && PrefabObject.Equals(a.PrefabObject)))	&&
				Name.Equals(a.Name)									&&
				ID.Equals(a.ID);
	} // Equals
} // class Furniture
