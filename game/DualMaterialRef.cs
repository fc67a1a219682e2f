/// <summary>
/// One material slot of a DualRender.
/// </summary>
public class DualMaterialRef
{
	public DualRender material;
	public int index;

	public DualMaterialRef(DualRender render, int materialIndex)
	{
		material = render;
		index = materialIndex;
	}
}
