/*
 * Fills a tooltip label with energy recharge rules from the FixC table and two live countdowns
 * from NetdataManager. SetData draws the text once, and Update redraws it about once a second
 * while the tooltip stays active.
 */
using UnityEngine;

public class LDEnergyTooltip : LDBaseTooltip
{
	public UILabel descLabel;
	private float LastUpdateTime = 0;

	public override void SetData(object[] Params)
	{
		base.SetData(Params);
		SetDesc();
	}

	private void SetDesc()
	{
		int ChargeMinute = (int)TableManager.GetFixCByParameter("ENERGY_TIMECHARGE_TIME").Value;
		int MaxCount = (int)TableManager.GetFixCByParameter("ENERGY_MAX_COUNT").Value;
		int ChargeCount = (int)TableManager.GetFixCByParameter("ENERGY_MAX_COUNT2").Value;

		// Hours come from TotalHours, so a wait longer than a day stays in hours: 90061 seconds
		// shows as 25:01:01, not 01:01:01.
		var OneChargeTimeSpan = new System.TimeSpan(0, 0, Singleton<GameManager>.instance.NetdataManager.GetEnergyLeftSecondByOneCharge());
		var OneChargeTimeStr = ((int)OneChargeTimeSpan.TotalHours).ToString("00") + ":" + OneChargeTimeSpan.Minutes.ToString("00") + ":" + OneChargeTimeSpan.Seconds.ToString("00");
		var MaxChargeTimeSpan = new System.TimeSpan(0, 0, Singleton<GameManager>.instance.NetdataManager.GetEnergyLeftSecondByMaxCharge());
		var MaxChargeTimeStr = ((int)MaxChargeTimeSpan.TotalHours).ToString("00") + ":" + MaxChargeTimeSpan.Minutes.ToString("00") + ":" + MaxChargeTimeSpan.Seconds.ToString("00");

		descLabel.text = TextInterpretor.LDStringParser.Format(TableManager.ParseUICode("Common_UI_11"), ChargeMinute.ToString(), MaxCount.ToString(), ChargeCount.ToString(), OneChargeTimeStr, MaxChargeTimeStr);
	}

	private void Update()
	{
		// LastUpdateTime starts at 0, so the first Update after more than one second of game time
		// redraws at once.
		if (Time.time - LastUpdateTime > 1)
		{
			LastUpdateTime = Time.time;
			SetDesc();
		}
	}
}
