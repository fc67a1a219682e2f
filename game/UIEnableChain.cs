/*
 * Depending on the toggle mode, either activates the chain's tree on enable or deactivates it on
 * disable. The other event does nothing.
 */
using UnityEngine;

public class UIEnableChain : MonoBehaviour {

	public Transform chain;
	public BoolToggle chainOn;
	
	
	void OnEnable () {
		if (chainOn == BoolToggle.Enable && chain != null) {
			chain.gameObject.SetActiveRecursively(true);
		}
	}
	
	void OnDisable () {
		if (chainOn == BoolToggle.Disable && chain != null) {
			chain.gameObject.SetActiveRecursively(false);
		}
	}
}
