/*
 * Shows text as a tooltip on hover, and clears the tooltip if the object is disabled or destroyed
 * while it is shown.
 */
using UnityEngine;

public class UITooltipSource : MonoBehaviour {

	private bool shown;

	public string text = string.Empty;
	
	void OnTooltip(bool show)
	{
		UITooltip.ShowText(show ? text : null);
		shown = show;
	}
	
	void OnDisable()
	{
		if(shown)
		{
			UITooltip.ShowText(null);
		}
	}
	
	void OnDestroy()
	{
		if(shown)
		{
			UITooltip.ShowText(null);
		}
	}
}
