/*
 * Drives the crystal power and stress gauges. Awake sets the static Root and subscribes to
 * CrystalPowerChange messages. Each message adds its deltas to the targets, rescales the shared
 * maxValue and starts a half-second shake. Update steps the displayed values toward their targets
 * and bobs the panel while shaking.
 */
using UnityEngine;

public class CrystalPowerBehavior : MonoBehaviour
{
	public UISlider power;
	public UISlider stress;
	public UILabel powerText;
	public UILabel stressText;
	protected int maxValue;
	protected int curPower;
	protected int targetPower;
	protected float curStress;
	protected float targetStress;
	protected Vector2 origPos;
	
	public static CrystalPowerBehavior Root;
	
	private bool shaking = false;
	protected float curShakeDuration = 0;
	protected static float shakeMajorDuration = 0.5f;

	// Use this for initialization
	void Start ()
	{
			
	}
	
	void Awake()
	{
		Root = this;
		
		UpdatePowerSlider();
		UpdateStressSlider();
		
		MessageManager.Root.Subscribe(ActionMessageType.CrystalPowerChange, HandlePowerChange);
		
		// Kept as Vector2, so restoring it later sets local z to 0.
		origPos = transform.localPosition;
	}
	
	// Update is called once per frame
	void Update ()
	{
		const int shakeMajor = 7;
		float offset = 0f;
		
		if(targetPower != curPower) 
		{
			// The timer is reset only when no shake is running, so a value that keeps changing
			// does not extend the current shake.
			if(!shaking) ActivateShaking();
			UpdatePowerSlider();
		}
		
		if(targetStress != curStress) 
		{
			if(!shaking) ActivateShaking();
			UpdateStressSlider();
		}
	
		if(shaking)
		{
			float shakeAmt = 0.08f;
			// PingPong over 0.08 s moves interp from 0 to 1 and back, so the offset swings between
			// +7 and −7 every 0.16 s.
			float interp = (Mathf.PingPong(Time.time, shakeAmt) / shakeAmt);
			offset = Mathf.Lerp(shakeMajor, -shakeMajor, interp);
			transform.localPosition = new Vector3(origPos.x, origPos.y + offset, 0);
			
			curShakeDuration -= Time.deltaTime;
			if(curShakeDuration < 0)
			{
				shaking = false;
				transform.localPosition = origPos;
			}	
		}

	}
	
	public void HandlePowerChange(object sender, ActionMessage am)
	{
		var msg = (ActionMessage_CrystalPowerChange) am;
				
		targetPower += msg.PowerChg;
		targetStress += msg.StressChg;
		
		// The scale shrinks only when both targets are under maxValue/1.2. With maxValue 100,
		// power 50 and stress 10, it becomes (int)86.96 = 86, and is then raised again if a target
		// exceeds it.
		if(maxValue > (int) (targetPower * 1.2f) && maxValue > (int) (targetStress * 1.2f)) 
		{
			maxValue = (int) (maxValue / 1.15f);
		}
		
		if(targetPower > maxValue) maxValue = targetPower;
		if(targetStress > maxValue) maxValue = (int) targetStress;
		UpdatePowerSlider();
		UpdateStressSlider();
		
		if(!shaking) ActivateShaking();
	}
	
	public void ActivateShaking()
	{
		shaking = true;
		curShakeDuration = shakeMajorDuration;
	}
	
	void UpdatePowerSlider()
	{
		// Moves one unit per call and snaps when within 2. From 10 toward 15 the value goes 11,
		// 12, 13, 14, then 15.
		if(Mathf.Abs(curPower - targetPower) < 2)
		{
			curPower = targetPower;
		} else {
			curPower += targetPower > curPower ? 1 : -1;
		}
		
		// The small addend keeps a zero maxValue from dividing by zero, which leaves the slider at
		// 0.
		power.sliderValue = curPower / (maxValue + 0.0001f);
		powerText.text = curPower.ToString();
	}

	void UpdateStressSlider()
	{
		if(Mathf.Abs(curStress - targetStress) < 2)
		{
			curStress = targetStress;
		} else {
			curStress += targetStress > curStress ? 1 : -1;
		}
		
		stress.sliderValue = curStress / (maxValue + 0.0001f);
		stressText.text = ((int) curStress).ToString();
	}
	
}
