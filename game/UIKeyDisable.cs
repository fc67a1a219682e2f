/*
 * Deactivates this GameObject and all its children when disableKey is pressed.
 */
using UnityEngine;

public class UIKeyDisable : MonoBehaviour
{
	public KeyCode disableKey;
	
	void Update ()
	{
		if(Input.GetKeyDown(disableKey))
		{
			gameObject.SetActiveRecursively(false);
		}
	}
}
