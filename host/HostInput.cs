using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// One typed line, one frame; what NGUI's camera and the keyboard would send:
///   key NAME             that KeyCode goes down this frame
///   click NAME, hover NAME
///                        OnClick / OnHover to the active scene object of that name, when it has
///                        an enabled collider: NGUI's camera hits nothing else
///   click NAME N, hover NAME N
///                        the same to the N-th active object of that name (1 the first)
///   click F X Y, hover F X Y
///                        the same to the hover zone whose target is that cell (a click hovers
///                        it first, as the mouse is over what it clicks)
///   type TEXT            OnInput(TEXT) to the object with keyboard focus (UICamera.selectedObject)
///   frames N             N frames with no input; an empty line runs one
/// The mouse stays on what the last click or hover reached: resting there TooltipFrames frames
/// sends it OnTooltip(true), and going elsewhere sends OnTooltip(false) to the one shown. A line
/// that doesn't parse is reported as an unknown one.
/// </summary>
public static class HostInput
{
	// Frames the mouse rests on an object before its tooltip shows.
	const int TooltipFrames = 5;

	// Where the mouse is, since which frame, and the object whose tooltip shows.
	static GameObject hovered;
	static int hoveredFrame;
	static GameObject tooltip;

	public static void Run(string line)
	{
		string[] words = line.Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
		if(words.Length == 0)
		{
			Frame();
			return;
		}
		switch(words[0])
		{
		case "key":
			KeyCode key;
			if(words.Length != 2 || !Enum.TryParse(words[1], true, out key) || !Enum.IsDefined(typeof(KeyCode), key))
			{
				goto default;
			}
			EngineHost.PressKey(key);
			break;
		case "frames":
			int count;
			if(words.Length != 2 || !int.TryParse(words[1], out count))
			{
				goto default;
			}
			for(int i = 0; i < count; i++)
			{
				Frame();
			}
			return;
		case "type":
			if(words.Length == 1)
			{
				goto default;
			}
			GameObject focus = UICamera.selectedObject;
			if(focus == null || !focus.active)
			{
				Console.Error.WriteLine("nothing to type into: " + line);
				break;
			}
			// The text is the rest of the line after "type ", spaces and all.
			focus.SendMessage("OnInput", line.TrimStart(' ').Substring(5), SendMessageOptions.DontRequireReceiver);
			break;
		case "click":
		case "hover":
			GameObject target;
			if(!Target(words, out target))
			{
				goto default;
			}
			if(target == null || target.collider == null || !target.collider.enabled)
			{
				Console.Error.WriteLine("nothing to " + words[0] + ": " + line);
				break;
			}
			if(target != hovered)
			{
				if(tooltip != null)
				{
					tooltip.SendMessage("OnTooltip", false, SendMessageOptions.DontRequireReceiver);
				}
				tooltip = null;
				hovered = target;
				hoveredFrame = Time.frameCount;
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
		Frame();
	}

	/// <summary>
	/// One frame; then the tooltip of what the mouse has rested on long enough.
	/// </summary>
	static void Frame()
	{
		EngineHost.RunFrame();
		if(hovered != null && !hovered.active)
		{
			// The mouse is no longer over what has gone (a source hides its tooltip when disabled).
			hovered = null;
			tooltip = null;
		}
		if(hovered != null && tooltip == null && Time.frameCount - hoveredFrame >= TooltipFrames)
		{
			tooltip = hovered;
			tooltip.SendMessage("OnTooltip", true, SendMessageOptions.DontRequireReceiver);
		}
	}

	/// <summary>
	/// What a click or hover line names: the zone of a cell (three numbers), or the N-th active
	/// object of a name (the first when N is left out). False when the line doesn't parse.
	/// </summary>
	static bool Target(string[] words, out GameObject target)
	{
		int floor, x, y, n = 1;
		target = null;
		if(words.Length == 4 && int.TryParse(words[1], out floor) && int.TryParse(words[2], out x) && int.TryParse(words[3], out y))
		{
			target = FindZone(floor, x, y);
			return true;
		}
		if(words.Length == 2 || (words.Length == 3 && int.TryParse(words[2], out n) && n >= 1))
		{
			target = FindActive(words[1], n);
			return true;
		}
		return false;
	}

	/// <summary>
	/// The n-th active object of that name (1 the first) in the order they stand: the roots as they
	/// were made, each one's children in their order (a grid lays its children out so), depth first.
	/// </summary>
	public static GameObject FindActive(string name, int n = 1)
	{
		List<Transform> roots = new List<Transform>();
		HashSet<Transform> seen = new HashSet<Transform>();
		foreach(Transform t in UnityEngine.Object.FindObjectsOfType(typeof(Transform)))
		{
			Transform root = t;
			while(root.parent != null)
			{
				root = root.parent;
			}
			if(seen.Add(root))
			{
				roots.Add(root);
			}
		}
		foreach(Transform root in roots)
		{
			GameObject found = Nth(root, name, ref n);
			if(found != null)
			{
				return found;
			}
		}
		return null;
	}

	static GameObject Nth(Transform t, string name, ref int n)
	{
		if(t.name == name && t.gameObject.active && --n == 0)
		{
			return t.gameObject;
		}
		for(int i = 0; i < t.childCount; i++)
		{
			GameObject found = Nth(t.GetChild(i), name, ref n);
			if(found != null)
			{
				return found;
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
		foreach(BoxHoverScript zone in UnityEngine.Object.FindObjectsOfType(typeof(BoxHoverScript)))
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
