using UnityEngine;

/// <summary>
/// Stand-in for NGUI's UISlider, written for this project: sliderValue runs from 0 to 1; with
/// numberOfSteps above 1 it snaps to the nearest of that many evenly spaced values. Scripts send it
/// "Start" after changing it, so it has one.
/// </summary>
public class UISlider : MonoBehaviour
{
	public int numberOfSteps = 0;

	[SerializeField]
	float rawValue = 1f;

	public float sliderValue
	{
		get
		{
			if(numberOfSteps > 1)
			{
				return (float)System.Math.Round(rawValue * (numberOfSteps - 1)) / (numberOfSteps - 1);
			}
			return rawValue;
		}
		set
		{
			rawValue = System.Math.Clamp(value, 0f, 1f);
		}
	}

	public void Start()
	{
	}
}
