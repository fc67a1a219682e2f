/*
 * While enabled, turns off each key-click component found in the scene outside this object's own
 * hierarchy. When disabled, it turns back on only the ones it turned off.
 */
using UnityEngine;
using System.Collections.Generic;

public class UIDisableKeyClick : MonoBehaviour {
	
	private List<UIKeyClick> keyclicks;
	
	
	void OnEnable () {
		UIKeyClick[] keys = (UIKeyClick[])UIKeyClick.FindObjectsOfType(typeof(UIKeyClick));
		keyclicks = new List<UIKeyClick>();

		for (int i = 0; i < keys.Length; i++) {
			if (!keys[i].gameObject.IsDescendantOf(this.gameObject)) {
				keys[i].enabled = false;
				keyclicks.Add(keys[i]);
			}
		}
	}
	
	void OnDisable () {
		foreach (UIKeyClick key in keyclicks) {
			if (key != null) {
				key.enabled = true;
			}
		}

		keyclicks.Clear();
	}
}
