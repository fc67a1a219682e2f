// Stand-in for Unity's engine (UnityEngine), written for this project: Object and ScriptableObject.
// Plain: keeps only the behaviour the scripts rely on.
using System;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
	public class Object
	{
		internal string objName = string.Empty;
		internal bool destroyed, dying;

		public Object()
		{
		}

		// A component's name is its object's name.
		public string name
		{
			get { return NameHolder().objName; }
			set { NameHolder().objName = value; }
		}

		internal virtual Object NameHolder()
		{
			return this;
		}

		static bool IsNull(Object o)
		{
			return (object)o == null || o.destroyed;
		}

		// A destroyed object counts as null.
		public static bool operator ==(Object a, Object b)
		{
			bool an = IsNull(a), bn = IsNull(b);
			if (an || bn)
			{
				return an && bn;
			}
			return ReferenceEquals(a, b);
		}

		public static bool operator !=(Object a, Object b)
		{
			return !(a == b);
		}

		public static implicit operator bool(Object o)
		{
			return !IsNull(o);
		}

		public override bool Equals(object o)
		{
			if (o != null && !(o is Object))
			{
				return false;
			}
			return this == (Object)o;
		}

		public override int GetHashCode()
		{
			return RuntimeHelpers.GetHashCode(this);
		}

		public static Object Instantiate(Object original)
		{
			return Engine.Instantiate(original, false, Vector3.zero, Quaternion.identity);
		}

		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
		{
			return Engine.Instantiate(original, true, position, rotation);
		}

		public static void Destroy(Object obj)
		{
			Engine.QueueDestroy(obj);
		}

		public static void DestroyImmediate(Object obj)
		{
			Engine.DestroyNow(obj);
		}

		public static Object FindObjectOfType(Type type)
		{
			Object[] all = Engine.Find(type, true);
			return all.Length > 0 ? all[0] : null;
		}

		public static Object[] FindObjectsOfType(Type type)
		{
			return Engine.Find(type, false);
		}

		public static void DontDestroyOnLoad(Object obj)
		{
			GameObject go = obj as GameObject;
			if (obj is Component)
			{
				go = ((Component)obj).gameObject;
			}
			if (go != null)
			{
				go.keepOnLoad = true;
			}
		}
	}

	public class ScriptableObject : Object
	{
		public ScriptableObject()
		{
		}

		public static T CreateInstance<T>() where T : ScriptableObject
		{
			// Only the constructor runs here, with non-public constructors allowed; Unity's
			// CreateInstance also calls the new instance's Awake and OnEnable.
			return (T)Activator.CreateInstance(typeof(T), true);
		}
	}
}
