using UnityEngine;

/// <summary>
/// Shows versionText followed by the version number on the label beside it.
/// </summary>
public class UIVersionText : MonoBehaviour
{
	public static string VersionNum = "0.1";

	public string versionText = "v ";

	void Update()
	{
		GetComponent<UILabel>().text = versionText + VersionNum;
	}
}
