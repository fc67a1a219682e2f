/*
 * Opens and closes a flyout submenu on click. Start hides the flyout and finds the flyout
 * container on the parent transform. Each click toggles the flyout, reports the choice to that
 * container and moves UI selection.
 */
using UnityEngine;

public class UIFlyout : MonoBehaviour {

	public UIFlyoutParent FlyoutObject;
	public UIFlyoutParent FlyoutParent;

	
	public void Start () {
		if (FlyoutObject == null) {
			FlyoutObject = GetComponentInChildren<UIFlyoutParent>();
		}
		
		if (FlyoutObject != null) {
			FlyoutObject.gameObject.SetActiveRecursively(false);
		}
		
		FlyoutParent = this.transform.parent.GetComponent<UIFlyoutParent>();
	}

	public void Update () {
	
	}
	
	public void OnClick ()
	{
		if (FlyoutObject != null) {
			if (FlyoutObject.gameObject.active) {
				// Closes the whole subtree.
				FlyoutObject.gameObject.active = false;
				FlyoutObject.gameObject.SetActiveRecursively(false);
				FlyoutParent.SetChoice(null, this);
				// On closing, selection returns to the first flyout under the parent container.
				UICamera.selectedObject = FlyoutParent.GetComponentsInChildren<UIFlyout>()[0].gameObject;
			}
			else {
				FlyoutObject.gameObject.SetActiveRecursively(!FlyoutObject.gameObject.active);
				FlyoutParent.SetChoice(FlyoutObject, this);
				// Passing true includes inactive children, so the first flyout item inside the
				// opened submenu gets focus.
				UICamera.selectedObject = FlyoutObject.GetComponentsInChildren<UIFlyout>(true)[0].gameObject;
			}
		}
	}

	public void SuperDisable() {
		FlyoutParent.SuperDisable();
	}
}
