/*
 * Delegate signatures and enums for the pathfinding layer, plus an interface for building funnel
 * corridors. The Pathfinding namespace adds modifier data flags and options for nearest-node
 * priority, neighbour count and ray direction.
 */
using System.Collections.Generic;
using UnityEngine;

public delegate Vector3[] GetNextTargetDelegate (Pathfinding.Path p, Vector3 currentPosition);

public delegate void OnAStarAIDelegate (AStarAI aiNode);
public delegate void OnGraphDelegate (Pathfinding.NavGraph graph);
public delegate void OnPathDelegate (Pathfinding.Path p);
public delegate void OnScanDelegate (AstarPath script);
public delegate void OnVoidDelegate ();

public enum GraphDebugMode {
	Areas,
	G,
	H,
	F,
	Penalty,
	Connections,
	Tags
}

public enum Heuristic {
	Manhattan,
	DiagonalManhattan,
	Euclidean,
	None
}

public enum PathLog {
	None,
	Normal,
	Heavy,
	InGame,
	OnlyErrors
}

public enum ThreadCount {
	/// <summary>
	/// Automatic is -1 and None is 0, so from One upward each value equals its thread count.
	/// </summary>
	Automatic = -1,
	None = 0,
	One = 1,
	Two,
	Three,
	Four,
	Five,
	Six,
	Seven,
	Eight
}

public interface IFunnelGraph {
	void BuildFunnelCorridor (Pathfinding.Node[] path, int sIndex, int eIndex, List<Vector3> left, List<Vector3> right);
	void AddPortal (Pathfinding.Node n1, Pathfinding.Node n2, List<Vector3> left, List<Vector3> right);
}

namespace Pathfinding {
	[System.Flags]
	public enum ModifierData {
		/// <summary>
		/// All is -1 and sets every bit, so it includes Original; Nodes is 1|2 = 3 and Vector is
		/// 4|8 = 12.
		/// </summary>
		All = -1,
		StrictNodePath = 1,
		NodePath = 2,
		StrictVectorPath = 4,
		VectorPath = 8,
		Original = 16,
		None = 0,
		Nodes = StrictNodePath | NodePath,
		Vector = StrictVectorPath | VectorPath
	}

	public enum NearestNodePriority {
		/// <summary>
		/// A lower number means a higher priority: ReallyHigh is 0 and ReallyLow is 20.
		/// </summary>
		ReallyLow = 20,
		Low = 8,
		Normal = 5,
		High = 1,
		ReallyHigh = 0
	}

	public enum NumNeighbours {
		Four,
		Eight
	}

	public enum RayDirection {
		Up,
		Down,
		Both
	}
}
