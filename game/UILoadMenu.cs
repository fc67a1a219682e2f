using UnityEngine;
using System.IO;

/// <summary>
/// Lists every .dat file in saveDir as one radio checkbox. The checked one selects the save to load.
/// </summary>
public class UILoadMenu : MonoBehaviour {

	public Transform buttonTemplate;
	public UIGrid gridRoot;
	
	public BoxCollider loadBox;
	public UILabel realText;
	
	private bool prepped;
	
	public string saveDir = "saves";
	
	public void OnEnable()
	{
		// saveDir is relative to the working directory. It is created when missing so GetFiles has
		// a directory to read.
		if(!Directory.Exists(saveDir))
		{
			Directory.CreateDirectory(saveDir);
		}
		DirectoryInfo dir = new DirectoryInfo(saveDir);
		FileInfo[] allFiles = dir.GetFiles("*.dat");
		
		GameObject newObj;
		
		// Destroy is deferred to the end of the frame, so childCount stays fixed and every old
		// button is removed.
		for(int i = 0;  i < gridRoot.transform.childCount; i++)
		{
			GameObject.Destroy(gridRoot.transform.GetChild(i).gameObject);
		}
		
		for(int i = 0; i < allFiles.Length; i++)
		{
			newObj = ((Transform)GameObject.Instantiate(buttonTemplate)).gameObject;
			newObj.transform.parent = gridRoot.transform;
			newObj.transform.localScale = Vector3.one;
			newObj.transform.localPosition = Vector3.zero;
			
			// The label is the name without its extension. For example, "slot1.dat" becomes "slot1".
			newObj.GetComponentInChildren<UILabel>().text = Path.GetFileNameWithoutExtension(allFiles[i].Name);
			// A shared root makes the checkboxes a radio group with at most one checked.
			newObj.GetComponentInChildren<UICheckbox>().radioButtonRoot = gridRoot.transform;
			newObj.GetComponentInChildren<UICheckbox>().eventReceiver = gameObject;
		}
		
		gridRoot.repositionNow = true;
		
		prepped = true;
		
		realText.gameObject.active = false;
		loadBox.enabled = false;
	}
	
	public void OnActivate(bool _check)
	{
		if(prepped)
		{
			// Only a box becoming checked enables loading. Unchecking changes nothing.
			if(_check)
			{
				loadBox.enabled = true;
				realText.gameObject.active = true;
			}
		}
	}
	
	public string GetFilePath()
	{
		UICheckbox[] comps = gridRoot.GetComponentsInChildren<UICheckbox>();
		
		string retVal = string.Empty;
		
		for(int i = 0; i < comps.Length; i++)
		{
			if(comps[i].isChecked)
			{
				retVal = comps[i].GetComponentInChildren<UILabel>().text;
				break;
			}
		}
		
		// ".dat" is appended again. For example, "slot1" resolves to "slot1.dat" in saveDir.
		return Path.Combine(saveDir, retVal+".dat");
	}
}
