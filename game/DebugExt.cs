/*
 * A thin wrapper that passes a message straight to Unity's Debug.Log.
 */
using UnityEngine;

public static class DebugExt
{
	public static void Log(string message)
	{
		Debug.Log(message);
	}
}
