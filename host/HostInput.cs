using System;
using UnityEngine;

/// <summary>
/// One typed line, one frame; what NGUI's camera and the keyboard would send:
///   key NAME             that KeyCode goes down this frame
///   click NAME, hover NAME
///                        OnClick / OnHover to the active scene object of that name
///   click F X Y, hover F X Y
///                        the same to the hover zone whose target is that cell (a click hovers
///                        it first, as the mouse is over what it clicks)
///   frames N             N frames with no input; an empty line runs one
/// </summary>
public static class HostInput
{
	public static void Run(string line)
	{
		string[] words = line.Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
		if(words.Length == 0)
		{
			EngineHost.RunFrame();
			return;
		}
		switch(words[0])
		{
		case "key":
			EngineHost.PressKey((KeyCode)Enum.Parse(typeof(KeyCode), words[1], true));
			break;
		case "frames":
			EngineHost.RunFrames(int.Parse(words[1]));
			return;
		case "click":
		case "hover":
			GameObject target = words.Length == 4 ? FindZone(int.Parse(words[1]), int.Parse(words[2]), int.Parse(words[3])) : FindActive(words[1]);
			if(target == null)
			{
				Console.Error.WriteLine("nothing to " + words[0] + ": " + line);
				break;
			}
			if(words[0] == "click" && words.Length == 4)
			{
				target.SendMessage("OnHover", true, SendMessageOptions.DontRequireReceiver);
			}
			target.SendMessage(words[0] == "click" ? "OnClick" : "OnHover", true, SendMessageOptions.DontRequireReceiver);
			break;
		default:
			Console.Error.WriteLine("unknown input: " + line);
			break;
		}
		EngineHost.RunFrame();
	}

	/// <summary>
	/// The active object of that name; the first one made when there are several.
	/// </summary>
	public static GameObject FindActive(string name)
	{
		foreach(Transform t in (Transform[])UnityEngine.Object.FindObjectsOfType(typeof(Transform)))
		{
			if(t.name == name)
			{
				return t.gameObject;
			}
		}
		return null;
	}

	/// <summary>
	/// The hover zone whose target is that cell. The face of a neighbouring block is preferred to
	/// the cell's own top, so that the Destroy tool, which acts on the zone's centre, reaches a wall
	/// by the cell beside it.
	/// </summary>
	public static GameObject FindZone(int floor, int x, int y)
	{
		BlockCoord cell = new BlockCoord(floor, x, y);
		GameObject own = null;
		foreach(BoxHoverScript zone in (BoxHoverScript[])UnityEngine.Object.FindObjectsOfType(typeof(BoxHoverScript)))
		{
			if(zone.targetCoord != cell || !zone.collider.enabled)
			{
				continue;
			}
			if(zone.centerCoord != cell)
			{
				return zone.gameObject;
			}
			own = zone.gameObject;
		}
		return own;
	}
}
