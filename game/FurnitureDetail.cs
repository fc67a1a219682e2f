/*
 * Serializable pairing of a block location with a furniture ID, where equality, hashing and
 * ordering all use both fields.
 */
using System;

[Serializable]
public class FurnitureDetail : IComparable {
	public BlockCoord location;
	public int furnitureID;

	public FurnitureDetail() : this(BlockCoord.undefined, 0) { 	}

	public FurnitureDetail(BlockCoord l, int f) {
		location = l;
		furnitureID = f;
	} // constructor

	public override bool Equals(object obj) {
		FurnitureDetail other = (FurnitureDetail)obj;
		return	other.location.Equals(location) && (other.furnitureID == furnitureID);
	} // Equals

	public override int GetHashCode() {
		// Location hash is scaled by 100 before the ID is added, so a location hash of 7 with ID 3
		// gives 703.
		return location.GetHashCode() * 100 + furnitureID;
	} // GetHashCode

	public int CompareTo(object o) {
		FurnitureDetail other = (FurnitureDetail)o;
		int ret = location.CompareTo(other.location);
		if (ret == 0) {
			// When the locations tie, the ID difference decides the order, so ID 2 sorts before ID
			// 5.
			ret = furnitureID - other.furnitureID;
		}
		return ret;
	} // CompareTo
} // class FurnitureDetail
