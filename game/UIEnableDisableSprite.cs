/*
 * Shows one of two sprite trees and hides the other.
 */
using UnityEngine;

public class UIEnableDisableSprite : MonoBehaviour {

	public Transform enableSprite;
	public Transform disableSprite;

	public int objectID;
	public object data;

	public void SetEnable(bool flag) {
		if (enableSprite != null) {
			enableSprite.gameObject.SetActiveRecursively(flag);
		}

		if (disableSprite != null) {
			disableSprite.gameObject.SetActiveRecursively(!flag);
		}
	}


	/// <summary>
	/// Enables when the value reaches objectID. For example, with objectID 3 it enables for 3 or 5
	/// and disables for 2.
	/// </summary>
	public void Test(int testVal) {
		SetEnable(testVal >= objectID);
	}
}
