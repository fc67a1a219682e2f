/*
 * Sends "OnClick" to this GameObject's components whenever shortcutKey is pressed, standing in for
 * a mouse click.
 */
using UnityEngine;

public class UIKeyClick : MonoBehaviour {
	
	public KeyCode shortcutKey;
	
	void Start () {
	
	}
	
	void Update () {
		
		if(Input.GetKeyDown(shortcutKey))
		{
			SendMessage("OnClick");
		}
	}
	
	public void OnEnable()
	{
	}
	
	public void OnDisable()
	{
	}
}
