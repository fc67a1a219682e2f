/*
 * Forwards hover and click events from a grid box to the player controller, passing the hovered
 * coordinate and a center coordinate that SetFloor and SetTop set from it.
 */
using Pathfinding;
using UnityEngine;

public class BoxHoverScript : MonoBehaviour
{
    public PlayerControllerNormal playerController;

    public BlockCoord centerCoord = new BlockCoord(10,10,10);
    public BlockCoord targetCoord = new BlockCoord(10, 10, 10);

    // Use this for initialization
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {


    }

    private void OnHover()
    {
        playerController.SetMousePos(targetCoord, centerCoord);
    }

    private void OnDestroy()
    {

    }

    private void OnClick()
    {
        // DontRequireReceiver keeps the call from raising an error when nothing on the controller
        // handles OnClick.
        playerController.SendMessage("OnClick", SendMessageOptions.DontRequireReceiver);
    }

    public void SetFloor()
    {
        centerCoord = targetCoord;
    }

    public void SetTop()
    {
        // For a box top, the center is the block one level below the hovered target.
        centerCoord = targetCoord + BlockCoord.down;
    }
}
