/*
 * Fills a spirit card's sprites and labels from either an owned spirit or a reward table entry,
 * and shows its selection overlay. Each SetData overload looks up the spirit's table row through
 * TableManager and stores it in spiritData. It fills the widgets only when that row exists. The
 * three-argument overload then passes the card to ChangeState. currentState is set only by
 * ChangeState and holds the last state requested.
 */
using UnityEngine;

public class Common_SpiritSimple : MonoBehaviour {

    public enum State {
        NONE,
        SELECTED,
        CHECK,
        SELECTABLE,
    }

//오브젝트
    public UISprite            selectSquare;
    public UISprite            selectCheck;
    public UISprite            gradeBackSprite;
    public UISprite            gradeIconSprite;
    public UILabel             levelLabel;
    public UISprite            iconSprite;
    public UISprite            nameBackSprite;
    public UILabel             nameLabel;
    public UILabel             descTitleLabel;
    public UILabel             descLabel;

//데이터
    [HideInInspector]
    public LD.Spirit                        spiritInfo;
    /// <summary>
    /// Table row for the displayed spirit. It is null when the last lookup found no row, and the
    /// widgets then keep whatever they showed before.
    /// </summary>
    [HideInInspector]
    public RowDataContainer.Spirit.DataSegment spiritData;

    [HideInInspector]
    public State                            currentState        = State.NONE;

    void Init() {

    }

    /// <summary>
    /// Expects a non-null spiritInfo, since its idx keys the table lookup and its level feeds the
    /// level label and the skill description.
    /// </summary>
    public void SetData(LD.Spirit spiritInfo) {
        this.spiritInfo = spiritInfo;
        spiritData = TableManager.GetSpiritByIndex(spiritInfo.idx);

        Init();

        if(spiritData != null) {
            gradeBackSprite.spriteName  = GetBackSpriteName(spiritData.Grade); 
            gradeIconSprite.spriteName  = Util.GetSpiritGradeIconSpriteName(spiritData.Grade);
            // An owned spirit at level 7 shows as "Lv.7".
            levelLabel.text             = "Lv." + spiritInfo.level.ToString();
            Singleton<GameManager>.instance.UIManager.SetIcon(iconSprite, spiritData.Thumbnail);
            nameBackSprite.color        = Util.GetSpiritNameBackColor(spiritData.Grade);
            nameLabel.text              = spiritData.Name;
            nameLabel.color             = Util.GetSpiritNameColor(spiritData.Grade);
            descTitleLabel.text         = Util.GetSpiritSkillTilte(spiritData);
            descLabel.text              = Util.GetSpiritSkillDesc(spiritInfo);
        
        }
    }

    public void SetData(RowDataContainer.Reward_Spirit.DataSegment rewardSpiritData) {
        // A reward entry has no owned instance, so spiritInfo is cleared and the lookup is keyed
        // by the reward row's Value instead.
        spiritInfo = null;
        spiritData = TableManager.GetSpiritByIndex(rewardSpiritData.Value);

        Init();

        if (spiritData != null) {
            gradeBackSprite.spriteName  = GetBackSpriteName(spiritData.Grade);
            gradeIconSprite.spriteName  = Util.GetSpiritGradeIconSpriteName(spiritData.Grade);
            // The level label is blanked here rather than left over from an earlier card.
            levelLabel.text = string.Empty;
            Singleton<GameManager>.instance.UIManager.SetIcon(iconSprite, spiritData.Thumbnail);
            nameBackSprite.color        = Util.GetSpiritNameBackColor(spiritData.Grade);
            nameLabel.text              = spiritData.Name;
            nameLabel.color             = Util.GetSpiritNameColor(spiritData.Grade);
            descTitleLabel.text         = Util.GetSpiritSkillTilte(spiritData);
            // The description is built from the table row with a fixed second argument of 1
            // instead of from an owned spirit.
            descLabel.text              = Util.GetSpiritSkillDesc(spiritData, 1);
        }
    }

    public void SetData(LD.Spirit spiritInfo, State state, bool isRecommandCheck = false) {
        SetData(spiritInfo);
        ChangeState(state);
    }

    /// <summary>
    /// Every call first hides the square and the check and resets the square to white at 0.4 alpha,
    /// so no overlay from an earlier state survives. Only SELECTED and CHECK turn them back on.
    /// </summary>
    public void ChangeState(State state) {
        selectSquare.gameObject.SetActive(false);
        selectCheck.gameObject.SetActive(false);
        selectSquare.color          =   Color.white;
        selectSquare.alpha          =   0.4f;

        // SELECTED differs from CHECK only by tinting the square black. NONE and SELECTABLE just
        // record the state and leave both overlays hidden.
        switch(state) {
            case State.NONE:            currentState        =   State.NONE;         break;
            case State.SELECTED:        currentState        =   State.SELECTED;   
                selectSquare.color      = Color.black;
                selectSquare.alpha      = 0.4f;                
                selectSquare.gameObject.SetActive(true);
                selectCheck.gameObject.SetActive(true);                
            break;
            case State.SELECTABLE:             currentState        =   State.SELECTABLE;  break;
            case State.CHECK:
                currentState            =   State.CHECK;
                selectSquare.gameObject.SetActive(true);
                selectCheck.gameObject.SetActive(true);
                break;
        }
    }

    /// <summary>
    /// Grades 1 to 5 map to background suffixes _05 down to _01. Any other grade yields an empty
    /// sprite name.
    /// </summary>
    public string GetBackSpriteName(int grade) {
        switch (grade) {
            case 1: return "sp_bg_scrollvew_05"; // 5성
            case 2: return "sp_bg_scrollvew_04"; // 4성
            case 3: return "sp_bg_scrollvew_03"; // 3성
            case 4: return "sp_bg_scrollvew_02"; // 2성
            case 5: return "sp_bg_scrollvew_01";  // 1성
        }
        return string.Empty;
    }

    /// <summary>
    /// Uses the same grade mapping as GetBackSpriteName, for the title-strip sprite set.
    /// </summary>
    public string GetGradeBackSpriteName(int grade) {
        switch (grade) {
            case 1: return "sp_bg_scrolltitle_05"; // 5성
            case 2: return "sp_bg_scrolltitle_04"; // 4성
            case 3: return "sp_bg_scrolltitle_03"; // 3성
            case 4: return "sp_bg_scrolltitle_02"; // 2성
            case 5: return "sp_bg_scrolltitle_01";  // 1성
        }
        return string.Empty;
    }
}
