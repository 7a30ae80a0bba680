/*
 * Draws one jewel slot with its icon, grade and level points, main, sub and extra stat text,
 * selection overlays and a recommendation badge. The SetData overloads fill it either from an
 * owned jewel, which is kept in JewelInfo with its item row, or from a table id or reward row,
 * which leaves JewelInfo null. Start subscribes UpdateAccJewel to EventListener, and OnDestroy
 * removes it. When an event carries a jewel with the same gid as the shown one, the slot redraws
 * and keeps its CurrentState.
 */
using UnityEngine;


public class Common_JewelSimple : MonoBehaviour
{
    public UISprite JewelIcon;

    /// <summary>
    /// CHECK and SELECTABLE take the values 2 and 3 implicitly.
    /// </summary>
    public enum State
    {
        NONE = 0,
        SELECTED = 1,
        CHECK,
        SELECTABLE
    }
    public LDJewelPoints JewelGrade;
    public LDJewelPoints JewelLevel;
    public UILabel MainStats;
    public UILabel SubStats;
    public UILabel AddStats;
    public UISprite SelectSquare;
    public UISprite SelectCheck;
    public UIGrid StatIconGrid = null;
    public UISprite SelectSpriteByJewelSelectBox;
    public UISprite Background = null;
    public GameObject RecommendGroup;
    [HideInInspector]
    public LD.Jewel JewelInfo;
    [HideInInspector]
    public RowDataContainer.ItemList.DataSegment ItemJewelData;
    [HideInInspector]
    public State CurrentState = State.NONE;


    void Awake()
    {
        // The badge starts hidden; only the recommendation overload of SetData turns it on.
        RecommendGroup.SetActive(false);
    }

    // Use this for initialization
    void Start()
    {
        // Start runs after Awake and before the first Update, so a SetSelectSpriteActive(true)
        // made before then is undone here.
        SelectSpriteByJewelSelectBox.gameObject.SetActive(false);
        // 이벤트 체크
        EventListener.RegistEvent(UpdateAccJewel);
    }

    void OnDestroy()
    {
        // 이벤트 체크
        EventListener.RemoveEvent(UpdateAccJewel);
    }

    /// <summary>
    /// Ignores payloads that aren't an LD.Jewel, slots showing only a table entry, and other
    /// jewels; a match redraws with the current selection state.
    /// </summary>
    void UpdateAccJewel(object _newJewelInfo)
    {
        // 타입 체크
        LD.Jewel newJewelInfo = _newJewelInfo as LD.Jewel;
        if (newJewelInfo == null)
            return;
        if (JewelInfo == null)
            return;

        // 같은 인스턴스인지 체크
        if (newJewelInfo.gid != JewelInfo.gid)
            return;

        // 정보 갱신
        SetData(newJewelInfo, CurrentState);
    }

    /// <summary>
    /// Draws an owned jewel and hides the selection overlays without changing CurrentState. The
    /// status row, found by the jewel's idx, supplies the point style, icon and glow, and shining
    /// jewels also get a different frame sprite.
    /// </summary>
    public void SetData(LD.Jewel jewelInfo)
    {
        SelectSquare.gameObject.SetActive(false);
        SelectCheck.gameObject.SetActive(false);

        JewelInfo = jewelInfo;
        ItemJewelData = TableManager.GetItemListByItemID(JewelInfo.idx);

        RowDataContainer.EnchantStatus.DataSegment enchatStatus = TableManager.GetEnchantStatusByID(JewelInfo.idx);
        JewelGrade.SetPoints(JewelInfo.grade, enchatStatus.JewelType, enchatStatus.Shine, true);
        JewelLevel.SetPoints(JewelInfo.level, enchatStatus.JewelType, enchatStatus.Shine, false);

        Singleton<GameManager>.instance.UIManager.SetIcon(JewelIcon, Util.GetJewelIconName(enchatStatus.JewelType, enchatStatus.Shine, JewelInfo.superGrade));
        Singleton<GameManager>.instance.UIManager.RemoveJewelEffect(JewelIcon);

        if (enchatStatus.Shine == 1)
        {
            Singleton<GameManager>.instance.UIManager.AddJewelEffect(JewelIcon, 0.5f);
            Singleton<GameManager>.instance.UIManager.SetIcon(Background, "square_edge_lux");
        }
        else
        {
            Singleton<GameManager>.instance.UIManager.SetIcon(Background, "square_edge_plw");
        }

        // SCR MainStats update
        MainStats.text = Util.GetStatValueString(enchatStatus.Ability_Status) + ": " +
            Util.GetJewelDataMainResultValue(enchatStatus, JewelInfo.grade, JewelInfo.level, JewelInfo.superGrade);

        // The sub stat is wrapped in the stat's color code and closed with the NGUI [-] tag.
        SubStats.text = Util.GetStatValueColor(enchatStatus.SubAbility_Status) +
            Util.GetStatValueString(enchatStatus.SubAbility_Status) + ": " +
            Util.GetJewelDataSubResultValue(enchatStatus, JewelInfo.grade, JewelInfo.level, JewelInfo.superGrade) + "[-]";

        string str = string.Empty;

        NGUITools.SetActiveChildren(StatIconGrid.gameObject, false);

        // GetChild(i) needs at least as many grid children as extra stats. The icon is set before
        // the ability lookup, so a stat with a missing ability row still shows its icon but adds
        // no text.
        for (int i = 0; i < JewelInfo.stats.Count; i++)
        {
            Util.SetEnchantAbilityIconSprite(JewelInfo.stats[i], StatIconGrid.GetChild(i).gameObject);

             RowDataContainer.EnchantAbility.DataSegment enchatAbility = TableManager.GetEnchantAbilityByIndex(JewelInfo.stats[i]);
             if (enchatAbility == null)
                 continue;

             str += Util.GetStatValueString(enchatAbility.Status) + ": " + TypeConverter.GetValToTypeString(enchatAbility.Status, Util.GetJewelDataAddStatResultValue(enchatAbility, JewelInfo.superGrade), false).ToString() + "\n";
        }

       

        // The extra-stat block is tinted by an NGUI color tag; with no stats it holds only the
        // tags.
        AddStats.text = "[A8A8A8]" + str + "[-]";
    }

    /// <summary>
    /// Draws a jewel straight from the tables as a preview: JewelInfo is cleared, points use the
    /// table grade and level 0, and stats use level 0 and super grade 0. With JewelInfo null,
    /// UpdateAccJewel ignores this slot from then on.
    /// </summary>
    public void SetData(long jewelIdx)
    {
        SelectSquare.gameObject.SetActive(false);
        SelectCheck.gameObject.SetActive(false);

        JewelInfo = null;
        ItemJewelData = TableManager.GetItemListByItemID(jewelIdx);

        RowDataContainer.EnchantStatus.DataSegment enchatStatus = TableManager.GetEnchantStatusByID(jewelIdx);
        JewelGrade.SetPoints(enchatStatus.Grade, enchatStatus.JewelType, enchatStatus.Shine, true);
        JewelLevel.SetPoints(0, enchatStatus.JewelType, enchatStatus.Shine, false);

        Singleton<GameManager>.instance.UIManager.SetIcon(JewelIcon, Util.GetJewelIconName(enchatStatus.JewelType, enchatStatus.Shine, 0));
        Singleton<GameManager>.instance.UIManager.RemoveJewelEffect(JewelIcon);

        if (enchatStatus.Shine == 1)
        {
            Singleton<GameManager>.instance.UIManager.AddJewelEffect(JewelIcon, 0.5f);
            Singleton<GameManager>.instance.UIManager.SetIcon(Background, "square_edge_lux");
        }
        else
        {
            Singleton<GameManager>.instance.UIManager.SetIcon(Background, "square_edge_plw");
        }

        MainStats.text = Util.GetStatValueString(enchatStatus.Ability_Status) + ": " +
            Util.GetJewelDataMainResultValue(enchatStatus, enchatStatus.Grade, 0, 0);

        SubStats.text = Util.GetStatValueColor(enchatStatus.SubAbility_Status) +
            Util.GetStatValueString(enchatStatus.SubAbility_Status) + ": " +
            Util.GetJewelDataSubResultValue(enchatStatus, enchatStatus.Grade, 0, 0) + "[-]";

        // A description of "0" counts as none.
        if (ItemJewelData.Description != "0")
            AddStats.text = TextInterpretor.LDStringParser.Format(ItemJewelData.Description);
        else
            AddStats.text = string.Empty;

        StatIconGrid.gameObject.SetActive(false); // 보여지는 위치가 다른 곳이라서 하나만 한다.
    }

    /// <summary>
    /// Draws the jewel through the three-argument overload, then, if asked, shows the badge when
    /// any recommended jewel group of the character group equals the jewel's own group. A missing
    /// character row leaves the badge hidden.
    /// </summary>
    public void SetData(LD.Jewel jewelInfo, State state, bool isRecommandCheck, int charGrp)
    {
        SetData(jewelInfo, state, false);

        if (isRecommandCheck)
        {
            RecommendGroup.SetActive(false);
            RowDataContainer.Char_List.DataSegment charList = TableManager.GetChar_ListByCharGroupIndex(charGrp);

            if (charList == null)
            {
                return;
            }

            for (int j = 0; charList.RecommendJewelGroup != null && j < charList.RecommendJewelGroup.Length; j++)
            {
                // The status row is the same on every pass; a null row skips every entry and
                // leaves the badge hidden.
                RowDataContainer.EnchantStatus.DataSegment enchatStatus = TableManager.GetEnchantStatusByID(JewelInfo.idx);
                if (enchatStatus == null)
                {
                    continue;
                }
                if (charList.RecommendJewelGroup[j] == enchatStatus.RecommendJewelGroup)
                {
                    RecommendGroup.SetActive(true);
                    break;
                }
            }
        }
        else
        {
            RecommendGroup.SetActive(false);
        }
    }

    public void SetData(LD.Jewel jewelInfo, State state, bool isRecommandCheck = false)
    {
        SetData(jewelInfo);

        ChangeState(state);
    }

    /// <summary>
    /// Each call first hides both overlays and resets the square to white at alpha 0.4, so states
    /// never stack. SELECTED shows a black square with the check, CHECK shows the white square with
    /// the check, and NONE and SELECTABLE only record the state.
    /// </summary>
    public void ChangeState(State state)
    {
        SelectSquare.gameObject.SetActive(false);
        SelectCheck.gameObject.SetActive(false);
        SelectSquare.color = Color.white;
        SelectSquare.alpha = 0.4f;

        switch (state)
        {
            case State.NONE:
                {
                    CurrentState = State.NONE;

                    break;
                }
            case State.SELECTED:
                {
                    CurrentState = State.SELECTED;
                    SelectSquare.color = Color.black;
                    SelectSquare.alpha = 0.4f;

                    SelectSquare.gameObject.SetActive(true);
                    SelectCheck.gameObject.SetActive(true);

                    break;
                }
            case State.SELECTABLE:
                {
                    CurrentState = State.SELECTABLE;
                    break;
                }
            case State.CHECK:
                {
                    CurrentState = State.CHECK;
                    SelectSquare.gameObject.SetActive(true);
                    SelectCheck.gameObject.SetActive(true);
                    break;
                }
            default:
                break;
        }
    }

    /// <summary>
    /// Treats the reward row's Value as a jewel table id and draws it as a preview.
    /// </summary>
    public void SetData(RowDataContainer.Reward_Jewel.DataSegment rewardCharacterData)
    {
        SetData(rewardCharacterData.Value);
    }

    public void SetSelectSpriteActive(bool bActive)
    {
        SelectSpriteByJewelSelectBox.gameObject.SetActive(bActive);
    }

}
