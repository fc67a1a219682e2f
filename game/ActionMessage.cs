using UnityEngine;

public enum ActionMessageType
{
    None,
    // To Server
    CursorPosition, // New mouse position location
    CursorRotation, // New mouse direction orientation
    FloorChange, // Change the current floor height
    CreateJob, // An immediate creation job at the destination
    AssignJob,  // A job message to MageID
    MoveActor, // Move Actor To Location
    ChangeCursorChoice,
    CrystalPowerChange,
    MouseMove, // New mouse screen, direction and destination
    PlaceGrid, // Grid has been placed
    BuildStart, // StartBuild by connecting another grid to the object
    BuildProgress, // a cascading build has come across this link
    PlaceBlock, // On Build Complete, Place Block on Grid
    BuildCancel, // Build a grid between graphs
    BuildFurniture, // Build blocks between graphs
    // From Player Input
    MenuAction = 512,
    MenuAction_CancelPlayerController,
    MenuAction_BuildWall,
    MenuAction_BuildFloor,
    MenuAction_BuildStair,
    MenuAction_Destroy,
    MenuAction_BuildCancel,
    MenuAction_BuildFurniture,
    /// <summary>
    /// OptionToggle is 576, which leaves room for up to 63 menu actions above MenuAction.
    /// </summary>
    MenuAction_OptionToggle = MenuAction + 64
};

public enum CountModify
{
    /// <summary>
    /// Counting starts at 1, so a zero or default CountModify matches no member.
    /// </summary>
    Add = 1,
    Subtract,
    All,
    None
};

public delegate void MessageReceivedEventHandler(object sender, ActionMessage m);

/// <summary>
/// A message handed by MessageManager to every subscriber of its type.
/// </summary>
public abstract class ActionMessage
{
    public readonly ActionMessageType type;

    protected ActionMessage(ActionMessageType messageType)
    {
        type = messageType;
    }
}
