/*
 * Holds one magic action: the knowledge levels it requires, its name, where it happens and the
 * mini-behavior running it. It is saved and restored through ISerializable. The default
 * constructor starts an empty requirement list that AddRequirement appends to. The streaming
 * constructor and GetObjectData use the same four keys, so their key strings must stay matched.
 * Equality compares all four fields, and Terminate shuts down the behavior.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using System;
using System.Runtime.Serialization;

/////////////////////////////////////////////////////////////////////////////
// MagicActivity
/////////////////////////////////////////////////////////////////////////////

[Serializable]
public class MagicActivity : ISerializable {
	// Prereq knowledge for this magic action
	[SerializeField]
	public List<KnowledgeLevel> requirements;

	// Name of this activity
	[SerializeField]
	public string name;

	// Where does this activity occur?
	[SerializeField]
	public Vector3 location;

	// Mini-behavior that's running this action
	[SerializeField]
	public MiniBehavior behavior;

	/////////////////////////////////////////////////////////////////////////
	// Constructor
	/////////////////////////////////////////////////////////////////////////
	public MagicActivity () {
		// Starting with an empty list lets AddRequirement, Equals and GetObjectData use it without
		// a null check.
		requirements = new List<KnowledgeLevel>();
		return;
	}

	/////////////////////////////////////////////////////////////////////////
	// Constructor
	/////////////////////////////////////////////////////////////////////////
	public MagicActivity (SerializationInfo info, StreamingContext context) {
		requirements = (List<KnowledgeLevel>)info.GetValue ("Requirements", typeof(List<KnowledgeLevel>));
		name = info.GetString ("Name");
		// The Vector3 is read through a LevelData helper and written by SetVector3Value in
		// GetObjectData, so the two must use the same key.
		location = LevelData.GetVector3Value ("Location", info);
		behavior = (MiniBehavior)info.GetValue ("Behavior", typeof(MiniBehavior));
		return;
	}

	/////////////////////////////////////////////////////////////////////////
	// Terminate
	/////////////////////////////////////////////////////////////////////////
	internal void Terminate () {
		// The behavior is disabled first and only then destroyed.
		behavior.Enable (false);
		behavior.Destroy();
	}

	/////////////////////////////////////////////////////////////////////////
	// Serializable Interface
	/////////////////////////////////////////////////////////////////////////
	public void GetObjectData (SerializationInfo info, StreamingContext context) {
		info.AddValue ("Requirements", requirements);
		info.AddValue ("Name", name);
		LevelData.SetVector3Value ("Location", info, location);
		info.AddValue ("Behavior", behavior);
		return;
	}

	/////////////////////////////////////////////////////////////////////////
	// AddRequirement
	/////////////////////////////////////////////////////////////////////////
	public void AddRequirement (KnowledgeType knowledgeType, short reqLevel) {
		// Requirements are appended in call order, and duplicates are not filtered.
		requirements.Add (new KnowledgeLevel (knowledgeType, reqLevel));
		return;
	}

	/////////////////////////////////////////////////////////////////////////
	// Equals
	/////////////////////////////////////////////////////////////////////////
	public override bool Equals (System.Object obj) {
		// `as` gives null for a non-MagicActivity argument, and the typed overload turns that null
		// into false.
		return Equals (obj as MagicActivity);
	}

	/////////////////////////////////////////////////////////////////////////
	// Equals
	/////////////////////////////////////////////////////////////////////////
	public bool Equals (MagicActivity other) {
		if(other == null) return false;
		// SequenceEqual makes requirement order matter, so the same levels added in a different
		// order compare unequal. The name is compared in a null-safe way.
		return (requirements.SequenceEqual (other.requirements)
			&& (name == null ? other.name == null : name.Equals(other.name))
			&& location.Equals (other.location)
			&& behavior.Equals (other.behavior));
	}

	/////////////////////////////////////////////////////////////////////////
	// GetHashCode
	/////////////////////////////////////////////////////////////////////////
	public override int GetHashCode () {
		// `%` binds tighter than `<<`, so each field hash is reduced, then shifted into its own
		// bit band. For example, a name hash of 35 gives 35 % 16 = 3, and 3 << 19 = 1572864.
		return (requirements.GetHashCode()  % 256 << 23) +
			   (name == null ? 0 : (name.GetHashCode() % 16 << 19)) +
			   (location.GetHashCode () % 256 << 11) +
			   (behavior.GetHashCode() % 256 << 3);
	}


}
