// Stand-in for Unity's engine (UnityEngine), written for this project: renderers, meshes,
// materials and the GUI calls. They hold values and draw nothing. Plain: keeps only the behaviour
// the scripts rely on.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Renderer : Component
	{
		public bool enabled = true;
		public bool castShadows = true;
		public bool receiveShadows = true;
		[SerializeField] Material[] m_Materials = new Material[0];
		[NonSerialized] bool instanced;

		public Material sharedMaterial
		{
			get { return m_Materials.Length > 0 ? m_Materials[0] : null; }
			set { SetFirst(value); }
		}

		public Material[] sharedMaterials
		{
			get { return (Material[])m_Materials.Clone(); }
			set
			{
				m_Materials = value == null ? new Material[0] : (Material[])value.Clone();
				instanced = false;
			}
		}

		// As in Unity, the first get gives this renderer its own copies of its materials.
		public Material material
		{
			get
			{
				Instance();
				return sharedMaterial;
			}
			set { SetFirst(value); }
		}

		public Material[] materials
		{
			get
			{
				Instance();
				return sharedMaterials;
			}
			set { sharedMaterials = value; }
		}

		void Instance()
		{
			if (instanced)
			{
				return;
			}
			instanced = true;
			for (int i = 0; i < m_Materials.Length; i++)
			{
				if (m_Materials[i] != null)
				{
					m_Materials[i] = new Material(m_Materials[i]);
				}
			}
		}

		void SetFirst(Material m)
		{
			if (m_Materials.Length == 0)
			{
				m_Materials = new Material[1];
			}
			m_Materials[0] = m;
		}
	}

	public class MeshRenderer : Renderer
	{
	}

	public class MeshFilter : Component
	{
		[SerializeField] Mesh m_Mesh;

		public Mesh mesh
		{
			get { return m_Mesh; }
			set { m_Mesh = value; }
		}

		public Mesh sharedMesh
		{
			get { return m_Mesh; }
			set { m_Mesh = value; }
		}
	}

	public class Mesh : Object
	{
		public Vector3[] vertices = new Vector3[0];
		// Triangles of submesh 0; a mesh here has that one submesh.
		public int[] triangles = new int[0];

		public int subMeshCount
		{
			get { return 1; }
		}

		public int[] GetTriangles(int submesh)
		{
			return triangles;
		}
	}

	public class Material : Object
	{
		public Color color = Color.white;

		public Material()
		{
		}

		public Material(Material source)
		{
			objName = source.objName;
			color = source.color;
		}
	}

	public class RenderTexture : Object
	{
	}

	public static class Graphics
	{
		public static void Blit(RenderTexture source, RenderTexture dest, Material mat)
		{
		}
	}

	[Serializable]
	public class GUIStyle
	{
	}

	public static class GUI
	{
		public static void Label(Rect position, string text, GUIStyle style)
		{
		}
	}

	public static class Screen
	{
		public static int width { get { return 1024; } }
		public static int height { get { return 768; } }
	}

	public static class Gizmos
	{
		public static Color color { get; set; }

		public static void DrawLine(Vector3 from, Vector3 to)
		{
		}

		public static void DrawCube(Vector3 center, Vector3 size)
		{
		}
	}
}
