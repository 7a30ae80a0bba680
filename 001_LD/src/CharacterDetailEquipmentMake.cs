/*
 * Runs the crafting view for one equipment item in the character detail panel. SetData fills in
 * the target item, its owned-versus-needed count and the child material slots from the
 * Materials_Improvement table. SetBotButton then decides which of the Search and Make buttons
 * appear and which handler Make gets. A craft is sent to the game server in one of three ways: a
 * single click, a hold whose count grows in Update and PressMakeCountUp, or a fast craft built
 * from child materials. Each server reply is written to NetdataManager and then animated by
 * MakeDirAniStart, which flies clones of each child slot into the target item; moves to other
 * materials go through the parent's ChangeState and the shared MakeDataList.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Built in the scene with its widget references set in the inspector; SetData must be called
/// before any button handler runs, because every handler reads ItemListData, NeedCount and
/// ParentObject.
/// </summary>
public class CharacterDetailEquipmentMake : MonoBehaviour {
    public GameObject MaterialItemParent;
    public GameObject MaterialItemPrefab;
    public GameObject MaterialItemEffPref;
    public UILabel MaterialCount;
    /// <summary>
    /// Created lazily by SetData from MaterialItemPrefab under MaterialItemParent, then reused on
    /// later SetData calls.
    /// </summary>
    public Common_Item MaterialItem;
    public UIGrid ChildMaterialItemGrid;
    public UIButton MakeButton;
    public UILabel MakeButtonLabel;
    public UILabel MakeButtonCurrencyLabel;
    public UISprite MakeButtonCurrencyIcon;
    public UILabel MakeButtonCurrencyCountLabel;
    public UIButton SearchButton;
    public UILabel SearchButtonLabel;

    /// <summary>
    /// Holds exactly three slots, created once by SetData. Active slots sit under
    /// ChildMaterialItemGrid and parked ones sit under this object. The animation loops rely on the
    /// grid's childCount equalling the number of active slots, which are the first entries of this
    /// list.
    /// </summary>
    [HideInInspector] public List<Common_Item> ChildMaterialItemList = new List<Common_Item>();
    [HideInInspector] public LDCharacterProperty CharData;
    [HideInInspector] public CharacterDetailEquipment ParentObject;

    [HideInInspector] public RowDataContainer.ItemList.DataSegment ItemListData;
    /// <summary>
    /// How many of the target item the caller wants; it is shown as the denominator of
    /// MaterialCount and is passed on whenever the view changes state.
    /// </summary>
    [HideInInspector] public int NeedCount; 

    [HideInInspector] public RowDataContainer.Char_BasicParts.DataSegment PartsData;
    [HideInInspector] public LD.Character.Equip EquipInfo;
    
    /// <summary>
    /// The resting scale of child slots; MakeDirAniStart tweens clones from this scale up to
    /// MaterialItemParent's scale.
    /// </summary>
    private Vector3 UnSelectMaterialItemScale = new Vector3(0.72f, 0.72f, 0.72f);
    
    public UILabel CommonEquipmentTitle;
    public UILabel CommonEquipmentName;

    /// <summary>
    /// Hold-to-make state, written only by EvolutionPress, Update and PressMakeCountUp.
    /// PressMakeCount is how many crafts one release will request.
    /// </summary>
    private int PressMakeCount;
    private bool IsEvolutionButtonPress;
    private float pressStartTime;
    /// <summary>
    /// Hold timing in seconds: the first step comes 0.5 after the press, then one every 0.2. From
    /// the fifth step the schedule becomes 1.5 plus 0.1 per step beyond five.
    /// </summary>
    private float FirstPressMakeTime = 0.5f;
    private float FirstPressMakeDelay = 0.2f;
    private float SecondPressMakeTime = 1.5f;
    private float SecondPressMakeDelay = 0.1f;

    public void SetData(LDCharacterProperty charData, RowDataContainer.Char_BasicParts.DataSegment partsData, LD.Character.Equip equipInfo, RowDataContainer.ItemList.DataSegment itemListData, int needCount) {
        CharData = charData;
        // ParentObject is looked up again on every call rather than passed in, so the character
        // detail panel must already exist in UIManager.
        ParentObject = Singleton<GameManager>.instance.UIManager.GetPanel(UI_PANEL.CHARACTER_DETAIL_PANEL).GetComponent<CharacterDetailPanel>().Equipment;
        PartsData = partsData;
        EquipInfo = equipInfo;
        ItemListData = itemListData;
        NeedCount = needCount;

        // The name combines the item's parsed name with the Hero_UI_22 text and is tinted with the
        // color from Variable.GetColor(255, 38, 38).
        SetCommon(TableManager.ParseUICode(itemListData.Name) + " " + TableManager.ParseUICode("Hero_UI_22"), Variable.GetColor(255, 38, 38), TableManager.ParseUICode("Hero_UI_22"));

        // Without an equipped piece, grade and level both default to 1 for the
        // CheckUpgradeNeedLevel test further down.
        int grade = EquipInfo == null ? 1 : EquipInfo.grade;
        int lv = EquipInfo == null ? 1 : EquipInfo.level;

        int needcnt = needCount;
        LD.Item accItem = Singleton<GameManager>.instance.NetdataManager.GetAccItemByItemID(itemListData.ID);
        // An item missing from the inventory counts as zero owned.
        int accCnt = accItem == null ? 0 : accItem.count;

        if (null == MaterialItem)
        {
            GameObject matiobj = NGUITools.AddChild(MaterialItemParent, MaterialItemPrefab);
            MaterialItem = matiobj.GetComponent<Common_Item>();
            UIEventListener.Get(MaterialItem.gameObject).onClick = MaterialItemClick;
        }

        MaterialItem.SetItemDataNoNameAndColorBG(itemListData, string.Empty);

        string lblStr = string.Empty;
        // Only the owned number gets the [FF2626] tag, and only when it is below the need. For
        // example, owning 2 of 5 gives "[FF2626]2 [FFFFFF]/ 5", while owning 6 of 5 gives "6
        // [FFFFFF]/ 5".
        if (accCnt < needcnt) lblStr = "[FF2626]";
        MaterialCount.text = lblStr + accCnt.ToString() + " [FFFFFF]/ " + needcnt.ToString();
        // The three slots are made once and kept, so later SetData calls for other items reuse
        // them instead of adding more grid children.
        if (ChildMaterialItemList.Count == 0) {
            for (int i = 0; i < 3; i++) {
                GameObject commonitemobj = NGUITools.AddChild(ChildMaterialItemGrid.gameObject, MaterialItemPrefab);
                commonitemobj.transform.localScale = this.UnSelectMaterialItemScale;
                Common_Item item = commonitemobj.GetComponent<Common_Item>();
                ChildMaterialItemList.Add(item);
                UIEventListener.Get(commonitemobj).onClick = CommonItemClicked;
            }
        }
        // Every slot is hidden and moved out of the grid first, so that the Reposition call and
        // the later childCount loops only see the slots this item fills.
        foreach (Common_Item item in ChildMaterialItemList) {
            item.gameObject.SetActive(false);
            item.transform.localScale = UnSelectMaterialItemScale;
            item.transform.parent = this.gameObject.transform;
        }

        RowDataContainer.Materials_Improvement.DataSegment matImprovement = TableManager.GetMaterialsImprovementByParts(itemListData.ID);
        if (matImprovement != null) {
            int cnt = 0;
            foreach (long key in matImprovement.Material.Keys) {
                // Key 0 is skipped and uses no slot, so slots are filled in key enumeration order
                // with no gaps. PressMakeCountUp walks the keys in the same order to update the
                // same slots.
                if (key == 0) continue;

                int needChildCount = matImprovement.Material[key];
                LD.Item accChildItem = Singleton<GameManager>.instance.NetdataManager.GetAccItemByItemID(key);
                int accChildCnt = accChildItem == null ? 0 : accChildItem.count;

                string lblChildStr = accChildCnt < needChildCount ? "[FF2626]" : string.Empty;

                ChildMaterialItemList[cnt].transform.parent = ChildMaterialItemGrid.transform;
                ChildMaterialItemList[cnt].gameObject.SetActive(true);
                ChildMaterialItemList[cnt].SetItemDataNameAndColorBG(TableManager.GetItemListByItemID(key), lblChildStr + accChildCnt + " [FFFFFF]/ " + needChildCount);
                // The needed count stored here is read back later. The animations use it to decide
                // how many clones to fly from this slot, and CommonItemClicked passes it on as the
                // need when opening this material.
                ChildMaterialItemList[cnt].GetComponent<ExtraObjectScript>().data = needChildCount;
                
                Singleton<GameManager>.instance.UIManager.RemoveNewObj(ChildMaterialItemList[cnt].gameObject);
                // The slot gets UIManager's new-object marker only when all four tests pass. The
                // player must be short of this material, and the shortfall must be impossible to
                // cover by crafting it from its own children. The material must also be searchable
                // through its children, and CheckUpgradeNeedLevel must accept this character's
                // evolution group, part category, grade and level.
                if (accChildCnt < needChildCount && !Util.IsAbleMaterialEvolByChilds(key, (needChildCount - accChildCnt)) && Util.IsSearchAbleByChilds(key) && Util.CheckUpgradeNeedLevel(CharData.Evolution_Group_Index, partsData.PartsCategory, grade, lv)) {
                    Singleton<GameManager>.instance.UIManager.AddNewObj(ChildMaterialItemList[cnt].gameObject, 1f, -55f, 55f, 0, true);
                }
                else {
                    Singleton<GameManager>.instance.UIManager.RemoveNewObj(ChildMaterialItemList[cnt].gameObject);
                }
                cnt++;
            }
        }

        ChildMaterialItemGrid.Reposition();

        // Button setup comes last because SetBotButton reads the ItemListData set above.
        SetBotButton();
    }

    public void SetCommon(string name, Color nameColor, string title) {
        CommonEquipmentTitle.text = title;
        CommonEquipmentName.text = name;
        CommonEquipmentName.color = nameColor;
    }    

    /// <summary>
    /// Starts by resetting both buttons to a hidden, disabled state with labels at alpha 0.7 and
    /// centered at x 0. The branches below then turn on only what applies, so a call never keeps
    /// state from the item shown before.
    /// </summary>
    private void SetBotButton() {
        UIEventListener.Get(SearchButton.gameObject).onClick = SearchClick;

        SearchButtonLabel.alpha = 0.7f;
        MakeButtonLabel.alpha = 0.7f;
        MakeButtonCurrencyIcon.alpha = 0.7f;
        MakeButtonCurrencyCountLabel.alpha = 0.7f;
        MakeButtonCurrencyLabel.alpha = 0.7f;
        
        SearchButton.transform.localPosition = Variable.GetVector3(0, -292, 0);
        SearchButton.gameObject.SetActive(false);
        SearchButton.collider.enabled = false;
        SearchButton.EnableColor(false);

        MakeButton.transform.localPosition = Variable.GetVector3(0, -292, 0);
        MakeButton.gameObject.SetActive(false);
        MakeButton.collider.enabled = false;
        MakeButton.EnableColor(false);

        MakeButtonLabel.gameObject.SetActive(true);
        MakeButtonCurrencyIcon.gameObject.SetActive(false);
        MakeButtonCurrencyCountLabel.gameObject.SetActive(false);
        MakeButtonCurrencyLabel.gameObject.SetActive(false);

        RowDataContainer.Materials_Improvement.DataSegment matImprovement = TableManager.GetMaterialsImprovementByParts(ItemListData.ID);
        // When there is a Materials_Improvement row, the gold cost label is filled before any
        // branch runs, even though it only appears in the gold branches.
        if (matImprovement != null)
            Singleton<GameManager>.instance.UIManager.SetCurrencyCountLabel(MakeButtonCurrencyCountLabel, CURRENCY_TYPE.GOLD, matImprovement.Gold, 0);

        // When there is not enough gold, the price and currency are shown, and the purchase
        // registration goes to MakeButton. The hold handler on MakeButton is also cleared.
        if (matImprovement != null && matImprovement.Gold > 0 && !Singleton<GameManager>.instance.NetdataManager.CheckCurrency(1, matImprovement.Gold, 0)) {
            MakeButtonLabel.gameObject.SetActive(false);
            MakeButtonCurrencyIcon.gameObject.SetActive(true);
            MakeButtonCurrencyCountLabel.gameObject.SetActive(true);
            MakeButtonCurrencyLabel.gameObject.SetActive(true);           

            int price = matImprovement.Gold;
            Util.RegistCurrencyButton(CURRENCY_TYPE.GOLD, price, 0, MakeButton.gameObject, EvolutionClick);
            UIEventListener.Get(MakeButton.gameObject).onPress = null;
        }
        else if (matImprovement != null && matImprovement.Gold > 0) {
            MakeButtonLabel.gameObject.SetActive(false);
            MakeButtonCurrencyIcon.gameObject.SetActive(true);
            MakeButtonCurrencyCountLabel.gameObject.SetActive(true);
            MakeButtonCurrencyLabel.gameObject.SetActive(true);

            UIEventListener.Get(MakeButton.gameObject).onPress = EvolutionPress;
            UIEventListener.Get(MakeButton.gameObject).onClick = null;
            MakeButtonCurrencyLabel.text = TableManager.ParseUICode("Hero_UI_22");

            //소비코인 퀵제작
            if (!IsEvolutionAble(ItemListData.ID) && Util.IsAbleMaterialEvolByChilds(ItemListData.ID, 1)) {
                MakeButtonCurrencyLabel.text = TableManager.ParseUICode("Hero_UI_81");
                UIEventListener.Get(MakeButton.gameObject).onPress = null;
                UIEventListener.Get(MakeButton.gameObject).onClick = FastEvolutionClick;
            }
        }
        else {
            // With no Materials_Improvement row or no gold cost, Make keeps its plain text label
            // and uses the hold handler.
            UIEventListener.Get(MakeButton.gameObject).onPress = EvolutionPress;
            UIEventListener.Get(MakeButton.gameObject).onClick = null;
        }

        // An item that cannot be searched shows only the Make button, centered. A searchable one
        // shows Search at x -90 beside Make at x 90.
        if (!Util.IsSearchAble(ItemListData.ID)) {
            MakeButton.gameObject.SetActive(true);

            // Make stays visible but dimmed and unclickable unless the direct materials are enough
            // for one craft or child materials can make one.
            if (IsEvolutionAble(ItemListData.ID) || Util.IsAbleMaterialEvolByChilds(ItemListData.ID, 1)) {
                MakeButton.collider.enabled = true;
                MakeButton.EnableColor(true);
                MakeButtonLabel.alpha = 1f;
                MakeButtonCurrencyIcon.alpha = 1f;
                MakeButtonCurrencyCountLabel.alpha = 1f;
                MakeButtonCurrencyLabel.alpha = 1f;
            }
        }
        else {
            SearchButton.transform.localPosition = Variable.GetVector3(-90, -292, 0);
            SearchButton.gameObject.SetActive(true);
            SearchButton.collider.enabled = true;
            SearchButton.EnableColor(true);
            SearchButtonLabel.alpha = 1f;

            MakeButton.transform.localPosition = Variable.GetVector3(90, -292, 0);
            MakeButton.gameObject.SetActive(true);

            if (IsEvolutionAble(ItemListData.ID) || Util.IsAbleMaterialEvolByChilds(ItemListData.ID, 1)) {
                MakeButton.collider.enabled = true;
                MakeButton.EnableColor(true);
                MakeButtonLabel.alpha = 1f;
                MakeButtonCurrencyIcon.alpha = 1f;
                MakeButtonCurrencyCountLabel.alpha = 1f;
                MakeButtonCurrencyLabel.alpha = 1f;
            }
        }
    }

    /// <summary>
    /// Saves the current item as a history entry before switching to Search. MakeDataList is static
    /// and shared, and it is capped at eight by dropping the oldest entry before adding.
    /// </summary>
    private void SearchClick(GameObject go) {
        if (CharacterDetailEquipment.MakeDataList.Count >= 8) {
            CharacterDetailEquipment.MakeDataList.RemoveAt(0);
        }
        MakeDataClass makeData = new MakeDataClass();
        makeData.itemListData = ItemListData;
        makeData.needCount = NeedCount;
        CharacterDetailEquipment.MakeDataList.Add(makeData);

        ParentObject.ChangeState(CharacterDetailEquipment.EquipmentInfoState.Search, ItemListData, NeedCount);
    }

    /// <summary>
    /// Tapping the big item icon opens Search only for searchable items, and unlike SearchClick it
    /// adds no history entry.
    /// </summary>
    private void MaterialItemClick(GameObject go) {
        if (ItemListData == null) return;

        if (!Util.IsSearchAble(ItemListData.ID)) return;
        NGUITools.PlaySound(Singleton<GameManager>.instance.UIManager.UISoundList[0]);
        ParentObject.ChangeState(CharacterDetailEquipment.EquipmentInfoState.Search, ItemListData, NeedCount);
    }

    /// <summary>
    /// Runs only while Make is held and adds at most one step per frame. Tracing the defaults:
    /// steps land at 0.5, 0.7, 0.9, 1.1 and 1.3 seconds, which brings the count to 5, then at 1.5,
    /// 1.6, 1.7 and so on. When PressMakeCountUp finds too few materials and undoes a step, the
    /// same time test passes again on the next frame, so the count stays stuck at the highest
    /// affordable value.
    /// </summary>
    private void Update() {
        if (IsEvolutionButtonPress) {
            if (PressMakeCount >= 5 && pressStartTime + SecondPressMakeTime + SecondPressMakeDelay * (PressMakeCount - 5) < Time.time) {
                PressMakeCount++;
                PressMakeCountUp();
            }
            else if (pressStartTime + FirstPressMakeTime + FirstPressMakeDelay * (PressMakeCount) < Time.time) {
                PressMakeCount++;
                PressMakeCountUp();
            }
        }
    }

    private void EvolutionPress(GameObject go, bool state) {
        if (!state) {
            // A release within 0.5 seconds of the press counts as a tap and requests one craft. A
            // longer hold sends whatever count the held steps reached.
            if (pressStartTime + FirstPressMakeTime > Time.time) PressMakeCount = 1;
            if (PressMakeCount > 0) {
                LD.EFItemMake.Req req = new LD.EFItemMake.Req();
                req.itemId = ItemListData.ID;
                req.count = PressMakeCount;
                req.SetCallBack(ItemMake);
                Singleton<GameManager>.instance.NetworkManager.Send(NetworkManager.HTTPServerType.ServerType_Game, req, false);
            }
            // The hold state is cleared on every release, including when no request is sent, so
            // Update stops counting.
            IsEvolutionButtonPress = false;
            pressStartTime = 0f;
            PressMakeCount = 0;
        }
        else {
            IsEvolutionButtonPress = true;
            pressStartTime = Time.time;
            PressMakeCount = 0;
        }
    }

    /// <summary>
    /// Only reached through the currency button registered for the unaffordable-gold case; it
    /// always asks for exactly one craft.
    /// </summary>
    private void EvolutionClick(GameObject go) {
        LD.EFItemMake.Req req = new LD.EFItemMake.Req();
        req.itemId = ItemListData.ID;
        req.count = 1;
        req.SetCallBack(ItemMake);
        Singleton<GameManager>.instance.NetworkManager.Send(NetworkManager.HTTPServerType.ServerType_Game, req, false);
    }

    /// <summary>
    /// Writes the gained item, the spent costs and the asset changes into NetdataManager before
    /// animating. ShowMakeEff, run after the last flight, then redraws the view from the updated
    /// inventory.
    /// </summary>
    private void ItemMake(string data) {
        LD.EFItemMake.Ack ack = NJson.Decode<LD.EFItemMake.Ack>(data);

        Singleton<GameManager>.instance.NetdataManager.SetCItemInfo(ack.gain);
        Singleton<GameManager>.instance.NetdataManager.SetCItemInfoList(ack.costs);
        Singleton<GameManager>.instance.NetdataManager.SetAssetInfo(ack.asset);

        // Only the slots placed in the grid by SetData are walked, and slots with no stored need
        // are skipped.
        int materialCout = ChildMaterialItemGrid.transform.childCount;
        Debug.Log("materialCout" + materialCout);
        for (int i = 0; i < materialCout; i++) {
            Common_Item materialItem = ChildMaterialItemList[i];

            if (materialItem.gameObject.GetComponent<ExtraObjectScript>().data == null || (int)materialItem.gameObject.GetComponent<ExtraObjectScript>().data == 0) {
                continue;
            }

            // One clone is made per needed unit. For example, a slot needing 3 flies three clones,
            // started with the delays for j = 0, 1 and 2. Each clone gets its own UIPanel one
            // level above this panel so it draws over the view, and it hides its name and count
            // while flying.
            for (int j = 0; j < (int)materialItem.gameObject.GetComponent<ExtraObjectScript>().data; j++) {
                // This offset is only a first placement: MakeDirAniStart moves the clone onto the
                // source slot's world position before tweening.
                Vector3 endPos = -MaterialItemParent.gameObject.transform.localPosition - ChildMaterialItemGrid.transform.parent.localPosition + ChildMaterialItemGrid.transform.localPosition + materialItem.gameObject.transform.localPosition;
                GameObject tweenObj = NGUITools.AddChild(MaterialItemParent.gameObject, materialItem.gameObject);
                
                NGUITools.AddChild(tweenObj, MaterialItemEffPref);
                UIPanel panel = tweenObj.AddComponent<UIPanel>();
                panel.depth = this.gameObject.GetComponent<UIPanel>().depth + 1;
                tweenObj.transform.localPosition = endPos;
                tweenObj.GetComponent<Common_Item>().HideMaterialNameLabelAndCount();
                // Only the last clone of the last active slot carries a callback, so ShowMakeEff
                // runs once per craft reply.
                if (j == (int)materialItem.gameObject.GetComponent<ExtraObjectScript>().data - 1 && i == materialCout - 1) {
                    MakeDirAniStart(materialItem.gameObject, tweenObj, () => {
                        ShowMakeEff();
                    }, j);
                }
                else {
                    MakeDirAniStart(materialItem.gameObject, tweenObj, null, j);
                }
            }
        }
    }

    private void FastEvolutionClick(GameObject go) {
        LD.EFItemAutoMake.Req req = new LD.EFItemAutoMake.Req();
        req.itemId = ItemListData.ID;
        req.count = 1;
        req.SetCallBack(ItemAutoMakeCallback);
        Singleton<GameManager>.instance.NetworkManager.Send(NetworkManager.HTTPServerType.ServerType_Game, req, false);
    }

    /// <summary>
    /// The buttons are hidden at once, but the reply's inventory changes are held back until the
    /// direction panel's endCallback. Until then NetdataManager still holds the counts from before
    /// the craft, and the labels and the count read below come from them.
    /// </summary>
    private void ItemAutoMakeCallback(string data) {
        MakeButton.gameObject.SetActive(false);
        SearchButton.gameObject.SetActive(false);

        LD.EFItemAutoMake.Ack itemMakeAck = NJson.Decode<LD.EFItemAutoMake.Ack>(data);

        RowDataContainer.Materials_Improvement.DataSegment matImprovement = TableManager.GetMaterialsImprovementByParts(ItemListData.ID);
        int materialCout = ChildMaterialItemGrid.transform.childCount;
        for (int i = 0; i < materialCout; i++) {
            Common_Item materialItem = ChildMaterialItemList[i];

            if (materialItem.gameObject.GetComponent<ExtraObjectScript>().data == null || (int)materialItem.gameObject.GetComponent<ExtraObjectScript>().data == 0) {
                continue;
            }

            int needChild = matImprovement.Material[materialItem.itemListData.ID];
            LD.Item accChildItem = Singleton<GameManager>.instance.NetdataManager.GetAccItemByItemID(materialItem.itemListData.ID);
            int accChildCnt = accChildItem == null ? 0 : accChildItem.count;

            // A child that was short is shown as exactly full, because the fast craft has made the
            // missing amount; children already in stock keep their labels.
            if (accChildCnt < needChild) {
                materialItem.MaterialCount.text = needChild.ToString() + " / " + needChild.ToString();
            }
                
        }

        List<MaterialNeedCount> makeDirectionItemList = new List<MaterialNeedCount>();
        // The amount for the direction panel is the need minus the owned count, and never less
        // than 1. For example, with NeedCount 4: owning 1 gives 3, owning 4 or more gives 1.
        int has = Singleton<GameManager>.instance.NetdataManager.GetAccItemCountByItemID(ItemListData.ID);
        if (NeedCount - has <= 0) {    //퀵으로 진화시켰는데 하나도없을경우 최소한 한개는 만들었을테니 여기서 foreach 돌면 안될거같아서)      
            Util.SetFastEvolMaterialList(makeDirectionItemList, ItemListData.ID, 1);
        }
        else {
            Util.SetFastEvolMaterialList(makeDirectionItemList, ItemListData.ID, NeedCount - has);
        }

        GameObject panel = Singleton<GameManager>.instance.UIManager.ShowPanel(UI_PANEL.MAKE_DIRECTION_PANEL);
        panel.GetComponent<MakeDirectionPanel>().ShowEquipFastEvol(ParentObject, makeDirectionItemList, CharData, PartsData, EquipInfo);
        // The stored reply is written to NetdataManager only when the direction panel finishes.
        // The same child-to-target flight as ItemMake then starts, ending in ShowMakeEff.
        panel.GetComponent<MakeDirectionPanel>().endCallback = () => {
            Singleton<GameManager>.instance.NetdataManager.SetCItemInfo(itemMakeAck.gain);
            Singleton<GameManager>.instance.NetdataManager.SetCItemInfoList(itemMakeAck.costs);
            Singleton<GameManager>.instance.NetdataManager.SetAssetInfo(itemMakeAck.asset);

            Debug.Log("materialCout" + materialCout);
            for (int i = 0; i < materialCout; i++) {
                Common_Item materialItem = ChildMaterialItemList[i];

                if (materialItem.gameObject.GetComponent<ExtraObjectScript>().data == null || (int)materialItem.gameObject.GetComponent<ExtraObjectScript>().data == 0) {
                    continue;
                }

                for (int j = 0; j < (int)materialItem.gameObject.GetComponent<ExtraObjectScript>().data; j++) {
                    Vector3 endPos = -MaterialItemParent.gameObject.transform.localPosition - ChildMaterialItemGrid.transform.parent.localPosition + ChildMaterialItemGrid.transform.localPosition + materialItem.gameObject.transform.localPosition;
                    GameObject tweenObj = NGUITools.AddChild(MaterialItemParent.gameObject, materialItem.gameObject);

                    NGUITools.AddChild(tweenObj, MaterialItemEffPref);
                    UIPanel tweenPanel = tweenObj.AddComponent<UIPanel>();
                    tweenPanel.depth = this.gameObject.GetComponent<UIPanel>().depth + 1;

                    tweenObj.transform.localPosition = endPos;
                    tweenObj.GetComponent<Common_Item>().HideMaterialNameLabelAndCount();
                    if (j == (int)materialItem.gameObject.GetComponent<ExtraObjectScript>().data - 1 && i == materialCout - 1) {
                        MakeDirAniStart(materialItem.gameObject, tweenObj, () => {
                            ShowMakeEff();
                        }, j);
                    }
                    else {
                        MakeDirAniStart(materialItem.gameObject, tweenObj, null, j);
                    }
                }
            }
        };
    }

    #region move effect
    /// <summary>
    /// Plays the crafting flight for MakeItemID at a depth supplied by the caller, for use from
    /// outside this view. It ends in MakeDirectionEnd instead of a state change.
    /// </summary>
    public void MakeDirection(int panelDepth, long MakeItemID, int needCount) {
        MakeButton.gameObject.SetActive(false);
        SearchButton.gameObject.SetActive(false);

        // The target count starts at "0 / need" and is set to full by MakeDirectionEnd once the
        // last clone lands.
        MaterialCount.text = "0 / " + needCount.ToString();

        // The target icon gets its own UIPanel one level above panelDepth, so the clones, drawn at
        // panelDepth itself, pass underneath it.
        if (MaterialItem.GetComponent<UIPanel>() == null) {
            MaterialItem.gameObject.AddComponent<UIPanel>().depth = panelDepth + 1;
        }
        else MaterialItem.GetComponent<UIPanel>().depth = panelDepth + 1;

        RowDataContainer.Materials_Improvement.DataSegment matImprovement = TableManager.GetMaterialsImprovementByParts(MakeItemID);
        int materialCout = ChildMaterialItemGrid.transform.childCount;

        for (int i = 0; i < materialCout; i++) {
            Common_Item materialItem = ChildMaterialItemList[i];

            if (materialItem.gameObject.GetComponent<ExtraObjectScript>().data == null || (int)materialItem.gameObject.GetComponent<ExtraObjectScript>().data == 0) {
                continue;
            }

            int needChild = matImprovement.Material[materialItem.itemListData.ID];
            LD.Item accChildItem = Singleton<GameManager>.instance.NetdataManager.GetAccItemByItemID(materialItem.itemListData.ID);
            int accChildCnt = accChildItem == null ? 0 : accChildItem.count;

            if (accChildCnt < needChild) {
                materialItem.MaterialCount.text = needChild.ToString() + " / " + needChild.ToString();
            }

            for (int j = 0; j < (int)materialItem.gameObject.GetComponent<ExtraObjectScript>().data; j++) {
                Vector3 endPos = -MaterialItemParent.gameObject.transform.localPosition - ChildMaterialItemGrid.transform.parent.localPosition + ChildMaterialItemGrid.transform.localPosition + materialItem.gameObject.transform.localPosition;
                GameObject tweenObj = NGUITools.AddChild(MaterialItemParent.gameObject, materialItem.gameObject);

                NGUITools.AddChild(tweenObj, MaterialItemEffPref);
                UIPanel panel = tweenObj.AddComponent<UIPanel>();
                panel.depth = panelDepth;

                tweenObj.transform.localPosition = endPos;
                tweenObj.GetComponent<Common_Item>().HideMaterialNameLabelAndCount();
                if (j == (int)materialItem.gameObject.GetComponent<ExtraObjectScript>().data - 1 && i == materialCout - 1) {
                    MakeDirAniStart(materialItem.gameObject, tweenObj, () => {
                        MakeDirectionEnd(MakeItemID, needCount, panelDepth);
                    }, j);
                }
                else {
                    MakeDirAniStart(materialItem.gameObject, tweenObj, null, j);
                }
            }
        }
    }

    /// <summary>
    /// Flies a clone from its source slot to MaterialItemParent's origin. Both the scale and the
    /// position tweens take 0.17 seconds after a delay of 0.05 plus 0.01 for each earlier clone of
    /// the same slot; the fourth clone (iCount 3), for example, waits 0.08 seconds.
    /// </summary>
    private void MakeDirAniStart(GameObject parentObj, GameObject materialObj, System.Action endCallback, int iCount) {
        float duration = 0.17f;
        float delay = 0.01f * iCount + 0.05f;

        materialObj.transform.localScale = parentObj.transform.localScale;
        TweenScale tScale = TweenScale.Begin(materialObj, duration, MaterialItemParent.transform.localScale);
        tScale.from = parentObj.transform.localScale;
        tScale.delay = delay;

        // The world position is copied first so the local from-value read next is the source
        // slot's place in MaterialItemParent's space. The tween then runs to local zero, which is
        // the target icon.
        materialObj.transform.position = parentObj.transform.position;
        TweenPosition tPos = TweenPosition.Begin(materialObj, duration, Vector3.zero);
        tPos.from = materialObj.transform.localPosition;
        tPos.delay = delay;

        // The start key has a tangent of 0 and the end key an in-tangent of 3, so the clone starts
        // slowly and speeds up into the target.
        tPos.animationCurve = new AnimationCurve(
                new Keyframe(0, 0, 0, 0),
                new Keyframe(1, 1, 3f, 0)
                );

        // The end callback runs before the clone is destroyed, and every clone is destroyed
        // whether or not it has a callback.
        tPos.onFinished.Add(new EventDelegate(delegate () {
            if (endCallback != null)
                endCallback();

            Destroy(materialObj);
        }));
    }

    private void MakeDirectionEnd(long MakeItemID, int needCount, int panelDepth) {
        // Returns early when the count label no longer exists, because the view may have been torn
        // down while the flight was still running.
        if (MaterialCount == null)
            return;
        MaterialCount.text = needCount.ToString() + " / " + needCount.ToString();

        // The upgrade effect goes on the direction panel, 200 units nearer in z than this object,
        // at ten levels above the flight depth.
        UIDirectionManager.ShowGetUpgradeEff(Singleton<GameManager>.instance.UIManager.GetPanel(UI_PANEL.MAKE_DIRECTION_PANEL), 400, 100, transform.localPosition.z + 200, TableManager.ParseUICode("Hero_UI_70"), panelDepth + 10);

        RowDataContainer.Materials_Improvement.DataSegment matImprovement = TableManager.GetMaterialsImprovementByParts(MakeItemID);
        int materialCout = ChildMaterialItemGrid.transform.childCount;
        for (int i = 0; i < materialCout; i++) {
            Common_Item materialItem = ChildMaterialItemList[i];

            if (materialItem.gameObject.GetComponent<ExtraObjectScript>().data == null || (int)materialItem.gameObject.GetComponent<ExtraObjectScript>().data == 0) {
                continue;
            }

            int needChild = matImprovement.Material[materialItem.itemListData.ID];
            LD.Item accChildItem = Singleton<GameManager>.instance.NetdataManager.GetAccItemByItemID(materialItem.itemListData.ID);
            int accChildCnt = accChildItem == null ? 0 : accChildItem.count;

            // Shows what is left after one craft's worth, never below zero. Owning 8 with a need
            // of 5 gives "3 / 5", and owning 2 gives "0 / 5".
            if (accChildCnt - needChild < 0) {
                materialItem.MaterialCount.text = "0 / " + needChild.ToString();
            }
            else {
                materialItem.MaterialCount.text = (accChildCnt - needChild).ToString() + " / " + needChild.ToString();
            }
        }

        NGUITools.PlaySound(Singleton<GameManager>.instance.UIManager.UISoundList[5]);
    }

    /// <summary>
    /// Re-enters the Make state for the same item so the view is rebuilt from the inventory the
    /// reply just updated. The upgrade effect is shown on the UI root at depth 1500, 200 units back
    /// in z from this object.
    /// </summary>
    private void ShowMakeEff() {
        CharacterDetailPanel charDetailpanel = Singleton<GameManager>.instance.UIManager.GetPanel(UI_PANEL.CHARACTER_DETAIL_PANEL).GetComponent<CharacterDetailPanel>();
        charDetailpanel.Equipment.ChangeState(CharacterDetailEquipment.EquipmentInfoState.Make, ItemListData, NeedCount);

        UIDirectionManager.ShowGetUpgradeEff(Singleton<GameManager>.instance.UIManager.UIRoot, 400, 100, this.transform.localPosition.z - 200, TableManager.ParseUICode("Hero_UI_70"), 1500);
    }
    #endregion

    /// <summary>
    /// Records the current item in the shared history, capped at eight, then opens the tapped child
    /// material. A child with a Materials_Improvement row opens in the Make state and any other
    /// child opens in Search, both using the need stored in the slot by SetData.
    /// </summary>
    public void CommonItemClicked(GameObject go) {
        NGUITools.PlaySound(Singleton<GameManager>.instance.UIManager.UISoundList[0]);
        Common_Item item = go.GetComponent<Common_Item>();
        if (CharacterDetailEquipment.MakeDataList.Count >= 8) {
            CharacterDetailEquipment.MakeDataList.RemoveAt(0);
        }
        MakeDataClass makeData = new MakeDataClass();
        makeData.itemListData = ItemListData;
        makeData.needCount = NeedCount;
        CharacterDetailEquipment.MakeDataList.Add(makeData);

        if (!IsMakeAble(item.itemListData.ID)) {
            ParentObject.ChangeState(CharacterDetailEquipment.EquipmentInfoState.Search, item.itemListData, (int)item.GetComponent<ExtraObjectScript>().data);
        }
        else {
            ParentObject.ChangeState(CharacterDetailEquipment.EquipmentInfoState.Make, item.itemListData, (int)item.GetComponent<ExtraObjectScript>().data);
        }
    }
    /// <summary>
    /// True only when the inventory covers every material key of the item's row. False when the
    /// item has no row at all.
    /// </summary>
    private bool IsEvolutionAble(long itemListID) {   //해당 데이터가 진화 가능하냐
        RowDataContainer.Materials_Improvement.DataSegment matImprovement = TableManager.GetMaterialsImprovementByParts(itemListID);
        if (matImprovement == null) {
            return false;
        }

        foreach (long key in matImprovement.Material.Keys) {
            int needChild = matImprovement.Material[key];
            LD.Item accChildItem = Singleton<GameManager>.instance.NetdataManager.GetAccItemByItemID(key);
            int accChildCnt = accChildItem == null ? 0 : accChildItem.count;

            if (accChildCnt < needChild)
                return false;
        }

        return true;
    }

    /// <summary>
    /// Only checks that a Materials_Improvement row exists. It does not look at whether the player
    /// has the materials.
    /// </summary>
    private bool IsMakeAble(long itemListID) {   //Materials_Improvement 에 해당 데이터가 있느냐
        RowDataContainer.Materials_Improvement.DataSegment matImprovement = TableManager.GetMaterialsImprovementByParts(itemListID);
        if (matImprovement == null) {
            return false;
        }
        else
            return true;
    }

    #region EvolutionLogic
    /// <summary>
    /// Called by Update after PressMakeCount has already been raised. The first pass checks that
    /// the inventory covers that many crafts: it subtracts the previous count's use and then needs
    /// one more craft's worth. With a need of 3 and 7 owned, a count of 2 leaves 4 and passes,
    /// while a count of 3 leaves 1, so the count goes back to 2.
    /// </summary>
    private void PressMakeCountUp() {
        RowDataContainer.Materials_Improvement.DataSegment matImprovement = TableManager.GetMaterialsImprovementByParts(ItemListData.ID);

        if (matImprovement != null) {
            int cnt = 0;
            foreach (long key in matImprovement.Material.Keys) {
                if (key == 0) continue;

                int needChild = matImprovement.Material[key];
                LD.Item accChildItem = Singleton<GameManager>.instance.NetdataManager.GetAccItemByItemID(key);
                int accChildCnt = accChildItem == null ? 0 : accChildItem.count;

                // The check returns on the first short material, before any label changes, so the
                // display always matches an affordable count.
                accChildCnt -= (PressMakeCount - 1) * needChild;
                if (accChildCnt < needChild) {
                    PressMakeCount--;
                    return;
                }
                cnt++;
            }
        }

        // The second pass shows what each child would have left after PressMakeCount crafts. Slots
        // are filled in the same key order with key 0 skipped, exactly as in SetData, and a child
        // is tagged when the remainder cannot pay for another craft.
        if (matImprovement != null) {
            int cnt = 0;
            foreach (long key in matImprovement.Material.Keys) {
                if (key == 0) continue;

                int needChild = matImprovement.Material[key];
                LD.Item accChildItem = Singleton<GameManager>.instance.NetdataManager.GetAccItemByItemID(key);
                int accChildCnt = accChildItem == null ? 0 : accChildItem.count;

                accChildCnt -= PressMakeCount * needChild;

                string lblChildStr = accChildCnt < needChild ? "[FF2626]" : string.Empty;

                ChildMaterialItemList[cnt].SetItemDataNameAndColorBG(TableManager.GetItemListByItemID(key), lblChildStr + accChildCnt + " [FFFFFF]/ " + needChild);

                cnt++;
            }
        }

        // The target's count is shown as owned plus the pending crafts, tagged while it is still
        // below NeedCount.
        LD.Item accItem = Singleton<GameManager>.instance.NetdataManager.GetAccItemByItemID(ItemListData.ID);
        int accCnt = accItem == null ? 0 : accItem.count;
        accCnt += PressMakeCount;

        string lblStr = string.Empty;
        if (accCnt < NeedCount) lblStr = "[FF2626]";
        MaterialCount.text = lblStr + accCnt.ToString() + " [FFFFFF]/ " + NeedCount;
    }
    #endregion
}
