/*
 * Ties a build marker to one queued coordinate: it listens for build progress and cancel messages,
 * ignores those for other coordinates, and on completion or cancel removes the entry from its
 * build queue and destroys the marker object.
 */
using System;
using UnityEngine;

public class BlockBuildAlert : MonoBehaviour
{
    public BlockCoord alertCoord;
    /// <summary>
    /// Set by BlockBuildQueue.SetupBuildQueueFurn and used by Remove to choose a queue; only block
    /// entries also clear the build-queued flag in the level render data.
    /// </summary>
    public bool furn;
    // Use this for initialization
    public void Start()
    {
        MessageManager.Root.Subscribe(ActionMessageType.BuildProgress, new MessageReceivedEventHandler(this.BuildDone));
        MessageManager.Root.Subscribe(ActionMessageType.BuildCancel, new MessageReceivedEventHandler(this.BuildCancel));
    }

    // Update is called once per frame
    public void Update()
    {
    }

    private void BuildDone(object sender, ActionMessage m)
    {
        ActionMessage_BuildProgress amb = (ActionMessage_BuildProgress)m;
        if (!amb.ConstructCoord.Equals(this.alertCoord))
        {
            return;
        }
        // Progress of 1000 or more counts as finished; the implicit Unity bool test on this skips
        // a component that is already destroyed.
        if (amb.progress >= 1000 && this)
        {
            this.Remove();
        }
    }

    public void Remove()
    {
        if (!furn)
        {
            LevelRender.Active.RenderData.SetBuildQueued(this.alertCoord, false);
            BlockBuildQueue.Active.RemoveQueuedBlock(this.alertCoord);
        }
        else
        {
            BlockBuildQueue.Active.RemoveQueuedFurn(this.alertCoord);
        }
        if (gameObject != null)
        {
            Destroy(gameObject);
        }
    }

    private void BuildCancel(object sender, ActionMessage m)
    {
        ActionMessage_CancelBuild amc = (ActionMessage_CancelBuild)m;
        if (!amc.CancelCoord.Equals(this.alertCoord))
        {
            return;
        }
        this.Remove();
    }
}
