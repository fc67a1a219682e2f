namespace Pathfinding
{
	/// <summary>
	/// Stand-in for A*'s NNConstraint, written for this project: the rule for which node is taken
	/// as nearest to a path's start and end. Here that is always the nearest walkable node, so
	/// None carries nothing.
	/// </summary>
	public class NNConstraint
	{
		public static NNConstraint None
		{
			get
			{
				return new NNConstraint();
			}
		}
	}
}
