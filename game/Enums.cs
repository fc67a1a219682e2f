/*
 * Enums and a delegate shared across the game: layer numbers, connection kinds, inventory
 * categories, menu actions and toggles, neighbor axes and station types.
 */
using UnityEngine;
using Pathfinding;

/// <summary>
/// Class++ contains unique enum sets that are separately defined from their parent class.
/// </summary>

public enum LayerReference {
    /// <summary>
    /// Layer values are explicit and skip 3 and 5 to 7, so adding or reordering entries does not
    /// shift the existing numbers.
    /// </summary>
    Default = 0,
    TransparentFX = 1,
    IgnoreRaycast = 2,
    Water = 4,
    Ground = 8,
    Obstacles = 9,
    CurrentLayer = 10,
    LowerLayer = 11,
    HigherLayer = 12,
    NGUI = 13,
    NGUIGlobal = 14,
    NGUIGlobalDisabled = 15,
    Mage = 16,
};

public enum ConnectionType {
    Connection,
    ModifyNode
};

public enum InventoryItemCategory {
    None,
    Stone
};

[System.Serializable]
public enum MenuAction {
    None,
    BuildWall,
    BuildFloor,
    BuildStaircase,
    Destroy,
    Cancel,
    BuildFurniture
};

public enum MenuToggleOption {
    None,
    WallCutaways,
    FloorCutaways
};

public enum NEIGHBOR_TYPE {
    /// <summary>
    /// Undefined is -1, so the three real axes take 0, 1 and 2.
    /// </summary>
    Undefined = -1,
    Vertical,
    XAxis,
    YAxis
};

public enum Station_Type {
    None,
    Study,
    /// <summary>
    /// Max pins the top value at 255, so every value fits in one byte.
    /// </summary>
    Max = 255
};

public delegate void OnMageDelegate(MageBehavior mb);
