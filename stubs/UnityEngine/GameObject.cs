// Stand-in for Unity's engine (UnityEngine), written for this project: GameObject, with Unity 3's
// per-object activation. Plain: keeps only the behaviour the scripts rely on.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed class GameObject : Object
	{
		internal readonly List<Component> comps = new List<Component>();
		internal bool isScene;
		internal bool keepOnLoad;
		internal bool activeFlag = true;
		Transform _transform;

		public string tag = "Untagged";

		public GameObject() : this("New Game Object")
		{
		}

		public GameObject(string name) : this(name, true)
		{
		}

		internal GameObject(string name, bool scene)
		{
			objName = name;
			isScene = scene;
			if (scene)
			{
				Engine.objects.Add(this);
			}
			_transform = new Transform();
			Attach(_transform);
		}

		public Transform transform { get { return _transform; } }

		public int layer;

		// Unity 3: the object's own flag; children keep theirs.
		public bool active
		{
			get { return activeFlag; }
			set
			{
				if (activeFlag == value)
				{
					return;
				}
				activeFlag = value;
				Engine.ActiveChanged(this);
			}
		}

		public void SetActiveRecursively(bool state)
		{
			active = state;
			for (int i = 0; i < _transform.childCount; i++)
			{
				_transform.GetChild(i).gameObject.SetActiveRecursively(state);
			}
		}

		internal void Attach(Component c)
		{
			c.gameObjectField = this;
			c.order = Engine.nextOrder++;
			comps.Add(c);
			if (isScene && !(c is Transform))
			{
				Engine.components.Add(c);
				Physics.Register(c);
			}
		}

		public Component AddComponent(Type type)
		{
			if (type == null || !typeof(Component).IsAssignableFrom(type) || type.IsAbstract || type == typeof(Transform))
			{
				throw new ArgumentException("AddComponent: not a component type: " + type);
			}
			foreach (RequireComponent req in type.GetCustomAttributes(typeof(RequireComponent), true))
			{
				if (req.type != null && GetComponent(req.type) == null)
				{
					AddComponent(req.type);
				}
			}
			Component c = (Component)Activator.CreateInstance(type, true);
			Attach(c);
			Engine.Added(c);
			return c;
		}

		public T AddComponent<T>() where T : Component
		{
			return (T)AddComponent(typeof(T));
		}

		public Component AddComponent(string className)
		{
			// Only a type named UnityEngine.<className> in this assembly is found, and any other
			// name throws here, while Unity's AddComponent(string) also finds script classes by
			// name.
			return AddComponent(typeof(GameObject).Assembly.GetType("UnityEngine." + className, true));
		}

		public Component GetComponent(Type type)
		{
			for (int i = 0; i < comps.Count; i++)
			{
				if (type.IsInstanceOfType(comps[i]))
				{
					return comps[i];
				}
			}
			return null;
		}

		public T GetComponent<T>()
		{
			for (int i = 0; i < comps.Count; i++)
			{
				if (comps[i] is T)
				{
					return (T)(object)comps[i];
				}
			}
			return default(T);
		}

		public T[] GetComponents<T>()
		{
			List<T> list = new List<T>();
			foreach (Component c in comps)
			{
				if (c is T)
				{
					list.Add((T)(object)c);
				}
			}
			return list.ToArray();
		}

		// Self first, then the children depth-first; each object's own flag decides, and the
		// children of an inactive object are still searched.
		void Collect(Type type, bool includeInactive, bool firstOnly, List<Component> into)
		{
			if (includeInactive || activeFlag)
			{
				foreach (Component c in comps)
				{
					if (type.IsInstanceOfType(c))
					{
						into.Add(c);
						if (firstOnly)
						{
							return;
						}
					}
				}
			}
			for (int i = 0; i < _transform.childCount; i++)
			{
				_transform.GetChild(i).gameObject.Collect(type, includeInactive, firstOnly, into);
				if (firstOnly && into.Count > 0)
				{
					return;
				}
			}
		}

		public T GetComponentInChildren<T>()
		{
			List<Component> list = new List<Component>();
			Collect(typeof(T), false, true, list);
			return list.Count > 0 ? (T)(object)list[0] : default(T);
		}

		public T[] GetComponentsInChildren<T>()
		{
			return GetComponentsInChildren<T>(false);
		}

		public T[] GetComponentsInChildren<T>(bool includeInactive)
		{
			List<Component> list = new List<Component>();
			Collect(typeof(T), includeInactive, false, list);
			T[] result = new T[list.Count];
			for (int i = 0; i < result.Length; i++)
			{
				result[i] = (T)(object)list[i];
			}
			return result;
		}

		public Component[] GetComponentsInChildren(Type type)
		{
			List<Component> list = new List<Component>();
			Collect(type, false, false, list);
			return list.ToArray();
		}

		public Collider collider { get { return GetComponent<Collider>(); } }
		public Renderer renderer { get { return GetComponent<Renderer>(); } }

		public static GameObject FindWithTag(string tag)
		{
			foreach (GameObject go in Engine.objects)
			{
				// A tag that is not defined gives null in this stub, unlike Unity, which throws.
				if (!go.destroyed && go.activeFlag && go.tag == tag)
				{
					return go;
				}
			}
			return null;
		}

		public void SendMessage(string methodName)
		{
			Engine.SendMessage(this, methodName, false, null, SendMessageOptions.RequireReceiver);
		}

		public void SendMessage(string methodName, SendMessageOptions options)
		{
			Engine.SendMessage(this, methodName, false, null, options);
		}

		public void SendMessage(string methodName, object value, SendMessageOptions options)
		{
			Engine.SendMessage(this, methodName, true, value, options);
		}
	}
}
