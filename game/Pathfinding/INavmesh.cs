namespace Pathfinding {
	/** Inherit to get navmesh cutting functionality */
	public interface INavmesh {
		/// <summary>
		/// Both properties are settable, so implementers must accept a replaced vertex array and
		/// tree.
		/// </summary>
		Int3[] vertices { get; set; }
		BBTree bbTree { get; set; }
	}
}
