using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Keeps an opaque and a see-through set of materials for the renderer beside it; the cutaway
/// views switch between them.
/// </summary>
public class DualRender : MonoBehaviour
{
	public enum MaterialMode { Normal, Alpha }

	public List<Material> normalMaterials = new List<Material>();
	public List<Material> alphaMaterials = new List<Material>();
	public MaterialMode currentMode = MaterialMode.Normal;

	public void SwitchModes(MaterialMode mode)
	{
		currentMode = mode;
		renderer.sharedMaterials = (mode == MaterialMode.Normal ? normalMaterials : alphaMaterials).ToArray();
	}
}
