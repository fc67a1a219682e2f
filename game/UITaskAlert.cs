/*
 * A task alert with an icon and a progress slider. The slider starts at 0 and is moved by
 * SetValue, and SetTransform hands a transform to this object's CopyLocation component.
 */
using UnityEngine;

public class UITaskAlert : MonoBehaviour {

	public UISlicedSprite typeIcon;
	
	public UISlider progress;
	// Use this for initialization
	void Start () 
	{
		progress.sliderValue = 0;
	}
	
	public void SetValue(float progValue)
	{
		progress.sliderValue = progValue;
	}
	
	public void SetIcon(string iconName)
	{
		typeIcon.spriteName = iconName;
		// DontRequireReceiver keeps the call from logging an error when no component handles
		// "Start".
		typeIcon.SendMessage("Start", SendMessageOptions.DontRequireReceiver);
	}
	
	public void SetTransform(Transform t)
	{
		gameObject.GetComponent<CopyLocation>().toCopy = t;
	}
}
