/*
 * Clicks on an active, enabled instance set the target tree active or inactive, according to the
 * mode.
 */
using UnityEngine;

public class UIEnableClick : MonoBehaviour {
	
	public Transform toEnable;
	public BoolToggle enableMode = BoolToggle.Enable;
	
	void OnClick () {
		if (this.gameObject.active && this.enabled)
		toEnable.gameObject.SetActiveRecursively(enableMode == BoolToggle.Enable);
	}
}
