/// <summary>
/// Stand-in for NGUI's UISlicedSprite, written for this project: a UISprite drawn in nine slices,
/// which changes nothing here.
/// </summary>
public class UISlicedSprite : UISprite
{
}
