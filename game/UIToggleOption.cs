/*
 * Reports this checkbox's change as a menu-option toggle message carrying OptionType and the
 * checked state.
 */
using UnityEngine;

public class UIToggleOption : MonoBehaviour {
	
	public MenuToggleOption OptionType;
	protected UICheckbox sourceBox;
	
	void Update ()
	{
		// The checkbox is found lazily in Update, so an OnActivate before the first Update sends
		// nothing.
		if(sourceBox == null)
		{
			sourceBox = GetComponent<UICheckbox>();
		}
	}
	
	private void OnActivate()
	{
		if(sourceBox != null)
		{
			MessageManager.Root.Consume(new ActionMessage_MenuOptionToggle(OptionType, sourceBox.isChecked));
		}
	}
}
