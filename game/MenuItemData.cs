using System;
using UnityEngine;

// one menu element
[Serializable]
public class MenuItemData
{

 
    // these are the editable pieces of data

    // text rendering on expanded menu
    [SerializeField]
    public string DisplayName;

    // key to press to activate
    [SerializeField]
    public KeyCode shortcutKey;

    // null or menu with all menu style data 
    [SerializeField]
    public MenuData childMenu;

    // input style (menu/build material/rotate left)
    [SerializeField]
    public MenuAction clickAction;

    // for indexing the build items
    [SerializeField]
    public int buildIndex = 0;

    /// <summary>
    /// Fields keep their defaults. A null childMenu means this item opens no submenu, and
    /// buildIndex starts at 0.
    /// </summary>
    public MenuItemData()
    {


    }

    public void OnDestroy()
    {
    }
}
