/*
 * Moves UI selection to toSelect each time this object is enabled.
 */
using UnityEngine;

public class UISelectOnEnable : MonoBehaviour {
	
	public GameObject toSelect;
	
	private void OnEnable()
	{
		UICamera.selectedObject = toSelect;
	}
}
