/*
 * Holds every floor of the level plus view state, and saves and loads it through custom
 * serialization. Once version exceeds 101, floors are written run-length compressed through
 * BlockGridCompress, and on load they are read back in whichever form the stored version names.
 * Saving also collects mage, job, message, furniture and build-queue data from the active
 * managers, and loading pushes those values straight back into them. The remaining methods are
 * lookups and queries over the floor grids, most of them bounds-checked.
 */
using System;
using System.Linq;
using UnityEngine;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;

// saves and loads level data (floors, mages, jobs, messages, furniture, build queues)
[Serializable]
public class LevelData : ScriptableObject, ISerializable{

    // main serialized data
    [SerializeField] public int blockIndex = 1;

    [SerializeField] public BlockGrid[] levels;
    [SerializeField] public int curFloor = 10;

    [SerializeField] public int baseLevel = 0;

    // mouse position
    [SerializeField] public Vector3 mousePos;
    /// <summary>
    /// Saving raises any version up to 101 to 102, which switches floors to compressed form. A load
    /// with no Version entry keeps this value and reads raw grids.
    /// </summary>
    [SerializeField] public int version=101;

    /// <summary>
    /// Number of floors the default constructor creates. WrapChange and the bounds checks use
    /// levels.Length instead.
    /// </summary>
    public const int MAX_LEVELS = 25;


    // create a new data grid with empty levels
    public LevelData()
    {
        // Creates MAX_LEVELS empty floors with baseLevel 0. The deserialization constructor does
        // not run this, so there the floors come only from the stream.
        int length=MAX_LEVELS;
        baseLevel = 0;
        levels = new BlockGrid[length];
        for (int i = 0; i < length; i++)
        {
            levels[i] = new BlockGrid(40);
        }
    }




    // takes a level data as a serializedObject and copy data here
    public LevelData(SerializationInfo info, StreamingContext context)
    {
        // Entries are handled in stream order, so Version must come before LevelData to select the
        // format; GetObjectData adds Version first. Unknown names are ignored.
        SerializationEntry entry;
        SerializationInfoEnumerator infoEnumerator = info.GetEnumerator();

        while (infoEnumerator.MoveNext())
        {
            entry = infoEnumerator.Current;

            switch (entry.Name)
            {
                case "Version":
                    version = (int)entry.Value;
                    break;
                case "LevelData":
                    if (version <= 101)
                    {
                        levels = ((BlockGrid[])entry.Value);
                    }
                    else
                    {
                        levels = CompressedDeserialize(entry.Value);
                    }
                    break;
                case "BaseLevel":
                    baseLevel = (int)entry.Value;
                    break;
                case "MousePos":
                    // Positions are stored as Vector3Serialize and converted back here.
                    mousePos = ((Vector3Serialize)entry.Value).GetVector3();
                    break;
                case "BlockIndex":
                    blockIndex = (int)entry.Value;
                    break;
                case "CurFloor":
                    curFloor = (int)entry.Value;
                    break;
                // should always be the last few pieces
                case "MageData":
                    // These cases write straight into the active manager singletons, so loading a
                    // level replaces their live data as a side effect.
                    MageManager.Active.mageData = (MageData[])entry.Value;
                    break;
                case "JobData":
                    JobManager.Active.data = (JobManagerData)entry.Value;
                    break;
                case "MessageData":
                    MessageManager.Root.data = (MessageManagerData)entry.Value;
                    break;
                case "FurnitureData":
                    FurnitureManager.Active.data = (FurnitureManagerData)entry.Value;
                    break;
                case "QueuedBlocks":
                    // Build queues are handed to the active BlockBuildQueue as arrays of
                    // BlockQueueRoot trees.
                    BlockBuildQueue.Active.LoadBlocks((BlockQueueRoot[])entry.Value);
                    break;
                case "QueuedFurn":
                    BlockBuildQueue.Active.LoadFurn((BlockQueueRoot[])entry.Value);
                    break;
            }
        }

    }

    /// <summary>
    /// Paints the base floor. The centre cell gets id 6, the 5 by 5 square around it gets id 1,
    /// every other cell gets id 5, and all weightGen values are reset. With width 40 the square
    /// spans x 18 to 22.
    /// </summary>
    public void GenerateBaseFloor()
    {
        BlockGrid level = levels[baseLevel];
        for (int x = 0; x < level.width; x++)
        {
            for (int y = 0; y < level.height; y++)
            {
                BlockRef b = level.GetCoord(x, y);

                if (x == level.width / 2 && y == level.height / 2)
                {
                    b.blockID = 6;
                }
                else if (x >= level.width / 2 - 2 && x <= level.width / 2 + 2 && y >= level.height / 2 - 2 && y <= level.height / 2 + 2)
                {
                    b.blockID = 1;
                }
                else
                {
                    b.blockID = 5;
                }

                b.weightGen = 0;
            }
        }
    }

    public void GetObjectData(SerializationInfo info, StreamingContext context)
    {
        // Any version up to 101 is raised to 102 before writing. As a result, floors always go
        // through CompressedSerialize, and the object's own version changes as a side effect.
        if (version <= 101)
        {
            version = 102;
        }
        info.AddValue("Version", version);

        if (version <= 101)
        {
            info.AddValue("LevelData", levels);
        }
        else
        {
            info.AddValue("LevelData", CompressedSerialize(levels));
        }
        info.AddValue("BaseLevel", baseLevel);
        SetVector3Value("MousePos", info, mousePos );
        info.AddValue("BlockIndex", blockIndex);
        info.AddValue("CurFloor", curFloor);

        // Manager data is read from the active singletons at save time, so they must exist when
        // this runs.
        info.AddValue("MageData", MageManager.Active.mageData);
        info.AddValue("JobData", JobManager.Active.data);
        info.AddValue("MessageData", MessageManager.Root.data);
        info.AddValue("FurnitureData", FurnitureManager.Active.data);
        info.AddValue("QueuedBlocks", BlockBuildQueue.Active.GetBlockData());
        info.AddValue("QueuedFurn", BlockBuildQueue.Active.GetFurnData());
    }

    public override bool Equals(object o)
    {
        LevelData data = o as LevelData;
        if (data == null)
        {
            return false;
        }

        return Equals(data);
    }

    /// <summary>
    /// Compares only the saved floor and view fields. Floors are compared element by element
    /// through BlockGrid equality, and manager data is ignored.
    /// </summary>
    public bool Equals(LevelData other)
    {
        return version == other.version &&
            levels.SequenceEqual(other.levels) && 
            baseLevel == other.baseLevel && 
            mousePos.Equals(other.mousePos) && 
            blockIndex == other.blockIndex && 
            curFloor == other.curFloor; 
    }

    public override int GetHashCode()
    {
        // Because + binds tighter than <<, this shifts the mage-data hash left by 8 plus the first
        // floor's hash, and C# uses only the low five bits of that shift count.
        return MageManager.Active.mageData.GetHashCode() << 8 + levels[0].GetHashCode();
    }

    #region memory_compression
    /// <summary>
    /// Expands each stored BlockGridCompress back into a BlockGrid, keeping the floor order and
    /// count.
    /// </summary>
    BlockGrid[] CompressedDeserialize(object value)
    {
        BlockGridCompress[] compressed = (BlockGridCompress[])value;
        BlockGrid[] level = new BlockGrid[compressed.Length];
        for (int i = 0; i < compressed.Length; i++)
        {
            level[i] = new BlockGrid(compressed[i]);
        }


        return level;
    }

    /// <summary>
    /// Compresses each floor separately, so result[i] matches level[i].
    /// </summary>
    BlockGridCompress[] CompressedSerialize(BlockGrid[] level)
    {
        BlockGridCompress[] result = new BlockGridCompress[level.Length];

        for (int i = 0; i < level.Length; i++)
        {
            result[i] = new BlockGridCompress(level[i]);
        }

        return result;
    }
    #endregion


    public static Vector3 GetVector3Value(string name, SerializationInfo info)
    {
        return ((Vector3Serialize)info.GetValue(name, typeof(Vector3Serialize))).GetVector3();
    }

    public static void SetVector3Value(string name, SerializationInfo info, Vector3 v)
    {
        info.AddValue(name, new Vector3Serialize(v));
    }

    /// <summary>
    /// Wraps a floor index around the floor count. Adding levels.Length keeps the sum non-negative
    /// for changes down to minus that length. With 25 floors, 0 and -1 give 24, and 24 and +1 give
    /// 0.
    /// </summary>
    public int WrapChange(int orig, int chg)
    {
        return (orig + chg + levels.Length) % levels.Length;
    }

    public BlockGrid GroundLevel
    {
        get
        {
            return levels[baseLevel];
        }
    }

    /// <summary>
    /// Calls StartLogic on every live block of every floor, one floor at a time. The loop bounds
    /// come from the ground floor, so every floor is assumed to share its width and height.
    /// </summary>
    public void GlobalStartLogic()
    {
        for (int a = 0; a < levels.Length; a++)
        {
            for (int x = 0; x < GroundLevel.width; x++)
            {
                for (int y = 0; y < GroundLevel.height; y++)
                {
                    GameObject block = levels[a].GetLiveBlock(x, y);
                    if (block != null)
                    {
                        BlockBehavior bb = block.GetComponent<BlockBehavior>();
                        bb.StartLogic();
                    }
                }
            }
        }
    }




    #region helpers
    public bool IsBlockWithinBounds(BlockCoord bc)
    {
        return IsBlockWithinBounds(bc.Floor, bc.X, bc.Y);
    }

    public bool IsBlockWithinBounds(int Floor, int X, int Y)
    {
        // The floor range is checked first so that levels is never indexed out of range; the grid
        // itself then checks X and Y.
        if (Floor >= 0 && Floor < levels.Length)
        {
            return levels[Floor].BlockWithinBounds(X, Y);
        }

        return false;
    }

    public BlockBehavior GetBlock(BlockCoord bc)
    {
        return GetBlock(bc.Floor, bc.X, bc.Y);
    }

    /// <summary>
    /// Returns null both for coordinates outside the level and for cells with no live block object.
    /// </summary>
    public BlockBehavior GetBlock(int Floor, int X, int Y)
    {
        if (!IsBlockWithinBounds(Floor, X, Y))
        {
            return null;
        }
        GameObject go = levels[Floor].GetLiveBlock(X, Y);
        BlockBehavior bb = null;
        if (go != null)
        {
            bb = go.GetComponent<BlockBehavior>();
        }

        return bb;

    }

    public BlockRef GetBlockRef(BlockCoord bc)
    {
        return GetBlockRef(bc.Floor, bc.X, bc.Y);
    }

    /// <summary>
    /// Unlike GetBlock, this does no bounds check; an out-of-range floor makes the array index
    /// throw.
    /// </summary>
    public BlockRef GetBlockRef(int f, int x, int y)
    {
        return levels[f].GetCoord(x, y);
    }

    // reports general info, calls more specific functions
    public bool CanBuild(int floor, int x, int y, MenuAction buildType)
    {
        // Walls, floors and staircases share the CanBuildWall rule. Any other action, including
        // None, cannot be built.
        switch (buildType)
        {
            case MenuAction.BuildWall:
            case MenuAction.BuildFloor:
            case MenuAction.BuildStaircase:
                return CanBuildWall(floor, x, y);
            case MenuAction.None:
            default:
                return false;
        }
    }

    public bool CanBuildWall(int Floor, int X, int Y)
    {
        if (IsBlockWithinBounds(Floor, X, Y))
        {
            BlockRef br = levels[Floor].GetCoord(X, Y);
            return br.CanBuildWall();
        }

        return false;
    }

    public bool IsWalkable(BlockCoord bc)
    {
        if (IsBlockWithinBounds(bc))
        {
            BlockRef br = levels[bc.Floor].GetCoord(bc.X, bc.Y);
            return br.IsWalkable();
        }

        return false;
    }

    public bool IsValidFloor(int f)
    {
        return f >= 0 && f < levels.Length;
    }

    public bool BlockExists(BlockCoord bc)
    {
        if (!IsBlockWithinBounds(bc))
        {
            return false;
        }

        GameObject go = levels[bc.Floor].GetLiveBlock(bc.X, bc.Y);
        // Unity's overloaded == treats destroyed GameObjects as null, so those cells also count as
        // having no block.
        return !(go == null);

    }

    public bool BlockExists(int floor, BlockGridCoord co){
        return BlockExists(new BlockCoord(floor,co.x, co.y));
    }

    public void SetBuildQueued(BlockCoord co, bool newVal)
    {
        SetBuildQueued(co.Floor, co.X, co.Y, newVal);
    }


    /// <summary>
    /// Like GetBuildQueued below, this indexes the floor directly, so the coordinates must already
    /// be in range.
    /// </summary>
    public void SetBuildQueued(int floor, int x, int y, bool newVal)
    {
        levels[floor].GetCoord(x, y).buildQueued = newVal;
    }

    public bool GetBuildQueued(BlockCoord co)
    {
        return GetBuildQueued(co.Floor, co.X, co.Y);
    }


    public bool GetBuildQueued(int floor, int x, int y)
    {
        return levels[floor].GetCoord(x, y).buildQueued;
    }




    /// <summary>
    /// Returns the first neighbour that can hold the block up: the cell below if it has a block and
    /// positive support, otherwise the first of left, right, forward and back that has any block,
    /// checked in that order. Returns BlockCoord.undefined when nothing qualifies or bc is outside
    /// the level.
    /// </summary>
    public BlockCoord FindExistingSupport(BlockCoord bc)
    {

        if (!IsBlockWithinBounds(bc))
        {
            return BlockCoord.undefined;
        }

        // supported block directly below
        BlockCoord newCoord = bc + BlockCoord.down;
        if(IsBlockWithinBounds(newCoord))
        {
            BlockRef br=GetBlockRef(newCoord);
            if (br.blockID > 0 && br.support > 0)
            {
                return newCoord;
            }
        }

        // has wall in any of the four locations positioned next to the target
        BlockCoord[] checkTarget = {BlockCoord.left,BlockCoord.right,BlockCoord.forward,BlockCoord.back};

        for (int i = 0; i < checkTarget.Length; i++)
        {
            newCoord = bc + checkTarget[i];
            if (!IsBlockWithinBounds(newCoord))
            {
                continue;
            }

            BlockRef br = GetBlockRef(newCoord);
            // Side neighbours only need a positive block id; unlike the cell below, their support
            // value is not checked.
            if (br.blockID > 0)
            {
                return newCoord;
            }
        }
        return BlockCoord.undefined;
    }
    #endregion
}
