// Stand-in for Unity's engine (UnityEngine), written for this project: time, input, random,
// logging, Application, Resources, coroutine yields and the attributes. Plain: keeps only the
// behaviour the scripts rely on.
using System;
using System.Collections;

namespace UnityEngine
{
	public static class Time
	{
		/// <summary>
		/// Fixed at 0.02 s a frame (time is frames × 0.02); Unity measures the real frame time.
		/// </summary>
		public static float deltaTime { get { return 0.02f; } }
		public static float time { get { return (float)(Engine.frames * 0.02); } }

		// Counts the frame being run; between frames, the frames run so far.
		public static int frameCount { get { return Engine.inFrame ? Engine.frames + 1 : Engine.frames; } }
	}

	public static class Input
	{
		public static bool GetKeyDown(KeyCode key)
		{
			return Engine.keysDown.Contains(key);
		}
	}

	public static class Random
	{
		/// <summary>
		/// Fixed seed, so each run repeats the same numbers, where Unity seeds anew on each start.
		/// </summary>
		static readonly System.Random rng = new System.Random(12345);

		public static int Range(int min, int max)
		{
			return max <= min ? min : rng.Next(min, max);
		}
	}

	public static class Debug
	{
		public static void Log(object message)
		{
			Console.Out.WriteLine(message ?? "Null");
		}
	}

	public static class Application
	{
		public static bool isPlaying { get { return true; } }

		public static void LoadLevel(string name)
		{
			Engine.LoadLevel(name);
		}

		public static void Quit()
		{
			// Only sets the flag read through EngineHost.QuitRequested; frames keep running, where
			// a Unity player closes.
			Engine.quit = true;
		}
	}

	public static class Resources
	{
		public static Object Load(string path)
		{
			Object o;
			return Engine.resources.TryGetValue(path, out o) ? o : null;
		}
	}

	public enum SendMessageOptions
	{
		RequireReceiver,
		DontRequireReceiver
	}

	public class YieldInstruction
	{
	}

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal float seconds;

		public WaitForSeconds(float seconds)
		{
			this.seconds = seconds;
		}
	}

	public sealed class Coroutine : YieldInstruction
	{
		internal MonoBehaviour owner;
		internal IEnumerator routine;
		internal int frame;
		internal float time;
		internal bool done;
	}

	[AttributeUsage(AttributeTargets.Field)]
	public sealed class SerializeField : Attribute
	{
	}

	[AttributeUsage(AttributeTargets.Field)]
	public sealed class HideInInspector : Attribute
	{
	}

	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
	public sealed class RequireComponent : Attribute
	{
		public Type type;

		public RequireComponent(Type requiredComponent)
		{
			type = requiredComponent;
		}
	}

	[AttributeUsage(AttributeTargets.Class)]
	public sealed class AddComponentMenu : Attribute
	{
		public AddComponentMenu(string menuName)
		{
		}
	}

	[AttributeUsage(AttributeTargets.Method)]
	public sealed class ContextMenu : Attribute
	{
		public ContextMenu(string name)
		{
		}
	}

	[AttributeUsage(AttributeTargets.Class)]
	public sealed class ExecuteInEditMode : Attribute
	{
	}

	public enum KeyCode
	{
		None = 0,
		Return = 13,
		Escape = 27,
		A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
		Delete = 127,
		UpArrow = 273,
		DownArrow = 274,
		RightArrow = 275,
		LeftArrow = 276,
		Insert = 277,
		Home = 278,
		End = 279,
		PageUp = 280,
		PageDown = 281
	}
}
