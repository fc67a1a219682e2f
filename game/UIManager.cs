using UnityEngine;

/// <summary>
/// Keeps the window that is open (UIParentChild), if any.
/// </summary>
public class UIManager : MonoBehaviour
{
	static UIManager _active;

	public static UIManager Active
	{
		get
		{
			if(_active == null)
				_active = FindObjectOfType(typeof(UIManager)) as UIManager;
			return _active;
		}
	}

	UIParentChild activeWindow;

	public void SetActiveWindow(UIParentChild window)
	{
		activeWindow = window;
	}

	public bool ActiveWindowExists(UIParentChild window)
	{
		return activeWindow == window;
	}
}
