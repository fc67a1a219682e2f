using UnityEngine;
using System;
using System.Runtime.Serialization;
using Pathfinding;

/// <summary>
/// A collection of functions and interfaces that represents an object to be edited, in this instance as a Behavior
/// </summary>

public enum BoolToggle {
    Disable,
    Enable
};

[Serializable]
public enum MageState {
    Idle,
    WalkingWithDestination,
    ExecutingActivity,
    WaitingForPath
};

// A Task Behavior that has a Personal or Universal designation
public interface MiniBehavior : ISerializable {

    /// <summary>
    /// Implementers also supply GetObjectData through ISerializable.
    /// </summary>
    void Start();
    void Update();

    bool Enabled();
    void Enable(bool flag);

    void Destroy();                 // Free unmanagged memory
    void SetTaskAlert(UITaskAlert ta, string iconName); // Set the Task Tracker Alert, if it has one
    string GetIconName();           // Return the current icon, if it has one
    void SetMage(MageBehavior mb);  // Set the Mage interacting with them
    BlockCoord GetTarget();         // Get the location as target
    bool Interruptable();           // Has built in delay and wait time that stops the mage's waiting
    bool Personal();                // Is not shared, will have to be modified
    void KnowledgeAffect(MageKnowledge mk); // Changes a Mage when they read this mini-behavior

    /// <summary>
    /// Equals and GetHashCode are declared together: equal behaviours must give equal hash codes.
    /// </summary>
    bool Equals(System.Object obj);
    int GetHashCode();
    void Setup ();
}

[Serializable]
public enum KnowledgeType {
	/// <summary>
	/// There is no 0 member. Unanchored members count up from the last explicit value, e.g. Ritual
	/// 3, Divine 5, Geomancy 10, Necromancy 15.
	/// </summary>
	Druid = 1,
	Enchantment = 2,
	Ritual,
	Illusionary,
	Divine,
	Alchemy = 6,
	Immolation,
	Freeze,
	Aeronautic,
	Geomancy,
	BlackMagic = 11,
	Summoning,
	Prestidigitation,
	Hypnosis,
	Necromancy
}
