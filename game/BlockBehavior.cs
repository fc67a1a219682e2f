using UnityEngine;
using System;
using System.Collections.Generic;
using System.Linq;
using Pathfinding;

/// <summary>
/// Behavior of a block.
/// 
/// This script contains all the Block's behavior. Mostly Adjacency work an flags. Has a child named
/// Drawer whos script and gameObject contains rendering information.
/// </summary>
public class BlockBehavior : MonoBehaviour {

    /// <summary>
    /// Facilitator for setting continuity between BlockRenders and BlockBehaviors.
    /// </summary>
    private static LevelRender _activeLevel = null;

    /// <summary>
    /// The LevelRender given to the BlockBehavior.
    /// 
    /// Set in LevelRender when instantiating the  BlockBehavior GameObject.
    /// </summary>
    public LevelRender level;

    /// <summary>
    /// Z-level of Block.
    /// 
    /// Not always equivalent to the transform.position.y of the Block.
    /// </summary>
    public int floor;

    /// <summary>
    /// X, Y coordinate of Block, irrespective of Z-level.
    /// </summary>
    public BlockGridCoord position;

    /// <summary>
    /// Object with the Block model and rendering.
    /// </summary>
    public Transform DrawObject;
    /// <summary>
    /// Object with any animations and logic to the rendered model.
    /// </summary>
    public Transform DynamicDrawObject;
    /// <summary>
    /// An object appearing in the world with collision and logic.
    /// </summary>
    public Transform LogicObject;


    /*
     * Neighbors
    */
    /// <summary>
    /// Defines placement in the world to support ground and walls.
    /// </summary>
    public enum OutsidePlacement { None, Inside, Outside };

    private byte outsideFlags = 0;
    public OutsidePlacement OutsideLocation = OutsidePlacement.Outside;

    public float weight;
    /// <summary>
    /// Description of how much this block affects the game simulation. Positive values add productivity/happiness.
    /// Net all of these amounts is given to the player to spawn more blocks.
    /// </summary>
    public float support;
    /// <summary>
    /// How much this block is supported over a direct line to the ground.
    /// </summary>
    public float weightSupport;
    /// <summary>
    /// Call to set weightSupport with automatic game simulation update. Non-boolean block values
    /// are not updated here.
    /// </summary>
    /// <returns></returns>
    public float WeightSupport
    {
        get { return weightSupport; }
        set {
            // Only a block that is present in the simulation reports the change. The amount is
            // weight times the drop in support: weight 2 with support going from 0.5 to 0.25 sends
            // 2 * 0.25 = 0.5.
            if (present && value != this.weightSupport)
            {
                MessageManager.Root.Consume(new ActionMessage_CrystalPowerChange(0, weight * (WeightSupport - value)));
            }
            this.weightSupport = value;
            // Mirrors the value into the level data so it stays in step with this component.
            level.RenderData.GetBlockRef(floor, position.x, position.y).weightSupport = weightSupport;
        }
    }

    private int _weightGeneration;
    /// <summary>
    /// Arbitrary level of the minimum distance from a ground generation of blocks.
    /// 
    /// The closer we are to supporting from the ground, the level closer we are.
    /// </summary>
    public int WeightGeneration
    {
        get { return _weightGeneration; }
        // Written through to the level data on every set, like WeightSupport.
        set { _weightGeneration = value; level.RenderData.GetBlockRef(floor, position.x, position.y).weightGen = _weightGeneration; }
    }

    // True or false for whether this block is supporting the game simulation or not.
    private bool present = false;

    /// <summary>
    /// A block considered to represent a nil value for comparison sake.
    /// </summary>
    private static BlockBehavior _nil = null;

    /// <summary>
    /// Six slots, two per NEIGHBOR_TYPE; GetNeighborIndex maps a type and a direction of -1 or +1
    /// to a slot.
    /// </summary>
    private BlockBehavior[] neighbors;

    public OutsidePlacement[] neighborsOutside;
    public OutsidePlacement[] neighborsOutsideDiag;

    public static NEIGHBOR_TYPE[] NeighborsAll = { NEIGHBOR_TYPE.Vertical, NEIGHBOR_TYPE.XAxis, NEIGHBOR_TYPE.YAxis };
    public static NEIGHBOR_TYPE[] NeighborsSides = { NEIGHBOR_TYPE.XAxis, NEIGHBOR_TYPE.YAxis };

    /// <summary>
    /// Accessor to the active LevelRender.
    /// </summary>
    public static LevelRender ActiveLevel
    {
        get
        {
            if (_activeLevel == null)
            {
                // Resolved once from LevelRender.Active and then cached.
                _activeLevel = LevelRender.Active;
            }
            return _activeLevel;
        }
        set
        {
            _activeLevel = value;
        }
    }

    /// <summary>
    /// Accessor to the "nil" value.
    /// </summary>
    public static BlockBehavior Nil
    {
        get
        {
            if (_nil == null)
            {
                // A shared placeholder block at floor -1 and position (-1,-1), used in place of
                // null so neighbor slots can always be compared and dereferenced.
                _nil = new GameObject("BlockBehaviorNil").AddComponent<BlockBehavior>();
                _nil.floor = -1;
                _nil.position = new BlockGridCoord(-1, -1);
                _nil.gameObject.transform.parent = LevelRender.Active.transform;
                _nil.gameObject.transform.localScale = Vector3.one;
                _nil.gameObject.transform.localPosition = Vector3.zero;
            }
            return _nil;
        }
    }

    public byte OutsideFlags
    {
        get { return outsideFlags; }
    }

    public void SetData(LevelRender l, int f, BlockGridCoord c)
    {
        // With no generation given, it starts at int.MaxValue - 2000, far from the ground, and
        // support starts at 0.
        SetData(l, f, c, int.MaxValue - 2000, 0);
    }

    /// <summary>
    /// Sets the data necessary for neighbor assignment and block functionality.
    /// </summary>
    /// <param name="l">The LevelRender creating the render for this BlockBehavior</param>
    /// <param name="f">Z-level</param>
    /// <param name="c">coordinate x, y coordinate</param>
    public void SetData(LevelRender l, int f, BlockGridCoord c, int wg, float wSupport)
    {
        level = l;
        floor = f;
        position = c;

        // Every slot is filled with Nil before AttachNeighbors runs, because SetNeighbor compares
        // against the old value.
        neighbors = new BlockBehavior[6];

        for (int i = 0; i < 6; i++)
        {
            neighbors[i] = Nil;
        }

        neighborsOutside = new OutsidePlacement[4];
        neighborsOutsideDiag = new OutsidePlacement[4];

        
        AttachNeighbors();
        // Set after AttachNeighbors, and weightSupport is assigned straight to the field, so no
        // power-change message is sent during setup.
        WeightGeneration = wg;

        weightSupport = wSupport;
    }

    void Start () {
    }
	
	// Update is called once per frame
	void Update () {
	}

    /// <summary>
    /// Declare to the running game environment that this block is part of the simulation.
    /// </summary>
    public void StartLogic()
    {
        if (LogicObject != null) {
            LogicObject.gameObject.SetActiveRecursively(true);
        }

        if (!present)
        {
            // The added load is weight times the unsupported share; amounts of 0.04 or less are
            // not sent, but present still becomes true.
            if (weight * (1 - WeightSupport) > 0.04f)
            {
                MessageManager.Root.Consume(new ActionMessage_CrystalPowerChange(0, weight * (1 - WeightSupport)));
            }
            present = true;
        }
    }

    /// <summary>
    /// Called by the LevelRender class to properly setup neighbor references.
    /// </summary>
    public void AttachNeighbors()
    {
        // The Nil placeholder never links to anything.
        if(this == Nil)
        {
            return;
        }

        NEIGHBOR_TYPE[] types = { NEIGHBOR_TYPE.Vertical, NEIGHBOR_TYPE.XAxis, NEIGHBOR_TYPE.YAxis };

        // Visits the four diagonals (-1,-1), (-1,1), (1,-1) and (1,1), passing this block's own
        // inside state to each.
        for (int x = -1; x < 2; x += 2)
        {
            for (int y = -1; y < 2; y += 2)
            {
                CheckDiagonal(x, y, GetInsideFlag());
            }
        }

        foreach (var type in types)
        {
            for (int i = -1; i <= 1; i += 2)
            {
                BlockCoord bc = new BlockCoord(floor + ((type == NEIGHBOR_TYPE.Vertical) ? i : 0),
                                                 position.x + ((type == NEIGHBOR_TYPE.XAxis) ? i : 0),
                                                 position.y + ((type == NEIGHBOR_TYPE.YAxis) ? i : 0));
                // Out-of-bounds positions count as empty, so the neighbor is Nil.
                if (!level.RenderData.IsBlockWithinBounds(bc))
                {
                    SetNeighborEx(type, i, Nil);
                    continue;
                }
                    
                BlockRef levelBlockRef = level.RenderData.levels[bc.Floor].GetCoord(bc.X, bc.Y);
                if (levelBlockRef != null)
                {
                    GameObject levelBlockObject = levelBlockRef.GetLiveBlock();
                    if (levelBlockObject != null)
                    {
                        BlockBehavior levelBlock = levelBlockObject.GetComponent<BlockBehavior>();
                        SetNeighborEx(type, i, levelBlock != null ? levelBlock : Nil);
                        continue;
                    }
                }

                SetNeighborEx(type, i, Nil);
            }
        }

        UpdateNeighborFlags();
    }

    private void SetNeighborEx(NEIGHBOR_TYPE curType, int i, BlockBehavior toSet)
    {
        SetNeighbor(curType, i, toSet);

        CheckAndSetFloorSideBox(curType, i);
        // Both sides of the link refresh their floor side boxes, each from its own point of view.
        GetNeighbor(curType, i).CheckAndSetFloorSideBox(curType, -i);
    }

    private void CheckAndSetFloorSideBox(NEIGHBOR_TYPE curType, int i)
    {
        if(Equals(Nil))
        {
            return;
        }

        int x = curType == NEIGHBOR_TYPE.XAxis ? i : 0;
        int y = curType == NEIGHBOR_TYPE.YAxis ? i : 0;

        if (curType != NEIGHBOR_TYPE.Vertical)
        {
            if(LogicObject != null && LogicObject.GetComponent<BlockFloor>() != null)
            {
                LogicObject
                    .GetComponent<BlockFloor>()
                    .UpdateSideBox(
                        GetBlockCoord(),
                        x, y,
                        !GetNeighbor(curType, i).Equals(Nil) || !LevelRender.Active.IsBlockWithinBounds(GetBlockCoord() + new BlockCoord(0, x, y))
                    );
            }
        }
    }

    /// <summary>
    /// Returns the index for the block neighbor of a certain type and direction
    /// </summary>
    /// <param name="type"></param>
    /// <param name="dir"></param>
    /// <returns></returns>
    public static int GetNeighborIndex(NEIGHBOR_TYPE type, int dir)
    {
        // Two slots per type: dir -1 maps to 2*type and dir +1 to 2*type+1.
        return 2 * (int)type + (dir + 1) / 2;
    }

    /// <summary>
    /// Returns the index for the side or neighbor position of a certain type and direction
    /// </summary>
    /// <param name="type"></param>
    /// <param name="dir"></param>
    /// <returns></returns>
    public static int GetNeighborSideIndex(NEIGHBOR_TYPE type, int dir)
    {
        // Depends on the NEIGHBOR_TYPE values of XAxis and YAxis; with direction -1 or +1 the
        // result must fall within 0..3 for the four-entry side arrays.
        return (int)type + dir;
    }

    /// <summary>
    /// Returns the index for the diagonal or corner position of a certain type and direction
    /// </summary>
    /// <param name="x"></param>
    /// <param name="y"></param>
    /// <returns></returns>
    public static int GetNeighborDiagIndex(int x, int y)
    {
        // Maps the four diagonals to 0..3: (-1,-1) gives 0, (1,-1) gives 1, (1,1) gives 2 and
        // (-1,1) gives 3.
        return 3 * (y + 1) / 2 - (x + 1) / 2 * (y);
    }

    /// <summary>
    /// Sets the appropriate flags for the neighbor and this object based on what position the diagonal block sits
    /// </summary>
    /// <param name="x"></param>
    /// <param name="y"></param>
    /// <param name="inside"></param>
    public void CheckDiagonal(int x, int y, bool inside)
    {
        BlockBehavior b = LevelRender.Active.RenderData.GetBlock(floor, position.x + x, position.y + y);
        if (b == null)
        {
            return;
        }

        // Both blocks record each other, so the diagonal array stays symmetric without a second
        // pass.
        var val = b.GetInsideFlag();

        neighborsOutsideDiag[GetNeighborDiagIndex(x, y)] = val ? OutsidePlacement.Inside : OutsidePlacement.Outside;
        b.neighborsOutsideDiag[GetNeighborDiagIndex(-x, -y)] = inside ? OutsidePlacement.Inside : OutsidePlacement.Outside;

        b.UpdateNeighborFlags();
    }

    /// <summary>
    /// Set the value of this neighboring side.
    /// </summary>
    /// <param name="neighborType"></param>
    /// <param name="direction"></param>
    /// <param name="insideFlag"></param>
    private void SetNeighborSide(NEIGHBOR_TYPE neighborType, int direction, bool insideFlag)
    {
        var index = GetNeighborSideIndex(neighborType, direction);
        neighborsOutside[index] = insideFlag ? OutsidePlacement.Inside : OutsidePlacement.Outside;
    }

    /// <summary>
    /// Set the value of this neighboring side to match the current neighbor.
    /// </summary>
    /// <param name="neighborType"></param>
    /// <param name="direction"></param>
    private void UpdateNeighborSide(NEIGHBOR_TYPE neighborType, int direction)
    {
        BlockBehavior b = GetNeighbor(neighborType, direction);
        SetNeighborSide(neighborType, direction, b == null ? false : b.GetInsideFlag());
    }

    /// <summary>
    /// Set a direct neighbor of the current block. Relational, so also sets itself to that neighbor.
    /// </summary>
    /// <param name="neighborType"></param>
    /// <param name="direction"></param>
    /// <param name="b"></param>
    public void SetNeighbor(NEIGHBOR_TYPE neighborType, int direction, BlockBehavior b)
    {        
        if (this == Nil || neighbors == null)
        {
            return;
        }

        int index = GetNeighborIndex(neighborType, direction);
        BlockBehavior oldNeighbor = neighbors[index];

        // Stops the mutual recursion: once both sides already point at each other, the call
        // returns.
        if (b == oldNeighbor)
        {
            return;
        }

        neighbors[index] = b;

        if (present)
        {
        }

        if (neighborType == NEIGHBOR_TYPE.XAxis || neighborType == NEIGHBOR_TYPE.YAxis)
        {
            // A side counts as inside only when a real neighbor there is inside; Nil counts as
            // outside.
            bool flag = b != Nil ? b.GetInsideFlag() : false;
            SetNeighborSide(neighborType, direction, flag);
            UpdateNeighborFlags();
        }

        if (b != Nil)
        {
            // Back-link so the neighbor points at this block in the opposite direction.
            if (!b.NeighborExists(neighborType, -direction) || b.GetNeighbor(neighborType, -direction) != this)
            {
                b.SetNeighbor(neighborType, -direction, this);
            }
        }

        // The old neighbor is unlinked only if it still points back at this block, so a slot taken
        // over by another block is left alone.
        if (oldNeighbor != Nil && oldNeighbor.NeighborExists(neighborType, -direction) && oldNeighbor.GetNeighbor(neighborType, -direction) == this)
        {
            oldNeighbor.SetNeighbor(neighborType, -direction, Nil);
        }
    }

    /// <summary>
    /// True or false for block existing at relative direction.
    /// </summary>
    /// <param name="neighborType"></param>
    /// <param name="direction"></param>
    /// <returns></returns>
    public bool NeighborExists(NEIGHBOR_TYPE neighborType, int direction)
    {
        return GetNeighbor(neighborType, direction) != Nil;
    }

    /// <summary>
    /// Returns the direct neighbor of the current block at the relative direction.
    /// </summary>
    /// <param name="neighborType"></param>
    /// <param name="direction"></param>
    /// <returns></returns>
    public BlockBehavior GetNeighbor(NEIGHBOR_TYPE neighborType, int direction)
    {
        if (this == Nil || neighbors == null)
        {
            return Nil;
        }

        return neighbors[GetNeighborIndex(neighborType, direction)];
    }

    public int GetMinNeighborGen()
    {
        // Starts with an empty exclusion set.
        return GetMinNeighborGen(new HashSet<BlockCoord>());
    }

    /// <summary>
    /// Get the minimum WeightGeneration of the neighbors of this object.
    /// </summary>
    /// <returns></returns>
    public int GetMinNeighborGen(HashSet<BlockCoord> limitSet)
    {
        int minNeighborGen = int.MaxValue;

        BlockBehavior b;

        foreach (NEIGHBOR_TYPE t in NeighborsAll)
        {
            // Vertical checks only direction -1, the block below; the side axes check both
            // directions.
            for (int i = -1; i < (t == NEIGHBOR_TYPE.Vertical ? 0 : 2); i += 2)
            {
                b = GetNeighbor(t, i);
                if (b == Nil || !b.enabled ||
                    limitSet.Contains(b.GetBlockCoord()))
                {
                    continue;
                }

                // A block below counts only when its support is positive.
                if (b.support <= 0f && t == NEIGHBOR_TYPE.Vertical)
                {
                    continue;
                }

                if (b.WeightGeneration < minNeighborGen)
                {
                    minNeighborGen = b.WeightGeneration;
                }
            }
        }

        // Returns int.MaxValue when no neighbor qualifies.
        return minNeighborGen;
    }

    /// <summary>
    /// Accessor to get the Z-level, X, Y as one data structure.
    /// </summary>
    /// <returns></returns>
    public BlockCoord GetBlockCoord()
    {
        return new BlockCoord(floor, position.x, position.y);
    }

    void Awake() {
        if (LogicObject != null) {
            // The logic stays inactive until StartLogic turns it on.
            LogicObject.gameObject.SetActiveRecursively(false);
        }
    }

    /// <summary>
    /// Remove the effects of this block in the game simulation.
    /// </summary>
    public void OnDisable() {
        if (present)
        {
            if (MessageManager.Root != null)
            {
                // Takes back exactly the amount StartLogic adds, so enabling and then disabling
                // leaves the net power unchanged.
                MessageManager.Root.Consume(new ActionMessage_CrystalPowerChange(0, -weight * (1 - WeightSupport)));
            }
            present = false;
        }
    }
    
    /// <summary>
    /// On Destruction, remove all references to this block.
    /// </summary>
    public void OnDestroy() {
        // Disabled first so neighbors scanning with GetMinNeighborGen skip this block while it is
        // being unlinked.
        this.enabled = false;
        int i; // direction
        int t = 0; // neighbor type

        if (neighbors != null)
        {
            foreach (NEIGHBOR_TYPE type in NeighborsAll)
            {
                for (int j = 0; j < 2; j++)
                {
                    // j 0 gives direction +1 and j 1 gives direction -1, yet t = 2*type + j is
                    // read as the slot for that direction.
                    i = 1 - 2 * j;
                    t = 2 * (int)type + j;
                    if (neighbors[t] != Nil && neighbors[t] != null)
                    {
                        neighbors[t].SetNeighbor(type, i, Nil);
                    }
                }
            }
        }
        
        neighbors = null;
        neighborsOutside = null;
    }

    /// <summary>
    /// Return the inside determiner.
    /// </summary>
    /// <returns></returns>
    public bool GetInsideFlag()
    {
        return OutsideLocation == OutsidePlacement.Inside;
    }

    /// <summary>
    /// Updates the neighbor flags for this block if this block is a wall or floor.
    /// </summary>
    private void UpdateNeighborFlags()
    {
        byte neighborFlag = 0;
        // Only blocks whose LogicObject has a BlockNoMove get a mask; every other block is given
        // 0.
        if (LogicObject != null && LogicObject.GetComponent<BlockNoMove>() != null)
        {
            neighborFlag = GenerateMask(neighborsOutside, neighborsOutsideDiag);
        }
        outsideFlags = neighborFlag;
    }

    /// <summary>
    /// Same as set flags but computes without direct assignment to flags variable
    /// </summary>
    /// <returns></returns>
    public static byte GenerateMask(OutsidePlacement[] neighborsOutside, OutsidePlacement[] neighborsDiag)
    {
        byte neighborFlag = 0;
        bool set;
        for (int i = 0; i < 4; i++)
        {
            for (int j = 0; j < 2; j++)
            {
                // Bits 2i and 2i+1 belong to side i. The even bit is set when side i is inside;
                // the odd bit is set when side i or the next side (i+1)%4 is inside.
                set = neighborsOutside[i] == OutsidePlacement.Inside;

                if (j == 1)
                {
                    set = set || neighborsOutside[(i + j) % 4] == OutsidePlacement.Inside;
                }

                if (set)
                {
                    neighborFlag += (byte)(1 << (i * 2 + j));
                }
            }
        }
        // Diagonals are used only when no side is inside; they set the odd bits alone.
        if (neighborFlag == 0)
        {
            for (int i = 0; i < 4; i++)
            {
                set = neighborsDiag[i] == OutsidePlacement.Inside;

                if (set)
                {
                    neighborFlag += (byte)(1 << (i * 2 + 1));
                }
            }
        }

        return neighborFlag;
    }

    // Used when preventing flicker for floor removal.
    public void SetOutsideMask(byte mask)
    {
        outsideFlags = mask;
    }

    public bool HideBlock(int flag)
    {
        return HideBlock((byte)flag);
    }

    public bool HideBlock(byte flag)
    {
        return (flag & outsideFlags) > 0;
    }
    
    public bool HideBlockHigh(int flag)
    {
        // Also hides the block when no mask bits are set at all.
        return (flag & outsideFlags) > 0 || outsideFlags == 0;
    }

    /// <summary>
    /// Retrive and cast gameObject's parent's parent as a BlockBehavior.
    /// </summary>
    /// <param name="go"></param>
    /// <returns></returns>
    public static BlockBehavior GetBlockBehaviorAncestor(GameObject go)
    {
        return go.GetBehaviorAncestor<BlockBehavior>();
    }

    public void CombineForDestroy()
    {
        // The visuals are moved under LogicObject and the block is detached from the level, so the
        // whole piece falls as one body.
        DrawObject.parent = LogicObject.transform;
        if (DynamicDrawObject != null)
        {
            DynamicDrawObject.parent = LogicObject.transform;
        }
        transform.parent = null;
        gameObject.SetLayerRec((int)LayerReference.CurrentLayer);
        
        this.SetAllRenderers(true);

        Collider col = LogicObject.GetComponentInChildren<Collider>();
        if (col != null)
        {
            // The explosion prefab is assigned after AddComponent, so it is set before any physics
            // collision can reach OnCollisionEnter.
            col.gameObject.AddComponent<BlockDeath>();
            col.gameObject.AddComponent<Rigidbody>();
            col.gameObject.GetComponent<BlockDeath>().explosionPrefab = ((GameObject)Resources.Load("CubeExplosion")).transform;
        }

        // Removes only this component; OnDestroy then unlinks its neighbors.
        Destroy(this);
    }

    public void UpdateGraphBlock()
    {
        UpdateGraph(transform.position);
    }

    public static void UpdateGraph(Vector3 position)
    {
        // The update box is slightly smaller than a unit cell, so it stays clear of the cells next
        // to it.
        GraphUpdateObject guo = new GraphUpdateObject(new Bounds(position, new Vector3(0.8f,0.8f,0.8f)));
        guo.updatePhysics = true;
        AstarPath.active.UpdateGraphs(guo);
    }
}
