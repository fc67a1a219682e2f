/*
 * Forwards clicks to the parent material choice with the configured modify type.
 */
using UnityEngine;

public class UICountModify : MonoBehaviour {

	public UIMaterialChoice parent;
	public CountModify modifyType;
	public Transform disableOverlay;

	void OnClick () {
		if (parent != null) {
			parent.ModifyCount(modifyType);
		}
	}

	void OnEnable() {
		collider.enabled = true;

		if (disableOverlay != null) {
			disableOverlay.gameObject.active = false;
		}
	}

	/// <summary>
	/// Turning the collider off stops clicks from reaching OnClick, and the overlay is shown in its
	/// place.
	/// </summary>
	void OnDisable() {
		Debug.Log("disabled!");
		collider.enabled = false;

		if (disableOverlay != null) {
			disableOverlay.gameObject.active = true;
		}
	}
}
