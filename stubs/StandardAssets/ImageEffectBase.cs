using UnityEngine;

/// <summary>
/// Stand-in for the ImageEffectBase of Unity's standard assets, written for this project: the base
/// of the image effects, holding the material they render through. Nothing is rendered here.
/// </summary>
public class ImageEffectBase : MonoBehaviour
{
	protected Material material;
}
