/// <summary>
/// Stand-in for NGUI's UILabel, written for this project: holds the text it would show.
/// </summary>
public class UILabel : UIWidget
{
	public string text = string.Empty;
}
