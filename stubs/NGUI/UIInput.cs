using UnityEngine;

/// <summary>
/// Stand-in for NGUI's UIInput, written for this project: holds the text typed into the field.
/// NGUI's camera sends OnInput with the typed characters to the object that has keyboard focus
/// (UICamera.selectedObject); the field adds them to its text.
/// </summary>
public class UIInput : MonoBehaviour
{
	public string text = string.Empty;

	void OnInput(string input)
	{
		text += input;
	}
}
