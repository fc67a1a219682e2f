using UnityEngine;

/// <summary>
/// Stand-in for NGUI's UIWidget, written for this project: the base of the drawn widgets. It holds
/// the widget's colour; nothing is drawn.
/// </summary>
public class UIWidget : MonoBehaviour
{
	public Color color = Color.white;
}
