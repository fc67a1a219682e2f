/*
 * Carries the mouse's new position as a Unity vector.
 */
using UnityEngine;

public class ActionMessage_MouseMove : ActionMessage
{
	public Vector3 newMousePos;

	public ActionMessage_MouseMove(Vector3 mousePos) : base(ActionMessageType.MouseMove)
	{
		newMousePos = mousePos;
	}
}
