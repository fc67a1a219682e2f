/*
 * Opens and closes a child menu on click. While the menu is open, it deactivates the player object
 * and makes itself the UIManager's active window. If the child menu holds flyout layers, opening
 * selects the first button of the first layer and closing hides every layer. Otherwise the whole
 * child menu is toggled recursively. Update notices when something else hides the child menu and
 * finishes the close.
 */
using UnityEngine;

public class UIParentChild : MonoBehaviour
{
	public Transform childMenu;
	public PlayerBehavior playerController;
	private bool menuOpen;
	
	private UIKeyClick keyClick;
	
	private UIFlyoutParent[] childFlyoutParent;
	private UIFlyout[] childFlyout;
	
	void Start ()
	{
		// Runs before the arrays and keyClick are found, so this first close uses the recursive
		// branch when a childMenu exists, and it reactivates the player object.
		ChildActivate(false);
		keyClick = gameObject.GetComponent<UIKeyClick>();
		if(childMenu != null)
		{
			childFlyoutParent = childMenu.gameObject.GetComponentsInChildren<UIFlyoutParent>(true);
			if(childFlyoutParent.Length > 0)
			{
				childFlyout = childFlyoutParent[0].gameObject.GetComponentsInChildren<UIFlyout>(true);
			}
			else
			{
				// With no flyout layers both arrays are null, so ChildActivate falls back to
				// toggling the whole child menu.
				childFlyout = null;
				childFlyoutParent = null;
			}
		}
	}
	
	void Update ()
	{
		if(menuOpen && childMenu != null && !childMenu.gameObject.active)
		{
			ChildActivate(false);
		}
	}
	
	public void OnClick()
	{
		if(!menuOpen)
		{
			ChildActivate(true);
		}
		else
		{
			ChildActivate(false);
		}
	}
	
	public void ChildActivate(bool flag)
	{
		if(childMenu != null)
		{
			if(childFlyoutParent != null)
			{
				childMenu.gameObject.active = flag;
				if(!flag)
				{
					for(int i = 0; i < childFlyoutParent.Length; i++)
					{
						childFlyoutParent[i].gameObject.active = false;
					}
				}
				else if(childFlyout != null && 
					childFlyout[0] != null)
				{
					UICamera.selectedObject = childFlyout[0].gameObject;
				}
			}
			else
			{
				childMenu.gameObject.SetActiveRecursively(flag);
			}
		}
		menuOpen = flag;
		if(keyClick != null)
		{
			// The UIKeyClick on this object is disabled while the menu is open, so its shortcut
			// can't fire OnClick until the menu closes.
			keyClick.enabled = !flag;
		}
		if(menuOpen)
		{
			playerController.gameObject.SetActiveRecursively(false);
			UIManager.Active.SetActiveWindow(this);
		}
		else
		{
			playerController.gameObject.SetActiveRecursively(true);
			if(UIManager.Active.ActiveWindowExists(this))
			{
				UIManager.Active.SetActiveWindow(null);
			}
		}
	}
	
	public void OnDestroy()
	{
		childFlyoutParent = null;
		childMenu = null;
		playerController = null;
		keyClick = null;
	}
}
