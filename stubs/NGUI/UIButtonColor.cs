using UnityEngine;

/// <summary>
/// Stand-in for NGUI's UIButtonColor, written for this project: names the object whose colour the
/// button would tint (its own object when none is set); no tint is played.
/// </summary>
public class UIButtonColor : MonoBehaviour
{
	public GameObject tweenTarget;

	void Awake()
	{
		if(tweenTarget == null)
		{
			tweenTarget = gameObject;
		}
	}
}
