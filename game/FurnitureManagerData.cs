using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

/// <summary>
/// The furniture placed in the level. A save keeps it, and a loaded one hands it back as import,
/// which the next FurnitureManager.LoadFromData places.
/// </summary>
[Serializable]
public class FurnitureManagerData : ISerializable
{
	public FurnitureDetail[] import;

	[NonSerialized]
	Dictionary<FurnitureDetail, FurnitureBehavior> placed = new Dictionary<FurnitureDetail, FurnitureBehavior>();

	public FurnitureManagerData()
	{
	}

	public FurnitureManagerData(SerializationInfo info, StreamingContext context)
	{
		import = (FurnitureDetail[])info.GetValue("Furniture", typeof(FurnitureDetail[]));
	}

	public void GetObjectData(SerializationInfo info, StreamingContext context)
	{
		FurnitureDetail[] furniture = new FurnitureDetail[placed.Count];
		placed.Keys.CopyTo(furniture, 0);
		info.AddValue("Furniture", furniture);
	}

	public void AddFurniture(FurnitureDetail detail, FurnitureBehavior behavior)
	{
		placed[detail] = behavior;
	}

	public void RemoveFurniture(FurnitureDetail detail)
	{
		placed.Remove(detail);
	}

	public void Clear()
	{
		placed.Clear();
	}
}
