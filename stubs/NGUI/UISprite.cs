/// <summary>
/// Stand-in for NGUI's UISprite, written for this project: holds the name of the atlas sprite it
/// would show. Scripts send it "Start" after changing spriteName, so it has one.
/// </summary>
public class UISprite : UIWidget
{
	public string spriteName = string.Empty;

	public void Start()
	{
	}
}
