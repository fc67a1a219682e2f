// Stand-in for Unity's engine (UnityEngine), written for this project: the frame loop, the life
// calls of MonoBehaviours, Instantiate, Destroy, LoadLevel, and EngineHost, the handle the host and
// the tests drive it by. Plain: keeps only the behaviour the scripts rely on.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
	public static class EngineHost
	{
		public static void RegisterScene(string name, Action build)
		{
			Engine.scenes[name] = build;
		}

		public static void RegisterResource(string name, Object obj)
		{
			Engine.resources[name] = obj;
		}

		// An object outside the scene: no life calls, not found, kept by LoadLevel.
		public static GameObject CreatePrefab(string name)
		{
			return new GameObject(name, false);
		}

		public static void PressKey(KeyCode key)
		{
			Engine.keysNext.Add(key);
		}

		public static void RunFrame()
		{
			Engine.RunFrame();
		}

		public static void RunFrames(int n)
		{
			for (int i = 0; i < n; i++)
			{
				Engine.RunFrame();
			}
		}

		public static bool QuitRequested { get { return Engine.quit; } }
		public static List<Exception> Errors { get { return Engine.errors; } }
	}

	internal static class Engine
	{
		// Scene objects and components (Transforms left out), in creation order.
		internal static readonly List<GameObject> objects = new List<GameObject>();
		internal static readonly List<Component> components = new List<Component>();
		internal static long nextOrder;

		internal static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
		internal static readonly Dictionary<string, Object> resources = new Dictionary<string, Object>();
		internal static HashSet<KeyCode> keysDown = new HashSet<KeyCode>();
		internal static HashSet<KeyCode> keysNext = new HashSet<KeyCode>();
		internal static readonly List<Exception> errors = new List<Exception>();
		internal static bool quit;

		internal static bool inFrame, building;
		internal static int frames;
		static readonly List<Object> destroyQueue = new List<Object>();
		static readonly List<Coroutine> coroutines = new List<Coroutine>();
		static string pendingLevel;

		// ---- script calls ----

		internal sealed class Script
		{
			/// <summary>
			/// The Script table holds only these seven; Unity also calls messages such as
			/// FixedUpdate and LateUpdate, which this class does not look up.
			/// </summary>
			public MethodInfo Awake, OnEnable, Start, Update, OnGUI, OnDisable, OnDestroy;
		}

		static readonly Dictionary<Type, Script> scripts = new Dictionary<Type, Script>();
		static readonly Dictionary<(Type, string), MethodInfo[]> messages = new Dictionary<(Type, string), MethodInfo[]>();

		static Script Info(MonoBehaviour mb)
		{
			Type t = mb.GetType();
			Script s;
			if (!scripts.TryGetValue(t, out s))
			{
				s = new Script();
				s.Awake = FindMethod(t, "Awake", 0);
				s.OnEnable = FindMethod(t, "OnEnable", 0);
				s.Start = FindMethod(t, "Start", 0);
				s.Update = FindMethod(t, "Update", 0);
				s.OnGUI = FindMethod(t, "OnGUI", 0);
				s.OnDisable = FindMethod(t, "OnDisable", 0);
				s.OnDestroy = FindMethod(t, "OnDestroy", 0);
				scripts[t] = s;
			}
			return s;
		}

		// The script's own method of that name, public or not, looked for up its class chain.
		static MethodInfo FindMethod(Type t, string name, int args)
		{
			for (; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
			{
				foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (m.Name == name && !m.IsGenericMethodDefinition && m.GetParameters().Length == args)
					{
						return m;
					}
				}
			}
			return null;
		}

		internal static object Call(object target, MethodInfo m, object[] args)
		{
			if (m == null)
			{
				return null;
			}
			try
			{
				return m.Invoke(target, BindingFlags.DoNotWrapExceptions, null, args, null);
			}
			catch (Exception e)
			{
				Report(e);
				return null;
			}
		}

		internal static void Report(Exception e)
		{
			Console.Error.WriteLine(e);
			errors.Add(e);
		}

		internal static void SendMessage(GameObject go, string name, bool hasValue, object value, SendMessageOptions options)
		{
			// As in Unity, an inactive object gets no messages.
			if (!go.active)
			{
				return;
			}
			bool found = false;
			foreach (Component c in go.comps.ToArray())
			{
				MonoBehaviour mb = c as MonoBehaviour;
				if ((object)mb == null || mb.destroyed)
				{
					continue;
				}
				MethodInfo[] ms;
				if (!messages.TryGetValue((mb.GetType(), name), out ms))
				{
					ms = new MethodInfo[] { FindMethod(mb.GetType(), name, 0), FindMethod(mb.GetType(), name, 1) };
					messages[(mb.GetType(), name)] = ms;
				}
				if (hasValue && ms[1] != null)
				{
					Call(mb, ms[1], new object[] { value });
				}
				else if (ms[0] != null)
				{
					Call(mb, ms[0], null);
				}
				else if (ms[1] != null)
				{
					Type pt = ms[1].GetParameters()[0].ParameterType;
					Call(mb, ms[1], new object[] { pt.IsValueType ? Activator.CreateInstance(pt) : null });
				}
				else
				{
					continue;
				}
				found = true;
			}
			if (!found && options == SendMessageOptions.RequireReceiver)
			{
				Console.Error.WriteLine("SendMessage " + name + " has no receiver! (" + go.objName + ")");
			}
		}

		// ---- life ----

		static bool Running(MonoBehaviour mb)
		{
			return mb.awoken && !mb.destroyed && mb.enabled && mb.gameObject.active;
		}

		// A component was added to an object (AddComponent, Instantiate).
		internal static void Added(Component c)
		{
			MonoBehaviour mb = c as MonoBehaviour;
			if ((object)mb == null || !c.gameObject.isScene || mb.awoken)
			{
				return;
			}
			mb.awakePending = true;
			if (!building && c.gameObject.active)
			{
				Awake(mb);
			}
		}

		static void Awake(MonoBehaviour mb)
		{
			mb.awakePending = false;
			mb.awoken = true;
			Call(mb, Info(mb).Awake, null);
			RefreshLive(mb);
		}

		// Sends OnEnable or OnDisable when the behaviour's enabled-and-active state changed.
		internal static void RefreshLive(MonoBehaviour mb)
		{
			if (mb.gameObject == null)
			{
				return;
			}
			bool should = mb.awoken && !mb.destroyed && mb.enabled && mb.gameObject.active;
			if (should == mb.live)
			{
				return;
			}
			mb.live = should;
			Call(mb, should ? Info(mb).OnEnable : Info(mb).OnDisable, null);
		}

		internal static void ActiveChanged(GameObject go)
		{
			if (go.destroyed || !go.isScene)
			{
				return;
			}
			foreach (Component c in go.comps.ToArray())
			{
				MonoBehaviour mb = c as MonoBehaviour;
				if ((object)mb == null || mb.destroyed)
				{
					continue;
				}
				if (!go.active)
				{
					StopCoroutines(mb);
					RefreshLive(mb);
				}
				else if (!mb.awakePending)
				{
					RefreshLive(mb);
				}
				else if (!building)
				{
					Awake(mb);
				}
			}
		}

		static void RunPendingAwakes()
		{
			foreach (Component c in components.ToArray())
			{
				MonoBehaviour mb = c as MonoBehaviour;
				if ((object)mb != null && mb.awakePending && !mb.destroyed && mb.gameObject.active)
				{
					Awake(mb);
				}
			}
		}

		static void RunStarts()
		{
			// Starts that build new behaviours get those started in the same frame.
			for (int pass = 0; pass < 100; pass++)
			{
				bool any = false;
				foreach (Component c in components.ToArray())
				{
					MonoBehaviour mb = c as MonoBehaviour;
					if ((object)mb != null && !mb.started && Running(mb))
					{
						mb.started = true;
						any = true;
						IEnumerator routine = Call(mb, Info(mb).Start, null) as IEnumerator;
						if (routine != null)
						{
							StartCoroutine(mb, routine);
						}
					}
				}
				if (!any)
				{
					return;
				}
			}
		}

		static void RunPass(bool gui)
		{
			foreach (Component c in components.ToArray())
			{
				MonoBehaviour mb = c as MonoBehaviour;
				if ((object)mb != null && mb.started && Running(mb))
				{
					Script s = Info(mb);
					Call(mb, gui ? s.OnGUI : s.Update, null);
				}
			}
		}

		// ---- coroutines ----

		internal static Coroutine StartCoroutine(MonoBehaviour mb, IEnumerator routine)
		{
			Coroutine co = new Coroutine();
			co.owner = mb;
			co.routine = routine;
			if (Step(co))
			{
				coroutines.Add(co);
			}
			return co;
		}

		// Runs the routine to its next yield and sets when it goes on.
		static bool Step(Coroutine co)
		{
			bool more;
			try
			{
				more = co.routine.MoveNext();
			}
			catch (Exception e)
			{
				Report(e);
				more = false;
			}
			if (!more)
			{
				co.done = true;
				return false;
			}
			co.frame = inFrame ? frames + 1 : frames;
			WaitForSeconds wait = co.routine.Current as WaitForSeconds;
			// Only WaitForSeconds delays by time here; any other yielded value, a Coroutine
			// included, resumes the routine the next frame, whereas Unity waits for a yielded
			// Coroutine to finish.
			co.time = wait != null ? Time.time + wait.seconds : float.MinValue;
			return true;
		}

		internal static void StopCoroutines(MonoBehaviour mb)
		{
			foreach (Coroutine co in coroutines)
			{
				if (ReferenceEquals(co.owner, mb))
				{
					co.done = true;
				}
			}
		}

		static void RunCoroutines()
		{
			foreach (Coroutine co in coroutines.ToArray())
			{
				if (co.done)
				{
					continue;
				}
				if (co.owner.destroyed || co.owner.gameObject == null || !co.owner.gameObject.active)
				{
					co.done = true;
				}
				else if (frames >= co.frame && Time.time >= co.time - 1e-4f)
				{
					Step(co);
				}
			}
			coroutines.RemoveAll(co => co.done);
		}

		// ---- frame ----

		internal static void RunFrame()
		{
			if (inFrame)
			{
				throw new InvalidOperationException("RunFrame called inside a frame");
			}
			inFrame = true;
			keysDown = keysNext;
			keysNext = new HashSet<KeyCode>();
			try
			{
				RunPendingAwakes();
				RunStarts();
				RunPass(false);
				RunCoroutines();
				// Unity steps physics and FixedUpdate before Update, but here physics runs once a
				// frame, after Update and the coroutines.
				Physics.Step();
				// OnGUI runs once a frame here, while Unity calls it several times a frame, once
				// for each GUI event such as layout and repaint.
				RunPass(true);
				while (destroyQueue.Count > 0)
				{
					Object[] batch = destroyQueue.ToArray();
					destroyQueue.Clear();
					foreach (Object o in batch)
					{
						DestroyNow(o);
					}
				}
				while (pendingLevel != null)
				{
					string level = pendingLevel;
					pendingLevel = null;
					DoLoadLevel(level);
				}
				components.RemoveAll(c => c.destroyed);
				objects.RemoveAll(g => g.destroyed);
			}
			finally
			{
				frames++;
				keysDown.Clear();
				inFrame = false;
			}
		}

		// ---- destroy ----

		internal static void QueueDestroy(Object o)
		{
			if ((object)o != null && !o.destroyed)
			{
				destroyQueue.Add(o);
			}
		}

		internal static void DestroyNow(Object o)
		{
			// A Transform passed here is silently ignored, where Unity refuses to destroy it with
			// an error.
			if ((object)o == null || o.destroyed || o.dying || o is Transform)
			{
				return;
			}
			o.dying = true;
			GameObject go = o as GameObject;
			Component comp = o as Component;
			if (go != null)
			{
				List<GameObject> tree = new List<GameObject>();
				Gather(go, tree);
				foreach (GameObject g in tree)
				{
					g.dying = true;
					foreach (Component c in g.comps.ToArray())
					{
						Goodbye(c);
					}
				}
				foreach (GameObject g in tree)
				{
					foreach (Component c in g.comps)
					{
						MarkDestroyed(c);
					}
					g.comps.Clear();
					g.destroyed = true;
				}
				go.transform.SetParentRaw(null);
			}
			else if (comp != null)
			{
				Goodbye(comp);
				MarkDestroyed(comp);
				List<Component> list = comp.gameObject.comps;
				int i = list.FindIndex(c => ReferenceEquals(c, comp));
				if (i >= 0)
				{
					list.RemoveAt(i);
				}
			}
			else
			{
				o.destroyed = true;
			}
		}

		static void Gather(GameObject go, List<GameObject> into)
		{
			into.Add(go);
			foreach (Transform t in go.transform.children)
			{
				Gather(t.gameObject, into);
			}
		}

		static void Goodbye(Component c)
		{
			MonoBehaviour mb = c as MonoBehaviour;
			if ((object)mb == null || mb.destroyed)
			{
				return;
			}
			if (mb.live)
			{
				mb.live = false;
				Call(mb, Info(mb).OnDisable, null);
			}
			if (mb.awoken)
			{
				Call(mb, Info(mb).OnDestroy, null);
			}
		}

		static void MarkDestroyed(Component c)
		{
			c.destroyed = true;
			if (c is Collider)
			{
				Physics.Unregister((Collider)c);
			}
			if (c is MonoBehaviour)
			{
				StopCoroutines((MonoBehaviour)c);
			}
		}

		// ---- find ----

		internal static Object[] Find(Type type, bool firstOnly)
		{
			List<Object> found = new List<Object>();
			// Transforms are not kept with the other components: every live object has one.
			if (type.IsAssignableFrom(typeof(Transform)))
			{
				foreach (GameObject go in objects)
				{
					if (!go.destroyed && go.active)
					{
						found.Add(go.transform);
					}
				}
			}
			foreach (Component c in components)
			{
				if (!c.destroyed && type.IsInstanceOfType(c) && c.gameObject.active)
				{
					found.Add(c);
					if (firstOnly)
					{
						break;
					}
				}
			}
			Array result = Array.CreateInstance(typeof(Object).IsAssignableFrom(type) ? type : typeof(Object), found.Count);
			for (int i = 0; i < found.Count; i++)
			{
				result.SetValue(found[i], i);
			}
			return (Object[])result;
		}

		// ---- scenes ----

		internal static void LoadLevel(string name)
		{
			if (inFrame)
			{
				pendingLevel = name;
			}
			else
			{
				DoLoadLevel(name);
			}
		}

		static void DoLoadLevel(string name)
		{
			Action build;
			if (!scenes.TryGetValue(name, out build))
			{
				Console.Error.WriteLine("Application.LoadLevel: no scene named " + name);
				return;
			}
			// Last made first, so that the managers the others report to go last.
			GameObject[] all = objects.ToArray();
			for (int i = all.Length - 1; i >= 0; i--)
			{
				GameObject go = all[i];
				if (!go.destroyed && go.transform.parent == null && !go.keepOnLoad)
				{
					DestroyNow(go);
				}
			}
			building = true;
			try
			{
				build();
			}
			catch (Exception e)
			{
				Report(e);
			}
			finally
			{
				building = false;
			}
			RunPendingAwakes();
		}

		// ---- instantiate ----

		internal static Object Instantiate(Object original, bool place, Vector3 position, Quaternion rotation)
		{
			// Only GameObjects and Components can be cloned: any other Object, such as a Material,
			// fails this cast, though Unity's Instantiate copies those too.
			GameObject src = original is Component ? ((Component)original).gameObject : (GameObject)original;
			Dictionary<object, object> map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
			List<Component> originals = new List<Component>();
			List<GameObject> made = new List<GameObject>();
			GameObject root = CopyTree(src, null, map, originals, made);
			root.objName = src.objName + "(Clone)";
			root.transform.SetLocals(place ? position : src.transform.position, place ? rotation : src.transform.rotation, src.transform.localScale);
			foreach (Component c in originals)
			{
				CopyFields(c, map[c], map, 0);
			}
			foreach (GameObject g in made)
			{
				foreach (Component c in g.comps.ToArray())
				{
					Added(c);
				}
			}
			return (Object)map[original];
		}

		static GameObject CopyTree(GameObject src, Transform parent, Dictionary<object, object> map, List<Component> originals, List<GameObject> made)
		{
			GameObject go = new GameObject(src.objName, true);
			made.Add(go);
			go.tag = src.tag;
			go.layer = src.layer;
			go.activeFlag = src.activeFlag;
			map[src] = go;
			map[src.transform] = go.transform;
			go.transform.SetParentRaw(parent);
			Transform st = src.transform;
			go.transform.SetLocals(st.localPosition, st.localRotation, st.localScale);
			foreach (Component c in src.comps)
			{
				if (c is Transform)
				{
					continue;
				}
				Component n = (Component)Activator.CreateInstance(c.GetType(), true);
				go.Attach(n);
				map[c] = n;
				originals.Add(c);
			}
			foreach (Transform child in st.children)
			{
				CopyTree(child.gameObject, go.transform, map, originals, made);
			}
			return go;
		}

		// Copies what Unity serializes: public or [SerializeField] instance fields, not
		// [NonSerialized], readonly or delegates, through the base classes down to Component.
		static void CopyFields(object src, object dst, Dictionary<object, object> map, int depth)
		{
			foreach (FieldInfo f in SerializedFields(src.GetType()))
			{
				object v = f.GetValue(src);
				// Unity's serializer holds no null array or list: the copy gets an empty one.
				if (v == null && f.FieldType.IsArray)
				{
					v = Array.CreateInstance(f.FieldType.GetElementType(), 0);
				}
				else if (v == null && IsList(f.FieldType))
				{
					v = Activator.CreateInstance(f.FieldType);
				}
				f.SetValue(dst, CopyValue(v, map, depth));
			}
		}

		static readonly Dictionary<Type, List<FieldInfo>> fieldCache = new Dictionary<Type, List<FieldInfo>>();

		static List<FieldInfo> SerializedFields(Type type)
		{
			List<FieldInfo> list;
			if (fieldCache.TryGetValue(type, out list))
			{
				return list;
			}
			list = new List<FieldInfo>();
			for (Type t = type; t != null && t != typeof(Component) && t != typeof(Object) && t != typeof(object) && t != typeof(ValueType); t = t.BaseType)
			{
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (!f.IsInitOnly && !f.IsLiteral && !f.IsDefined(typeof(NonSerializedAttribute), false) && (f.IsPublic || f.IsDefined(typeof(SerializeField), false)) && Copyable(f.FieldType))
					{
						list.Add(f);
					}
				}
			}
			fieldCache[type] = list;
			return list;
		}

		static bool IsList(Type t)
		{
			return t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>);
		}

		static bool Copyable(Type t)
		{
			if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t))
			{
				return true;
			}
			if (typeof(Delegate).IsAssignableFrom(t) || t.IsInterface || t.IsAbstract)
			{
				return false;
			}
			Type e = t.IsArray && t.GetArrayRank() == 1 ? t.GetElementType() : IsList(t) ? t.GetGenericArguments()[0] : null;
			if (e != null)
			{
				return !e.IsArray && !IsList(e) && Copyable(e);
			}
			if (t.IsValueType && t.Namespace == "UnityEngine")
			{
				return true;
			}
			return t.IsDefined(typeof(SerializableAttribute), false) && !t.IsGenericType && t.Assembly != typeof(object).Assembly && (t.Namespace == null || !t.Namespace.StartsWith("System"));
		}

		static object CopyValue(object v, Dictionary<object, object> map, int depth)
		{
			if (v == null)
			{
				return null;
			}
			Object uo = v as Object;
			if ((object)uo != null)
			{
				object m;
				return map.TryGetValue(uo, out m) ? m : uo;
			}
			Type t = v.GetType();
			if (t.IsPrimitive || t.IsEnum || v is string || (t.IsValueType && t.Namespace == "UnityEngine"))
			{
				return v;
			}
			Array a = v as Array;
			if (a != null)
			{
				Array na = Array.CreateInstance(t.GetElementType(), a.Length);
				for (int i = 0; i < a.Length; i++)
				{
					na.SetValue(CopyValue(a.GetValue(i), map, depth), i);
				}
				return na;
			}
			if (IsList(t))
			{
				IList nl = (IList)Activator.CreateInstance(t);
				foreach (object e in (IList)v)
				{
					nl.Add(CopyValue(e, map, depth));
				}
				return nl;
			}
			// A [Serializable] plain class or struct: a new one, its fields copied the same way.
			if (depth >= 7 || !Copyable(t))
			{
				return t.IsValueType ? v : null;
			}
			object n = t.IsValueType || t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null
				? Activator.CreateInstance(t, true)
				: RuntimeHelpers.GetUninitializedObject(t);
			CopyFields(v, n, map, depth + 1);
			return n;
		}
	}
}
