/*
 * Clicking removes the current controller from the active normal player controller.
 */
using UnityEngine;

public class UIDisablePlayerController : MonoBehaviour {
	
	void OnClick () {
		PlayerControllerNormal.Active.RemoveCurrentController();
	}
}
