using UnityEngine;

class BlockCrystralPower : MonoBehaviour
{
	public bool present = false;
	
	public int CrystalPower = 50;

	// Use this for initialization
	void Start ()
	{
		// Start runs once per object, so the power is added once. OnDisable subtracts it only if
		// it was added.
		if(!present)
		{
			MessageManager.Root.Consume(new ActionMessage_CrystalPowerChange(CrystalPower,0));
			present = true;
		}
	
	}
	
	// Update is called once per frame
	void Update ()
	{
		
	}
	
	void Awake()
	{

	}
	
	void OnDisable()
	{
		if(present) 
		{
			MessageManager.Root.Consume(new ActionMessage_CrystalPowerChange(-CrystalPower,0));
			present = false;
		}
	}
}
