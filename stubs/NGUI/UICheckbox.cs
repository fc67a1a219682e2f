using UnityEngine;

/// <summary>
/// Stand-in for NGUI's UICheckbox, written for this project. A click toggles isChecked, except that
/// a checked radio button (one with a radioButtonRoot) stays checked. Checking a radio button
/// unchecks every other UICheckbox under its radioButtonRoot. Each change sends
/// OnActivate(isChecked) to eventReceiver, or to its own object when none is set.
/// </summary>
public class UICheckbox : MonoBehaviour
{
	public Transform radioButtonRoot;
	public GameObject eventReceiver;

	[SerializeField]
	bool isCheckedValue;

	public bool isChecked
	{
		get
		{
			return isCheckedValue;
		}
		set
		{
			if(isCheckedValue == value)
			{
				return;
			}
			if(value && radioButtonRoot != null)
			{
				UICheckbox[] group = radioButtonRoot.gameObject.GetComponentsInChildren<UICheckbox>(true);
				for(int i = 0; i < group.Length; i++)
				{
					if(group[i] != this)
					{
						group[i].isChecked = false;
					}
				}
			}
			isCheckedValue = value;
			GameObject receiver = eventReceiver != null ? eventReceiver : gameObject;
			receiver.SendMessage("OnActivate", isCheckedValue, SendMessageOptions.DontRequireReceiver);
		}
	}

	void OnClick()
	{
		if(!enabled)
		{
			return;
		}
		if(isChecked && radioButtonRoot != null)
		{
			return;
		}
		isChecked = !isChecked;
	}
}
