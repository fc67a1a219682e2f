/// <summary>
/// Carries a change to crystal power together with a change to its stress.
/// </summary>
public class ActionMessage_CrystalPowerChange : ActionMessage
{
	public int PowerChg;
	public float StressChg;

	public ActionMessage_CrystalPowerChange(int power, float stress) : base(ActionMessageType.CrystalPowerChange)
	{
		PowerChg = power;
		StressChg = stress;
	}
}
