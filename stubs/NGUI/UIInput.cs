using UnityEngine;

/// <summary>
/// Stand-in for NGUI's UIInput, written for this project: holds the text typed into the field.
/// </summary>
public class UIInput : MonoBehaviour
{
	public string text = string.Empty;
}
