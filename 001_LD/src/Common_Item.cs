/*
 * Drives one reused NGUI reward or inventory cell. Each public setter first calls Init, which
 * hides every optional part and clears the stored tooltip key, then turns on only the widgets its
 * data needs and records storeCurrencyType, storeCurrencyValue and storeCurrencyCount. Those three
 * fields, together with jewelInfo, are what the long-press handlers read later to pick a tooltip
 * or panel. Update polls the press timers every 0.1 s, so a press held past 0.6 s opens the
 * tooltip and releasing it hides the tooltip again. HideItem, AppearItem, ShowItem and UnShowItem
 * run card-flip rotation tweens, and OnAccentEff shows glow effects only on cells a setter marked
 * as accented.
 */
using UnityEngine;

public class Common_Item : MonoBehaviour {

    public UISprite itemBackgroundSprite;
    public UISprite itemIconBGSprite;
    public UISprite itemIconSprite;
    public UISprite meterialIconSprite;

    public GameObject itemCountGroup;
    public UILabel itemCountLabel;

    public GameObject itemNameGroup;
    public UILabel itemNameLabel;
    public UISprite itemTypeIcon;//item type에따른 Icon

    public GameObject itemBigNameGroup;
    public UILabel itemBigNameLabel;

    public LDGrade gradeGroup;

    public GameObject gradeRewardGroup;

    public GameObject soulStoneGroup;
    public UILabel soulStoneCountLabel;

    public GameObject MaterialGroup;
    public UISprite SelectSprite;
    public UILabel MaterialCount;
    public UILabel MaterialNameLabel;

    public GameObject attributeGroup;
    public UISprite attributeBgSprite;
    public UISprite attributeIconSprite;

    public UISprite spiritGrade;            // 영혼석 등급 별

    /// <summary>
    /// Set only by SetCharIcon and by SetCurrency for types 9 and 21, and cleared by Init;
    /// OnAccentEff does nothing while it is false.
    /// </summary>
    private bool isAccent;
    public GameObject accentEff;
	public GameObject accentEff2;
	
	public GameObject FirstRewardGroup;

    public GameObject itemRoot;
    public GameObject hideBackGroup;

    /// <summary>
    /// A value of -1 means no tooltip: AssetInfoOnPress returns early and AssetInfoCheckDelayPress
    /// skips the tooltip while this stays -1. Init resets all three fields to -1.
    /// </summary>
    [HideInInspector]
    public int storeCurrencyType = -1;      // 보상 보기에서 사용할 아이템 타입, 툴팁에서 사용
    [HideInInspector]
    public int storeCurrencyValue = -1;     // 보상 보기에서 사용할 아이템 값, 툴팁에서 사용
    [HideInInspector]
    public int storeCurrencyCount = -1;     // 보상 보기에서 사용할 아이템 갯수, 툴팁에서 사용

    // 툴팁에서 사용할 데이터
    [HideInInspector]
    public RowDataContainer.ItemList.DataSegment itemListData;
    /// <summary>
    /// Stored by HideItem and handed to CheckShowGetDirection when AppearItem flips the card; Init
    /// does not clear it, nor itemListData or isHide.
    /// </summary>
    [HideInInspector]
    public LD.Asset appearAsset;        // 획득 연출시에 사용
    /// <summary>
    /// When non-null this takes priority in ShowAssetInfoTooltip and enables JewelItemOnPress; Init
    /// resets it, so only SetJewelInfo leaves it set.
    /// </summary>
    [HideInInspector]
    public LD.Jewel jewelInfo;

    /// <summary>
    /// Cached in Awake; the tooltip code multiplies the background size by its localScale to size
    /// the tooltip anchor.
    /// </summary>
    Transform CachedTrans;

    [HideInInspector]
    public bool isHide = false;         // 보물상자에서 숨겨진 아이템 구분 용도

    /// <summary>
    /// Time of the last press poll in Update; it starts at 0, so the first poll runs as soon as
    /// Time.time exceeds 0.1 s.
    /// </summary>
    private float LastUpdateTime;

    /// <summary> 보석 툴팁을 위한 변수 선언 </summary>
    bool JewelDelayPress;
    /// <summary>
    /// JewelDelayPress stays true from press-down until the tooltip fires or the finger lifts; this
    /// field holds Time.time at press-down.
    /// </summary>
    float JewelPressStartTime;

    /// <summary> 아이템 정보 툴팁을 위한 변수 선언 </summary>
    bool AssetInfoPress;
    /// <summary>
    /// Same pair as the jewel fields, used by AssetInfoOnPress and AssetInfoCheckDelayPress for
    /// every non-jewel tooltip.
    /// </summary>
    float AssetInfoStartTime;

    void Awake()
    {
        CachedTrans = transform;
    }

    /// <summary>
    /// Returns the cell to a blank state: optional groups hidden, tints white, icon at 100x100,
    /// accent off and tooltip key cleared. Because each setter starts here, a reused cell shows
    /// nothing from its last use. Anything layered on afterward (SetJewelGrade, OnFirstReward,
    /// HideItem) must therefore be called after the setter.
    /// </summary>
    void Init()
    {
        itemBackgroundSprite.gameObject.SetActive(true);

        SelectSprite.gameObject.SetActive(false);

        itemNameGroup.SetActive(false);
        itemBigNameGroup.SetActive(false);
        gradeGroup.gameObject.SetActive(false);
        gradeRewardGroup.SetActive(false);
        itemCountGroup.SetActive(false);
        MaterialGroup.SetActive(false);
        soulStoneGroup.SetActive(false);
        itemIconBGSprite.gameObject.SetActive(false);
        itemTypeIcon.gameObject.SetActive(false);
        meterialIconSprite.gameObject.SetActive(false);
		
		FirstRewardGroup.SetActive(false);

        soulStoneCountLabel.text = string.Empty;

        itemBackgroundSprite.color = Color.white;
        itemIconBGSprite.color = Color.white;
        itemNameLabel.color = Color.white;

        itemIconSprite.width = 100;
        itemIconSprite.height = 100;

        isAccent = false;
        accentEff.SetActive(false);
        accentEff2.SetActive(false);
        attributeGroup.SetActive(false);
        spiritGrade.gameObject.SetActive(false);

        storeCurrencyType = -1;
        storeCurrencyValue = -1;
        storeCurrencyCount = -1;
        jewelInfo = null;
    }

    void OnDestroy()
    {
    }

    // Gold를 보여준다.
    public void SetGold(long gold)
    {
        Init();

        Singleton<GameManager>.instance.UIManager.SetIconMakePixelPerfect(itemIconSprite,
            "icon_gold_02", 1.3f);

        itemNameGroup.SetActive(true);
        // The custom format groups thousands, so 1234567 becomes "1,234,567"; with only #
        // placeholders, a value of 0 formats as an empty string.
        itemNameLabel.text = gold.ToString("###,###");
    }

    // Exp를 보여준다.
    public void SetExp(long exp)
    {
        Init();

        Singleton<GameManager>.instance.UIManager.SetIconMakePixelPerfect(itemIconSprite,
            "icon_XP", 1.3f);

        itemNameGroup.SetActive(true);
        itemNameLabel.text = exp.ToString("###,###");
    }

    // 샌드백에서 기타 보상 정보를 보여준다.
    public void SetRewardSpirtGrade(int min, int max)
    {
        Init();

        gradeRewardGroup.SetActive(true);

        Singleton<GameManager>.instance.UIManager.SetIconMakePixelPerfect(itemIconSprite,
            "icon_spirit_card", 1.0f);

        // The GradeGroup on gradeRewardGroup draws the min..max grade range, and the background
        // frame is hidden for this layout.
        gradeRewardGroup.GetComponent<GradeGroup>().SetRewardGrade(min, max);
        itemBackgroundSprite.gameObject.SetActive(false);
    }

    /// <summary> 캐릭터 정보 획득 연출에서 캐릭터는 모두 동일하게 설정된다. </summary>
    public void SetCharIcon(int CharGrp, bool bName = true)
    {
        Init();

        // Passing bName as false gives an icon-only cell; the attribute badge and the accent flag
        // are set either way.
        if (bName)
        {
            itemNameGroup.SetActive(true);
            itemNameLabel.text = Util.GetCurrencyName(CURRENCY_TYPE.CHARACTER, CharGrp);
        }
        Singleton<GameManager>.instance.UIManager.SetIcon(itemIconSprite, Util.GetCurrencyIconSpriteName(CURRENCY_TYPE.CHARACTER, CharGrp, false));

        attributeGroup.SetActive(true);            // 속성 아이콘
        // The attribute badge comes from the character's property row, whose Attribute is cast to
        // ATTRIBUTE to choose the icon name.
        LDCharacterProperty charData = new LDCharacterProperty(CharGrp);
        Singleton<GameManager>.instance.UIManager.SetIcon(attributeIconSprite, Util.GetAttributeIconName((ATTRIBUTE)charData.Attribute));
        isAccent = true;                // 강조 효과
    }

    // 재화 정보 보여준다.
    public void SetCurrency(int currencyType, int count, int value = 0, bool isBigIcon = false)
    {
        Init();

        // The raw arguments are recorded before branching. If the table lookup for type 5 or 13
        // returns null, the cell stays blank but keeps these values as its tooltip key; otherwise
        // SetItemData's own Init overwrites them.
        storeCurrencyType = currencyType;
        storeCurrencyValue = value;
        storeCurrencyCount = count;

        // Types 9 and 21 both treat value as a character group: the name and icon come from Util,
        // the attribute badge from LDCharacterProperty(value), and the cell is marked for accent.
        // Only type 9 shows the type icon.
        if (currencyType == 9)
        {
            Singleton<GameManager>.instance.UIManager.SetIcon(itemIconSprite,
                Util.GetCurrencyIconSpriteName(currencyType, value, isBigIcon));

            itemTypeIcon.gameObject.SetActive(true);     // 소울젬은 타입 표시해준다.

            // 이름
            itemNameGroup.SetActive(true);
            itemNameLabel.text = Util.GetCurrencyName(currencyType, value);

            // 숫자
            if (count == 0)
            {
                itemCountGroup.SetActive(false);
            }
            else
            {
                // A non-zero count is shown with an "x" prefix, e.g. 3 becomes "x3"; zero leaves
                // the group hidden, so the empty string that ###,### yields for 0 never shows.
                itemCountGroup.SetActive(true);
                itemCountLabel.text = "x" + count.ToString("###,###");
            }

            attributeGroup.SetActive(true);
            LDCharacterProperty charData = new LDCharacterProperty(value);
            Singleton<GameManager>.instance.UIManager.SetIcon(attributeIconSprite, Util.GetAttributeIconName((ATTRIBUTE)charData.Attribute));
            isAccent = true;
        }
        else if (currencyType == 21)
        {
            // class는 무개수다.

            if (count == 0)
            {
                // 이름
                itemNameGroup.SetActive(true);
                // Both branches set the same name; only a non-zero count adds the "x" count label.
                itemNameLabel.text = Util.GetCurrencyName(currencyType, value);
            }
            else
            {
                // 이름
                itemNameGroup.SetActive(true);
                itemNameLabel.text = Util.GetCurrencyName(currencyType, value);

                // 숫자
                itemCountGroup.SetActive(true);
                itemCountLabel.text = "x" + count.ToString("###,###");
            }

            Singleton<GameManager>.instance.UIManager.SetIcon(itemIconSprite,
                    Util.GetCurrencyIconSpriteName(currencyType, value, isBigIcon));

            attributeGroup.SetActive(true);
            LDCharacterProperty charData = new LDCharacterProperty(value);
            Singleton<GameManager>.instance.UIManager.SetIcon(attributeIconSprite, Util.GetAttributeIconName((ATTRIBUTE)charData.Attribute));
            isAccent = true;
        }
        else if (currencyType == 5)
        {
            // Type 5 is resolved through the item table and redrawn by SetItemData, which calls
            // Init again and stores type 5 as the key.
            RowDataContainer.ItemList.DataSegment ItemInfo = TableManager.GetItemListByItemID(value);
            if (ItemInfo != null)
            {
                SetItemData(ItemInfo, count);
            }
        }
        else if (currencyType == 12)
        {
            // Type 12 and the default branch look up the icon with 0 instead of value. They show
            // the count without an "x" prefix and keep it visible even for zero.
            Singleton<GameManager>.instance.UIManager.SetIcon(itemIconSprite,
                Util.GetCurrencyIconSpriteName(currencyType, 0, isBigIcon));

            itemCountGroup.SetActive(true);
            itemCountLabel.text = count.ToString("###,###");

            itemNameGroup.SetActive(true);
            itemNameLabel.text = Util.GetCurrencyName(currencyType, value);
        }
        else if (currencyType == 13)
        {
            // Type 13 goes to the Spirit overload of SetItemData through the spirit table.
            RowDataContainer.Spirit.DataSegment spiritData = TableManager.GetSpiritByIndex(value);
            if (spiritData != null)
            {
                SetItemData(spiritData, count);
            }
        }
        else
        {
            Singleton<GameManager>.instance.UIManager.SetIcon(itemIconSprite,
              Util.GetCurrencyIconSpriteName(currencyType, 0, isBigIcon));

            itemCountGroup.SetActive(true);
            itemCountLabel.text = count.ToString("###,###");

            itemNameGroup.SetActive(true);
            itemNameLabel.text = Util.GetCurrencyName(currencyType, value);
        }
    }

    // BoxList에서 별도 아이템 표시 방식을 따른다.
    public void SetBoxListCurrency(int currencyType, int count, int value)
    {
        SetCurrency(currencyType, count, value);

        // 설정 삭제
        soulStoneGroup.SetActive(false);

        // After the normal layout, types 9 and 21 get their name label set again; type 21 also has
        // its type icon turned off.
        if (currencyType == 9)
        {
            itemTypeIcon.gameObject.SetActive(true);     // 소울젬은 타입 표시해준다.

            // 이름
            itemNameGroup.SetActive(true);
            itemNameLabel.text = Util.GetCurrencyName(currencyType, value);
        }
        else if (currencyType == 21)
        {
            // class는 무개수다.
            itemTypeIcon.gameObject.SetActive(false);

            // 이름
            itemNameGroup.SetActive(true);
            itemNameLabel.text = Util.GetCurrencyName(currencyType, value);
        }
    }

    /// <summary>
    /// Does not call Init, so it adds stars on top of the current layout. Call it after the setter,
    /// because a later setter's Init hides gradeGroup again.
    /// </summary>
    public void SetJewelGrade(int grade)
    {
        gradeGroup.gameObject.SetActive(true);
        gradeGroup.SetGradeStartDepth(grade, 0.8f, 65);
    }

    // 아이템 데이터를 통해 배경 색상과 갯수를 보여준다.
    public void SetItemDataNoNameAndColorBG(RowDataContainer.ItemList.DataSegment itemData, string CountLabelValue)
    {
        Init();

        // Records an item tooltip key with the count fixed at 1, whatever CountLabelValue says.
        storeCurrencyType = 5;
        storeCurrencyValue = (int)itemData.ID;
        storeCurrencyCount = 1;

        itemListData = itemData;
        MaterialGroup.SetActive(true);

        Singleton<GameManager>.instance.UIManager.SetIcon(itemIconSprite, itemData.Image);

        itemBackgroundSprite.spriteName = "square_edge_plw";

        RowDataContainer.ItemColor.DataSegment colorData = TableManager.GetItemColorByID(itemData.ItemSubType);
        itemIconBGSprite.gameObject.SetActive(true);
        itemIconBGSprite.color = Util.GetItemColor(colorData);
        // Disables this object's UIDragScrollView when one is present, so dragging on this cell no
        // longer scrolls an enclosing scroll view.
        UIDragScrollView dragScroller = gameObject.GetComponent<UIDragScrollView>();
        if (null != dragScroller)
        {
            dragScroller.enabled = false;
        }

        // An empty string hides the material count label; any other string is written to it as
        // given.
        if (string.Empty == CountLabelValue)
        {
            MaterialCount.gameObject.SetActive(false);                       
        }
        else
        {
            MaterialCount.text = CountLabelValue;
        }  

        MaterialNameLabel.text = string.Empty;
        // The material marker follows the row's Piece flag, and the name label is left empty for
        // SetItemDataNameAndColorBG to fill.
        meterialIconSprite.gameObject.SetActive(itemData.Piece);        
    }

    // 아이템 데이터를 통해 배경 색상과 갯수를 보여준다.
    public void SetItemDataNameAndColorBG(RowDataContainer.ItemList.DataSegment itemData, string CountLabelValue)
    {
        // Builds the same layout, then fills the material name label that the base method leaves
        // empty.
        SetItemDataNoNameAndColorBG(itemData, CountLabelValue);

        RowDataContainer.ItemColor.DataSegment colorData = TableManager.GetItemColorByID(itemData.ItemSubType);
        MaterialNameLabel.text = itemData.Name;
    }

    // 소울스톤 획득 정보를 처리한다.
    public void SetSoulStoneData(LDCharacterProperty charData)
    {
        Init();

        // Stores type 9 keyed by the evolution group index, so a long press opens the soul-stone
        // tooltip panel for this character.
        storeCurrencyType = 9;
        storeCurrencyValue = charData.Evolution_Group_Index;
        storeCurrencyCount = 1;

        Singleton<GameManager>.instance.UIManager.SetIcon(itemIconSprite, charData.CharacterIcon_Sq);

        // 소울스톤 배경은 소울젬 아이콘인 경우이고 배경 색상이 차별적이므로 사용하지 않음
        soulStoneGroup.SetActive(false);
        itemTypeIcon.gameObject.SetActive(true);     // 소울젬은 타입 표시해준다.

        // 이름
        itemNameGroup.SetActive(true);
        itemNameLabel.text = charData.ClassName;
    }

    /// <summary>
    /// Draws an item-table row: the edged background, icon, color-coded icon background when a
    /// color row exists, an optional "x" count and either the normal or the big name label.
    /// </summary>
    public void SetItemData(RowDataContainer.ItemList.DataSegment itemData, int count = 0, bool isBigName = false)
    {
        Init();

        storeCurrencyType = 5;
        storeCurrencyValue = (int)itemData.ID;
        // The tooltip always receives a quantity. For example, count 0 hides the count label but
        // stores 1, while count 7 stores 7 and shows "x7".
        storeCurrencyCount = (count == 0) ? 1 : count;

        itemBackgroundSprite.spriteName = "square_edge_plw";

        Singleton<GameManager>.instance.UIManager.SetIcon(itemIconSprite, itemData.Image);

        // 배경 색상을 표시한다.
        RowDataContainer.ItemColor.DataSegment colorData = TableManager.GetItemColorByID(itemData.ItemSubType);
        if (colorData != null)
        {
            itemIconBGSprite.gameObject.SetActive(true);
            itemIconBGSprite.color = Util.GetItemColor(colorData);
        }

        // 숫자
        if (count != 0)
        {
            itemCountGroup.SetActive(true);
            itemCountLabel.text = "x" + count.ToString("###,###");
        }

        if (isBigName)
        {
            itemBigNameGroup.SetActive(true);
            itemBigNameLabel.text = itemData.Name;
        }
        else
        {
            // 이름
            itemNameGroup.SetActive(true);
            itemNameLabel.text = itemData.Name;
        }

        // ItemTypeIcon
        meterialIconSprite.gameObject.SetActive(itemData.Piece);        // 조각여부표시      
    }

    public void SetItemData(RowDataContainer.Spirit.DataSegment spiritData, int count = 0, bool isBigName = false)
    {
        Init();

        // Unlike the item overload, count is stored as given (0 stays 0), and the name color,
        // background tint and grade icon all come from spiritData.Grade.
        storeCurrencyType = 13;
        storeCurrencyValue = (int) spiritData.Spirit_ID;
        storeCurrencyCount = count;

        // 숫자
        if (count != 0)
        {
            itemCountGroup.SetActive(true);
            itemCountLabel.text = "x" + count.ToString("###,###");
        }
        itemNameGroup.SetActive(true);
        itemNameLabel.text = spiritData.Name;

        // 이름
        itemNameLabel.color = Util.GetSpiritNameColor(spiritData.Grade);
        itemBackgroundSprite.spriteName = "square_edge_plw";
        itemBackgroundSprite.color = Util.GetSpiritBackColor(spiritData.Grade);

        // 아이템 및 영혼석 이미지
        Singleton<GameManager>.instance.UIManager.SetIcon(itemIconSprite, spiritData.Spirit_Icon);

        spiritGrade.gameObject.SetActive(true);
        Singleton<GameManager>.instance.UIManager.SetIcon(spiritGrade, Util.GetSpiritGradeIconSpriteName(spiritData.Grade));
    }

    // 재화 정보 보여준다.
    public void SetAssetInfo(LD.Asset assetInfo, bool isBigIcon = false)
    {
        // The asset's currency selects the SetCurrency branch and its value supplies the id passed
        // along with it.
        SetCurrency(assetInfo.currency, assetInfo.count, assetInfo.value, isBigIcon);
    }

    /// <summary> 인벤토리용 아이템을 설정한다. </summary>
    public void SetItemInfo(LD.Item itemInfo)
    {
        Init();

        // Init also runs inside SetItemData. A missing table row leaves the cell cleared.
        RowDataContainer.ItemList.DataSegment ItemInfo = TableManager.GetItemListByItemID(itemInfo.idx);
        if (ItemInfo != null)
            SetItemData(ItemInfo, itemInfo.count);
    }

    /// <summary> 획득용 아이템을 설정한다.</summary>
    public void SetCItemInfo(LD.GameReward.CItem itemInfo)
    {
        Init();

        // Works like SetItemInfo but shows the gained amount instead of an owned count.
        RowDataContainer.ItemList.DataSegment ItemInfo = TableManager.GetItemListByItemID(itemInfo.idx);
        if (ItemInfo != null)
            SetItemData(ItemInfo, itemInfo.gain);
    }

    public void SetJewelInfo(LD.Jewel _jewelInfo)
    {
        Init();
        
        // jewelInfo is cleared by Init, so it must be set after the layout. Once set, it
        // sends this cell's long press to the jewel tooltip.
        RowDataContainer.ItemList.DataSegment ItemInfo = TableManager.GetItemListByItemID(_jewelInfo.idx);
        if (ItemInfo != null)
            SetItemData(ItemInfo);

        jewelInfo = _jewelInfo;

        // The grade stars go on after SetItemData, whose Init would otherwise hide them.
        gradeGroup.gameObject.SetActive(true);
        gradeGroup.SetGradeStartDepth(jewelInfo.grade, 0.8f, 65);        
    }

    public void SelectOnOff(bool IsOn)
    {
        SelectSprite.gameObject.SetActive(IsOn);
    }

    public void HideItem(LD.Asset _appearAsset)
    {
        // Turns the item face edge-on (90° about Y) and the hidden back face square-on, and keeps
        // the asset for AppearItem. No tween runs here.
        isHide = true;
        appearAsset = _appearAsset;
        itemRoot.transform.eulerAngles = Variable.GetVector3(0, 90, 0);
        hideBackGroup.transform.eulerAngles = Variable.GetVector3(0, 0, 0);
        hideBackGroup.SetActive(true);
    }

    /// <summary> 보물상자에서 아이템 개봉시 획득 연출을 보여준다. </summary>
    public void AppearItem()
    {
        isHide = false;

        // 이벤트 리스너 삭제
        UIEventListener.Get(this.gameObject).onClick = null;

        // Existing rotation tweens are destroyed so the TweenRotation.Begin calls below start on
        // new components rather than on ones left on these objects.
        if (itemRoot.GetComponent<TweenRotation>() != null)
        {
            DestroyImmediate(itemRoot.GetComponent<TweenRotation>());
        }

        if (hideBackGroup.GetComponent<TweenRotation>() != null)
        {
            DestroyImmediate(hideBackGroup.GetComponent<TweenRotation>());
        }

        System.Collections.Generic.List<LD.Asset> assetList = new System.Collections.Generic.List<LD.Asset>();
        assetList.Add(appearAsset);
        // The single asset is wrapped in a list because CheckShowGetDirection takes a list.
        Singleton<GameManager>.instance.UIManager.CheckShowGetDirection(assetList);

        hideBackGroup.SetActive(true);
        hideBackGroup.transform.eulerAngles = Variable.GetVector3(0, 0, 0);

        // The back face turns from 0° to 90° between 1.0 and 1.75 s, then the item face turns from
        // 90° to 0° between 1.75 and 2.5 s. The item therefore starts appearing exactly when the
        // back disappears.
        TweenRotation tweetRotation = TweenRotation.Begin(hideBackGroup, 0.75f, Quaternion.Euler(0, 90, 0));
        tweetRotation.delay = 1f;
        tweetRotation.from = Variable.GetVector3(0, 0, 0);

        itemRoot.transform.eulerAngles = Variable.GetVector3(0, 90, 0);
        TweenRotation itemTween = TweenRotation.Begin(itemRoot, 0.75f, Quaternion.Euler(0, 0, 0));
        itemTween.delay = 1.75f;
        itemTween.from = Variable.GetVector3(0, 90, 0);
    }

    /// <summary> 보물상자에서 랜덤 오브젝트 보여줄 때만 사용하는 함수 </summary>
    public void UnShowItem()
    {
        itemRoot.SetActive(false);
    }

    public void ShowItem()
    {
        // Re-enables the item and swings it from edge-on to facing front over 0.35 s, with no
        // delay.
        itemRoot.SetActive(true);
        itemRoot.transform.eulerAngles = Variable.GetVector3(0, 90, 0);
        TweenRotation tweetRotation = TweenRotation.Begin(itemRoot, 0.35f, Quaternion.Euler(0, 0, 0));
        tweetRotation.from = Variable.GetVector3(0, 90, 0);
    }

    void Update()
    {
        // The timers are polled at most every 0.1 s, so a tooltip opens between 0.6 s and about
        // 0.7 s after press-down. Example: for a press at t=10.0, a poll at 10.55 does nothing,
        // and the next poll near 10.65 passes 10.6 < 10.65 and fires.
        if (Time.time - LastUpdateTime > 0.1f)
        {
            LastUpdateTime = Time.time;

            JewelCheckDelayPress();
            AssetInfoCheckDelayPress();
        }
    }

    void JewelCheckDelayPress()
    {
        // Fires only once, because the flag is cleared here; holding the press longer does not
        // reopen the tooltip.
        if (JewelDelayPress && (JewelPressStartTime + 0.6f) < Time.time)
        {
            // The anchor size is the background size scaled by this transform plus a 10-unit
            // margin; for example, a 100 by 100 background at scale 0.8 gives 90 by 90.
            float fWidth = itemBackgroundSprite.localSize.x * CachedTrans.localScale.x + 10;
            float fHeight = itemBackgroundSprite.localSize.y * CachedTrans.localScale.y + 10;
            if (jewelInfo != null)
                Singleton<GameManager>.instance.UIManager.ShowToolTip(TOOLTIP_TYPE.Jewel, CachedTrans, Variable.GetVector3(fWidth, fHeight, 1), jewelInfo);
            JewelDelayPress = false;
        }
    }

    /// <summary>
    /// Static so it can serve as an NGUI press delegate for any cell; it acts only on objects
    /// carrying a Common_Item with jewelInfo set.
    /// </summary>
    public static void JewelItemOnPress(GameObject go, bool State)
    {
        Common_Item Item = go.GetComponent<Common_Item>();

        if (Item == null || Item.jewelInfo == null) return;

        // On release the tooltip is hidden. If the press lasted more than 0.6 s, the touch's click
        // is cancelled so a long press does not also count as a tap.
        if (State == false)
        {
            Singleton<GameManager>.instance.UIManager.HideToolTip(go.transform);
            Item.JewelDelayPress = false;
            if ((Item.JewelPressStartTime + 0.6f) < Time.time)
            {
                UICamera.currentTouch.clickNotification = UICamera.ClickNotification.None;
            }
        }
        else if (Item.JewelDelayPress == false && State == true)
        {
            // A repeated press-down while already pressed keeps the original start time.
            Item.JewelPressStartTime = Time.time;
            Item.JewelDelayPress = true;
        }
    }

    void AssetInfoCheckDelayPress()
    {
        if (AssetInfoPress && (AssetInfoStartTime + 0.6f) < Time.time)
        {
            // A value of -1 means no setter recorded a key, so nothing opens.
            if (storeCurrencyType != -1)
            {
                ShowAssetInfoTooltip();
            }
            AssetInfoPress = false;
        }
    }


    /// <summary>
    /// Order matters: jewelInfo wins over the stored type, then types 13, 5, 21 and 9 each pick a
    /// panel; any other type, such as 12, opens nothing.
    /// </summary>
    public void ShowAssetInfoTooltip()
    {
        if (jewelInfo != null)
        {
            float fWidth = itemBackgroundSprite.localSize.x * CachedTrans.localScale.x + 10;
            float fHeight = itemBackgroundSprite.localSize.y * CachedTrans.localScale.y + 10;
            if (jewelInfo != null)
                Singleton<GameManager>.instance.UIManager.ShowToolTip(TOOLTIP_TYPE.Jewel, CachedTrans, Variable.GetVector3(fWidth, fHeight, 1), jewelInfo);
        }
        else if (storeCurrencyType == 13)     // 영혼석 툴팁 설정
        {
            // Type 13 reads its LD.Spirit from an ExtraObjectScript on the same object rather than
            // from the stored key, so that component must be present with its data set.
            Singleton<GameManager>.instance.UIManager.ShowPanel(UI_PANEL.SPIRIT_TOOLTIP_PANEL, (LD.Spirit)gameObject.GetComponent<ExtraObjectScript>().data);
        }
        else if (storeCurrencyType == 5)      // 아이템 툴팁 설정
        {
            Singleton<GameManager>.instance.UIManager.ShowPanel(UI_PANEL.ITEM_TOOLTIP_PANEL, storeCurrencyType, storeCurrencyCount, storeCurrencyValue);
        }
        else if (storeCurrencyType == 21)      // 캐릭터 툴팁 설정
        {
            // Type 21 passes a count of 1 instead of the stored count.
            Singleton<GameManager>.instance.UIManager.ShowPanel(UI_PANEL.SOULSTONE_TOOLTIP_PANEL, storeCurrencyType, 1, storeCurrencyValue);
        }
        else if (storeCurrencyType == 9)    // 소울젬 툴팁 설정
        {
            Singleton<GameManager>.instance.UIManager.ShowPanel(UI_PANEL.SOULSTONE_TOOLTIP_PANEL, storeCurrencyType, storeCurrencyCount, storeCurrencyValue);
        }
    }

    /// <summary>
    /// Uses the same press and release timing as JewelItemOnPress, but is gated on
    /// storeCurrencyType instead of jewelInfo.
    /// </summary>
    public static void AssetInfoOnPress(GameObject go, bool State)
    {
        Common_Item Item = go.GetComponent<Common_Item>();

        if (Item.storeCurrencyType == -1) return;

        if (State == false)
        {
            Singleton<GameManager>.instance.UIManager.HideToolTip(go.transform);
            Item.AssetInfoPress = false;
            if ((Item.AssetInfoStartTime + 0.6f) < Time.time)
            {
                UICamera.currentTouch.clickNotification = UICamera.ClickNotification.None;
            }
        }
        else if (Item.AssetInfoPress == false && State == true)
        {
            Item.AssetInfoStartTime = Time.time;
            Item.AssetInfoPress = true;
        }
    }

    /// <summary>
    /// The effects appear only if a setter set isAccent. The second effect renders 3 queue slots
    /// above the first, so the default 5 gives 5 and 8.
    /// </summary>
    public void OnAccentEff(int PanelOverRenderQueue = 5)
    {
        if (isAccent == true)
        {
            accentEff.GetComponent<EFXUIRenderQueue>().PanelOverRenderQueue = PanelOverRenderQueue;
            accentEff.SetActive(true);
            accentEff2.GetComponent<EFXUIRenderQueue>().PanelOverRenderQueue = PanelOverRenderQueue + 3;
            accentEff2.SetActive(true);
        }
    }

    public void HideAccentEff()
    {
        accentEff.SetActive(false);
        accentEff2.SetActive(false);
    }
	
	public void OnFirstReward()
	{
		FirstRewardGroup.SetActive(true);
		
		// Each label under the group, including inactive ones, has its current text run through
		// ParseUICode, so the labels must hold UI code keys. Every UITweener on the group itself
		// is then rewound and replayed.
		foreach(UILabel label in FirstRewardGroup.GetComponentsInChildren<UILabel>(true))
		{
			label.text = TableManager.ParseUICode(label.text, true);
		}
		
		foreach(UITweener tw in FirstRewardGroup.GetComponents<UITweener>())
		{
			tw.ResetToBeginning();
			tw.PlayForward();
		}
	}
    /// <summary>
    /// Init does not reactivate these two labels, so they stay hidden for later setups of this
    /// cell.
    /// </summary>
    public void HideMaterialNameLabelAndCount()
    {
        MaterialCount.gameObject.SetActive(false);
        MaterialNameLabel.gameObject.SetActive(false);
    }
}
