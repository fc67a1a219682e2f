using System;
using System.Runtime.Serialization;

/// <summary>
/// A mage blows up the block at buildCoord: the same progress as a build, and at 1000 the block is
/// removed.
/// </summary>
[Serializable]
public class MageFireballBehavior : MageBuildBehavior
{
	public MageFireballBehavior()
	{
	}
	
	public MageFireballBehavior(SerializationInfo info, StreamingContext context) : base(info, context)
	{
	}
	
	protected override void Finish()
	{
		LevelRender.Active.RemoveBlockFull(buildCoord);
	}
	
	public override string GetIconName()
	{
		return UIKnowledgeTypeIcon.GetIconName(KnowledgeType.Immolation);
	}
}
