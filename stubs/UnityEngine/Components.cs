// Stand-in for Unity's engine (UnityEngine), written for this project: Component, Behaviour and
// MonoBehaviour. Plain: keeps only the behaviour the scripts rely on.
using System;
using System.Collections;

namespace UnityEngine
{
	public class Component : Object
	{
		[NonSerialized] internal GameObject gameObjectField;
		[NonSerialized] internal long order;

		public GameObject gameObject { get { return gameObjectField; } }

		internal override Object NameHolder()
		{
			return gameObjectField;
		}

		public Transform transform { get { return gameObjectField.transform; } }

		public string tag
		{
			get { return gameObjectField.tag; }
			set { gameObjectField.tag = value; }
		}

		public Collider collider { get { return gameObjectField.collider; } }
		public Renderer renderer { get { return gameObjectField.renderer; } }

		public Component GetComponent(Type type) { return gameObjectField.GetComponent(type); }
		public T GetComponent<T>() { return gameObjectField.GetComponent<T>(); }
		public T[] GetComponents<T>() { return gameObjectField.GetComponents<T>(); }
		public T GetComponentInChildren<T>() { return gameObjectField.GetComponentInChildren<T>(); }
		public T[] GetComponentsInChildren<T>() { return gameObjectField.GetComponentsInChildren<T>(); }
		public T[] GetComponentsInChildren<T>(bool includeInactive) { return gameObjectField.GetComponentsInChildren<T>(includeInactive); }
		public Component[] GetComponentsInChildren(Type type) { return gameObjectField.GetComponentsInChildren(type); }

		public void SendMessage(string methodName) { gameObjectField.SendMessage(methodName); }
		public void SendMessage(string methodName, SendMessageOptions options) { gameObjectField.SendMessage(methodName, options); }
		public void SendMessage(string methodName, object value, SendMessageOptions options) { gameObjectField.SendMessage(methodName, value, options); }
	}

	public class Behaviour : Component
	{
		[SerializeField] bool m_Enabled = true;

		public bool enabled
		{
			get { return m_Enabled; }
			set
			{
				m_Enabled = value;
				if (this is MonoBehaviour)
				{
					Engine.RefreshLive((MonoBehaviour)this);
				}
			}
		}
	}

	public class MonoBehaviour : Behaviour
	{
		// Engine state: not copied by Instantiate.
		[NonSerialized] internal bool awakePending, awoken, started, live;

		public Coroutine StartCoroutine(IEnumerator routine)
		{
			// Unity refuses with an error when the object is inactive, but this stub starts the
			// routine whatever the object's state and runs it at once to its first yield.
			return Engine.StartCoroutine(this, routine);
		}
	}
}
