/// <summary>
/// Asks to queue an activity as a job; JobManager ignores null.
/// </summary>
public class ActionMessage_RequestJob : ActionMessage
{
	public MagicActivity activity;

	public ActionMessage_RequestJob(MagicActivity job) : base(ActionMessageType.CreateJob)
	{
		activity = job;
	}
}
