using UnityEngine;

[ExecuteInEditMode]
[AddComponentMenu("Image Effects/Vortex")]
public class VortexEffect : ImageEffectBase
{
	/// <summary>
	/// Radius and centre are fractions of the screen, so by default the effect covers 0.4 around
	/// the middle.
	/// </summary>
	public Vector2 radius = new Vector2(0.4f, 0.4f);
	public float angle = 50;
	public Vector2 center = new Vector2(0.5f, 0.5f);
	
	/// <summary>
	/// Each rendered frame goes through ImageEffects.RenderDistortion with the base material and
	/// these settings.
	/// </summary>
	void OnRenderImage (RenderTexture source, RenderTexture destination)
	{
		ImageEffects.RenderDistortion (material, source, destination, angle, center, radius);
	}
}
