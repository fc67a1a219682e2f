using UnityEngine;

/// <summary>
/// Sends OnClick to this object when it is the selected one and activateKey goes down. A press
/// clicks once: a button selected by that click does not act on the same press.
/// </summary>
public class UIButtonKeySelClick : MonoBehaviour
{
	public KeyCode activateKey;

	static int firedFrame = -1;

	void Update()
	{
		if(UICamera.selectedObject == gameObject && firedFrame != Time.frameCount && Input.GetKeyDown(activateKey))
		{
			firedFrame = Time.frameCount;
			SendMessage("OnClick", SendMessageOptions.DontRequireReceiver);
		}
	}
}
