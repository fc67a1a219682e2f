using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Stand-in for the MeshCombineUtility of Unity's standard assets, written for this project.
/// Combine merges the instances from diff on into one new Mesh: each instance's vertices go through
/// its transform, its normals (when it has them) through the transform's direction part, its uv
/// are copied, and the triangles of its subMeshIndex are offset by the vertices already taken. It
/// stops before the vertex count would pass 65000 (taking at least one instance) and moves diff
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
		int end = diff;
		int vertexCount = 0;
		bool allNormals = true;
		bool allUv = true;
		while(end < combines.Length)
		{
			Mesh mesh = combines[end].mesh;
			int count = mesh.vertices.Length;
			if(end > diff && vertexCount + count > MaxVertices)
			{
				break;
			}
			vertexCount += count;
			allNormals = allNormals && mesh.normals != null && mesh.normals.Length == count;
			allUv = allUv && mesh.uv != null && mesh.uv.Length == count;
			end++;
		}

		List<Vector3> vertices = new List<Vector3>(vertexCount);
		List<Vector3> normals = new List<Vector3>(vertexCount);
		List<Vector2> uv = new List<Vector2>(vertexCount);
		List<int> triangles = new List<int>();
		for(int i = diff; i < end; i++)
		{
			MeshInstance instance = combines[i];
			Mesh mesh = instance.mesh;
			int offset = vertices.Count;
			Vector3[] meshVertices = mesh.vertices;
			for(int v = 0; v < meshVertices.Length; v++)
			{
				vertices.Add(instance.transform.MultiplyPoint(meshVertices[v]));
			}
			if(allNormals)
			{
				Vector3[] meshNormals = mesh.normals;
				for(int n = 0; n < meshNormals.Length; n++)
				{
					normals.Add(instance.transform.MultiplyVector(meshNormals[n]).normalized);
				}
			}
			if(allUv)
			{
				uv.AddRange(mesh.uv);
			}
			int[] meshTriangles = mesh.GetTriangles(instance.subMeshIndex);
			for(int t = 0; t < meshTriangles.Length; t++)
			{
				triangles.Add(meshTriangles[t] + offset);
			}
		}
		diff = end;

		Mesh combined = new Mesh();
		combined.name = "Combined Mesh";
		combined.vertices = vertices.ToArray();
		if(allNormals)
		{
			combined.normals = normals.ToArray();
		}
		if(allUv)
		{
			combined.uv = uv.ToArray();
		}
		combined.triangles = triangles.ToArray();
		return combined;
	}
}
