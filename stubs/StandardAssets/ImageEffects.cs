using UnityEngine;

/// <summary>
/// Stand-in for the ImageEffects helper of Unity's standard assets, written for this project: the
/// renderer is not part of the stand-in engine, so the distortion draws nothing.
/// </summary>
public static class ImageEffects
{
	public static void RenderDistortion(Material material, RenderTexture source, RenderTexture destination, float angle, Vector2 center, Vector2 radius)
	{
	}
}
