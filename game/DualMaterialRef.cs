/// <summary>
/// One material slot of a DualRender.
/// </summary>
public class DualMaterialRef
{
	public DualRender render;
	public int index;

	public DualMaterialRef(DualRender render, int materialIndex)
	{
		this.render = render;
		index = materialIndex;
	}
}
