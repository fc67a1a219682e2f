/*
 * The mage list window. On enable it rebuilds one header icon per KnowledgeAvailable entry and
 * asks MageManager.Active, if there is one, to fill the list. WindowBegin clears the rows, AddMage
 * adds a row, and WindowEnd lays the rows out, so a refill calls them in that order.
 */
using UnityEngine;

public class UIMageManagerWindow : MonoBehaviour {

	public UIMageLine lineTemplate;
	public UIGrid lineAnchor;
	
	public UISprite headerTemplate;
	public UIGrid headerAnchor;
	
	public UIMageDetail detailWindow;
	
	// Use this for initialization
	void Start () 
	{
		
	}
	
	void OnEnable()
	{
		headerAnchor.gameObject.DestroyChildrenImmediate();
		for(int i = 0; i < UIMageLine.KnowledgeAvailable.Length; i++)
		{
			UISprite newHeader = (UISprite)Instantiate(headerTemplate);
			newHeader.transform.parent = headerAnchor.transform;
			newHeader.transform.localPosition = Vector3.zero;
			newHeader.transform.localScale = new Vector3(30f, 30f, 1f);
			newHeader.GetComponent<UIKnowledgeTypeIcon>().SetIcon(UIMageLine.KnowledgeAvailable[i]);
		}
		// Flags the grid to lay out the new headers on its next update rather than at once.
		headerAnchor.repositionNow = true;
		
		if(MageManager.Active != null)
		{
			MageManager.Active.SetMages(this);
		}
	}
	
	// Update is called once per frame
	void Update () {
	
	}
	
	public void AddMage(MageBehavior mb, bool setSelected)
	{
		UIMageLine newLine = (UIMageLine)Instantiate(lineTemplate);
		newLine.gameObject.AttachTo(lineAnchor.gameObject);
		
		// Each row gets the shared detail window, which its click fills with that row's mage.
		newLine.Load(mb, detailWindow);
		// setSelected moves keyboard selection to the new row.
		if(setSelected)
		{
			UICamera.selectedObject = newLine.gameObject;
		}
	}
	
	public void WindowBegin()
	{
		lineAnchor.gameObject.DestroyChildrenImmediate();
	}
	
	public void WindowEnd()
	{
		lineAnchor.repositionNow = true;
	}
}
