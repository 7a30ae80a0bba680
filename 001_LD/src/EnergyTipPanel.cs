/*
 * Shows a tooltip panel describing how a resource recharges: energy or a spirit sanctum ticket,
 * chosen by the integer passed to Init. SetDesc reads the charge interval and cap values from
 * TableManager, asks NetdataManager for the seconds until the next charge and until full, formats
 * both as hh:mm:ss, and fills descLabel through a localized format string. The text is rebuilt in
 * Init, from the callback registered with EventListener, and from Update about once per second.
 * Clicking BackCollider or pressing escape closes the panel, and OnDestroy removes the callback.
 */
using UnityEngine;
using System;
using TextInterpretor;

public class EnergyTipPanel : BasePanel
{
    /// <summary>
    /// Integer codes the opener passes as Init's data to pick the resource; any other value leaves
    /// descLabel unchanged.
    /// </summary>
    public struct TYPE
    {
        public const int ENERGY = 1;
        public const int SPIRIT_SANCTUM_TICKET = 5;
    }

    public UILabel descLabel;
    public GameObject BackCollider;

    /// <summary>
    /// Time.time of the last refresh done by Update; it starts at 0, so the first Update after one
    /// second of play refreshes at once.
    /// </summary>
    float LastUpdateTime;
    /// <summary>
    /// Stays energy when Init receives null data.
    /// </summary>
    int type = TYPE.ENERGY;

    #region INIT
    public EnergyTipPanel()
        : base()
    {
        return;
    }
    public override void Init(UI_PANEL panel, object data)
    {
       
        // Non-null data must be a boxed int, or the cast below throws.
        base.Init(panel, data);

        // 값
        if(null != data)
            type = (int)data;

        // 컬라이더 클릭시 패널닫기
        UIEventListener.Get(BackCollider).onClick = delegate (GameObject go)
        {
            CloseClick();
        };

        // Filled once here so the label has text before the first throttled Update refresh.
        SetDesc();
        // 시간 업데이트를 위한 델리게이트
        EventListener.RegistEvent(new EventListener.NoParameterFunc(UpdateEnergyTime));
    }

    public override void OnDestroy()
    {
        base.OnDestroy();

        // 시간 업데이트를 위한 델리게이트 제거
        EventListener.RemoveEvent(new EventListener.NoParameterFunc(UpdateEnergyTime));
    }
    #endregion

    #region UPDATE
    public override void OnEscape()
    {
        CloseClick();
    }

    void SetDesc()
    {
        if (type == TYPE.ENERGY)
        {
            // 에너지 충전 시간
            int EngergyChargeTime = (int)TableManager.GetFixCByParameter("ENERGY_TIMECHARGE_TIME").Value;
            // 최대 충전갯수
            int ENERGY_MAX_COUNT = (int)TableManager.GetFixCByParameter("ENERGY_MAX_COUNT").Value;
            // 최대 충전갯수 MAX
            int ENERGY_MAX_COUNT2 = (int)TableManager.GetFixCByParameter("ENERGY_MAX_COUNT2").Value;

            // -1 means no timer layer was found; a found layer's remaining interval overrides the
            // server-data countdown, so the tooltip matches the running energy timer.
            float remainNextChargeTime = -1;
            if (Singleton<GameManager>.instance.timeModulator.GetModulateLayer(TimeModulator.LayerType.Layer_Timer, "SetEnergyChargeTime") as LDLabelTimeLayer != null)
                remainNextChargeTime = (Singleton<GameManager>.instance.timeModulator.GetModulateLayer(TimeModulator.LayerType.Layer_Timer, "SetEnergyChargeTime") as LDLabelTimeLayer).fRemainIntervalTime;


            // 다음 충전시간
            System.TimeSpan NextEnergyChargeTime = System.TimeSpan.FromSeconds(Singleton<GameManager>.instance.NetdataManager.GetEnergyLeftSecondByOneCharge());
            if (remainNextChargeTime >= 0f)
                NextEnergyChargeTime = System.TimeSpan.FromSeconds(remainNextChargeTime);
            // TotalHours is truncated rather than wrapped at a day, e.g. 90061 seconds gives
            // "25:01:01".
            string strNextTime = ((int)NextEnergyChargeTime.TotalHours).ToString("00") + ":" + NextEnergyChargeTime.Minutes.ToString("00") + ":" + NextEnergyChargeTime.Seconds.ToString("00");
            // 최대 충전시간
            System.TimeSpan MaxEnergyChargeTime = System.TimeSpan.FromSeconds(Singleton<GameManager>.instance.NetdataManager.GetEnergyLeftSecondByMaxCharge());
            string strMaxTime = ((int)MaxEnergyChargeTime.TotalHours).ToString("00") + ":" + MaxEnergyChargeTime.Minutes.ToString("00") + ":" + MaxEnergyChargeTime.Seconds.ToString("00");

            // 기타 에너지가 가득찰때까지의 설명
            descLabel.text = "\n" + LDStringParser.Format(TableManager.ParseUICode("Common_UI_11"), EngergyChargeTime.ToString(), ENERGY_MAX_COUNT.ToString(), ENERGY_MAX_COUNT2.ToString(), strNextTime, strMaxTime);
        }
        else if (type == TYPE.SPIRIT_SANCTUM_TICKET)
        {
            // 티켓 충전 시간
            int TicketChargeTime = (int)TableManager.GetFixCByParameter("SPIRIT_SANCTUM_TIMECHARGE_TIME").Value;
            // 최대 충전갯수
            int TICKET_MAX_COUNT = (int)TableManager.GetFixCByParameter("SPIRIT_SANCTUM_MAX_COUNT").Value;
            // 최대 충전갯수 MAX
            int TICKET_MAX_COUNT2 = (int)TableManager.GetFixCByParameter("SPIRIT_SANCTUM_MAX_HAVE_COUNT").Value;

            // 다음 충전시간
            System.TimeSpan NextTicketChargeTime = System.TimeSpan.FromSeconds(Singleton<GameManager>.instance.NetdataManager.GetSanctumTicketLeftSecondByOneCharge());
            // Unlike the energy branch, no timer layer is consulted; the countdown comes only from
            // NetdataManager.
            string strNextTime = ((int)NextTicketChargeTime.TotalHours).ToString("00") + ":" + NextTicketChargeTime.Minutes.ToString("00") + ":" + NextTicketChargeTime.Seconds.ToString("00");
            // 최대 충전시간
            System.TimeSpan MaxTicketChargeTime = System.TimeSpan.FromSeconds(Singleton<GameManager>.instance.NetdataManager.GetSanctumTicketLeftSecondByMaxCharge());
            // The ticket interval is later shown as rounded hours, e.g. 7200 seconds gives "2",
            // while the energy branch passes its raw value.
            string strMaxTime = ((int)MaxTicketChargeTime.TotalHours).ToString("00") + ":" + MaxTicketChargeTime.Minutes.ToString("00") + ":" + MaxTicketChargeTime.Seconds.ToString("00");

            // 정령의 신전 입장대기권이 가득찰때까지의 설명
            descLabel.text = "\n" + LDStringParser.Format(TableManager.ParseUICode("Spirit_Sanctum_UI_12"), Mathf.RoundToInt(TicketChargeTime / 60f / 60f).ToString(), TICKET_MAX_COUNT.ToString(), TICKET_MAX_COUNT2.ToString(), strNextTime, strMaxTime);
        }
    }

    /// <summary>
    /// Callback registered with EventListener in Init; it only rebuilds the text.
    /// </summary>
    void UpdateEnergyTime()
    {
        SetDesc();
    }

    void Update()
    {
        float time = Time.time;

        // Throttles rebuilding to roughly once per second, which suffices for a countdown shown to
        // the second.
        if (time - LastUpdateTime > 1.0f)
        {
            LastUpdateTime = time;
            SetDesc();
        }
    }
    #endregion
}
