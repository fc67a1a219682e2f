using UnityEngine;

/// <summary>
/// A count between 0 and maxCount that its UICountModify buttons change; countLabel shows it.
/// </summary>
public class UIMaterialChoice : MonoBehaviour
{
	public int count;
	public int maxCount;
	public UILabel countLabel;

	void Start()
	{
		ShowCount();
	}

	public void ModifyCount(CountModify modify)
	{
		switch(modify)
		{
		case CountModify.Add:
			count = Mathf.Min(count + 1, maxCount);
			break;
		case CountModify.Subtract:
			count = Mathf.Max(count - 1, 0);
			break;
		case CountModify.All:
			count = maxCount;
			break;
		case CountModify.None:
			count = 0;
			break;
		}
		ShowCount();
	}

	void ShowCount()
	{
		if(countLabel != null)
		{
			countLabel.text = count.ToString();
		}
	}
}
