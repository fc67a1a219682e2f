using UnityEngine;

public static class GameObjectExtensions
{
	/// <summary>
	/// The nearest T on the object or above it, null when there is none.
	/// </summary>
	public static T GetBehaviorAncestor<T>(this GameObject go) where T : Component
	{
		for(Transform t = go.transform; t != null; t = t.parent)
		{
			T found = t.GetComponent<T>();
			if(found != null)
				return found;
		}
		return null;
	}

	/// <summary>
	/// True when go is ancestor or lies below it.
	/// </summary>
	public static bool IsDescendantOf(this GameObject go, GameObject ancestor)
	{
		for(Transform t = go.transform; t != null; t = t.parent)
		{
			if(t.gameObject == ancestor)
				return true;
		}
		return false;
	}

	public static void DestroyChildrenImmediate(this GameObject go)
	{
		for(int i = go.transform.childCount - 1; i >= 0; i--)
		{
			Object.DestroyImmediate(go.transform.GetChild(i).gameObject);
		}
	}

	/// <summary>
	/// Parents go to parent with local position zero and scale one.
	/// </summary>
	public static void AttachTo(this GameObject go, GameObject parent)
	{
		go.transform.parent = parent.transform;
		go.transform.localPosition = Vector3.zero;
		go.transform.localScale = Vector3.one;
	}
}
