/*
 * Builds furniture objects in the scene from stored details and keeps the stored record in step
 * with placed pieces. LoadFromData sends each pending imported entry through CreateFurniture,
 * which spawns the prefab under its floor's level object, sets up its behavior, flags that floor
 * for combining and then recombines the levels. AddFurniture and RemoveFurniture mirror placed
 * behaviors into the data record by position and ID.
 */
using UnityEngine;

public class FurnitureManager : MonoBehaviour {
	
	protected static FurnitureManager _active;
	
	[HideInInspector]
	public FurnitureManagerData data;
	
	public FurnitureData furnData;
	
	public static FurnitureManager Active
	{
        get {			
            // Looks up the first FurnitureManager in the scene on first use and caches it.
            if ( _active == null ) {		
                _active = FindObjectOfType( typeof( FurnitureManager ) ) as FurnitureManager;
            }
            return _active;
        }
    }
	public void LoadFromData()
	{
		if(data.import!=null)
		{			
			for(int i = 0; i<data.import.Length; i++)
			{
				CreateFurniture(data.import[i]);
			}		
			// Clearing the import list makes later calls add nothing twice.
			data.import = null;
		}
	}
	public FurnitureBehavior CreateFurniture(FurnitureDetail fd)
	{
		GameObject go  = GetFurnPrefabFloor(fd);
		FurnitureBehavior fb= go.GetComponent<FurnitureBehavior>();
		if(!fb)
			fb = go.AddComponent<FurnitureBehavior>();
		if(fb != null)
		{
			fb.SetData(LevelRender.Active,fd.location,fd.furnitureID);
			fb.StartLogic();
			LevelRender.Active.SetCombineNeeded(fd.location.Floor);
		}
		LevelRender.Active.RecombineLevels();
		return fb;
		
	}
	
	public void AddFurniture(FurnitureBehavior fb)
	{
		data.AddFurniture(new FurnitureDetail(fb.Position,fb.FurnitureID),fb);
	}
	
	public void RemoveFurniture(FurnitureBehavior fb)
	{
		data.RemoveFurniture(new FurnitureDetail(fb.Position,fb.FurnitureID));		
	}
	
	public GameObject GetFurnPrefabFloor(FurnitureDetail fd)
	{
		GameObject go = GetBlockRaw(fd.furnitureID,LevelRender.Active.GetRealPos(fd.location));
		go.transform.parent = LevelRender.Active.RenderData.levels[fd.location.Floor].LevelEmpty.transform;			
		return go;
	}
	public GameObject GetBlockRaw(int furnID, Vector3 location)
	{
		// Furniture IDs are one-based, so ID 1 uses furniture[0].
		GameObject go = (GameObject) Instantiate(furnData.furniture[furnID-1].PrefabObject);
		go.transform.position = location;
		if(go.collider)
			go.collider.enabled = false;
		return go;
	}
	public void Reset()
	{
		data.Clear();
	}	
}
