/*
 * One row in the mage list that shows a mage's name and activity icon. It builds one study
 * checkbox per KnowledgeAvailable entry, each bound to the mage and that knowledge type and preset
 * from the mage's study option and level. Load also adds a UIEnableClick that enables the detail
 * window, and OnClick fills that window with this row's mage.
 */
using UnityEngine;

public class UIMageLine : MonoBehaviour {
	
	/// <summary>
	/// Shared with UIMageManagerWindow, which builds one header icon per entry in this same order,
	/// so the header columns match each row's checkboxes.
	/// </summary>
	public static KnowledgeType[] KnowledgeAvailable = new KnowledgeType[]
		{
			KnowledgeType.Prestidigitation,
			KnowledgeType.Immolation
		};
	
	public UILabel mageName;
	
	public UISlicedSprite activitySprite;
	
	public MageBehavior parentMage;
	
	public UIGrid checkboxParent;
	public Transform checkboxTemplate;
	
	public UIMageDetail mageDetailWindow;

	public void Load(string strName)
	{
		mageName.text = strName;
	}
	
	public void SetIcon(string iconName)
	{
		activitySprite.spriteName = iconName;
		activitySprite.SendMessage("Start");
	}
	
	public void Start () {
	}
	
	public void Load(MageBehavior mb, UIMageDetail md)
	{
		parentMage = mb;
		Load(parentMage.mageName);
		
		SetIcon(parentMage.GetActivitySpriteString());
		
		GameObject newObj;
		UIStudyBox newBox = null;
		
		// Previous boxes are cleared first, so loading the same row again doesn't duplicate them.
		checkboxParent.gameObject.DestroyChildrenImmediate();
		
		for(int i = 0; i < KnowledgeAvailable.Length; i++)
		{
			newObj = ((Transform)GameObject.Instantiate(checkboxTemplate)).gameObject;
			
			newObj.transform.parent = checkboxParent.transform;
			newObj.transform.localScale = Vector3.one;
			newObj.transform.localPosition = Vector3.zero;
			
			newBox = newObj.GetComponent<UIStudyBox>();
			
			newBox.parentMage = parentMage;
			newBox.studyType = KnowledgeAvailable[i];
			
			newObj.GetComponent<UICheckbox>().isChecked = parentMage.GetStudyOption(KnowledgeAvailable[i]);
			newObj.GetComponent<UIStudyLevels>().SetLevel(parentMage.knowledge[KnowledgeAvailable[i]].level);
		}
		
		checkboxParent.Reposition();
		
		UIEnableClick newEnable = gameObject.AddComponent<UIEnableClick>();
		newEnable.enableMode = BoolToggle.Enable;
		newEnable.toEnable = md.transform;
		
		mageDetailWindow = md;
	}
	
	void OnClick()
	{
		mageDetailWindow.SetData(parentMage);
	}
	
	void OnHover()
	{
		UICamera.selectedObject = gameObject;
	}
	
	public void Unload()
	{
		parentMage = null;
	}
	
	/// <summary>
	/// Only clears parentMage. It doesn't remove the GameObject.
	/// </summary>
	public void Destroy()
	{
		Unload();
	}
}
