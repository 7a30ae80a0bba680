/*
 * Drives the spirit tab of a character detail screen. It shows the character's equipped spirit in
 * a large info widget and the account's spirits in a recycled scroll list, and lets the player
 * equip, replace or level up the equipped spirit. SetData must run first: it caches the parent
 * panel, builds four pooled list items and enters EMPTY or DEFAULT. After that, ChangeState hides
 * every button and then shows and labels the ones the new state needs, while SpiritClicked and the
 * Left, Center and Right button handlers move between states. Server replies arrive in
 * SpiritEquipAck and EquipSpiritLvlUpAck, which write the new data to the shared NetdataManager
 * and refresh the parent panel.
 */
using UnityEngine;
using System.Collections.Generic;
using LD;

public class CharacterDetailSettingSpirit : MonoBehaviour
{
    public UISprite FaceIcon;

    public UILabel CharacterName;

    public GameObject SpiritInfoRoot;

    public GameObject SpiritInfoPref;

    /// <summary>
    /// Created fresh from SpiritInfoPref under SpiritInfoRoot on every SetData call, and drawn by
    /// ChangeState and the click handlers to show the equipped, chosen or level-up preview spirit.
    /// </summary>
    Common_SpiritInfoBig CommonSpiritInfo;

    public GameObject CenterLabel;

    public UIButton LeftButton;

    public UIButton CenterButton;

    public UIButton RightButton;

    public UIButton RightCostButton;

    public UIButton AutoSelectButton;

    public UILabel AutoSelectDescLabel;

    public UIPopupList SortList1;

    public UIPopupList SortList2;

    public UIScrollView SpiritScrollView;

    public EFUIWrapContent SpiritWarpcotent;

    public GameObject SpiritItemPrefab;

    public UILabel EmptyLabel;

    public GameObject EquipEffectPrefab;

    [HideInInspector]
    public SortOptionType1 CurrentSortOption1 = SortOptionType1.DescendingOrder;

    [HideInInspector]
    public CharacterListSpiritInven.SpiritSort CurrentSortOption2;

    /// <summary>
    /// GIDs of the spirits in the scroll list, in sorted order; rebuilt by every SortList call, and
    /// indexed by each list row's realIndex.
    /// </summary>
    List<long> SpiritInfoGIDList = new List<long>();

    /// <summary>
    /// GIDs the player has checked as level-up material; rows whose GID is here are drawn as CHECK,
    /// and the list is sent as burnSpirits on level-up.
    /// </summary>
    List<long> UseSpiritInfoGIDList = new List<long>();

    [HideInInspector]
    public LDCharacterProperty CharData;

    [HideInInspector]
    public Character CharInfo;

    CharacterDetailPanel ParentObject;

    /// <summary>
    /// State given to list rows that are neither checked nor the selected item; UpdateSpiritList
    /// changes it per screen state.
    /// </summary>
    Common_SpiritSimple.State defaultSpiritState = Common_SpiritSimple.State.NONE;

    /// <summary>
    /// Entry point: it must run before any other method here, because it sets ParentObject,
    /// CommonSpiritInfo and the list callbacks that the rest use.
    /// </summary>
    public void SetData(LDCharacterProperty CharData, Character CharInfo)
    {
        ParentObject = Singleton<GameManager>.instance.UIManager.GetPanel(UI_PANEL.CHARACTER_DETAIL_PANEL).GetComponent<CharacterDetailPanel>();

        this.CharData = CharData;
        this.CharInfo = CharInfo;

        // Zero means no spirit is selected; later steps compare list GIDs against this value.
        SelectedItemGID = 0;

        // Items are added in a fixed order because ChangeSortOption1 and ChangeSortOption2 turn
        // the chosen item's list position into an enum value, so position 0 maps to enum value 0.
        SortList1.Clear();
        SortList1.AddItem(TableManager.ParseUICode("N_D_UI_13", true));
        SortList1.AddItem(TableManager.ParseUICode("N_D_UI_14", true));

        SortList2.Clear();
        SortList2.AddItem(TableManager.ParseUICode("N_D_UI_17", true));
        SortList2.AddItem(TableManager.ParseUICode("Hero_UI_72", true));

        RowDataContainer.Char_Evol_List.DataSegment CharStaticInfo = TableManager.GetChar_Evol_ListByClassID(CharData.ClassID);
        Singleton<GameManager>.instance.UIManager.SetIcon(FaceIcon, CharStaticInfo.CharacterIcon_Sq);

        CharacterName.text = CharData.ClassName + " Lv." + CharInfo.level;

        // Clears any info widget left from an earlier SetData call before a new one is created, so
        // the root holds a single widget.
        Util.RemoveAllChild(SpiritInfoRoot, false);
        CommonSpiritInfo = NGUITools.AddChild(SpiritInfoRoot, SpiritInfoPref).GetComponent<Common_SpiritInfoBig>();
        defaultSpiritState = Common_SpiritSimple.State.NONE;

        // A character with no spirit starts in EMPTY, where picking a list item previews equipping
        // it; otherwise DEFAULT shows the equipped spirit with level-up and change buttons.
        if (TableManager.IsEmptySpirit(CharInfo.spirit))
        {
            CurrentState = SettingSpiritState.EMPTY;
        }
        else
        {
            CurrentState = SettingSpiritState.DEFAULT;
        }

        // Clears level-up material checked for a previously shown character so it does not carry
        // over.
        UseSpiritInfoGIDList.Clear();

        NGUITools.RemoveAllChild(SpiritWarpcotent.gameObject);
        // Only four row objects exist whatever the list length; the wrap content recycles them
        // while scrolling, and OnInitializeItem refills each one for its realIndex.
        for (int i = 0; i < 4; ++i)
        {
            GameObject item = NGUITools.AddChild(SpiritWarpcotent.gameObject, SpiritItemPrefab);
            UIEventListener.Get(item).onClick = SpiritClicked;
        }

        SpiritWarpcotent.onInitializeItem = OnInitializeItem;
        // ChangeState with its default isReSort of true also calls SortList, which fills
        // SpiritInfoGIDList before the rows are drawn.
        ChangeState(CurrentState);
    }

    /// <summary>
    /// Switches the shared character list panel to its spirit tab before showing it, so the panel
    /// opens on the spirit inventory.
    /// </summary>
    public void SelectSpiritInven()
    {
        CharacterListPanel.CurrentListTabType = CharacterListPanel.CharacterListTabType.SPIRIT;
        Singleton<GameManager>.instance.UIManager.ShowPanel(UI_PANEL.CHARACTER_LIST_PANEL, null);
    }

    /// <summary>
    /// Always re-sorts, even when the same option is picked again. A string not in Pop.items gives
    /// IndexOf -1, which is cast to the enum as is.
    /// </summary>
    public void ChangeSortOption1(GameObject gob, string select)
    {
        UIPopupList Pop = gob.GetComponent<UIPopupList>();
        if (null != Pop)
        {
            CurrentSortOption1 = (SortOptionType1)Pop.items.IndexOf(select);

            SortList();

            UILabel LabelComp = Pop.GetComponentInChildren<UILabel>();
            if (null != LabelComp)
            {
                LabelComp.text = select;
            }
        }
    }

    /// <summary>
    /// Unlike ChangeSortOption1, this does nothing when the chosen index equals the current option,
    /// so the list is re-sorted and the label changed only on a real change.
    /// </summary>
    public void ChangeSortOption2(GameObject gob, string select)
    {
        UIPopupList Pop = gob.GetComponent<UIPopupList>();
        if (null != Pop && CurrentSortOption2 != (CharacterListSpiritInven.SpiritSort)Pop.items.IndexOf(select))
        {
            CurrentSortOption2 = (CharacterListSpiritInven.SpiritSort)Pop.items.IndexOf(select);
            SortList();

            UILabel LabelComp = Pop.GetComponentInChildren<UILabel>();
            if (null != LabelComp)
            {
                LabelComp.text = select;
            }
        }
    }

    /// <summary>
    /// Rebuilds the GID list from the current sort options, shows EmptyLabel only when it has no
    /// entries, and gives the wrap content the new count before redrawing rows and resetting
    /// clipping and scroll order.
    /// </summary>
    public void SortList()
    {
        SpiritInfoGIDList = Util.SortSpiritInfo(CurrentSortOption1, CurrentSortOption2);
        
        if (SpiritInfoGIDList.Count == 0)
        {
            EmptyLabel.gameObject.SetActive(true);
        }
        else
        {
            EmptyLabel.gameObject.SetActive(false);
        }

        SpiritWarpcotent.SetMinMaxIndex(SpiritInfoGIDList.Count);
        SpiritWarpcotent.UpdateChildren();
        SpiritWarpcotent.ResetClipping();
        SpiritWarpcotent.SortBasedOnScrollMovement();
    }

    /// <summary>
    /// Called by the wrap content for each recycled row. realIndex can be negative, and its
    /// absolute value is used as the list index: for example, realIndex -3 draws
    /// SpiritInfoGIDList[3]. Rows past the end of the list are hidden.
    /// </summary>
    public void OnInitializeItem(GameObject go, int wrapIndex, int realIndex)
    {
        if (SpiritInfoGIDList.Count > Mathf.Abs(realIndex))
            {
            go.SetActive(true);

            Common_SpiritSimple commonSimple = go.GetComponent<Common_SpiritSimple>();

            // A GID whose spirit is no longer found in NetdataManager leaves the row active but
            // keeps whatever it showed before.
            if (null != commonSimple && (Singleton<GameManager>.instance.NetdataManager.GetAccSpirit(SpiritInfoGIDList[Mathf.Abs(realIndex)])) != null)
            {
                // Drawing priority: a checked material shows CHECK, then the selected GID shows
                // SELECTED, and any other row takes defaultSpiritState.
                if (UseSpiritInfoGIDList.Contains(SpiritInfoGIDList[Mathf.Abs(realIndex)]))
                {
                    commonSimple.SetData(Singleton<GameManager>.instance.NetdataManager.GetAccSpirit(SpiritInfoGIDList[Mathf.Abs(realIndex)]), Common_SpiritSimple.State.CHECK, false);
                }
                else 
                {
                    if (commonSimple.spiritInfo != null && SelectedItemGID == SpiritInfoGIDList[Mathf.Abs(realIndex)])
                    {
                        commonSimple.SetData(Singleton<GameManager>.instance.NetdataManager.GetAccSpirit(SpiritInfoGIDList[Mathf.Abs(realIndex)]), Common_SpiritSimple.State.SELECTED, false);
                    }
                    else
                    {
                        commonSimple.SetData(Singleton<GameManager>.instance.NetdataManager.GetAccSpirit(SpiritInfoGIDList[Mathf.Abs(realIndex)]), defaultSpiritState, false);
                    }
                }
            }
        }
        else
        {
                go.SetActive(false);
            }
    }

    private SettingSpiritState CurrentState = SettingSpiritState.DEFAULT;

    /// <summary>
    /// Screen modes: EMPTY (no spirit equipped), DEFAULT (equipped spirit shown), TEMPSET (a list
    /// spirit picked for equip or exchange), LEVELUP (choosing materials) and CHANGE (picking a
    /// replacement).
    /// </summary>
    public enum SettingSpiritState
    {
        EMPTY,
        DEFAULT,
        TEMPSET,
        LEVELUP,
        CHANGE,
    }

    /// <summary>
    /// Callers from clicks pass isReSort false so the list keeps its order and scroll position,
    /// while entering LEVELUP, returning from it and SetData re-sort.
    /// </summary>
    public void ChangeState(SettingSpiritState state, bool isReSort = true)
    {
        CenterLabel.SetActive(false);
        CenterButton.gameObject.SetActive(false);
        LeftButton.gameObject.SetActive(false);
        RightButton.gameObject.SetActive(false);
        RightCostButton.gameObject.SetActive(false);
        AutoSelectButton.gameObject.SetActive(false);
        AutoSelectDescLabel.gameObject.SetActive(false);

        // Resets both button positions each call, because LEVELUP moves them closer together and
        // the other states expect the default spots.
        LeftButton.transform.localPosition = Variable.GetVector3(-300, -295, 0);
        RightButton.transform.localPosition = Variable.GetVector3(15, -295, 0);

        if (isReSort)
        {
            // Runs before CurrentState is updated; SortList reads only the sort options, not the
            // state.
            SortList();   // 각 모드에 맞는 소재리스트 다시 뽑아오기
        }

        CurrentState = state;

        switch (CurrentState)
        {
            case SettingSpiritState.EMPTY:
                CenterLabel.SetActive(true);
                CommonSpiritInfo.SetEmptySpirit();
                UpdateSpiritList(Common_SpiritSimple.State.SELECTABLE);
                break;
            case SettingSpiritState.DEFAULT:

                LeftButton.gameObject.SetActive(true);
                RightButton.gameObject.SetActive(true);

                // Only bit 0 of the returned flags is tested here and in the other level-up paths.
                // For example, a result of 6 leaves bit 0 clear, so the level-up button is
                // enabled; 5 sets it, so the button is disabled and relabelled.
                int isPossible = TableManager.GetSpiritState(CharInfo.spirit, UseSpiritInfoGIDList);

                if ((isPossible & 1) == 0)
                {
                    LeftButton.isEnabled = true;
                    LeftButton.GetComponentInChildren<UILabel>().text = TableManager.ParseUICode("Hero_UI_13", true);
                }
                else 
                {
                    LeftButton.isEnabled = false;
                    LeftButton.GetComponentInChildren<UILabel>().text = TableManager.ParseUICode("Spirit_UI_04", true);                
                }
                RightButton.GetComponentInChildren<UILabel>().text = TableManager.ParseUICode("Enchant_UI_13", true);

                CommonSpiritInfo.SetData(CharInfo.spirit);

                // Leaving any selection state drops the picked spirit, so rows redraw with NONE
                // and no SELECTED row.
                SelectedItemGID = 0;

                UpdateSpiritList(Common_SpiritSimple.State.NONE);
                break;
            case SettingSpiritState.TEMPSET:

                // With no equipped spirit, the center button equips the picked spirit directly and
                // the info widget previews it. With a spirit equipped, the left button replaces it
                // after a confirmation and the cost button exchanges it for currency.
                if (TableManager.IsEmptySpirit(CharInfo.spirit))
                {
                    CenterButton.gameObject.SetActive(true);

                    CenterButton.GetComponentInChildren<UILabel>().text = TableManager.ParseUICode("Enchant_UI_15", true);

                    CommonSpiritInfo.SetData(Singleton<GameManager>.instance.NetdataManager.GetAccSpirit(SelectedItemGID));
                    UpdateSpiritList(Common_SpiritSimple.State.SELECTABLE);
                }
                else
                {
                    LeftButton.gameObject.SetActive(true);
                    LeftButton.isEnabled = true;
                    RightCostButton.gameObject.SetActive(true);

                    LeftButton.GetComponentInChildren<UILabel>().text = TableManager.ParseUICode("Enchant_UI_13", true);

                    RightCostButton.transform.FindChild("CenterLabel").GetComponent<UILabel>().text = TableManager.ParseUICode("Jewel_Craft_07", true);                // 변경

                    // The exchange price is looked up from the equipped spirit's table grade and
                    // its current level, not from the picked spirit.
                    RowDataContainer.Spirit.DataSegment data = TableManager.GetSpiritByIndex(CharInfo.spirit.idx);
                    RowDataContainer.SpiritExchangePrice.DataSegment priceData = TableManager.GetSpiritExchangePrice(data.Grade, CharInfo.spirit.level);

                    Singleton<GameManager>.instance.UIManager.SetIcon(RightCostButton.transform.FindChild("Icon").GetComponent<UISprite>(), Util.GetCurrencyIconSpriteName(priceData.Exchange_Type, priceData.Exchange_Value, false));      // 변경

                    int currencyValue = priceData.Exchange_Count;

                    Singleton<GameManager>.instance.UIManager.SetCurrencyCountLabel(RightCostButton.transform.FindChild("CostLabel").GetComponent<UILabel>(), priceData.Exchange_Type, currencyValue, priceData.Exchange_Value);

                    CommonSpiritInfo.SetData(CharInfo.spirit);
                    UpdateSpiritList(Common_SpiritSimple.State.SELECTABLE);
                }

                break;
            case SettingSpiritState.LEVELUP:
                LeftButton.gameObject.SetActive(true);
                RightButton.gameObject.SetActive(true);
                AutoSelectButton.gameObject.SetActive(true);
                AutoSelectDescLabel.gameObject.SetActive(true);

                UIEventListener.Get(AutoSelectButton.gameObject).onClick = AutoSelectButtonClick;

                LeftButton.transform.localPosition = Variable.GetVector3(-150, -295, 0);
                RightButton.transform.localPosition = Variable.GetVector3(50, -295, 0);

                LeftButton.GetComponentInChildren<UILabel>().text = TableManager.ParseUICode("Enchant_UI_14", true);
                RightButton.GetComponentInChildren<UILabel>().text = TableManager.ParseUICode("N_D_UI_40", true);

                // Clears the material list before the rows redraw, so entering LEVELUP always
                // starts with no checked rows and an empty preview.
                UseSpiritInfoGIDList.Clear();
                UpdateSpiritList(Common_SpiritSimple.State.SELECTABLE);
                CommonSpiritInfo.SetLevelUpSpirit(CharInfo.spirit, UseSpiritInfoGIDList);
                break;
            case SettingSpiritState.CHANGE:
                CenterButton.gameObject.SetActive(true);
                CenterButton.GetComponentInChildren<UILabel>().text = TableManager.ParseUICode("N_D_UI_40", true);

                CommonSpiritInfo.SetData(CharInfo.spirit);

                UpdateSpiritList(Common_SpiritSimple.State.SELECTABLE);
                break;
        }
    }

    /// <summary>
    /// Setting defaultSpiritState and then calling UpdateChildren makes OnInitializeItem redraw
    /// every visible row with the new default state.
    /// </summary>
    private void UpdateSpiritList(Common_SpiritSimple.State state)
    {
        defaultSpiritState = state;
        SpiritWarpcotent.UpdateChildren();
    }

    /// <summary>
    /// GID of the spirit picked in TEMPSET, sent as spiritGid in every equip request; zero when
    /// nothing is picked.
    /// </summary>
    long SelectedItemGID = 0;

    /// <summary>
    /// Routes a row click by the current screen state. Clicks in DEFAULT are ignored.
    /// </summary>
    void SpiritClicked(GameObject go)
    {
        Common_SpiritSimple commonSimple = go.GetComponent<Common_SpiritSimple>();
        NGUITools.PlaySound(Singleton<GameManager>.instance.UIManager.UISoundList[0]);
        switch (CurrentState)
        {
            case SettingSpiritState.EMPTY:
                // Marks the row right away, then calls ChangeState without a re-sort, which
                // redraws all rows so any previous SELECTED row goes back to SELECTABLE.
                SelectedItemGID = commonSimple.spiritInfo.gid;
                commonSimple.ChangeState(Common_SpiritSimple.State.SELECTED);
                ChangeState(SettingSpiritState.TEMPSET, false);
                break;
            case SettingSpiritState.DEFAULT:
                break;
            case SettingSpiritState.TEMPSET:
                // Clicking the already selected row cancels the pick and goes back to EMPTY or
                // CHANGE, depending on whether the character has a spirit equipped; clicking any
                // other row moves the pick to it.
                if(commonSimple.currentState == Common_SpiritSimple.State.SELECTED)
                {
                    SelectedItemGID = 0;
                    if (TableManager.IsEmptySpirit(CharInfo.spirit))
                    {
                        ChangeState(SettingSpiritState.EMPTY, false);
                    }
                    else
                    {
                        ChangeState(SettingSpiritState.CHANGE, false);
                    }
                    
                }
                else
                {
                    SelectedItemGID = commonSimple.spiritInfo.gid;
                    ChangeState(SettingSpiritState.TEMPSET, false);
                }

                break;
            case SettingSpiritState.LEVELUP:
                // Unchecking is always allowed. Checking another material is allowed only while
                // bit 0 of GetSpiritState, given the current material list, is clear; the check
                // runs before the new GID is added.
                if (UseSpiritInfoGIDList.Contains(commonSimple.spiritInfo.gid))
                {
                    UseSpiritInfoGIDList.Remove(commonSimple.spiritInfo.gid);
                    commonSimple.ChangeState(Common_SpiritSimple.State.SELECTABLE);
                }
                else
                {
                    int isPossible = TableManager.GetSpiritState(CharInfo.spirit, UseSpiritInfoGIDList);
                    if ((isPossible & 1) == 0)
                    {
                        UseSpiritInfoGIDList.Add(commonSimple.spiritInfo.gid);
                        commonSimple.ChangeState(Common_SpiritSimple.State.CHECK);
                    }
                }

                // Refreshes the level-up preview after every toggle, including a refused add.
                CommonSpiritInfo.SetLevelUpSpirit(CharInfo.spirit, UseSpiritInfoGIDList);
                break;
            case SettingSpiritState.CHANGE:
                SelectedItemGID = commonSimple.spiritInfo.gid;
                commonSimple.ChangeState(Common_SpiritSimple.State.SELECTED);
                ChangeState(SettingSpiritState.TEMPSET, false);
                break;
        }
    }

    /// <summary>
    /// In TEMPSET this sends an equip request only when no spirit is equipped, with replaceType 0;
    /// otherwise the click does nothing in that state.
    /// </summary>
    public void SelectCenterButton()
    {
        switch (CurrentState)
        {
            case SettingSpiritState.DEFAULT:            // 변경
                ChangeState(SettingSpiritState.CHANGE,false);
                break;
            case SettingSpiritState.CHANGE:
                ChangeState(SettingSpiritState.DEFAULT, false);
                break;
            case SettingSpiritState.TEMPSET:            // 활성화
                if(TableManager.IsEmptySpirit(CharInfo.spirit))
                {
                    LD.EFSpiritEquip.Req Req = new LD.EFSpiritEquip.Req();
                    Req.charGrp = CharInfo.charGrp;
                    Req.spiritGid = SelectedItemGID;
                    Req.replaceType = 0;

                    Req.SetCallBack(SpiritEquipAck);
                    Singleton<GameManager>.instance.NetworkManager.Send(NetworkManager.HTTPServerType.ServerType_Game, Req, false);
                }
                break;
        }
    }

    public void SelectLeftButton()
    {
        switch (CurrentState)
        {
            // Tests bit 0 again because the button's enabled state is set only when DEFAULT is
            // entered.
            case SettingSpiritState.DEFAULT:            // 소재화 선택
                int isPossible = TableManager.GetSpiritState(CharInfo.spirit, UseSpiritInfoGIDList);
                if ((isPossible & 1) == 0)
                {
                    ChangeState(SettingSpiritState.LEVELUP);
                }
                break;
            case SettingSpiritState.TEMPSET:            // 교체 선택
                // The replace request, with replaceType 1, is built and sent only from the popup's
                // confirm callback, so SelectedItemGID is read when the player confirms.
                Singleton<GameManager>.instance.PopupManager.ShowMessageByCode("Spirit_Change_Alert", null,
                    () =>
                    {
                        LD.EFSpiritEquip.Req Req = new LD.EFSpiritEquip.Req();
                        Req.charGrp = CharInfo.charGrp;
                        Req.spiritGid = SelectedItemGID;
                        Req.replaceType = 1;

                        Req.SetCallBack(SpiritEquipAck);
                        Singleton<GameManager>.instance.NetworkManager.Send(NetworkManager.HTTPServerType.ServerType_Game, Req, false);
                    }
                    , null, true);
                break;
            case SettingSpiritState.LEVELUP:            // 강화
                {
                    // An empty material list sends nothing.
                    if (UseSpiritInfoGIDList.Count == 0)
                    {
                    }
                    else
                    {
                        // The request is sent from CheckImportantSpirit's callback, so the server
                        // call waits on that check for the chosen materials.
                        Singleton<GameManager>.instance.NetdataManager.CheckImportantSpirit(UseSpiritInfoGIDList, () =>
                        {
                            EFSpiritEquipLvlUp.Req Req = new EFSpiritEquipLvlUp.Req();
                            Req.charGrp = CharInfo.charGrp;
                            Req.burnSpirits = UseSpiritInfoGIDList;

                            Req.SetCallBack(EquipSpiritLvlUpAck);
                            Singleton<GameManager>.instance.NetworkManager.Send(NetworkManager.HTTPServerType.ServerType_Game, Req, false);
                        });

                    }
                    break;
                }
        }
    }

    /// <summary>
    /// Decodes the reply and hands the update work to the spirit direction panel as a callback
    /// instead of running it here, so the character, removed materials and this view change only
    /// when that callback runs.
    /// </summary>
    void EquipSpiritLvlUpAck(string data)
    {
        EFSpiritEquipLvlUp.Ack Ack = NJson.Decode<EFSpiritEquipLvlUp.Ack>(data);

        Singleton<GameManager>.instance.UIManager.ShowPanel(UI_PANEL.SPIRIT_DIRECTION_PANEL, new object[] { 1,
            new System.Action(() =>
            {
                Singleton<GameManager>.instance.NetdataManager.SetCharacter(Ack.character);
                // Each burned material GID from the reply is removed from the account's spirit
                // store, so it drops out of the next sorted list.
                foreach (long gid in Ack.burnSpirits)
                {
                    Singleton<GameManager>.instance.NetdataManager.RemoveAccSpirit(gid);
                }

                UseSpiritInfoGIDList.Clear();
                // Returning to DEFAULT with a re-sort rebuilds the list without the burned spirits
                // and redraws the equipped spirit from CharInfo.
                ChangeState(SettingSpiritState.DEFAULT);

                // The parent panel is given the updated character from NetdataManager, looked up
                // by the reply's charGrp, and then redrawn.
                ParentObject.CharInfo = Singleton<GameManager>.instance.NetdataManager.GetCharacter(Ack.character.charGrp);
                ParentObject.UpdateInfo();
            }) });
    }

    /// <summary>
    /// Though RightButton is what appears in DEFAULT and LEVELUP, the TEMPSET branch answers the
    /// exchange cost button.
    /// </summary>
    public void SelectRightButton()
    {
        switch (CurrentState)
        {
            case SettingSpiritState.DEFAULT:
                ChangeState(SettingSpiritState.CHANGE, false);
                break;
            case SettingSpiritState.TEMPSET:            // 재화로 교체
                // The price is recomputed at click time from the equipped spirit's grade and
                // level, and the icon is refreshed, before the buy popup asks for Exchange_Count
                // of that currency.
                RowDataContainer.Spirit.DataSegment data = TableManager.GetSpiritByIndex(CharInfo.spirit.idx);
                RowDataContainer.SpiritExchangePrice.DataSegment priceData = TableManager.GetSpiritExchangePrice(data.Grade, CharInfo.spirit.level);

                Singleton<GameManager>.instance.UIManager.SetIcon(RightCostButton.transform.FindChild("Icon").GetComponent<UISprite>(), Util.GetCurrencyIconSpriteName(priceData.Exchange_Type, priceData.Exchange_Value, false));

                int currencyValue = priceData.Exchange_Count;

                Singleton<GameManager>.instance.PopupManager.ShowBuyMessageByCode("Spirit_Exchange", priceData.Exchange_Type, currencyValue, null, () =>
                {
                    LD.EFSpiritEquip.Req Req = new LD.EFSpiritEquip.Req();
                    Req.charGrp = CharInfo.charGrp;
                    Req.spiritGid = SelectedItemGID;
                    // replaceType 2 is the value SpiritEquipAck checks to store the spirit
                    // returned with the reply.
                    Req.replaceType = 2;

                    Req.SetCallBack(SpiritEquipAck);
                    Singleton<GameManager>.instance.NetworkManager.Send(NetworkManager.HTTPServerType.ServerType_Game, Req, false);
                }, null, true);
                break;
            case SettingSpiritState.LEVELUP:            // 강화 취소
                UseSpiritInfoGIDList.Clear();
                ChangeState(SettingSpiritState.DEFAULT);
                break;
        }
    }
   
    /// <summary>
    /// Applies an equip reply from any of the three replace types: it stores the updated character,
    /// removes the spirit the server deleted, applies each asset change and refreshes the parent
    /// panel.
    /// </summary>
    void SpiritEquipAck(string data)
    {
        EFSpiritEquip.Ack Ack = NJson.Decode<EFSpiritEquip.Ack>(data);

        Singleton<GameManager>.instance.NetdataManager.SetCharacter(Ack.character);
        Singleton<GameManager>.instance.NetdataManager.RemoveAccSpirit(Ack.delSpiritGid);

        // Only exchange replies with type 2 add the returned spirit to the account's spirit store.
        if(Ack.replaceType == 2)
        {
            Singleton<GameManager>.instance.NetdataManager.SetSpiritInfo(Ack.spirit, 0, 0, 0);
        }

        foreach (LD.Asset change in Ack.asset)
        {
            Singleton<GameManager>.instance.NetdataManager.SetAssetInfo(change, true);
        }

        ParentObject.CharInfo = Singleton<GameManager>.instance.NetdataManager.GetCharacter(Ack.character.charGrp);
        ParentObject.UpdateInfo();

        // The equip effect is spawned under the big spirit widget of the current info view.
        NGUITools.AddChild(CommonSpiritInfo.spiritBig.gameObject, EquipEffectPrefab);
    }

    /// <summary>
    /// Switches the parent detail panel back to its level info view.
    /// </summary>
    public void CloseClicked()          // From NGUI
    {
        Singleton<GameManager>.instance.UIManager.GetPanel(UI_PANEL.CHARACTER_DETAIL_PANEL).GetComponent<CharacterDetailPanel>().ChangeType(CharacterDetailPanel.CharacterDetailPanelType.LevelInfo);
    }

    /// <summary>
    /// Walks the sorted list in display order and checks every eligible spirit until bit 0 of
    /// GetSpiritState becomes set. The bit is tested with the list as it stands before each
    /// candidate, so the last spirit added can be the one that sets it.
    /// </summary>
    public void AutoSelectButtonClick(GameObject go)
    {
        for(int i = 0; i < SpiritInfoGIDList.Count; ++i)
        {
            int isPossible = TableManager.GetSpiritState(CharInfo.spirit, UseSpiritInfoGIDList);

            if ((isPossible & 1) == 1)
            {
                break;
            }

            // Skips spirits already checked and the currently picked spirit, so a second press
            // only adds new GIDs.
            if (UseSpiritInfoGIDList.Contains(SpiritInfoGIDList[i]))
            {
                continue;
            }

            if (SelectedItemGID == SpiritInfoGIDList[i])
            {
                continue;
            }

            LD.Spirit gemInfo = Singleton<GameManager>.instance.NetdataManager.GetAccSpirit(SpiritInfoGIDList[i]);
            if(gemInfo == null)
            {
                continue;
            }

            // Spirits with any exp are left for the player to choose by hand; only table grade 1
            // or lower is taken. For example, a grade-1 spirit with exp 0 is added, while a
            // grade-2 spirit or one with exp 5 is skipped.
            if(gemInfo.exp > 0)
            {
                continue;
            }

            RowDataContainer.Spirit.DataSegment data = TableManager.GetSpiritByIndex(gemInfo.idx);
            if(data == null)
            {
                continue;
            }

            if (data.Grade <= 1)
            {
                UseSpiritInfoGIDList.Add(SpiritInfoGIDList[i]);
            }
        }
        // Re-sorting redraws the rows, so the newly added GIDs show as CHECK, and the preview is
        // then updated with the full material list.
        SortList();
        CommonSpiritInfo.SetLevelUpSpirit(CharInfo.spirit, UseSpiritInfoGIDList);
    }
}
