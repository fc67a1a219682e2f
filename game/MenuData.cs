using System;
using System.Collections.Generic;
using UnityEngine;


// menu object, recursive list of menu items=MenuList[      ,      ,     ,  [     ],      ]
[Serializable]
public class MenuData : ScriptableObject
{

    // this is the public list that is editable
    [SerializeField]
    public List<MenuItemData> menuItems;

    /// <summary>
    /// Starts with an empty list, so items can be added straight away.
    /// </summary>
    public MenuData()
    {
        menuItems=new List<MenuItemData>();
    }

    public void OnDestroy()
    {
    }
}
