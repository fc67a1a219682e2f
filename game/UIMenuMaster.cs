/*
 * Builds a nested, keyboard-driven flyout menu from MenuData at startup. LoadMenu creates one
 * UIFlyoutParent layer per menu level and one UIFlyout button per item. It wires each button's
 * shortcut key, click action, Right-arrow activation and up/down links. An item with a child menu
 * recurses to build that child layer beside its own. All layers become children of this transform.
 * Only the root layer is linked to this master; deeper layers are linked to the button that opens
 * them. OnEnable shows the first layer and hides the rest.
 */
using UnityEngine;

public class UIMenuMaster : MonoBehaviour
{
	[SerializeField]
	public MenuData data;

	[SerializeField]
	public UIFlyout ButtonTemplate;
	
	[SerializeField]
	public UIFlyoutParent MenuLayerTemplate;
	
	void Start ()
	{
		for (int i = transform.childCount - 1; i >= 0; i--)
		{
			// Removes existing children so only layers built from data remain.
			Object.Destroy(transform.GetChild(i).gameObject);
		}
		LoadMenu(transform, data, Vector3.zero, this, null);
	}
	
	protected UIFlyoutParent LoadMenu(Transform parent, MenuData loadData, Vector3 transformAmount, UIMenuMaster rootMenu, UIFlyout rootFlyout)
	{
		UIFlyoutParent newParent = ((UIFlyoutParent)Object.Instantiate(MenuLayerTemplate));
		newParent.transform.parent = parent;
		newParent.transform.localScale = Vector3.one;
		newParent.transform.localPosition = Vector3.zero;
		// The offset is divided by 240 for the world-space move, then restored for the recursion.
		// For example, with cellWidth 120 the first child layer gets offset 120 and moves 0.5
		// units; its own child gets 120+120=240 and moves 1.0.
		transformAmount /= 240f;
		newParent.transform.Translate(transformAmount, Space.World);
		transformAmount *= 240f;
		if(rootMenu != null)
		{
			newParent.SetParent(rootMenu);
		}
		if(rootFlyout != null)
		{
			newParent.SetParent(rootFlyout);
		}
		// Start is called directly so the layer's Escape and Left-arrow closers exist immediately,
		// before Unity would call Start.
		newParent.Start();
		
		UIFlyout newFlyout;
		string namePrefix = "button";
		string specLabel = string.Empty;
		int index = 0;
		
		UIButtonKeys rootSelect = null;
		UIButtonKeys previousSelect = null;
		foreach(MenuItemData item in loadData.menuItems)
		{
			newFlyout = ((UIFlyout)Object.Instantiate(ButtonTemplate));
			newFlyout.name = namePrefix+index;
			
			specLabel = item.DisplayName + (item.childMenu == null ? string.Empty : "...");
			// Letter KeyCodes equal lowercase ASCII, so subtracting 32 gives the uppercase letter.
			// For example, KeyCode.F (102) becomes 'F' (70).
			char shortLower = (char)((int)item.shortcutKey - 32);
			if(specLabel.IndexOf(shortLower) >= 0)
			{
				// Only the first occurrence of that letter is wrapped in color markup: the prefix
				// ends at that letter, and the rest is appended unchanged. For example, "File..."
				// with F becomes "[000000]F[-]ile...".
				specLabel = specLabel.Substring(0, specLabel.IndexOf(shortLower)+1).Replace(string.Empty+shortLower, "[000000]"+shortLower+"[-]") + specLabel.Substring(specLabel.IndexOf(shortLower) + 1);
			}
			newFlyout.GetComponentInChildren<UILabel>().text = specLabel;
			newFlyout.GetComponent<UIKeyClick>().shortcutKey = item.shortcutKey;
			// A UIButtonAction already on the template is kept; one is added only when the item
			// has an action.
			if(newFlyout.GetComponent<UIButtonAction>() == null && item.clickAction != MenuAction.None)
			{
				UIButtonAction newAction = newFlyout.gameObject.AddComponent<UIButtonAction>();
				newAction.action = item.clickAction;
				newAction.buildID = item.buildIndex;
			}
			newFlyout.gameObject.AddComponent<UIButtonKeySelClick>().activateKey = KeyCode.RightArrow;
			
			newFlyout.gameObject.AddComponent<UIButtonKeys>();
			
			// Links each button to the one before it for up/down navigation, in item order.
			if(previousSelect != null)
			{
				previousSelect.selectOnDown = newFlyout.GetComponent<UIButtonKeys>();
				newFlyout.GetComponent<UIButtonKeys>().selectOnUp = previousSelect;
			}
			
			newFlyout.transform.parent = newParent.transform;
			newFlyout.transform.localScale = Vector3.one;
			
			if(item.childMenu != null)
			{
				// The child layer shares this layer's parent rather than nesting under it, and
				// sits one cell width further right.
				newFlyout.FlyoutObject = LoadMenu(parent, item.childMenu, new Vector3(newParent.GetComponent<UIGrid>().cellWidth+transformAmount.x, 0, 0), null, newFlyout);
			}
			newFlyout.FlyoutParent = newParent;
			newFlyout.Start();
			
			previousSelect = newFlyout.GetComponent<UIButtonKeys>();
			
			if(rootSelect == null)
			{
				rootSelect = previousSelect;
			}
			
			index += 1;
		}
		
		// With two or more items, the last and first buttons link so up/down navigation wraps
		// around.
		if(loadData.menuItems.Count > 1)
		{
			previousSelect.selectOnDown = rootSelect;
			rootSelect.selectOnUp = previousSelect;
		}
		
		rootSelect.startsSelected = true;
		
		newParent.RecalcChildren();
		
		return newParent;
	}
	
	void Update ()
	{
		
	}
	
	public void OnEnable()
	{
		// Child 0 is the root layer, which LoadMenu parents before any child layer; the flyout
		// layers stay hidden until a button opens them.
		for(int i = 0; i < transform.childCount; i++)
		{
			if(i == 0)
			{
				transform.GetChild(i).gameObject.SetActiveRecursively(true);
			}
			else 
			{
				transform.GetChild(i).gameObject.SetActiveRecursively(false);
			}
		}
	}
	
	public void OnDisable()
	{
		gameObject.SetActiveRecursively(false);
	}
}
