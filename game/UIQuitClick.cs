/*
 * Quits the application when this object receives an OnClick message.
 */
using UnityEngine;

public class UIQuitClick : MonoBehaviour {
	private void OnClick()
	{
		Application.Quit();
	}
}
