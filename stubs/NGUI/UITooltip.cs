using UnityEngine;

/// <summary>
/// Stand-in for NGUI's UITooltip, written for this project: ShowText keeps the text shown until
/// another call replaces it; null (or empty) hides it. CurrentText is what is shown, null when
/// nothing is.
/// </summary>
public class UITooltip : MonoBehaviour
{
	public static string CurrentText { get; private set; }

	public static void ShowText(string text)
	{
		CurrentText = string.IsNullOrEmpty(text) ? null : text;
	}
}
