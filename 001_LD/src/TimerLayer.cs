using System;

/// <summary>
/// Count-down timer: after fInterval seconds it calls kNotifyFunc with its own name, then starts
/// again when bRepeat is set or is removed otherwise.
/// </summary>
public class TimerLayer : ModulateLayer
{
	public enum FormatType
	{
		Format_HourMinuteSec,
		Format_HourMinute,
	}

	public float			fInterval		= 0.0f;
	public bool				bRepeat			= false;
	public Action<string>	kNotifyFunc		= null;
	protected float			fAccumTime		= 0.0f;

	public float fRemainIntervalTime { get { return Math.Max(0.0f, fInterval - fAccumTime); } }

	public TimerLayer() : base(TimeModulator.LayerType.Layer_Timer)
	{
	}

	public override void Update(float fDeltaTime)
	{
		if (bTryToRemove)
			return;

		fAccumTime += fDeltaTime;
		if (fAccumTime < fInterval)
			return;

		if (bRepeat)
			fAccumTime -= fInterval;
		else
			bTryToRemove = true;

		if (kNotifyFunc != null)
			kNotifyFunc(strLayerName);
	}

	public override void Clear()
	{
		kNotifyFunc = null;
		base.Clear();
	}

	/// <summary>
	/// The whole seconds left as "HH:MM:SS" or "HH:MM"; hours are not wrapped at a day.
	/// </summary>
	public string BuildTimeFormatFromRemainSec(FormatType enFormatType)
	{
		TimeSpan kRemain = TimeSpan.FromSeconds(Math.Floor(fRemainIntervalTime));
		int iHours = (int)kRemain.TotalHours;

		if (enFormatType == FormatType.Format_HourMinute)
			return string.Format("{0:00}:{1:00}", iHours, kRemain.Minutes);

		return string.Format("{0:00}:{1:00}:{2:00}", iHours, kRemain.Minutes, kRemain.Seconds);
	}
}
