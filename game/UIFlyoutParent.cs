/*
 * One layer of a flyout menu that tracks which child layer is open and mutes its own keys while
 * that child is shown. SetChoice opens or closes a child layer. While a child is open it disables
 * this layer's Escape and Left-arrow closers, its UIKeyClick shortcuts and its DelayBehavior
 * components. OnDisable hides any open child, hides the root menu if one was set, and clears the
 * choice on the layer that owns the opening button, so closing cascades upward. RecalcChildren
 * must run once the buttons exist, because SetChoice walks the arrays it fills.
 */
using UnityEngine;

public class UIFlyoutParent : MonoBehaviour
{
	public UIFlyoutParent currentChoice;
	public UIKeyClick shortcutKey;
	
	private UIFlyout flyoutParent;
	private UIMenuMaster menuParent;
	
	private UIFlyout currentSelect;
	
	private UIKeyDisable disableEsc;
	private UIKeyDisable disableLeft;
	
	public UIKeyClick[] clicks;
	
	public DelayBehavior[] clickDelay;
	
	/// <summary>
	/// Each closer is added only if missing, so calling Start directly (as UIMenuMaster does) and
	/// then again from Unity doesn't stack duplicates.
	/// </summary>
	public void Start()
	{
		if(!disableEsc)
		{
			disableEsc = gameObject.AddComponent<UIKeyDisable>();
			disableEsc.disableKey = KeyCode.Escape;
		}
		if(!disableLeft)
		{
			disableLeft = gameObject.AddComponent<UIKeyDisable>();
			disableLeft.disableKey = KeyCode.LeftArrow;
		}
	}
	
	public void RecalcChildren()
	{
		clicks = gameObject.GetComponentsInChildren<UIKeyClick>(true);
		clickDelay = gameObject.GetComponentsInChildren<DelayBehavior>(true);
	}
	
	public void SetParent(UIMenuMaster par)
	{
		menuParent = par;
	}
	
	public void SetParent(UIFlyout par)
	{
		flyoutParent = par;
	}
	
	public void SetChoice(UIFlyoutParent newChoice, UIFlyout choiceSelect)
	{
		// A null choiceSelect reuses the button stored by the previous call, so closing a child
		// sends selection back to the button that opened it.
		if(choiceSelect == null)
		{
			choiceSelect = currentSelect;
		}
	
		if(currentChoice != null)
		{
			currentChoice.gameObject.SetActiveRecursively(false);
			if(newChoice == null)
			{
				UICamera.selectedObject = choiceSelect.gameObject;
			}
		}
		
		currentChoice = null;
		
		currentChoice = newChoice;
		
		currentSelect = choiceSelect;
		
		if(currentChoice != null)
		{
			disableEsc.enabled = false;
			disableLeft.enabled = false;
			// Shortcut clicks are switched off so keys pressed inside the child layer don't also
			// fire buttons on this layer.
			for(int i = 0; i < clicks.Length; i++)
			{
				clicks[i].enabled = false;
			}
			for(int i = 0; i < clickDelay.Length; i++)
			{
				clickDelay[i].enabled = false;
			}
		}
		else 
		{
			disableEsc.enabled = true;
			disableLeft.enabled = true;
			for (int i = 0; i < clickDelay.Length; i++)
			{
				clickDelay[i].enabled = true;
			}
		}
	}
	
	public void OnDisable()
	{
		if(currentChoice != null)
		{
			currentChoice.gameObject.active = false;
			currentChoice = null;
		}
		if(menuParent != null)
		{
			menuParent.gameObject.active = false;
		}
		if(flyoutParent != null)
		{
			flyoutParent.FlyoutParent.SetChoice(null, null);
		}
		
		gameObject.SetActiveRecursively(false);
	}
	
	/// <summary>
	/// Deactivates this layer, then each ancestor layer in turn through the flyout chain, up to a
	/// layer with no flyout parent.
	/// </summary>
	public void SuperDisable()
	{
		gameObject.active = false;
		if(flyoutParent != null)
		{
			flyoutParent.FlyoutParent.SuperDisable();
		}
	}
}
