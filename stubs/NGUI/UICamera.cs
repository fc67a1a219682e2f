using UnityEngine;

/// <summary>
/// Stand-in for NGUI's UICamera, written for this project: keeps the object that has keyboard
/// focus. Changing it sends OnSelect(false) to the old object and OnSelect(true) to the new one.
/// The host sends the camera's other events (OnHover, OnClick, OnTooltip, OnInput) from its typed
/// input.
/// </summary>
public class UICamera : MonoBehaviour
{
	static GameObject selected;

	public static GameObject selectedObject
	{
		get
		{
			return selected;
		}
		set
		{
			if(selected == value)
			{
				return;
			}
			GameObject old = selected;
			selected = value;
			if(old != null)
			{
				old.SendMessage("OnSelect", false, SendMessageOptions.DontRequireReceiver);
			}
			if(value != null)
			{
				value.SendMessage("OnSelect", true, SendMessageOptions.DontRequireReceiver);
			}
		}
	}
}
