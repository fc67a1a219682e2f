using UnityEngine;

/// <summary>
/// Stand-in for NGUI's UIGrid, written for this project: Reposition lays the active children out
/// down one column, one cellHeight apart, in child order (local x 0, y -i * cellHeight, z kept);
/// repositionNow makes the next Update do it.
/// </summary>
public class UIGrid : MonoBehaviour
{
	public float cellWidth = 200f;
	public float cellHeight = 200f;
	public bool repositionNow = false;

	void Update()
	{
		if(repositionNow)
		{
			repositionNow = false;
			Reposition();
		}
	}

	public void Reposition()
	{
		int index = 0;
		for(int i = 0; i < transform.childCount; i++)
		{
			Transform child = transform.GetChild(i);
			if(child == null || !child.gameObject.active)
			{
				continue;
			}
			child.localPosition = new Vector3(0f, -index * cellHeight, child.localPosition.z);
			index++;
		}
	}
}
