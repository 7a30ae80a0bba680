/*
 * Drives the panel for the jewel socketed in one equipment part of a character. From it the player
 * views that jewel, picks a replacement from the inventory, feeds other jewels to level it up, and
 * evolves, promotes, super-grades, rerolls or carves it. SetData must run first: it caches the
 * character, part and equip data, builds the Common_JewelInfo detail view and four pooled list
 * items, then enters a state through ChangeState. ChangeState hides every action button and
 * re-enables only those the current SettingJewelryState needs. JewelClicked and the Left, Center
 * and Right handlers move between states or send server requests. The ack callbacks write results
 * into NetdataManager and ask the parent CharacterDetailPanel to refresh, and two registered gem
 * events keep the shown jewel and the selection current.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class CharacterDetailEquipmentSettingJewelry : MonoBehaviour
{
    /// <summary>
    /// Panel modes: EMPTY when the slot holds no jewel, DEFAULT showing the equipped jewel, TEMPSET
    /// when an inventory jewel is picked as a candidate, LEVELUP while choosing feed jewels, and
    /// CHANGE while browsing for a replacement.
    /// </summary>
    public enum SettingJewelryState : int
    {
        EMPTY = 0,
        DEFAULT,
        TEMPSET,
        LEVELUP,
        CHANGE
    }

    /// <summary>
    /// Sort order popup; its items are filled in SetData in an order that must match the
    /// SortOptionType1 values, because the chosen item's index is cast straight to the enum.
    /// </summary>
    public UIPopupList Sort1Popup;
    public UIPopupList Sort2Popup;

    /// <summary>
    /// Set by SetSortPopupState on every state change and by ChangeSortOption1 when the user picks
    /// an item.
    /// </summary>
    [HideInInspector]
    public SortOptionType1 CurrentSortOption1 = SortOptionType1.DescendingOrder;
    /// <summary>
    /// Outside LEVELUP with bit 1 of the jewel state clear, SortList overwrites this with the
    /// equipment part's jewel type, so the user's pick in Sort2Popup only takes effect while
    /// levelling up.
    /// </summary>
    [HideInInspector]
    public JEWEL_TYPE CurrentSortOption2 = JEWEL_TYPE.RED;

    public UILabel CharacterName;
    public UILabel EquipmentName;
    public UILabel EquipmentStat;
    public UISprite EquipmentIcon;

    public GameObject JewelInfoRoot;
    public GameObject JewelInfoPref;

    /// <summary>
    /// Detail view instantiated from JewelInfoPref in SetData; ChangeState and the SetJewel helpers
    /// dereference it, so they need SetData to have run first.
    /// </summary>
    Common_JewelInfo CommonJewelInfo;

    public GameObject CenterLabel;

    /// <summary>
    /// All six action buttons are hidden at the start of every ChangeState call; the click handlers
    /// act on the button position, and what each position does depends on CurrentState.
    /// </summary>
    public UIButton LeftCostButton;
    public UIButton LeftButton;
    public UIButton CenterButton;
    public UIButton CenterCostButton;
    public UIButton RightButton;
    public UIButton RightCostButton;

    public GameObject RecommendButton;

    /// <summary>
    /// Cleared to an empty string in SetData.
    /// </summary>
    public UILabel JewelryCount;
    public UIButton JewelryExtendButton;
    public UISprite JewelryExtendPriceIcon;
    public UILabel JewelryExtendLabel;

    public UIScrollView JewelryScrollView;
    public EFUIWrapContent JewelryWarpcotent;

    public GameObject JewelItemPrefab;

    public GameObject SortingButtonPanel;

    public GameObject JewelBoxButton;

    public UILabel EmptyLabel;

    /// <summary>
    /// Inventory jewel gids in display order, rebuilt by SortList and read by OnInitializeItem
    /// through the absolute real index of each pooled item.
    /// </summary>
    private List<long> JewelInfoGIDList = new List<long>();
    /// <summary>
    /// Gids picked as level-up feed. Rows whose gid is here are drawn as CHECK; the list is cleared
    /// when LEVELUP is entered, cancelled or completed.
    /// </summary>
    private List<long> UseJewelInfoGIDList = new List<long>();

    public SettingJewelryState CurrentState;

    public CharacterDetailPanel ParentObject;

    public LDCharacterProperty CharData;
    public RowDataContainer.Char_BasicParts.DataSegment PartsData;
    public LD.Character.Equip EquipInfo;

    /// <summary>
    /// Item row of the equipped jewel, looked up only when SetData finds the slot non-empty;
    /// DEFAULT, CHANGE and the level-up helpers pass it on to the detail view.
    /// </summary>
    public RowDataContainer.ItemList.DataSegment ItemJewelData;

    /// <summary>
    /// Row state for list items that are neither feed nor the selected candidate; UpdateJewelList
    /// sets it just before the wrap content redraws.
    /// </summary>
    private Common_JewelSimple.State defaultJewelState;

    /// <summary>
    /// Gid of the inventory jewel picked as candidate; 0 means none, which MoveCarvePanelClick
    /// treats as nothing to carve.
    /// </summary>
    long SelectedItemGID;

    /// <summary>
    /// Grade and level of the equipment part, falling back to 1 when there is no equip info; here
    /// they only feed the stat line built in SetData.
    /// </summary>
    int Grade;
    int Level;

    /// <summary>
    /// Jewel in the slot, null when EquipInfo is null. UpdateAccJewel replaces it when an update
    /// arrives with the same gid.
    /// </summary>
    LD.Jewel EquipJewelInfo;

    /// <summary>
    /// Binds the panel to one character and equipment part and rebuilds all of its UI; it can be
    /// called again for another part since it clears what it created before.
    /// </summary>
    public void SetData(LDCharacterProperty charData, RowDataContainer.Char_BasicParts.DataSegment partsData, LD.Character.Equip equipInfo)
    {
        // The parent panel is fetched from the UI manager rather than passed in; its CharData and
        // CharInfo, not the charData argument, supply the name label below.
        ParentObject = Singleton<GameManager>.instance.UIManager.GetPanel(UI_PANEL.CHARACTER_DETAIL_PANEL).GetComponent<CharacterDetailPanel>();
                                                                                                                                                                                                                                                                                                                CharData = charData;
        PartsData = partsData;
        EquipInfo = equipInfo;

        // With no equip info the part is treated as grade 1, level 1 with a null slot jewel, which
        // leads to the EMPTY state if TableManager.IsEmptyJewel accepts null as empty.
        Grade = EquipInfo == null ? 1 : EquipInfo.grade;
        Level = EquipInfo == null ? 1 : EquipInfo.level;

        EquipJewelInfo = EquipInfo == null ? null : EquipInfo.jewel;

        SelectedItemGID = 0;

        // Clearing before adding keeps repeated SetData calls from duplicating entries.
        // ChangeSortOption1 and ChangeSortOption2 cast an item's index directly to SortOptionType1
        // or JEWEL_TYPE, so this order is part of the contract.
        Sort1Popup.Clear();
        Sort1Popup.AddItem(TableManager.ParseUICode("N_D_UI_13"));
        Sort1Popup.AddItem(TableManager.ParseUICode("N_D_UI_14"));

        Sort2Popup.Clear();
        Sort2Popup.AddItem(TableManager.ParseUICode("N_D_UI_9"));
        Sort2Popup.AddItem(TableManager.ParseUICode("Enchant_UI_3"));
        Sort2Popup.AddItem(TableManager.ParseUICode("Enchant_UI_5"));
        Sort2Popup.AddItem(TableManager.ParseUICode("Enchant_UI_4"));
        Sort2Popup.isUseStart = false;

        CharacterName.text = ParentObject.CharData.ClassName + " Lv." + ParentObject.CharInfo.level;

        // The grade text and part text go into the Text_Paramater_Equipment format, and the name
        // is tinted with the colour found through the grade's BGColor id.
        RowDataContainer.Equipment_Parts.DataSegment equipmentPartsData = TableManager.GetEquipmentPartsByPartID(PartsData.PartsCategory);
        RowDataContainer.Equipment_Grade.DataSegment equipmentGradeData = TableManager.GetEquipmentGradeByGrade(Grade);
        EquipmentName.text = TextInterpretor.LDStringParser.Format(TableManager.ParseUICode("Text_Paramater_Equipment", false), equipmentGradeData.GradeText, equipmentPartsData.PartsText);
        EquipmentName.color = Util.GetItemColor(TableManager.GetItemColorByID(equipmentGradeData.BGColor));

        RowDataContainer.ItemList.DataSegment partsItemData = TableManager.GetItemListByItemID(PartsData.PartsID);
        Singleton<GameManager>.instance.UIManager.SetIcon(EquipmentIcon, partsItemData.Image);

        // The base stat for this character is passed with the part's upgrade index, grade and
        // level to compute the value shown after the stat name.
        int statValue = Util.GetEquipPartDataStatValue(CharData, equipmentPartsData.StatC);
        EquipmentStat.text = Util.GetStatValueString(equipmentPartsData.StatC) + ": " +
            Util.GetEquipPartDataResultValue(equipmentPartsData.Parts, statValue, equipmentPartsData.UpgradeIndex, Grade, Level);

        // Reset so rows drawn before ChangeState picks a state carry no special marking.
        defaultJewelState = Common_JewelSimple.State.NONE;

        // 보석 상태 설정
        if (TableManager.IsEmptyJewel(EquipJewelInfo))
        {
            CurrentState = SettingJewelryState.EMPTY;
        }
        else
        {
            CurrentState = SettingJewelryState.DEFAULT;

            // Only a non-empty slot looks up the equipped jewel's item row.
            ItemJewelData = TableManager.GetItemListByItemID(EquipJewelInfo.idx);
        }

        // Old children are removed first so repeated SetData calls do not stack detail views under
        // JewelInfoRoot.
        Util.RemoveAllChild(JewelInfoRoot, false);
        CommonJewelInfo = NGUITools.AddChild(JewelInfoRoot, JewelInfoPref).GetComponent<Common_JewelInfo>();
        CommonJewelInfo.InitCommonJewelInfo();

        // The carve button lives inside the freshly created detail view, so it is hooked up again
        // on each SetData.
        UIEventListener.Get(CommonJewelInfo.CarveButton).onClick = MoveCarvePanelClick;

        // 보석 리스트에 들어갈 스크롤뷰 설정
        JewelInfoGIDList.Clear();
        UseJewelInfoGIDList.Clear();
        NGUITools.RemoveAllChild(JewelryWarpcotent.gameObject);

        // Only four item objects are created; the wrap content reuses them while scrolling and
        // fills each one through OnInitializeItem with the gid at its real index.
        for (int i = 0; i < 4; ++i)
        {
            GameObject go = NGUITools.AddChild(JewelryWarpcotent.gameObject, JewelItemPrefab);
            UIEventListener.Get(go).onClick = JewelClicked;
        }
        JewelryWarpcotent.onInitializeItem = OnInitializeItem;

        // Runs with re-sorting, so this is where JewelInfoGIDList is first built for the new part.
        ChangeState(CurrentState);

        // The account's jewel inventory size is compared with the MAX_JEWEL_INVEN_SIZE table
        // value: at or above it the extend button is disabled and labelled MAX, otherwise it shows
        // the price of the first JEWEL_INVENTORY_ADD goods row.
        int regMaxCount = Singleton<GameManager>.instance.NetdataManager.GetAccLimitJewel();

        JewelryCount.text = string.Empty;

        // Indexing [0] requires the goods table to hold at least one row for this category.
        RowDataContainer.Goods.DataSegment currencyData = TableManager.GetGoodsByCategory(GOODS_CATEGORY.JEWEL_INVENTORY_ADD)[0];
        int originalPrice = Singleton<GameManager>.instance.NetdataManager.GetGoodsPrice(currencyData);

        if (regMaxCount >= TableManager.GetFixCByParameter("MAX_JEWEL_INVEN_SIZE").Value)
        {
            JewelryExtendButton.collider.enabled = false;
            JewelryExtendButton.EnableColor(false);

            JewelryExtendPriceIcon.gameObject.SetActive(false);
            Singleton<GameManager>.instance.UIManager.RemoveCurrencyCountLabel(JewelryExtendLabel);
            JewelryExtendLabel.text = "MAX";
        }
        else
        {
            JewelryExtendButton.collider.enabled = true;
            JewelryExtendButton.EnableColor(true);
            JewelryExtendPriceIcon.spriteName = Util.GetCurrencyIconSpriteName(currencyData.Currency);
            Singleton<GameManager>.instance.UIManager.SetCurrencyCountLabel(JewelryExtendLabel, currencyData.Currency, originalPrice);
        }

        // Depths are relative to this panel: the list and the description panel draw one above it,
        // the sorting buttons two above, so an opened sort popup lies over the list.
        JewelryScrollView.GetComponent<UIPanel>().depth = this.gameObject.GetComponent<UIPanel>().depth + 1;
        CommonJewelInfo.SetDescPanelDepth(this.gameObject.GetComponent<UIPanel>().depth + 1);
        SortingButtonPanel.GetComponent<UIPanel>().depth = this.gameObject.GetComponent<UIPanel>().depth + 2;

        // The static flag is set before ShowPanel so it is already in place when the character
        // list panel opens.
        UIEventListener.Get(JewelBoxButton).onClick = delegate(GameObject go)
        {
            CharacterListPanel.IsMustJewelInven = true;
            // 보석함클릭
            Singleton<GameManager>.instance.UIManager.ShowPanel(UI_PANEL.CHARACTER_LIST_PANEL);
        };

        UIEventListener.Get(RecommendButton).onClick = delegate(GameObject go)
        {
            Singleton<GameManager>.instance.UIManager.ShowHelpPopup(23, CharData.Evolution_Group_Index);
        };

        // Passes false to SetNewJewelState once the panel is fully set up.
        Singleton<GameManager>.instance.NetdataManager.SetNewJewelState(false);
    }

    /// <summary>
    /// Fills one pooled list item for the wrap content. realIndex can be negative, so its absolute
    /// value indexes JewelInfoGIDList: realIndex -3 reads entry 3. Items past the end of the list
    /// are hidden.
    /// </summary>
    public void OnInitializeItem(GameObject go, int wrapIndex, int realIndex)
    {
        if (JewelInfoGIDList.Count > Mathf.Abs(realIndex))
        {
            go.SetActive(true);

            Common_JewelSimple JewelSimple = go.GetComponent<Common_JewelSimple>();
            // When the gid's jewel is no longer in NetdataManager the item stays active and keeps
            // whatever it showed before.
            if (null != JewelSimple && Singleton<GameManager>.instance.NetdataManager.GetAccJewel(JewelInfoGIDList[Mathf.Abs(realIndex)]) != null)
            {
                bool isLock = true;

                // Priority: feed membership (CHECK) beats the selected candidate (SELECTED), which
                // beats defaultJewelState. The SELECTED test also needs the recycled item to
                // already hold jewel data.
                if (UseJewelInfoGIDList.Contains(JewelInfoGIDList[Mathf.Abs(realIndex)]) == true)
                {
                    JewelSimple.SetData(Singleton<GameManager>.instance.NetdataManager.GetAccJewel(JewelInfoGIDList[Mathf.Abs(realIndex)]),
                        Common_JewelSimple.State.CHECK, isLock, CharData.Evolution_Group_Index);
                }
                else if (JewelSimple.JewelInfo != null && SelectedItemGID == JewelInfoGIDList[Mathf.Abs(realIndex)])
                {
                    JewelSimple.SetData(Singleton<GameManager>.instance.NetdataManager.GetAccJewel(JewelInfoGIDList[Mathf.Abs(realIndex)]),
                        Common_JewelSimple.State.SELECTED, isLock, CharData.Evolution_Group_Index);
                }
                else
                {
                    JewelSimple.SetData(Singleton<GameManager>.instance.NetdataManager.GetAccJewel(JewelInfoGIDList[Mathf.Abs(realIndex)]),
                        defaultJewelState, isLock, CharData.Evolution_Group_Index);
                }
            }
        }
        else
        {
            go.SetActive(false);
        }
    }

    /// <summary>
    /// Subscribes to the gem update and removal events; OnDestroy detaches the same two handlers so
    /// a destroyed panel receives no further events.
    /// </summary>
    void Start()
    {
        EventListener.RegistEvent(UpdateAccJewel);
        EventListener.RegistEvent(RemoveAccJewelList);
    }

    void OnDestroy()
    {
        EventListener.RemoveEvent(UpdateAccJewel);
        EventListener.RemoveEvent(RemoveAccJewelList);
    }

    /// <summary>
    /// Handles removal of inventory jewels by asking NetdataManager whether the selected candidate
    /// still exists. Example: in TEMPSET with gid 42 selected and gid 42 removed, the selection
    /// drops to 0 and the panel returns to EMPTY if the slot is empty, CHANGE otherwise.
    /// </summary>
    void RemoveAccJewelList(object gidList)
    {
        if (CurrentState == SettingJewelryState.TEMPSET && Singleton<GameManager>.instance.NetdataManager.GetAccJewel(SelectedItemGID) == null)
        {
            SelectedItemGID = 0;
            CurrentState = TableManager.IsEmptyJewel(EquipJewelInfo) ? SettingJewelryState.EMPTY : SettingJewelryState.CHANGE;
        }
        // Runs in every state with re-sorting, so removed gids leave the list.
        ChangeState(CurrentState);
    }

    /// <summary>
    /// Event handler for gem updates. While choosing a gem from the inventory it refreshes the
    /// picked gem; otherwise it refreshes the equipped gem when the gids match.
    /// </summary>
    void UpdateAccJewel(object _newJewelInfo)
    {
        // A payload that is not an LD.Jewel becomes null and is ignored.
        LD.Jewel newJewelInfo = _newJewelInfo as LD.Jewel;

        if (newJewelInfo != null)
        {
            // In the picking states only an update to the selected inventory jewel matters; the
            // stored copy is re-read by gid rather than taken from the payload.
            if (CurrentState == SettingJewelryState.TEMPSET || CurrentState == SettingJewelryState.EMPTY)
            {
                if (newJewelInfo.gid == SelectedItemGID)
                {
                    LD.Jewel accJewelInfo = Singleton<GameManager>.instance.NetdataManager.GetAccJewel(SelectedItemGID);
                    SetJewel(accJewelInfo, TableManager.GetItemListByItemID(accJewelInfo.idx));
                }
            }
            else
            {
                // Matched by gid, so only an update to the equipped gem itself replaces the shown
                // equipped gem.
                if (EquipJewelInfo != null && newJewelInfo.gid == EquipJewelInfo.gid)
                {
                    EquipJewelInfo = newJewelInfo;
                    SetJewel(EquipJewelInfo, TableManager.GetItemListByItemID(EquipJewelInfo.idx));
                }
            }
        }
    }

    /// <summary>
    /// Coroutine that waits until the end of the frame and then reapplies CurrentState, including a
    /// re-sort.
    /// </summary>
    IEnumerator LateStart()
    {
        yield return new WaitForEndOfFrame();
        ChangeState(CurrentState);
    }

    /// <summary>
    /// Central state switch. Every call first hides all action buttons and the state-specific
    /// blocks of the detail view, then turns on only what the new state needs, shows a jewel in the
    /// detail view and redraws the rows with a default row state. isReSort false keeps the current
    /// list order and scroll; JewelClicked and the centre and right handlers pass false when moving
    /// between candidate states.
    /// </summary>
    public void ChangeState(SettingJewelryState state, bool isReSort = true)
    {
        // 진화레벨업 판별을 위한 비활성화
        Sort2Popup.collider.enabled = false;

        // Sort2Popup is disabled and dimmed to alpha 0.4, with its labels replaced by placeholder
        // text, in every state; only LEVELUP with bit 1 of the jewel state clear turns it back on.
        foreach(var item in Sort2Popup.transform.GetComponentsInChildren<UIWidget>())
        {
            item.alpha = 0.4f;

            if(item is UILabel)
            {
                (item as UILabel).text = TableManager.ParseUICode("Hero_UI_72");
            }
        }

        CommonJewelInfo.BasicDesc.SetActive(false);
        CommonJewelInfo.LevelUpDesc.SetActive(false);
        CommonJewelInfo.BasicDefault.SetActive(false);
        CommonJewelInfo.BasicEvolution.SetActive(false);
        CenterLabel.SetActive(false);
        LeftButton.gameObject.SetActive(false);
        LeftCostButton.gameObject.SetActive(false);
        CenterButton.gameObject.SetActive(false);
        CenterCostButton.gameObject.SetActive(false);
        RightButton.gameObject.SetActive(false);
        RightCostButton.gameObject.SetActive(false);

        // Runs after the dimming loop, so in LEVELUP its type label replaces the placeholder text
        // just written.
        SetSortPopupState(state);

        // CurrentState is set before the switch so that SortList, called at the end, filters for
        // the new state.
        CurrentState = state;

        switch(CurrentState)
        {
            case SettingJewelryState.EMPTY:
                {
                    CommonJewelInfo.BasicDesc.SetActive(true);
                    CommonJewelInfo.BasicDefault.SetActive(true);

                    CenterLabel.SetActive(true);

                    CommonJewelInfo.SetEmptyJewel();
                    UpdateJewelList(Common_JewelSimple.State.SELECTABLE);
                }
                break;
            case SettingJewelryState.DEFAULT:
                {
                    CommonJewelInfo.BasicDesc.SetActive(true);
                    CommonJewelInfo.BasicDefault.SetActive(true);

                    CenterLabel.SetActive(false);

                    // GetJewelState returns bit flags tested through nested masks: 0 or 2 gives
                    // level-up plus change, 1 the evolve cost button, 3 the promotion cost button
                    // plus change, 7 a left button plus change, and 15 only the centre button.
                    int jewelState = TableManager.GetJewelState(EquipJewelInfo, UseJewelInfoGIDList);

                    if((jewelState & 3) == 3)
                    {
                        // 영웅 기여도 필요, 재화 필요
                        if((jewelState & 4) == 4)
                        {
                            if((jewelState & 8) == 8)
                            {
                                // 계승 필요
                                CenterButton.gameObject.SetActive(true);
                                CenterButton.GetComponentInChildren<UILabel>().text = TableManager.ParseUICode("Enchant_UI_13");
                            }
                            else
                            {
                                // 계승 가능
                                LeftButton.gameObject.SetActive(true);
                                LeftButton.GetComponentInChildren<UILabel>().text = TableManager.ParseUICode("Jewel_5");
                                RightButton.gameObject.SetActive(true);
                                RightButton.GetComponentInChildren<UILabel>().text = TableManager.ParseUICode("Enchant_UI_13");
                            }
                        }
                        else
                        {
                            // 초월
                            LeftCostButton.gameObject.SetActive(true);
                            LeftCostButton.transform.FindChild("CenterLabel").GetComponent<UILabel>().text = TableManager.ParseUICode("Jewel_Craft_08");
                            // Promotion price comes from the first goods row of category 45, the
                            // same row LeftButtonClicked checks and charges.
                            RowDataContainer.Goods.DataSegment promotionGoodsData = TableManager.GetGoodsByCategory(45)[0];
                            Singleton<GameManager>.instance.UIManager.SetIcon(LeftCostButton.transform.FindChild("Icon").GetComponent<UISprite>(), Util.GetCurrencyIconSpriteName(promotionGoodsData.Currency));
                            int originalPrice = Singleton<GameManager>.instance.NetdataManager.GetGoodsPrice(promotionGoodsData);
                            Singleton<GameManager>.instance.UIManager.SetCurrencyCountLabel(LeftCostButton.transform.FindChild("CostLabel").GetComponent<UILabel>(), promotionGoodsData.Currency, originalPrice);
                            // 교체 가능
                            RightButton.gameObject.SetActive(true);
                            RightButton.GetComponentInChildren<UILabel>().text = TableManager.ParseUICode("Enchant_UI_13");
                        }
                    }
                    else
                    {
                        // 진화
                        if((jewelState & 1) == 1)
                        {
                            LeftCostButton.gameObject.SetActive(true);
                            LeftCostButton.transform.FindChild("CenterLabel").GetComponent<UILabel>().text = TableManager.ParseUICode("Enchant_UI_12");
                            Singleton<GameManager>.instance.UIManager.SetIcon(LeftCostButton.transform.FindChild("Icon").GetComponent<UISprite>(), Util.GetCurrencyIconSpriteName(CURRENCY_TYPE.GOLD));
                            RightButton.gameObject.SetActive(true);
                            RightButton.GetComponentInChildren<UILabel>().text = TableManager.ParseUICode("Enchant_UI_13");
                            // Evolution cost is the NeedGold of the EnchantExp row for the next
                            // grade at level 0; for a grade 2 jewel that is row (3, 0).
                            RowDataContainer.EnchantExp.DataSegment expData = TableManager.GetEnchantExp(EquipJewelInfo.grade + 1, 0);
                            Singleton<GameManager>.instance.UIManager.SetCurrencyCountLabel(LeftCostButton.transform.FindChild("CostLabel").GetComponent<UILabel>(), CURRENCY_TYPE.GOLD, expData.NeedGold);

                            // Evolution swaps the default block of the detail view for the
                            // evolution block.
                            CommonJewelInfo.BasicEvolution.SetActive(true);
                            CommonJewelInfo.BasicDefault.SetActive(false);
                        }
                        else
                        {
                            // 레벨업
                            LeftButton.gameObject.SetActive(true);
                            LeftButton.GetComponentInChildren<UILabel>().text = TableManager.ParseUICode("Hero_UI_13");
                            CommonJewelInfo.BasicDefault.SetActive(true);
                            RightButton.gameObject.SetActive(true);
                            RightButton.GetComponentInChildren<UILabel>().text = TableManager.ParseUICode("Enchant_UI_13");
                        }
                    }

                    // DEFAULT always redisplays the equipped jewel and drops any candidate
                    // selection.
                    SetJewel(EquipJewelInfo, ItemJewelData);
                    SelectedItemGID = 0;
                    UpdateJewelList(Common_JewelSimple.State.NONE);
                }
                break;
            case SettingJewelryState.TEMPSET:
                {
                    CommonJewelInfo.BasicDesc.SetActive(true);
                    CommonJewelInfo.BasicDefault.SetActive(true);

                    // With an empty slot only the centre equip button is offered. With an occupied
                    // slot the left button equips the candidate and the right cost button rerolls
                    // at an exchange price.
                    if (TableManager.IsEmptyJewel(EquipJewelInfo))
                    {
                        LeftButton.gameObject.SetActive(false);
                        LeftCostButton.gameObject.SetActive(false);
                        CenterButton.gameObject.SetActive(true);
                        CenterButton.GetComponentInChildren<UILabel>().text = TableManager.ParseUICode("Enchant_UI_15");
                        RightButton.gameObject.SetActive(false);

                        CenterLabel.SetActive(false);

                        SetJewel(SelectedItemGID);
                        UpdateJewelList(Common_JewelSimple.State.SELECTABLE);
                    }
                    else
                    {
                        LeftButton.gameObject.SetActive(true);
                        RightCostButton.gameObject.SetActive(true);
                        CenterLabel.SetActive(false);

                        LeftButton.GetComponentInChildren<UILabel>().text = TableManager.ParseUICode("Enchant_UI_13");

                        RightCostButton.transform.FindChild("CenterLabel").GetComponent<UILabel>().text = TableManager.ParseUICode("Jewel_Craft_07");
                        // The exchange price is keyed by the equipped jewel's grade and its Shine
                        // value from EnchantStatus; RightButtonClicked looks up the same row when
                        // charging.
                        RowDataContainer.EnchantStatus.DataSegment status = TableManager.GetEnchantStatusByID(EquipJewelInfo.idx);
                        RowDataContainer.EnchantExchangePrice.DataSegment exchangePrice = TableManager.GetEnchantExchangePriceByGrade(EquipJewelInfo.grade, status.Shine);
                        Singleton<GameManager>.instance.UIManager.SetIcon(RightCostButton.transform.FindChild("Icon").GetComponent<UISprite>(), Util.GetCurrencyIconSpriteName(exchangePrice.Exchange_Type, exchangePrice.Exchange_Value));
                        int originalPrice = exchangePrice.Exchange_Count;
                        Singleton<GameManager>.instance.UIManager.SetCurrencyCountLabel(RightCostButton.transform.FindChild("CostLabel").GetComponent<UILabel>(), exchangePrice.Exchange_Type, originalPrice, exchangePrice.Exchange_Value);

                        // SetJewel by gid reads the jewel's idx directly, so SelectedItemGID must
                        // name a jewel present in the inventory here.
                        SetJewel(SelectedItemGID);
                        UpdateJewelList(Common_JewelSimple.State.SELECTABLE);

                        // The reroll button is disabled once the equipped jewel has any super
                        // grade.
                        if (EquipJewelInfo.superGrade > 0)
                        {
                            RightCostButton.collider.enabled = false;
                            RightCostButton.EnableColor(false);
                        }
                        else
                        {
                            RightCostButton.collider.enabled = true;
                            RightCostButton.EnableColor(true);
                        }
                    }
                }
                break;
            case SettingJewelryState.LEVELUP:
                {
                    CommonJewelInfo.LevelUpDesc.SetActive(true);
                    CommonJewelInfo.BasicDefault.SetActive(true);

                    // The left cost button shows the gold for the current feed list, and the right
                    // button cancels back to DEFAULT.
                    LeftCostButton.gameObject.SetActive(true);
                    SetLeftCostButton();

                    RightButton.gameObject.SetActive(true);
                    RightButton.GetComponentInChildren<UILabel>().text = TableManager.ParseUICode("N_D_UI_40");

                    // The type popup is usable only while bit 1 is clear; SortList uses the same
                    // test to decide whether to skip part-type filtering.
                    if ((TableManager.GetJewelState(EquipJewelInfo, UseJewelInfoGIDList) & 1) != 1)
                    {
                        Sort2Popup.collider.enabled = true;
                        foreach(var item in Sort2Popup.transform.GetComponentsInChildren<UIWidget>())
                        {
                            item.alpha = 1f;
                        }
                    }

                    // The cost label and level-up view are built before UseJewelInfoGIDList is
                    // cleared, and UpdateUseJewelDataList then receives the emptied list.
                    SetLevelUpJewel();
                    UseJewelInfoGIDList.Clear();
                    UpdateUseJewelDataList();

                    UpdateJewelList(Common_JewelSimple.State.SELECTABLE);
                }
                break;
            case SettingJewelryState.CHANGE:
                {
                    // CHANGE shows the equipped jewel with a centre button that returns to
                    // DEFAULT, and list rows become selectable so a click moves to TEMPSET.
                    CommonJewelInfo.BasicDesc.SetActive(true);
                    CommonJewelInfo.BasicDefault.SetActive(true);

                    LeftButton.gameObject.SetActive(false);
                    LeftCostButton.gameObject.SetActive(false);
                    CenterButton.gameObject.SetActive(true);
                    CenterButton.GetComponentInChildren<UILabel>().text = TableManager.ParseUICode("N_D_UI_40");
                    RightButton.gameObject.SetActive(false);

                    CenterLabel.SetActive(false);

                    SetJewel(EquipJewelInfo, ItemJewelData);
                    UpdateJewelList(Common_JewelSimple.State.SELECTABLE);
                }
                break;
        }
        
        if(isReSort) SortList();
    }

    /// <summary>
    /// Resets the sort for the new state: LEVELUP lists descending with jewel type NONE, every
    /// other state ascending with the type left unchanged. Labels are set from items at the enum's
    /// index, so they rely on the item order built in SetData.
    /// </summary>
    void SetSortPopupState(SettingJewelryState state)
    {
        switch(state)
        {
            case SettingJewelryState.LEVELUP:
                {
                    CurrentSortOption1 = SortOptionType1.DescendingOrder;
                    CurrentSortOption2 = JEWEL_TYPE.NONE;

                    var label = Sort2Popup.GetComponentInChildren<UILabel>();
                    if (null != label)
                    {
                        label.text = Sort2Popup.items[(int)CurrentSortOption2];
                    }
                }
                break;
            default:
                {
                    CurrentSortOption1 = SortOptionType1.AscendingOrder;
                }
                break;
        }

        var popupLabel = Sort1Popup.GetComponentInChildren<UILabel>();
        if (null != popupLabel)
        {
            popupLabel.text = Sort1Popup.items[(int)CurrentSortOption1];
        }
    }

    /// <summary>
    /// Looks up the inventory jewel by gid and reads its idx directly, so the gid has to be present
    /// in NetdataManager.
    /// </summary>
    void SetJewel(long jewelGID)
    {
        LD.Jewel accJewelInfo = Singleton<GameManager>.instance.NetdataManager.GetAccJewel(jewelGID);
        SetJewel(accJewelInfo, TableManager.GetItemListByItemID(accJewelInfo.idx));
    }

    /// <summary>
    /// The feed list is passed along with the jewel to the detail view.
    /// </summary>
    void SetJewel(LD.Jewel jewelInfo, RowDataContainer.ItemList.DataSegment itemJewelData)
    {
        CommonJewelInfo.SetJewel(jewelInfo, itemJewelData, UseJewelInfoGIDList);
    }

    /// <summary>
    /// Refreshes the level-up view from the equipped jewel and the current feed list, and hands
    /// SelectAutoClick over as the handler for auto-selection.
    /// </summary>
    void SetLevelUpJewel()
    {
        CommonJewelInfo.SetLevelUpJewel(ItemJewelData, EquipJewelInfo, UseJewelInfoGIDList, SelectAutoClick);

    }

    void UpdateExp(LD.Jewel jewelInfo, RowDataContainer.ItemList.DataSegment itemJewelData)
    {
        CommonJewelInfo.UpdateExp(jewelInfo, itemJewelData, UseJewelInfoGIDList);
    }

    /// <summary>
    /// Stores the row state before redrawing so OnInitializeItem applies it to rows that are
    /// neither feed nor selected.
    /// </summary>
    void UpdateJewelList(Common_JewelSimple.State state)
    {
        defaultJewelState = state;

        JewelryWarpcotent.UpdateChildren();
    }

    void UpdateUseJewelDataList()
    {
        CommonJewelInfo.UpdateUseJewelDataList(UseJewelInfoGIDList);
    }

    /// <summary>
    /// Popup callback: the chosen item's position in popup.items becomes the SortOptionType1 value,
    /// the list is rebuilt, and the popup label shows the choice.
    /// </summary>
    public void ChangeSortOption1(GameObject gob, string select)
    {
        UIPopupList popup = gob.GetComponent<UIPopupList>();

        if(null != popup)
        {
            CurrentSortOption1 = (SortOptionType1)popup.items.IndexOf(select);

            SortList();

            var label = popup.GetComponentInChildren<UILabel>();
            if (null != label)
            {
                label.text = select;
            }
        }
    }

    /// <summary>
    /// Same as ChangeSortOption1 for the jewel type; outside LEVELUP with bit 1 clear, SortList at
    /// once overwrites the choice with the part's jewel type.
    /// </summary>
    public void ChangeSortOption2(GameObject gob, string select)
    {
        UIPopupList popup = gob.GetComponent<UIPopupList>();

        if(null != popup)
        {
            CurrentSortOption2 = (JEWEL_TYPE)popup.items.IndexOf(select);

            SortList();

            var label = popup.GetComponentInChildren<UILabel>();
            if (null != label)
            {
                label.text = select;
            }
        }
    }

    /// <summary>
    /// Rebuilds JewelInfoGIDList from Util.SortJewelInfo with the current order and type, keeps
    /// only jewels of the part's type unless levelling up freely, then resets the wrap content to
    /// the new count.
    /// </summary>
    public void SortList()
    {
        bool isOtherType = false;

        // In LEVELUP with bit 1 clear any jewel type may be fed, so the user's type choice is kept
        // and no filter runs; otherwise the type is forced to the part's JewelType.
        if (CurrentState == SettingJewelryState.LEVELUP && (TableManager.GetJewelState(EquipJewelInfo, UseJewelInfoGIDList) & 1) != 1)
            isOtherType = true;
        else if(PartsData != null)
        {
            RowDataContainer.Equipment_Parts.DataSegment partsJewelInfo = TableManager.GetEquipmentPartsByPartID(PartsData.PartsCategory);
            CurrentSortOption2 = (JEWEL_TYPE)partsJewelInfo.JewelType;
        }
    

        JewelInfoGIDList = Util.SortJewelInfo(CurrentSortOption1, CurrentSortOption2);

        if (!isOtherType)
        {
            // Filters in place: after RemoveAt the index steps back so the gid shifted into slot i
            // is checked next. Gids with no inventory data or no EnchantStatus row are kept.
            for (int i = 0; i < JewelInfoGIDList.Count; ++i)
            {
                LD.Jewel accData = Singleton<GameManager>.instance.NetdataManager.GetAccJewel(JewelInfoGIDList[i]);
                if (accData == null)
                    continue;

                RowDataContainer.EnchantStatus.DataSegment enchantStatusData = TableManager.GetEnchantStatusByID(accData.idx);
                if (enchantStatusData == null)
                    continue;

                if (enchantStatusData.JewelType != (int)CurrentSortOption2)
                {
                    JewelInfoGIDList.RemoveAt(i);
                    --i;
                }
            }
        }

        // EmptyLabel is shown only when no gid is left after sorting and filtering.
        if (JewelInfoGIDList.Count == 0)
        {
            EmptyLabel.gameObject.SetActive(true);
        }
        else
        {
            EmptyLabel.gameObject.SetActive(false);
        }

        // The wrap content gets the new count, then is redrawn, re-clipped and re-laid out for the
        // current scroll position.
        JewelryWarpcotent.SetMinMaxIndex(JewelInfoGIDList.Count);
        JewelryWarpcotent.UpdateChildren();
        JewelryWarpcotent.ResetClipping();
        JewelryWarpcotent.SortBasedOnScrollMovement();
    }

    /// <summary>
    /// Handles a click on a list item according to CurrentState; in DEFAULT clicks do nothing. A
    /// click sound plays in every state.
    /// </summary>
    void JewelClicked(GameObject go)
    {
        Common_JewelSimple jewelInfo = go.GetComponent<Common_JewelSimple>();

        NGUITools.PlaySound(Singleton<GameManager>.instance.UIManager.UISoundList[0]);

        switch (CurrentState)
        {
            case SettingJewelryState.EMPTY:
                {
                    // EMPTY and CHANGE mark the clicked jewel as candidate and move to TEMPSET
                    // without re-sorting, so the list stays where the user clicked.
                    SelectedItemGID = jewelInfo.JewelInfo.gid;
                    jewelInfo.ChangeState(Common_JewelSimple.State.SELECTED);
                    ChangeState(SettingJewelryState.TEMPSET, false);
                }
                break;
            case SettingJewelryState.DEFAULT:
                {} 
                break;
            case SettingJewelryState.TEMPSET:
                {
                    // Clicking the selected candidate again deselects it and falls back to EMPTY
                    // or CHANGE depending on the slot; clicking another jewel makes that one the
                    // candidate.
                    if (jewelInfo.CurrentState == Common_JewelSimple.State.SELECTED)
                    {
                        SelectedItemGID = 0;

                        if (TableManager.IsEmptyJewel(EquipJewelInfo))
                            ChangeState(SettingJewelryState.EMPTY, false);
                        else
                            ChangeState(SettingJewelryState.CHANGE, false);
                    }
                    else
                    {
                        SelectedItemGID = jewelInfo.JewelInfo.gid;
                        ChangeState(SettingJewelryState.TEMPSET, false);
                    }
                }
                break;
            case SettingJewelryState.LEVELUP:
                {
                    // Toggles feed membership. Adding is refused once bit 1 of the jewel state is
                    // set for the current feed list, so feeding stops there; removing is always
                    // allowed.
                    if (UseJewelInfoGIDList.Contains(jewelInfo.JewelInfo.gid) == true)
                    {
                        UseJewelInfoGIDList.Remove(jewelInfo.JewelInfo.gid);
                        jewelInfo.ChangeState(Common_JewelSimple.State.SELECTABLE);

                        // After each change the exp preview, the level-up view and the feed view
                        // are refreshed in this order.
                        UpdateExp(EquipJewelInfo, ItemJewelData);
                        SetLevelUpJewel();
                        UpdateUseJewelDataList();
                    }
                    else
                    {
                        int result = TableManager.GetJewelState(EquipJewelInfo, UseJewelInfoGIDList);
                        if ((result & 1) != 1)
                        {
                            UseJewelInfoGIDList.Add(jewelInfo.JewelInfo.gid);
                            jewelInfo.ChangeState(Common_JewelSimple.State.CHECK);
                            UpdateExp(EquipJewelInfo, ItemJewelData);
                            SetLevelUpJewel();
                            UpdateUseJewelDataList();
                        }
                    }

                    // The gold cost label follows every click, whether or not the feed list
                    // changed.
                    SetLeftCostButton();
                }
                break;
            case SettingJewelryState.CHANGE:
                {
                    SelectedItemGID = jewelInfo.JewelInfo.gid;
                    jewelInfo.ChangeState(Common_JewelSimple.State.SELECTED);
                    ChangeState(SettingJewelryState.TEMPSET, false);
                }
                break;
        }
    }

    /// <summary>
    /// Opens the super grade panel for the equipped jewel in this character group's part.
    /// </summary>
    void ShowJewelSuperGradePanel()
    {
        GameObject superGradePanel = Singleton<GameManager>.instance.UIManager.ShowPanel(UI_PANEL.JEWEL_SUPER_GRADE_PANEL);
        superGradePanel.GetComponent<JewelSuperGradePanel>().SetJewelSuperGradeInEquip(EquipJewelInfo, CharData.Evolution_Group_Index, PartsData.PartsCategory);
    }

    /// <summary>
    /// Acts on the left button by state; in DEFAULT the jewel state chooses between super grade,
    /// promotion, evolution and entering LEVELUP.
    /// </summary>
    public void LeftButtonClicked()
    {
        switch(CurrentState)
        {
            case SettingJewelryState.DEFAULT:
                {
                    int state = TableManager.GetJewelState(EquipJewelInfo, UseJewelInfoGIDList);

                    // Masks are tested from widest to narrowest because they overlap: a state of 7
                    // also matches 3 and 1, so testing 1 first would send it to evolution.
                    if ((state & 7) == 7)
                    {
                        // The next super grade's NeedAccountLevel is compared with the account
                        // level; if the account is below it an error names the target grade and
                        // required level. With no row for the next grade the check passes.
                        var superGradeData = TableManager.GetEnchantStatusSuper(EquipJewelInfo.superGrade + 1);
                        if (superGradeData != null && superGradeData.NeedAccountLevel > Singleton<GameManager>.instance.NetdataManager.GetAccount().level)
                        {
                            Singleton<GameManager>.instance.PopupManager.ShowMessageByCode("Jewel_Super_Error", new object[] { (EquipJewelInfo.superGrade + 1).ToString(), superGradeData.NeedAccountLevel.ToString() }, null, null, true);
                        }
                        else
                        {
                            // The first super grade goes through a warning popup whose confirm
                            // opens the panel; later grades open it directly.
                            if(EquipJewelInfo.superGrade == 0)
                            {
                                Singleton<GameManager>.instance.PopupManager.ShowMessageByCode("Jewel_Super_Warning", null, ShowJewelSuperGradePanel, null, true);
                            }
                            else
                            {
                                ShowJewelSuperGradePanel();
                            }
                        }
                    }
                    else if ((state & 3) == 3)
                    {
                        // If the category 45 price cannot be paid the message offers the currency
                        // shop; otherwise a buy confirmation sends EFJewelPromotion for this
                        // character group and part.
                        RowDataContainer.Goods.DataSegment promotionGoodsData = TableManager.GetGoodsByCategory(45)[0];
                        int originalPrice = Singleton<GameManager>.instance.NetdataManager.GetGoodsPrice(promotionGoodsData);
                        if (!Singleton<GameManager>.instance.NetdataManager.CheckCurrency(promotionGoodsData.Currency, originalPrice))
                        {
                            Singleton<GameManager>.instance.PopupManager.ShowMessageByCode("Not_Enough_Move_Shop", new object[] { Util.GetCurrencyName(promotionGoodsData.Currency), Util.GetCurrencyName(promotionGoodsData.Currency) }, () =>
                            {
                                Util.ShowCurrencyShop(promotionGoodsData.Currency);
                            }, null);
                        }
                        else
                        {
                            Singleton<GameManager>.instance.PopupManager.ShowBuyMessageByCode("Jewel_Promotion", promotionGoodsData.Currency, originalPrice, null, () =>
                            {
                                LD.EFJewelPromotion.Req req = new LD.EFJewelPromotion.Req();
                                req.charGrp = CharData.Evolution_Group_Index;
                                req.parts = PartsData.PartsCategory;

                                req.SetCallBack(JewelPromotion);

                                Singleton<GameManager>.instance.NetworkManager.Send(NetworkManager.HTTPServerType.ServerType_Game, req);
                            }, null, true);
                        }
                    }
                    else if ((state & 1) == 1)
                    {
                        // If expData is null the currency check is skipped and the evolution
                        // request is still sent.
                        RowDataContainer.EnchantExp.DataSegment expData = TableManager.GetEnchantExp(EquipJewelInfo.grade + 1, 0);
                        if (expData != null && !Singleton<GameManager>.instance.NetdataManager.CheckCurrency(1, expData.NeedGold))
                        {
                            string unitName = Util.GetCurrencyName(CURRENCY_TYPE.GOLD);

                            Singleton<GameManager>.instance.PopupManager.ShowMessageByCode("Not_Enough_Move_Shop", new object[] { unitName, unitName }, () =>
                            {
                                Util.ShowCurrencyShop(CURRENCY_TYPE.GOLD);
                            }, null);
                        }
                        else
                        {
                            LD.EFJewelEvol.Req req = new LD.EFJewelEvol.Req();
                            req.charGrp = CharData.Evolution_Group_Index;
                            req.parts = PartsData.PartsCategory;

                            req.SetCallBack(JewelEvol);

                            Singleton<GameManager>.instance.NetworkManager.Send(NetworkManager.HTTPServerType.ServerType_Game, req);
                        }
                    }
                    else
                    {
                        // None of the masks matched, so the left button enters LEVELUP with a
                        // re-sort.
                        ChangeState(SettingJewelryState.LEVELUP);
                    }
                }
                break;

            case SettingJewelryState.TEMPSET:
                {
                    // Equipping a candidate over an occupied slot needs confirmation; the request
                    // with INVEN_JEWEL is sent only from the confirm callback.
                    Singleton<GameManager>.instance.PopupManager.ShowMessageByCode("Jewel_Change_Alret", null, () =>
                    {
                        LD.EFJewelEquip.Req req = new LD.EFJewelEquip.Req();
                        req.charGrp = CharData.Evolution_Group_Index;
                        req.parts = PartsData.PartsCategory;
                        req.itemGid = SelectedItemGID;
                        req.replaceType = LD.EFJewelEquip.Req.ReplaceType.INVEN_JEWEL;

                        req.SetCallBack(JewelEquip);

                        Singleton<GameManager>.instance.NetworkManager.Send(NetworkManager.HTTPServerType.ServerType_Game, req);
                    }, null);
                }
                break;
            case SettingJewelryState.LEVELUP:
                {
                    // An empty feed list does nothing.
                    if(UseJewelInfoGIDList.Count == 0)
                    {
                    }
                    else
                    {
                        // The total upgrade gold for all feed jewels is checked first;
                        // CheckImportantJewel then gets the feed list and the callback that sends
                        // EFJewelEnchant with every feed gid.
                        if (!Singleton<GameManager>.instance.NetdataManager.CheckCurrency(1, TableManager.GetJewelNeedUpgradeGold(UseJewelInfoGIDList)))
                        {
                            string unitName = Util.GetCurrencyName(CURRENCY_TYPE.GOLD);

                            Singleton<GameManager>.instance.PopupManager.ShowMessageByCode("Not_Enough_Move_Shop", new object[] { unitName, unitName }, () =>
                            {
                                Util.ShowCurrencyShop(CURRENCY_TYPE.GOLD);
                            }, null);
                        }
                        else
                        {
                            Singleton<GameManager>.instance.NetdataManager.CheckImportantJewel(UseJewelInfoGIDList,() =>
                            {
                                LD.EFJewelEnchant.Req req = new LD.EFJewelEnchant.Req();
                                req.charGrp = CharData.Evolution_Group_Index;
                                req.parts = PartsData.PartsCategory;

                                foreach (var id in UseJewelInfoGIDList)
                                {
                                    req.itemGids.Add(id);
                                }

                                req.SetCallBack(JewelEnchant);

                                Singleton<GameManager>.instance.NetworkManager.Send(NetworkManager.HTTPServerType.ServerType_Game, req);
                            });
                        }
                    }
                }
                break;
        }
    }

    /// <summary>
    /// DEFAULT and CHANGE toggle into each other. In TEMPSET the centre button only equips into an
    /// empty slot, using the EMPTY_SLOT replace type without confirmation.
    /// </summary>
    public void CenterButtonClicked()
    {
        switch(CurrentState)
        {
            case SettingJewelryState.DEFAULT:
                {
                    ChangeState(SettingJewelryState.CHANGE, false);
                }
                break;
            case SettingJewelryState.CHANGE:
                {
                    ChangeState(SettingJewelryState.DEFAULT, false);
                }
                break;

            case SettingJewelryState.TEMPSET:
                {
                    if (TableManager.IsEmptyJewel(EquipJewelInfo))
                    {
                        LD.EFJewelEquip.Req req = new LD.EFJewelEquip.Req();
                        req.charGrp = CharData.Evolution_Group_Index;
                        req.parts = PartsData.PartsCategory;
                        req.itemGid = SelectedItemGID;
                        req.replaceType = LD.EFJewelEquip.Req.ReplaceType.EMPTY_SLOT;

                        req.SetCallBack(JewelEquip);

                        Singleton<GameManager>.instance.NetworkManager.Send(NetworkManager.HTTPServerType.ServerType_Game, req);
                    }
                }
                break;
        }
    }

    /// <summary>
    /// DEFAULT opens CHANGE, TEMPSET rerolls through the candidate after a priced confirmation, and
    /// LEVELUP drops the feed selection and returns to DEFAULT with a re-sort.
    /// </summary>
    public void RightButtonClicked()
    {
        switch (CurrentState)
        {
            case SettingJewelryState.DEFAULT:
                {
                    ChangeState(SettingJewelryState.CHANGE, false);
                }
                break;

            case SettingJewelryState.TEMPSET:
                {
                    // The price is recomputed from the same tables ChangeState used for the cost
                    // label, so the charged amount matches the one shown.
                    RowDataContainer.EnchantStatus.DataSegment status = TableManager.GetEnchantStatusByID(EquipJewelInfo.idx);
                    RowDataContainer.EnchantExchangePrice.DataSegment exchangePrice = TableManager.GetEnchantExchangePriceByGrade(EquipJewelInfo.grade, status.Shine);
                    int originalPrice = exchangePrice.Exchange_Count;

                    Singleton<GameManager>.instance.PopupManager.ShowBuyMessageByCode("Jewel_Exchange", exchangePrice.Exchange_Type, originalPrice, null,() =>
                    {
                        // 보석 교체
                        LD.EFJewelEquip.Req req = new LD.EFJewelEquip.Req();
                        req.charGrp = CharData.Evolution_Group_Index;
                        req.parts = PartsData.PartsCategory;
                        req.itemGid = SelectedItemGID;
                        req.replaceType = LD.EFJewelEquip.Req.ReplaceType.JEWEL_REROLL;

                        req.SetCallBack(JewelEquip);

                        Singleton<GameManager>.instance.NetworkManager.Send(NetworkManager.HTTPServerType.ServerType_Game, req);
                    }, null, true);
                }
                break;

            case SettingJewelryState.LEVELUP:
                {
                    UseJewelInfoGIDList.Clear();
                    ChangeState(SettingJewelryState.DEFAULT);
                }
                break;
        }
    }

    /// <summary>
    /// Sends an inventory-add request; InventoryAdd applies the reply.
    /// </summary>
    public void ExtendButtonClicked()
    {
        LD.EFInventoryAdd.Req req = new LD.EFInventoryAdd.Req();
        req.type = 5;

        req.SetCallBack(InventoryAdd);

        Singleton<GameManager>.instance.NetworkManager.Send(NetworkManager.HTTPServerType.ServerType_Game, req);
    }

    /// <summary>
    /// Stores the returned assets and jewel inventory size, then has the parent panel refresh.
    /// </summary>
    void InventoryAdd(string data)
    {
        LD.EFInventoryAdd.Ack ack = NJson.Decode<LD.EFInventoryAdd.Ack>(data);

        Singleton<GameManager>.instance.NetdataManager.SetAssetInfo(ack.asset, true);
        Singleton<GameManager>.instance.NetdataManager.SetAccLimitJewel(ack.size);

        ParentObject.UpdateInfo();
    }

    /// <summary>
    /// Shared ack for all three equip replace types. Each writes the new slot jewel and removes the
    /// used inventory jewel; a reroll also puts the swapped jewel into the inventory and updates
    /// assets, as it was paid for.
    /// </summary>
    void JewelEquip(string data)
    {
        LD.EFJewelEquip.Ack ack = NJson.Decode<LD.EFJewelEquip.Ack>(data);

        if(ack.replaceType == LD.EFJewelEquip.Req.ReplaceType.JEWEL_REROLL)
        {
            Singleton<GameManager>.instance.NetdataManager.SetJewelEquip(ack.charGrp, ack.parts, ack.jewel);
            Singleton<GameManager>.instance.NetdataManager.RemoveAccJewel(ack.itemGid);

            Singleton<GameManager>.instance.NetdataManager.SetAccJewel(ack.swapJewel);

            Singleton<GameManager>.instance.NetdataManager.SetAssetInfo(ack.asset, true);
        }
        else
        {
            Singleton<GameManager>.instance.NetdataManager.SetJewelEquip(ack.charGrp, ack.parts, ack.jewel);
            Singleton<GameManager>.instance.NetdataManager.RemoveAccJewel(ack.itemGid);
        }

        ParentObject.UpdateInfo();
    }

    /// <summary>
    /// Level-up ack. The data updates, removal of the feed jewels, return to DEFAULT and parent
    /// refresh all sit inside the action handed to the direction panel, so they run when that panel
    /// invokes it, not on receipt.
    /// </summary>
    void JewelEnchant(string data)
    {
        LD.EFJewelEnchant.Ack jewelEnchant = NJson.Decode<LD.EFJewelEnchant.Ack>(data);
        Singleton<GameManager>.instance.UIManager.ShowPanel(UI_PANEL.JEWEL_DIRECTION_PANEL, 1, new System.Action(() =>
        {
            Singleton<GameManager>.instance.NetdataManager.SetJewelEquip(jewelEnchant.charGrp, jewelEnchant.parts, jewelEnchant.jewel);
            Singleton<GameManager>.instance.NetdataManager.SetAssetInfo(jewelEnchant.asset, true);

            foreach (var id in jewelEnchant.itemGids)
            {
                Singleton<GameManager>.instance.NetdataManager.RemoveAccJewel(id);
            }

            UseJewelInfoGIDList.Clear();
            ChangeState(SettingJewelryState.DEFAULT);

            ParentObject.UpdateInfo();
        }));
    }

    /// <summary>
    /// Evolution ack shown with direction panel mode 2, with asset and equip updates deferred into
    /// the panel's action like the level-up ack.
    /// </summary>
    void JewelEvol(string data)
    {
        LD.EFJewelEvol.Ack jewelEvol = NJson.Decode<LD.EFJewelEvol.Ack>(data);
        Vector2 centerPos = Variable.GetVector2(-225, 76);
        List<Vector2> descPos = new List<Vector2>();
        descPos.Add(Variable.GetVector2(10, -111));
        // The second description position moves down 21 units per stat of the evolved jewel: with
        // 3 stats its y is -156 - 63 = -219.
        descPos.Add(Variable.GetVector2(10, -156 + (jewelEvol.jewel.stats.Count * -21)));

        Singleton<GameManager>.instance.UIManager.ShowPanel(UI_PANEL.JEWEL_DIRECTION_PANEL, 2, centerPos, descPos.ToArray(), new System.Action(() =>
        {
            Singleton<GameManager>.instance.NetdataManager.SetAssetInfo(jewelEvol.asset, true);
            Singleton<GameManager>.instance.NetdataManager.SetJewelEquip(jewelEvol.charGrp, jewelEvol.parts, jewelEvol.jewel);
            ParentObject.UpdateInfo();
        }));
    }

    /// <summary>
    /// Promotion ack applies its data at once, unlike enchant and evolution, then plays a sound and
    /// shows an upgrade effect.
    /// </summary>
    void JewelPromotion(string data)
    {
        LD.EFJewelPromotion.Ack jewelPromotion = NJson.Decode<LD.EFJewelPromotion.Ack>(data);
        NGUITools.PlaySound(Singleton<GameManager>.instance.UIManager.UISoundList[19]);
        Singleton<GameManager>.instance.NetdataManager.SetJewelEquip(jewelPromotion.charGrp, jewelPromotion.parts, jewelPromotion.jewel);
        Singleton<GameManager>.instance.NetdataManager.SetAssetInfo(jewelPromotion.asset, true);
        ParentObject.UpdateInfo();
        UIDirectionManager.ShowGetUpgradeEff(Singleton<GameManager>.instance.UIManager.UIRoot, -224, 73, this.transform.localPosition.z - 200, TableManager.ParseUICode("Item_Promo_2"), 1500);
    }

    /// <summary>
    /// Carve button handler. In TEMPSET or EMPTY it carves the selected inventory jewel and does
    /// nothing when none is selected; in other states it carves the equipped jewel in this
    /// character's part.
    /// </summary>
    void MoveCarvePanelClick(GameObject go)
    {
        // 보석함
        if (CurrentState == SettingJewelryState.TEMPSET || CurrentState == SettingJewelryState.EMPTY)
        {
            if (SelectedItemGID == 0)
                return;

            GameObject panelObj = Singleton<GameManager>.instance.UIManager.ShowPanel(UI_PANEL.JEWEL_CARVE_PANEL);
            panelObj.GetComponent<JewelCarvePanel>().SetJewelCarveInInven(Singleton<GameManager>.instance.NetdataManager.GetAccJewel(SelectedItemGID));
        }
        else
        {
            GameObject panelObj = Singleton<GameManager>.instance.UIManager.ShowPanel(UI_PANEL.JEWEL_CARVE_PANEL);
            panelObj.GetComponent<JewelCarvePanel>().SetJewelCarveInEquip(EquipJewelInfo, CharData.Evolution_Group_Index, PartsData.PartsCategory);
        }
    }

    /// <summary>
    /// Shows on the left cost button the gold needed for the current feed list; called after every
    /// feed change.
    /// </summary>
    void SetLeftCostButton()
    {
        LeftCostButton.transform.FindChild("CenterLabel").GetComponent<UILabel>().text = TableManager.ParseUICode("Enchant_UI_14");

        Singleton<GameManager>.instance.UIManager.SetIcon(LeftCostButton.transform.FindChild("Icon").GetComponent<UISprite>(), Util.GetCurrencyIconSpriteName(CURRENCY_TYPE.GOLD));

        Singleton<GameManager>.instance.UIManager.SetCurrencyCountLabel(LeftCostButton.transform.FindChild("CostLabel").GetComponent<UILabel>(), CURRENCY_TYPE.GOLD, TableManager.GetJewelNeedUpgradeGold(UseJewelInfoGIDList));
    }

    /// <summary>
    /// Opens help popup 22 with no extra argument.
    /// </summary>
    public void HelpClick()
    {
        Singleton<GameManager>.instance.UIManager.ShowHelpPopup(22, null);
    }

    /// <summary>
    /// Auto-fills the feed list by walking JewelInfoGIDList in display order. The jewel state is
    /// recomputed on every pass because each added gid changes it, and the loop stops once bit 1 is
    /// set.
    /// </summary>
    void SelectAutoClick(GameObject go)
    {
        for(int i=0; i < JewelInfoGIDList.Count; ++i)
        {
            int result = TableManager.GetJewelState(EquipJewelInfo, UseJewelInfoGIDList);
            if ((result & 1) == 1)
                break;

            if (UseJewelInfoGIDList.Contains(JewelInfoGIDList[i]))
                continue;

            if (SelectedItemGID == JewelInfoGIDList[i])
                continue;

            LD.Jewel accData = Singleton<GameManager>.instance.NetdataManager.GetAccJewel(JewelInfoGIDList[i]);
            if (accData == null)
                continue;

            // Only untouched grade 1 or 2 jewels are taken: level 0 with exp exactly equal to the
            // Accum_Need_Exp of that grade's level 0 row. Example: a grade 2 jewel at level 0
            // whose exp differs from the (2, 0) row is skipped.
            if (accData.grade != 1 && accData.grade != 2)
                continue;

            if (accData.level != 0)
                continue;

            if (accData.grade == 1 && accData.level == 0 && accData.exp != TableManager.GetEnchantExp(1, 0).Accum_Need_Exp)
                continue;

            if (accData.grade == 2 && accData.level == 0 && accData.exp != TableManager.GetEnchantExp(2, 0).Accum_Need_Exp)
                continue;

            RowDataContainer.EnchantStatus.DataSegment enchantData = TableManager.GetEnchantStatusByID(accData.idx);

            if (enchantData == null)
                continue;

            // Jewels whose EnchantStatus Shine equals 1 are never auto-picked.
            if (enchantData.Shine == 1)
                continue;

            UseJewelInfoGIDList.Add(JewelInfoGIDList[i]);
        }

        // The order is not rebuilt here; the wrap content is only redrawn so newly added feed rows
        // show CHECK.
        if (JewelInfoGIDList.Count == 0)
        {
            EmptyLabel.gameObject.SetActive(true);
        }
        else
        {
            EmptyLabel.gameObject.SetActive(false);
        }

        JewelryWarpcotent.SetMinMaxIndex(JewelInfoGIDList.Count);
        JewelryWarpcotent.UpdateChildren();
        JewelryWarpcotent.ResetClipping();
        JewelryWarpcotent.SortBasedOnScrollMovement();

        // Ends with the same refresh sequence as a manual feed click, including the gold cost
        // label.
        UpdateExp(EquipJewelInfo, ItemJewelData);
        SetLevelUpJewel();
        UpdateUseJewelDataList();

        SetLeftCostButton();
    }
}
