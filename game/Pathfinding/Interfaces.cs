/*
 * Contracts that plug into the pathfinding system: path modifiers, line-of-sight casts over
 * graphs, settings and node serialization through an AstarSerializer, and area updates on graphs.
 */
using UnityEngine;

namespace Pathfinding {
	public interface IPathModifier {
		int Priority { get; set; }
		ModifierData input { get; }
		ModifierData output { get; }
		void ApplyOriginal (Path p);
		void Apply (Path p, ModifierData source);
		void PreProcess (Path p);
	}

	public interface IRaycastableGraph {
		bool Linecast (Vector3 start, Vector3 end);
		/// <summary>
		/// The overloads add a starting node hint and an out GraphHitInfo for the hit.
		/// </summary>
		bool Linecast (Vector3 start, Vector3 end, Node hint);
		bool Linecast (Vector3 start, Vector3 end, Node hint, out GraphHitInfo hit);
	}

	/// <summary>
	/// Extends ISerializableObject, so a graph serializes its settings as well as its nodes.
	/// </summary>
	public interface ISerializableGraph : ISerializableObject {
		void SerializeNodes (Node[] nodes, AstarSerializer serializer);
		void DeSerializeNodes (Node[] nodes, AstarSerializer serializer);
		Node[] CreateNodes (int num);
	}

	/// <summary>
	/// The editor variant takes the target NavGraph as a parameter instead of serializing itself.
	/// </summary>
	public interface ISerializableGraphEditor {
		void SerializeSettings (NavGraph target, AstarSerializer serializer);
		void DeSerializeSettings (NavGraph target, AstarSerializer serializer);
	}

	public interface ISerializableObject {
		void SerializeSettings (AstarSerializer serializer);
		void DeSerializeSettings (AstarSerializer serializer);
	}

	public interface IUpdatableGraph {
		void UpdateArea (GraphUpdateObject o);
	}
}
