/*
 * Carries the cursor's new rotation as a Unity quaternion.
 */
using UnityEngine;

public class ActionMessage_CursorRotation : ActionMessage
{
	public Quaternion cursorRotation;

	public ActionMessage_CursorRotation(Quaternion rotation) : base(ActionMessageType.CursorRotation)
	{
		cursorRotation = rotation;
	}
}
