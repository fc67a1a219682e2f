using UnityEngine;

/// <summary>
/// Stand-in for NGUI's UIButtonKeys, written for this project. While its object is
/// UICamera.selectedObject and it is enabled, Up and Down arrows move the selection to selectOnUp
/// and selectOnDown, and Return sends OnClick to its object. A key press is handled once: the
/// button that receives the selection does not act on the same press. When enabled with
/// startsSelected and nothing live and active is selected, it selects its own object.
/// </summary>
public class UIButtonKeys : MonoBehaviour
{
	public bool startsSelected = false;
	public UIButtonKeys selectOnUp;
	public UIButtonKeys selectOnDown;

	// The frame whose key press has been handled, so that a newly selected button updating later
	// in the same frame does not handle it again.
	static int handledFrame = -1;

	void OnEnable()
	{
		if(startsSelected)
		{
			GameObject current = UICamera.selectedObject;
			if(current == null || !current.active)
			{
				UICamera.selectedObject = gameObject;
			}
		}
	}

	void Update()
	{
		if(UICamera.selectedObject != gameObject || handledFrame == Time.frameCount)
		{
			return;
		}
		if(Input.GetKeyDown(KeyCode.UpArrow))
		{
			handledFrame = Time.frameCount;
			if(selectOnUp != null)
			{
				UICamera.selectedObject = selectOnUp.gameObject;
			}
		}
		else if(Input.GetKeyDown(KeyCode.DownArrow))
		{
			handledFrame = Time.frameCount;
			if(selectOnDown != null)
			{
				UICamera.selectedObject = selectOnDown.gameObject;
			}
		}
		else if(Input.GetKeyDown(KeyCode.Return))
		{
			handledFrame = Time.frameCount;
			gameObject.SendMessage("OnClick", SendMessageOptions.DontRequireReceiver);
		}
	}
}
