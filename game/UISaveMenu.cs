using UnityEngine;
using System.IO;

/// <summary>
/// The Save As window: the name typed into input names the file in saveDir. overwriteWindow asks
/// before an existing file is replaced.
/// </summary>
public class UISaveMenu : MonoBehaviour
{
	public string saveDir = "saves";
	public UIInput input;
	public Transform overwriteWindow;
	public UILabel overwriteLabel;

	public string GetFileRawPath()
	{
		return input.text;
	}

	public string GetFilePath()
	{
		return Path.Combine(saveDir, GetFileRawPath() + ".dat");
	}
}
