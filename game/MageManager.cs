using UnityEngine;

/// <summary>
/// Keeps the mages: their data in fixed slots (mageData, saved with the level; a slot's index is
/// its mage's id) and a live mage, made from the scene's mage prefab, for each filled slot. The
/// mages are children of this object, not of LevelRender, whose Reload destroys its children.
/// </summary>
public class MageManager : MonoBehaviour
{
	public const int MAX_MAGES = 16;
	
	static MageManager _active;
	
	public static MageManager Active
	{
		get
		{
			if(_active == null)
				_active = FindObjectOfType(typeof(MageManager)) as MageManager;
			return _active;
		}
	}
	
	/// <summary>
	/// The scene's mage: MageBehavior, AStarAI, Seeker, CharacterController, FloorChangeBehavior.
	/// </summary>
	public GameObject magePrefab;
	
	/// <summary>
	/// Empty (all null) until a mage exists. Reload takes an empty slot 0 for a new world.
	/// </summary>
	public MageData[] mageData = new MageData[MAX_MAGES];
	
	// The live mage of each slot of mageData.
	MageBehavior[] mages = new MageBehavior[MAX_MAGES];
	
	/// <summary>
	/// Puts the data in the first free slot, gives it that slot as its id and makes its mage at the
	/// data's position. Returns null when every slot is taken.
	/// </summary>
	public MageBehavior CreateMage(MageData md)
	{
		int slot = -1;
		for(int i = 0; i < mageData.Length; i++)
		{
			if(mageData[i] == null)
			{
				slot = i;
				break;
			}
		}
		
		if(slot < 0)
		{
			Debug.Log("No free mage slot");
			return null;
		}
		
		md.id = slot;
		if(string.IsNullOrEmpty(md.name))
			md.name = "Mage " + (slot + 1);
		mageData[slot] = md;
		
		mages[slot] = SpawnMage(md);
		return mages[slot];
	}
	
	/// <summary>
	/// After a load: a mage for each saved MageData, in place of the mages there are. Each is
	/// handed to the JobManager; JobManagerData.LinkMages gives them their jobs back.
	/// </summary>
	public void Load()
	{
		foreach(MageBehavior mage in mages)
		{
			if(mage != null)
			{
				// Deactivated first: Destroy waits for the end of the frame, and the old mage must
				// not walk or arrive in the meantime.
				mage.gameObject.SetActiveRecursively(false);
				Destroy(mage.gameObject);
			}
		}
		
		mages = new MageBehavior[mageData.Length];
		for(int i = 0; i < mageData.Length; i++)
		{
			if(mageData[i] != null)
			{
				mages[i] = SpawnMage(mageData[i]);
				JobManager.Active.AddMage(mages[i]);
			}
		}
	}
	
	/// <summary>
	/// Fills the mage window, the first mage selected.
	/// </summary>
	public void SetMages(UIMageManagerWindow window)
	{
		window.WindowBegin();
		bool first = true;
		for(int i = 0; i < mages.Length; i++)
		{
			if(mages[i] != null)
			{
				window.AddMage(mages[i], first);
				first = false;
			}
		}
		window.WindowEnd();
	}
	
	/// <summary>
	/// The live mage whose data has this id, or null.
	/// </summary>
	public MageBehavior GetMage(int id)
	{
		return id >= 0 && id < mages.Length ? mages[id] : null;
	}
	
	MageBehavior SpawnMage(MageData md)
	{
		GameObject go = (GameObject)Instantiate(magePrefab, md.position, Quaternion.identity);
		go.name = md.name;
		
		MageBehavior mb = go.GetComponent<MageBehavior>();
		mb.data = md;
		
		go.transform.parent = transform;
		return mb;
	}
}
