using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Stand-in for the MeshCombineUtility of Unity's standard assets, written for this project.
/// Combine merges the instances from diff on into one new Mesh: each instance's vertices go through
/// its transform, and the triangles of its subMeshIndex are offset by the vertices already taken.
/// It stops before the vertex count would pass 65000 (taking at least one instance) and moves diff
/// past the instances it took. generateStrips changes nothing: the triangles are the same.
/// </summary>
public class MeshCombineUtilityIncluded
{
	public struct MeshInstance
	{
		public Mesh mesh;
		public int subMeshIndex;
		public Matrix4x4 transform;
	}

	const int MaxVertices = 65000;

	public static Mesh Combine(MeshInstance[] combines, bool generateStrips, ref int diff)
	{
		List<Vector3> vertices = new List<Vector3>();
		List<int> triangles = new List<int>();
		for(; diff < combines.Length; diff++)
		{
			MeshInstance instance = combines[diff];
			Vector3[] meshVertices = instance.mesh.vertices;
			if(vertices.Count > 0 && vertices.Count + meshVertices.Length > MaxVertices)
			{
				break;
			}
			int offset = vertices.Count;
			foreach(Vector3 v in meshVertices)
			{
				vertices.Add(instance.transform.MultiplyPoint(v));
			}
			foreach(int t in instance.mesh.GetTriangles(instance.subMeshIndex))
			{
				triangles.Add(t + offset);
			}
		}

		Mesh combined = new Mesh();
		combined.name = "Combined Mesh";
		combined.vertices = vertices.ToArray();
		combined.triangles = triangles.ToArray();
		return combined;
	}
}
