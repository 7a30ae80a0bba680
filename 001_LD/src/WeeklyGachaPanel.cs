/*
 * Drives a weekly prize-box panel made of a featured character taken from the first box entry, a
 * set of reward slots, a pick gauge, and open and reset buttons priced from goods table rows.
 * WeeklyGachaInfoUpdate rebuilds all of this from NetdataManager and is registered so it can run
 * again later. Opening sends a buy request to the server. A successful reply starts a timed
 * highlight that Update steps across the unreceived slots until it lands on the won slot; after a
 * pause the reply's results are stored and the input block is lifted. ReceiveIndexs holds display
 * slot positions, not box entry positions, and the layout, the highlight and the open guards all
 * share it.
 */
using LD;
using System;
using System.Collections.Generic;
using TextInterpretor;
using UnityEngine;

public class WeeklyGachaPanel : BasePanel
{
  public GameObject CharacterRoot;
  public GameObject CharacterObj;
  public GameObject[] RewardInfoObjs;
  public GameObject CommonItemObj;
  public GameObject OpenButton;
  public GameObject ResetButton;
  public GameObject FreeOpenButton;
  public GameObject VIPFreeOpenButton;
  public UILabel OpenButtonLabel;
  public UILabel ResetButtonLabel;
  public UILabel CharacterNameLabel;
  public UISprite CharacterTypeImage;
  public UISprite CharacterAttributeImage;
  public UISprite CharacterPositionImage;
  public UISprite CharacterRangeImage;
  public UILabel CharacterTypeLabel;
  public UILabel CharacterAttributeLabel;
  public UILabel CharacterPositionLabel;
  public UILabel CharacterRangeLabel;
  public UISlider GaugeSlider;
  public UILabel GaugeLabel;
  public UILabel DescLabel;
  public UILabel DescSubLabel;
  public GameObject[] FocusEffImages;
  public GameObject[] ReceiveEffObjs;
  /// <summary>
  /// Display slot positions already received. Each refresh rebuilds it from the sold flags, and a
  /// landing reveal adds to it.
  /// </summary>
  public List<int> ReceiveIndexs = new List<int>();
  /// <summary>
  /// True while Update runs a reveal; it also blocks SelectReset and a second StartDirection.
  /// </summary>
  private bool bStartDirection;
  /// <summary>
  /// Display slot of the won entry, where the reveal has to stop.
  /// </summary>
  private int LastFocusIndex;
  private int FocusIndex;
  /// <summary>
  /// StartDirectionTime anchors the timed phases, LastUpdateDirectionTime is when the last step or
  /// the landing happened, and EachDelayTime is the current gap between steps.
  /// </summary>
  private float StartDirectionTime;
  private float LastUpdateDirectionTime;
  private float EachDelayTime;
  private WeeklyGachaPanel.DirectionType CurDirection;
  /// <summary>
  /// Reply of the last successful open, kept until the reveal ends so its results can be stored
  /// then; non-null means a won result is still waiting.
  /// </summary>
  private EFShopBuySoulBoxGoods.Ack receiveData;
  private List<EFShopGetGoods.Ack.Goods> GachaList = new List<EFShopGetGoods.Ack.Goods>();
  private string CharacterName;
  /// <summary>
  /// Goods table indexes whose currency and price the open and reset buttons show.
  /// </summary>
  public int OpenGoodsIdx;
  public int ResetGoodsIdx;
  /// <summary>
  /// Reveal timing in seconds and multipliers: first step gap, gap multiplier before LastSlowTime,
  /// multiplier after it, spin length before the won slot is sought, and hold after landing.
  /// </summary>
  public float EachItemDelayTime = 1f;
  public float EachItemAccValue = 1.2f;
  public float LastSlowTime = 4f;
  public float SlowAccValue = 0.9f;
  public float TotalDirectionTime = 5f;
  public float DelayCompleteTime = 2f;
  /// <summary>
  /// Maps each slot container to its display position; SelectItem is the only reader.
  /// </summary>
  private Dictionary<GameObject, int> RewardItemObjectDic = new Dictionary<GameObject, int>();
  /// <summary>
  /// Makes the cleanup in Hide and Destroy run only once.
  /// </summary>
  private bool bCallHide;

  public override void Init(UI_PANEL panel, object data)
  {
    base.Init(panel, data);
    // Passes no callback, so the WeeklyGachaInfoUpdate call below draws on whatever data
    // NetdataManager holds at this point.
    Singleton<GameManager>.instance.NetworkManager.CheckWeeklyGachaBoxUpdate((System.Action<string>) null);
    // Hide and Destroy remove this registration again.
    EventListener.RegistEvent(new EventListener.NoParameterFunc(this.WeeklyGachaInfoUpdate));
    this.WeeklyGachaInfoUpdate();
  }

  public void SelectHelp()
  {
    Singleton<GameManager>.instance.UIManager.ShowHelpPopup(15, (System.Action<GameObject>) null);
  }

  /// <summary>
  /// Rebuilds the whole panel. GachaList must be refilled before SetCharacter and the description
  /// text use it, and ReceiveIndexs is cleared so SetRewardInfos can refill it only from entries
  /// flagged sold.
  /// </summary>
  private void WeeklyGachaInfoUpdate()
  {
    this.ReceiveIndexs.Clear();
    this.GachaList.Clear();
    this.GachaList.AddRange((IEnumerable<EFShopGetGoods.Ack.Goods>) Singleton<GameManager>.instance.NetdataManager.GetWeeklyGachaBoxList());
    this.SetCharacter();
    this.SetRewardInfos();
    // A refresh stops the highlight only when no won result is waiting to be revealed; a reveal
    // already at its end step keeps its won slot marked received.
    if (this.receiveData == null)
      this.bStartDirection = false;
    else if (this.bStartDirection && this.CurDirection == WeeklyGachaPanel.DirectionType.DIRECTION_END && !this.ReceiveIndexs.Contains(this.FocusIndex))
      this.ReceiveIndexs.Add(this.FocusIndex);
    // The reset button is wired on every refresh; only one of the three open buttons is shown
    // below.
    RowDataContainer.Goods.DataSegment resetGoods = TableManager.GetGoodsByIndex(this.ResetGoodsIdx);
    Util.RegistCurrencyButton(resetGoods.Currency, Singleton<GameManager>.instance.NetdataManager.GetGoodsPrice(resetGoods), resetGoods.BuyID, this.ResetButton, new UIEventListener.VoidDelegate(this.SelectReset), null, 0, 0);
    Singleton<GameManager>.instance.UIManager.SetCurrencyCountLabel(this.ResetButtonLabel, resetGoods.Currency, Singleton<GameManager>.instance.NetdataManager.GetGoodsPrice(resetGoods), resetGoods.BuyID);
    this.FreeOpenButton.SetActive(false);
    this.VIPFreeOpenButton.SetActive(false);
    this.OpenButton.SetActive(false);
    // Button choice in priority order: a remaining VIP value on 48 shows the VIP free button,
    // otherwise a pick count of 10 or more shows the free button, otherwise the paid button is
    // wired to SelectOpen at the open goods price.
    if (Singleton<GameManager>.instance.NetdataManager.GetVipInfoLeftValue(48) > 0)
    {
      this.VIPFreeOpenButton.SetActive(true);
    }
    else if (Singleton<GameManager>.instance.NetdataManager.GetWeeklyGachaBoxPickCount() >= 10)
    {
      this.FreeOpenButton.SetActive(true);
    }
    else
    {
      this.OpenButton.SetActive(true);
      RowDataContainer.Goods.DataSegment openGoods = TableManager.GetGoodsByIndex(this.OpenGoodsIdx);
      Util.RegistCurrencyButton(openGoods.Currency, Singleton<GameManager>.instance.NetdataManager.GetGoodsPrice(openGoods), openGoods.BuyID, this.OpenButton, new UIEventListener.VoidDelegate(this.SelectOpen), null, 0, 0);
      Singleton<GameManager>.instance.UIManager.SetCurrencyCountLabel(this.OpenButtonLabel, openGoods.Currency, Singleton<GameManager>.instance.NetdataManager.GetGoodsPrice(openGoods), openGoods.BuyID);
    }
    // Starts from one fixed line plus the box start and end dates as year, month and day; each
    // later branch adds a line after a newline.
    this.DescSubLabel.text = TableManager.ParseUICode("Weekly_Soulbox_UI_3", true) + LDStringParser.Format(TableManager.ParseUICode("Weekly_Soulbox_UI_17", false), (object) Singleton<GameManager>.instance.NetdataManager.GetWeeklyGachaBoxStartDate().Year, (object) Singleton<GameManager>.instance.NetdataManager.GetWeeklyGachaBoxStartDate().Month, (object) Singleton<GameManager>.instance.NetdataManager.GetWeeklyGachaBoxStartDate().Day, (object) Singleton<GameManager>.instance.NetdataManager.GetWeeklyGachaBoxEndDate().Year, (object) Singleton<GameManager>.instance.NetdataManager.GetWeeklyGachaBoxEndDate().Month, (object) Singleton<GameManager>.instance.NetdataManager.GetWeeklyGachaBoxEndDate().Day);
    if (this.GachaList != null && this.GachaList.Count > 0)
    {
      // The sold flag of entry 0 picks the line: sold gives the text naming the featured
      // character, otherwise the count left is WEEKLY_SOULBOX_POINT minus received slots, e.g. 10
      // - 3 = 7.
      if (this.GachaList[0].sold == 1)
      {
        UILabel descSubLabel = this.DescSubLabel;
        descSubLabel.text = descSubLabel.text + "\n" + LDStringParser.Format(TableManager.ParseUICode("Weekly_Soulbox_UI_13", false), (object) this.CharacterName);
      }
      else
      {
        UILabel descSubLabel = this.DescSubLabel;
        descSubLabel.text = descSubLabel.text + "\n" + LDStringParser.Format(TableManager.ParseUICode("Weekly_Soulbox_UI_4", false), (object) ((int) TableManager.GetFixCByParameter("WEEKLY_SOULBOX_POINT").Value - this.ReceiveIndexs.Count).ToString(), (object) this.CharacterName);
      }
    }
    if (Singleton<GameManager>.instance.NetdataManager.GetVipInfoLeftValue(48) > 0)
    {
      UILabel descSubLabel = this.DescSubLabel;
      descSubLabel.text = descSubLabel.text + "\n" + TableManager.ParseUICode("Weekly_Soulbox_UI_16", true);
    }
    else
    {
      // Only one countdown named WeeklyGachaFreeOpen is kept: any earlier one is removed first,
      // and on expiry the new one fires the WeeklyGachaInfoUpdate event with argument 48.
      float timeLeft = Singleton<GameManager>.instance.NetdataManager.GetVipInfoLeftTime(48);
      Singleton<GameManager>.instance.timeModulator.RemoveModulateLayer(TimeModulator.LayerType.Layer_Timer, "WeeklyGachaFreeOpen");
      LDLabelTimeLayer ldLabelTimeLayer = Singleton<GameManager>.instance.timeModulator.CreateTimer<LDLabelTimeLayer>((System.Action<string>) (obj => EventListener.TriggerEvent("WeeklyGachaInfoUpdate", (object) 48)), "WeeklyGachaFreeOpen", timeLeft, false, false) as LDLabelTimeLayer;
      // The timer writes into DescSubLabel, keeping the text built so far plus one more line
      // before the remaining time in hours, minutes and seconds.
      ldLabelTimeLayer.SetLDLabelTimeLayer(this.DescSubLabel, TimerLayer.FormatType.Format_HourMinuteSec, this.DescSubLabel.text + "\n" + TableManager.ParseUICode("Weekly_Soulbox_UI_14", true), "[-]", (UILabel) null);
    }
  }

  /// <summary>
  /// Replaces the model under CharacterRoot with a new CharacterObj instance and, when any entry
  /// exists, shows entry 0's value as a character group at its table start grade. With an empty
  /// list the new instance stays unset and CharacterName keeps its earlier value.
  /// </summary>
  private void SetCharacter()
  {
    Singleton<GameManager>.instance.AppStateManager.GetAppStateBase().Notify("SetUIGroup");
    NGUITools.RemoveAllChild(this.CharacterRoot);
    GameObject child = NGUITools.AddChild(this.CharacterRoot, this.CharacterObj);
    if (this.GachaList.Count > 0)
    {
      child.GetComponent<Common_3dCharacter>().Set3dCharacter(Common_3dCharacter.Type.NONE_TITLE, this.GachaList[0].value, TableManager.GetChar_ListByCharGroupIndex(this.GachaList[0].value).Start_Grade, 0, null, null);
      LDCharacterProperty ldCharacterProperty = new LDCharacterProperty(this.GachaList[0].value, TableManager.GetChar_ListByCharGroupIndex(this.GachaList[0].value).Start_Grade);
      this.CharacterNameLabel.text = Util.GetCharacterName(ldCharacterProperty);
      // Used by the description lines built in WeeklyGachaInfoUpdate.
      this.CharacterName = ldCharacterProperty.ClassName;
      this.CharacterTypeImage.spriteName = Util.GetCharacterTypeIconSpriteName((CHARACTER_TYPE) ldCharacterProperty.Hero);
      this.CharacterTypeLabel.text = Util.GetCharacterTypeString((CHARACTER_TYPE) ldCharacterProperty.Hero);
      Singleton<GameManager>.instance.UIManager.SetIcon(this.CharacterAttributeImage, Util.GetAttributeIconName((ATTRIBUTE) ldCharacterProperty.Attribute));
      this.CharacterAttributeLabel.text = Util.GetAttriduteString((ATTRIBUTE) ldCharacterProperty.Attribute, false);
      this.CharacterPositionImage.spriteName = Util.GetPositionIconSpriteName((CHARACTER_POSITION) ldCharacterProperty.Position);
      this.CharacterPositionLabel.text = Util.GetPositionString((CHARACTER_POSITION) ldCharacterProperty.Position);
      Singleton<GameManager>.instance.UIManager.SetIcon(this.CharacterRangeImage, Util.GetCharacterRangeTypeSpriteName(ldCharacterProperty.TypeID));
      this.CharacterRangeLabel.text = LDStringParser.Format(Util.GetCharacterRangeTypeString(ldCharacterProperty.TypeID));
    }
  }

  /// <summary>
  /// Slot i shows entry i plus the shift count, wrapped once past the end: with 10 entries and
  /// shift 3, slot 0 shows entry 3 and slot 7 shows entry 0. RewardInfoObjs and FocusEffImages need
  /// at least as many elements as GachaList, and the single subtraction assumes the shift is below
  /// the entry count.
  /// </summary>
  private void SetRewardInfos()
  {
    this.RewardItemObjectDic.Clear();
    for (int index = 0; index < this.GachaList.Count; ++index)
    {
      int entryIndex = index + Singleton<GameManager>.instance.NetdataManager.GetWeeklyGachaBoxShiftCount();
      if (entryIndex >= this.GachaList.Count)
        entryIndex -= this.GachaList.Count;
      NGUITools.RemoveAllChild(this.RewardInfoObjs[index]);
      this.RewardItemObjectDic.Add(this.RewardInfoObjs[index], index);
      GameObject child = NGUITools.AddChild(this.RewardInfoObjs[index], this.CommonItemObj);
      child.GetComponent<Common_Item>().SetCurrency(this.GachaList[entryIndex].type, this.GachaList[entryIndex].count, this.GachaList[entryIndex].value, true);
      UIEventListener.Get(child).onClick = new UIEventListener.VoidDelegate(this.ComomnItemOnClick);
      this.FocusEffImages[index].SetActive(false);
      // Stores the display slot, not the entry index, so ReceiveIndexs lines up with
      // FocusEffImages and ReceiveEffObjs.
      if (this.GachaList[entryIndex].sold == 1 && !this.ReceiveIndexs.Contains(index))
        this.ReceiveIndexs.Add(index);
    }
    this.UpdateReceived();
    // Gauge shows pick count over WEEKLY_SOULBOX_POINT, e.g. 4 and 10 give "4 / 10" and a slider
    // value of 0.4.
    this.GaugeLabel.text = Singleton<GameManager>.instance.NetdataManager.GetWeeklyGachaBoxPickCount().ToString() + " / " + ((int) TableManager.GetFixCByParameter("WEEKLY_SOULBOX_POINT").Value).ToString();
    this.GaugeSlider.value = (float) Singleton<GameManager>.instance.NetdataManager.GetWeeklyGachaBoxPickCount() / TableManager.GetFixCByParameter("WEEKLY_SOULBOX_POINT").Value;
  }

  /// <summary>
  /// Shows the clicked reward's tooltip with a click sound; objects without a Common_Item are
  /// ignored.
  /// </summary>
  private void ComomnItemOnClick(GameObject go)
  {
    if ((UnityEngine.Object) go == (UnityEngine.Object) null || (UnityEngine.Object) go.GetComponent<Common_Item>() == (UnityEngine.Object) null)
      return;
    go.GetComponent<Common_Item>().ShowAssetInfoTooltip();
    NGUITools.PlaySound(Singleton<GameManager>.instance.UIManager.UISoundList[UISound.SmallButton]);
  }

  public void SelectItem(GameObject go)
  {
    if (!this.RewardItemObjectDic.ContainsKey(go))
      return;
  }

  /// <summary>
  /// Sets the received marker on exactly ten slots, so ReceiveEffObjs needs ten elements, and any
  /// position above 9 in ReceiveIndexs gets no marker.
  /// </summary>
  private void UpdateReceived()
  {
    for (int index = 0; index < 10; ++index)
    {
      if (this.ReceiveIndexs.Contains(index))
        this.ReceiveEffObjs[index].SetActive(true);
      else
        this.ReceiveEffObjs[index].SetActive(false);
    }
  }

  /// <summary>
  /// Refuses once every entry is received; otherwise checks the account limits before sending the
  /// paid buy request, whose reply goes to ReceiveOpen.
  /// </summary>
  public void SelectOpen(GameObject go)
  {
    if (this.ReceiveIndexs.Count >= this.GachaList.Count)
      return;
    // Either limit blocks the open: accumulated CP at or above WEEKLY_SOULBOX_LIMIT_CP, or energy
    // at or above WEEKLY_SOULBOX_LIMIT_ENERGY.
    if ((double) Singleton<GameManager>.instance.NetdataManager.GetAccCp() >= (double) TableManager.GetFixCByParameter("WEEKLY_SOULBOX_LIMIT_CP").Value || (double) Singleton<GameManager>.instance.NetdataManager.GetEnergyCount() >= (double) TableManager.GetFixCByParameter("WEEKLY_SOULBOX_LIMIT_ENERGY").Value)
    {
      Singleton<GameManager>.instance.PopupManager.ShowMessageByCode("Weekly_Soulbox_Limit_Message", (object[]) null, (System.Action) null, (System.Action) null, true);
    }
    else
    {
      EFShopBuySoulBoxGoods.Req shopBuySoulBoxGoods = new EFShopBuySoulBoxGoods.Req();
      shopBuySoulBoxGoods.idx = Singleton<GameManager>.instance.NetdataManager.GetWeeklyGachaBoxIndex();
      shopBuySoulBoxGoods.SetCallBack(new Action<string>(this.ReceiveOpen));
      Singleton<GameManager>.instance.NetworkManager.Send(NetworkManager.HTTPServerType.ServerType_Game, shopBuySoulBoxGoods, false);
    }
  }

  /// <summary>
  /// Same guards and reply handler as SelectOpen; the request differs only by free = 1.
  /// </summary>
  public void SelectDailyFreeOpen(GameObject go)
  {
    if (this.ReceiveIndexs.Count >= this.GachaList.Count)
      return;
    if ((double) Singleton<GameManager>.instance.NetdataManager.GetAccCp() >= (double) TableManager.GetFixCByParameter("WEEKLY_SOULBOX_LIMIT_CP").Value || (double) Singleton<GameManager>.instance.NetdataManager.GetEnergyCount() >= (double) TableManager.GetFixCByParameter("WEEKLY_SOULBOX_LIMIT_ENERGY").Value)
    {
      Singleton<GameManager>.instance.PopupManager.ShowMessageByCode("Weekly_Soulbox_Limit_Message", (object[]) null, (System.Action) null, (System.Action) null, true);
    }
    else
    {
      EFShopBuySoulBoxGoods.Req shopBuySoulBoxGoods = new EFShopBuySoulBoxGoods.Req();
      shopBuySoulBoxGoods.idx = Singleton<GameManager>.instance.NetdataManager.GetWeeklyGachaBoxIndex();
      shopBuySoulBoxGoods.free = 1;
      shopBuySoulBoxGoods.SetCallBack(new Action<string>(this.ReceiveOpen));
      Singleton<GameManager>.instance.NetworkManager.Send(NetworkManager.HTTPServerType.ServerType_Game, shopBuySoulBoxGoods, false);
    }
  }

  /// <summary>
  /// Handles the buy reply by its retry code: 1 drops the reply and asks for fresh box data, 2
  /// closes the panel with an error message, and any other value starts the reveal toward the won
  /// entry.
  /// </summary>
  private void ReceiveOpen(string data)
  {
    this.receiveData = NJson.Decode<EFShopBuySoulBoxGoods.Ack>(data);
    if (this.receiveData.retry == 1)
    {
      this.receiveData = (EFShopBuySoulBoxGoods.Ack) null;
      Singleton<GameManager>.instance.NetworkManager.CheckWeeklyGachaBoxUpdate((System.Action<string>) null);
    }
    else if (this.receiveData.retry == 2)
    {
      this.CloseClick();
      Singleton<GameManager>.instance.PopupManager.ShowMessageByCode("Weekly_Soulbox_Error", (object[]) null, (System.Action) null, (System.Action) null, true);
    }
    else
    {
      Singleton<GameManager>.instance.NetdataManager.SetVipItem(this.receiveData.vip);
      // Finds the won entry and turns its entry index back into a display slot, undoing the shift
      // from SetRewardInfos: with 10 entries and shift 3, entry 1 gives 1 - 3 = -2, wrapped to 8,
      // and slot 8 shows entry 8 + 3 - 10 = 1. If no entry matches, no reveal starts.
      for (int index = 0; index < this.GachaList.Count; ++index)
      {
        if (this.GachaList[index].idx == this.receiveData.goodsIdx)
        {
          this.LastFocusIndex = index - Singleton<GameManager>.instance.NetdataManager.GetWeeklyGachaBoxShiftCount();
          if (this.LastFocusIndex < 0)
            this.LastFocusIndex = this.GachaList.Count + this.LastFocusIndex;
          // Input stays blocked for the reveal; the END step in Update hides this panel again.
          Singleton<GameManager>.instance.UIManager.ShowPanel(UI_PANEL.INPUT_BLOCK_PANEL, (object) null);
          this.StartDirection();
          break;
        }
      }
    }
  }

  /// <summary>
  /// Returns while a reveal runs or when ten or more slots are received; with ten focus slots,
  /// SetFocusIndex would otherwise search forever, because it stops only on a slot missing from
  /// ReceiveIndexs.
  /// </summary>
  private void StartDirection()
  {
    if (this.bStartDirection || this.ReceiveIndexs.Count >= 10)
      return;
    // Restores the alphas that the previous END step zeroed and removes any tween left over from
    // an earlier landing.
    for (int index = 0; index < this.FocusEffImages.Length; ++index)
    {
      this.FocusEffImages[index].transform.Find("FocusImage").GetComponent<UISprite>().alpha = 1f;
      this.FocusEffImages[index].transform.Find("FocusBack").GetComponent<UISprite>().alpha = 0.37f;
      if ((UnityEngine.Object) this.FocusEffImages[index].GetComponent<TweenAlpha>() != (UnityEngine.Object) null)
        UnityEngine.Object.Destroy((UnityEngine.Object) this.FocusEffImages[index].GetComponent<TweenAlpha>());
    }
    this.bStartDirection = true;
    this.CurDirection = WeeklyGachaPanel.DirectionType.DIRECTION_START;
    this.StartDirectionTime = Time.time;
    this.LastUpdateDirectionTime = Time.time;
    // The step gap starts at EachItemDelayTime, and the first unreceived slot from position 0 is
    // highlighted.
    this.EachDelayTime = this.EachItemDelayTime;
    this.SetFocusIndex(0);
    // With nine or more received only one slot is left, so the spin is skipped and the END step
    // runs once DelayCompleteTime has passed.
    if (this.ReceiveIndexs.Count < 9)
      return;
    this.CurDirection = WeeklyGachaPanel.DirectionType.DIRECTION_END;
  }

  /// <summary>
  /// Ignored during a reveal; otherwise shows a buy popup with the reset goods price and passes the
  /// reset request as the popup's first action.
  /// </summary>
  public void SelectReset(GameObject go)
  {
    if (this.bStartDirection)
      return;
    RowDataContainer.Goods.DataSegment goodsByIndex = TableManager.GetGoodsByIndex(this.ResetGoodsIdx);
    Singleton<GameManager>.instance.PopupManager.ShowBuyMessageByCode("Weekly_Soulbox_reset", goodsByIndex.Currency, Singleton<GameManager>.instance.NetdataManager.GetGoodsPrice(goodsByIndex), (object[]) null, (System.Action) (() => Singleton<GameManager>.instance.NetworkManager.ResetWeeklyGachaBox(true)), (System.Action) null, true);
  }

  /// <summary>
  /// Wraps the requested slot to 0 past the end, then skips received slots in a cycle: with ten
  /// slots and {0, 1} received, a request for 10 lands on 2. Exactly one focus image then stays
  /// active, and the ring sound plays once per step.
  /// </summary>
  private void SetFocusIndex(int Index)
  {
    if (Index >= this.FocusEffImages.Length)
      Index = 0;
    while (this.ReceiveIndexs.Contains(Index))
    {
      ++Index;
      if (Index >= this.FocusEffImages.Length)
        Index = 0;
    }
    for (int index = 0; index < this.FocusEffImages.Length; ++index)
    {
      if (index == Index)
      {
        this.FocusEffImages[index].SetActive(true);
        NGUITools.PlaySound(Singleton<GameManager>.instance.UIManager.UISoundList[UISound.Ring]);
      }
      else
        this.FocusEffImages[index].SetActive(false);
    }
    this.FocusIndex = Index;
  }

  /// <summary>
  /// Does nothing unless a reveal is running; START steps the highlight, and END holds the landed
  /// slot and then stores the reply.
  /// </summary>
  private void Update()
  {
    if (!this.bStartDirection)
      return;
    switch (this.CurDirection)
    {
      case WeeklyGachaPanel.DirectionType.DIRECTION_START:
        // During the spin a step happens only when the time since the last step exceeds
        // EachDelayTime, and before LastSlowTime each step multiplies the gap by EachItemAccValue.
        // With the defaults the gaps are 1, 1.2 and 1.44 s, so steps fall near 1.0, 2.2 and 3.64
        // s; the next gap of 1.728 s outlasts the 5 s spin.
        if ((double) Time.time - (double) this.StartDirectionTime < (double) this.TotalDirectionTime)
        {
          if ((double) Time.time - (double) this.StartDirectionTime < (double) this.LastSlowTime)
          {
            if ((double) Time.time - (double) this.LastUpdateDirectionTime <= (double) this.EachDelayTime)
              break;
            this.LastUpdateDirectionTime = Time.time;
            this.EachDelayTime *= this.EachItemAccValue;
            this.SetFocusIndex(this.FocusIndex + 1);
            break;
          }
          // After LastSlowTime each step scales the gap by SlowAccValue, capped at 0.5 s.
          if ((double) Time.time - (double) this.LastUpdateDirectionTime <= (double) this.EachDelayTime)
            break;
          this.LastUpdateDirectionTime = Time.time;
          this.EachDelayTime = Mathf.Min(0.5f, this.EachDelayTime * this.SlowAccValue);
          this.SetFocusIndex(this.FocusIndex + 1);
          break;
        }
        // Spin time is over: keep stepping at the last gap until the highlight reaches the won
        // slot. This needs LastFocusIndex to be outside ReceiveIndexs, since SetFocusIndex skips
        // those slots.
        if (this.FocusIndex == this.LastFocusIndex)
        {
          // Landing: the won slot blinks with a 1 s alpha ping-pong between 1 and 0 and counts as
          // received, and LastUpdateDirectionTime now times the END hold.
          TweenAlpha tweenAlpha = TweenAlpha.Begin(this.FocusEffImages[this.FocusIndex], 1f, 0.0f);
          tweenAlpha.from = 1f;
          tweenAlpha.style = UITweener.Style.PingPong;
          this.CurDirection = WeeklyGachaPanel.DirectionType.DIRECTION_END;
          this.ReceiveIndexs.Add(this.FocusIndex);
          this.LastUpdateDirectionTime = Time.time;
          break;
        }
        if ((double) Time.time - (double) this.LastUpdateDirectionTime <= (double) this.EachDelayTime)
          break;
        this.LastUpdateDirectionTime = Time.time;
        this.SetFocusIndex(this.FocusIndex + 1);
        break;
      case WeeklyGachaPanel.DirectionType.DIRECTION_END:
        // Once DelayCompleteTime has passed the reveal ends: the blink is removed, the slot's
        // sprites are hidden, the markers refresh, and only then are the reply's pick info, assets
        // and rewards stored.
        if ((double) Time.time - (double) this.LastUpdateDirectionTime <= (double) this.DelayCompleteTime)
          break;
        this.bStartDirection = false;
        UnityEngine.Object.Destroy((UnityEngine.Object) this.FocusEffImages[this.FocusIndex].GetComponent<TweenAlpha>());
        foreach (UISprite focusSprite in this.FocusEffImages[this.FocusIndex].GetComponentsInChildren<UISprite>())
          focusSprite.alpha = 0.0f;
        this.UpdateReceived();
        Singleton<GameManager>.instance.NetdataManager.WeeklyGachaReceiveInfo(this.receiveData.goodsIdx, this.receiveData.pickCount);
        Singleton<GameManager>.instance.NetdataManager.SetAssetInfo(this.receiveData.asset, true);
        Singleton<GameManager>.instance.NetdataManager.SetGameRewardInfo(this.receiveData.gains, 3, 0, 8, 0);
        // Cleared so a later WeeklyGachaInfoUpdate sees no pending result.
        this.receiveData = (EFShopBuySoulBoxGoods.Ack) null;
        // When every entry is received the box is reset, passing false where SelectReset passes
        // true.
        if (this.GachaList.Count <= this.ReceiveIndexs.Count)
          Singleton<GameManager>.instance.NetworkManager.ResetWeeklyGachaBox(false);
        Singleton<GameManager>.instance.UIManager.HidePanel(UI_PANEL.INPUT_BLOCK_PANEL);
        break;
    }
  }

  /// <summary>
  /// Removes the event registration and the countdown once, sharing bCallHide with Hide, and leaves
  /// both alone when Singleton&lt;GameManager&gt;.HasReferences() is false.
  /// </summary>
  public override void Destroy()
  {
    base.Destroy();
    if (!this.bCallHide && Singleton<GameManager>.HasReferences())
    {
      this.bCallHide = true;
      EventListener.RemoveEvent(new EventListener.NoParameterFunc(this.WeeklyGachaInfoUpdate));
      Singleton<GameManager>.instance.timeModulator.RemoveModulateLayer(TimeModulator.LayerType.Layer_Timer, "WeeklyGachaFreeOpen");
    }
  }

  /// <summary>
  /// Same one-time cleanup as Destroy, without the reference check.
  /// </summary>
  public override void Hide()
  {
    base.Hide();
    if (!this.bCallHide)
    {
      this.bCallHide = true;
      EventListener.RemoveEvent(new EventListener.NoParameterFunc(this.WeeklyGachaInfoUpdate));
      Singleton<GameManager>.instance.timeModulator.RemoveModulateLayer(TimeModulator.LayerType.Layer_Timer, "WeeklyGachaFreeOpen");
    }
  }

  /// <summary>
  /// START covers the stepping highlight, END the hold on the won slot before results are stored.
  /// </summary>
  public enum DirectionType
  {
    DIRECTION_START,
    DIRECTION_END,
  }
}
