/*
 * Builds the skill tab of a character detail view. SetData loads the character's skill rows twice
 * through GetCharSkillsByBelowGrade, once for its current grade and once for the group's maximum
 * grade, and SetSkillList splits them into learned and full active/aura dictionaries. Whenever a
 * tab gains focus, the icon grid is rebuilt with learned skills first, then skills not yet
 * learned, then empty padding slots. One slot is then clicked, which forwards the choice to
 * CharacterDetailPanel.SetRightSkillInfo. ReserveSkillID carries a skill chosen by the caller of
 * SetData into the next rebuild and returns to -1 once the selection loop consumes it.
 */
using UnityEngine;
using System.Collections.Generic;

public class CharacterDetailSkillList : MonoBehaviour
{

    public List<UITabbase> TabList;     //탭목록
    public UITabGroup TabGroup;         //탭그룹

    /// <summary>
    /// CurTabType is derived from the focused tab's position in TabList, so the TabList order must
    /// match the TabType values.
    /// </summary>
    [HideInInspector]
    public TabType CurTabType;      //현재 선택한 탭 종류

    public UIScrollView skillIconScrollView;
    public UIGrid skillIconGrid;
    public GameObject common_SkillUIObj;

    [HideInInspector]
    public LDCharacterProperty charData;
    /// <summary>
    /// The charGrp, grade and level of this record drive every table lookup, server level query and
    /// new-badge check below, so SetData must run before any tab rebuild.
    /// </summary>
    [HideInInspector]
    public LD.Character charInfo;

    //char_skill 테이블에 등록된 스킬 목록
    private RowDataContainer.Char_Skill.DataSegment[] hasCharSkillList;
    //현재 레벨에 등록된 스킬 목록(hasCharSkillList)
    private RowDataContainer.Char_Skill.DataSegment[] allCharSkillList;
    //진화재료로 넘어온 스킬이 있을때 처리
    private long ReserveSkillID = -1;
    //배운 액티브스킬 리스트(강화 가능한 여부 확인용(데이터 연산용)
    [HideInInspector]
    public Dictionary<long, LDSkillProperty> hasActiveSkillList = new Dictionary<long, LDSkillProperty>();
    //레벨관계없이 전체 액티브스킬 리스트(스킬 전체 목록 보여주는 용(데이터 연산용)
    private Dictionary<long, LDSkillProperty> allActiveSkillList = new Dictionary<long, LDSkillProperty>();

    //배운 오라스킬 리스트(강화 가능한 여부 확인용(데이터 연산용)
    [HideInInspector]
    public Dictionary<long, LDAuraSkillProperty> hasPassiveSkillList = new Dictionary<long, LDAuraSkillProperty>();
    //레벨관계없이 전체 오라스킬 리스트(스킬 전체 목록 보여주는 용(데이터 연산용)
    private Dictionary<long, LDAuraSkillProperty> allPassiveSkillList = new Dictionary<long, LDAuraSkillProperty>();

    /// <summary>
    /// Maps a skill ID to the slot built for it in the current grid. Padding slots are keyed by
    /// their slot position instead. The whole map is rebuilt on every tab change.
    /// </summary>
    [HideInInspector]
    public Dictionary<long, Common_SkillUI> skillUIObjList = new Dictionary<long, Common_SkillUI>();


    /// <summary>
    /// Resets every dictionary and the reserved skill so state from a previous SetData call is not
    /// carried over; the two table arrays are replaced by SetData right after.
    /// </summary>
    private void Init()
    {
        //전역변수 초기화
        hasActiveSkillList.Clear();
        allActiveSkillList.Clear();
        hasPassiveSkillList.Clear();
        allPassiveSkillList.Clear();
        skillUIObjList.Clear();

        ReserveSkillID = -1;
    }
    //캐릭터의 스킬또는 오라 정보를 보여준다.
    public void SetData(LDCharacterProperty tableData, LD.Character data, object[] parameters = null)
    {
        // Clearing comes first, then the character is stored, then the tables are read, because
        // SetSkillList depends on charInfo.charGrp and on both skill arrays.
        Init();
        charData = tableData;
        charInfo = data;

        hasCharSkillList = TableManager.GetCharSkillsByBelowGrade(charInfo.charGrp, charInfo.grade);
        // Passing the group's maximum grade gives the wider row set that the tabs use to list
        // skills not yet learned.
        allCharSkillList = TableManager.GetCharSkillsByBelowGrade(charInfo.charGrp, TableManager.GetCharMaxGrade(charInfo.charGrp));

        SetSkillList();

        // Tabs are wired before InitFocus so that any focus change it makes already reaches
        // TabFocusOn and TabFocusOff.
        for (int i = 0; i < TabList.Count; i++)
        {
            TabList[i].FocusOnDelegate = TabFocusOn;
            TabList[i].FocusOffDelegate = TabFocusOff;
            UIEventListener.Get(TabList[i].gameObject).onClick = TabClick;
        }
        TabGroup.InitFocus();

        // parameters[0] may be a TabType to open and parameters[1] a long skill ID to preselect.
        // Values of any other type are ignored.
        if (parameters != null && parameters.Length > 0)
        {
            if(parameters.Length > 1 && parameters[1] is long)
            {
                // Stored before the tab is focused, so the selection loop at the end of a list
                // rebuild can pick this skill instead of the first slot.
                ReserveSkillID = (long)parameters[1];
            }

            if (parameters[0] is CharacterDetailSkillList.TabType)
            {
                // The enum value doubles as a TabList index, e.g. TYPE_PASSIVE (1) focuses
                // TabList[1]. When SetFocus returns false, the loop below picks the reserved
                // skill, or the first slot if none is reserved, from the slots already in
                // skillUIObjList.
                if (!TabGroup.SetFocus(TabList[(int)parameters[0]]))
                {
                    foreach (Common_SkillUI skill in skillUIObjList.Values)
                    {
                        if(ReserveSkillID == -1 || ReserveSkillID == skill.skillID)
                        {
                            SkillUIObjClick(skill.gameObject);
                            ReserveSkillID = -1;
                            break;
                        }
                    }
                }
            }
        }
    }
    //캐릭터의 스킬또는 오라 정보를 계산한다.
    private void SetSkillList()
    {
        // All four dictionaries are cleared and refilled from the two table arrays. This runs from
        // SetData and again at the start of every tab rebuild, so learned levels are re-read from
        // NetdataManager each time.
        hasActiveSkillList.Clear();
        hasPassiveSkillList.Clear();
        allActiveSkillList.Clear();
        allPassiveSkillList.Clear();

        //액티브, 패시브로 분류 구분하여 정보 받아오기
        foreach (var tmpData in hasCharSkillList)
        {
            if (tmpData.SkillType == LD.Protocol.Enum.CharSkillTypeInt.Skill)
            {
                // A server level of 0 is stored as level 1, e.g. a returned 0 builds the property
                // at 1 and a returned 4 at 4. Dictionary.Add throws if the same skill ID appears
                // twice in the array.
                LDSkillProperty data = new LDSkillProperty(tmpData.skill_index, Singleton<GameManager>.instance.NetdataManager.GetMyCharacterSkillLevel(charInfo.charGrp, tmpData.skill_index) == 0 ? 1 : Singleton<GameManager>.instance.NetdataManager.GetMyCharacterSkillLevel(charInfo.charGrp, tmpData.skill_index));
                hasActiveSkillList.Add(data.SkillID, data);
            }
            else if (tmpData.SkillType == LD.Protocol.Enum.CharSkillTypeInt.Aura)
            {
                // Aura rows follow the same 0-to-1 level rule and are keyed by the aura ID.
                LDAuraSkillProperty data = new LDAuraSkillProperty(tmpData.skill_index, Singleton<GameManager>.instance.NetdataManager.GetMyCharacterAuraLevel(charInfo.charGrp, tmpData.skill_index) == 0 ? 1 : Singleton<GameManager>.instance.NetdataManager.GetMyCharacterAuraLevel(charInfo.charGrp, tmpData.skill_index));
                hasPassiveSkillList.Add(data.ID, data);
            }
        }

        foreach (var tmpData in allCharSkillList)
        {
            if (tmpData.SkillType == LD.Protocol.Enum.CharSkillTypeInt.Skill)
            {
                // Entries in the full lists are always built at level 1, because they are read
                // only by the loops that list skills not yet learned.
                LDSkillProperty data = new LDSkillProperty(tmpData.skill_index, 1);
                allActiveSkillList.Add(data.SkillID, data);
            }
            else if (tmpData.SkillType == LD.Protocol.Enum.CharSkillTypeInt.Aura)
            {
                LDAuraSkillProperty data = new LDAuraSkillProperty(tmpData.skill_index, 1);
                allPassiveSkillList.Add(data.ID, data);
            }
        }
    }
    //액티브, 패시브 버튼 누르면 실행
    private void TabClick(GameObject GO)
    {
        // Only forwards to the tab group; the grid rebuild happens in TabFocusOn when the group
        // focuses a tab.
        TabGroup.SetFocus(GO.GetComponent<UITabbase>());
    }
    //포커스 꺼줄때 실행
    private void TabFocusOff(UITabbase Tab)
    {
        // Each tab needs child objects named exactly beforButton and AfterButton. The unfocused
        // state shows the first and hides the second.
        Tab.transform.FindChild("beforButton").gameObject.SetActive(true);
        Tab.transform.FindChild("AfterButton").gameObject.SetActive(false);
    }
    //포커스 선택해 줄때 실행
    private void TabFocusOn(UITabbase Tab)
    {
        Tab.transform.FindChild("beforButton").gameObject.SetActive(false);
        Tab.transform.FindChild("AfterButton").gameObject.SetActive(true);
        // Index 0 in TabList becomes TYPE_ACTIVE and index 1 becomes TYPE_PASSIVE. Any other index
        // matches no case below and leaves the grid unchanged.
        CurTabType = (TabType)TabList.IndexOf(Tab);

        // The panel's bFirstSetData flag is cleared on every tab focus, before the grid is
        // rebuilt.
        Singleton<GameManager>.instance.UIManager.GetPanel(UI_PANEL.CHARACTER_DETAIL_PANEL).GetComponent<CharacterDetailPanel>().bFirstSetData = false;
        switch (CurTabType)
        {
            case TabType.TYPE_ACTIVE:
                UpdateActiveSkillList();
                break;
            case TabType.TYPE_PASSIVE:
                UpdatePassiveSkillList();
                break;
        }
    }
    //액티브 스킬 리스트를 보여준다.
    private void UpdateActiveSkillList()
    {
        // The dictionaries are refreshed first so that learned levels and the learned/unlearned
        // split match the current server data.
        SetSkillList();

        skillUIObjList.Clear();
        // Both the map and the grid children are emptied; skillUIObjList must be empty before the
        // Add calls below, or reused keys would throw.
        Util.RemoveAllChild(skillIconGrid.gameObject);

        //배운 스킬 먼저 더한다.
        foreach (var skillData in hasActiveSkillList.Values)
        {
            if (skillData.SkillType == LD.Protocol.Enum.CharSkillTypeInt.Aura)
                continue;

            GameObject SkillUI = NGUITools.AddChild(skillIconGrid.gameObject, common_SkillUIObj);
            SkillUI.transform.localScale = Variable.GetVector3(1.4f, 1.4f, 1.4f);
            Common_SkillUI SkillComUI = SkillUI.GetComponent<Common_SkillUI>();

            //스킬 레벨(LDSkillProperty.Level)은 캐릭터 레벨과는 상관이 없기때문에
            //따로 배운스킬은 해당레벨로 셋해준다.
            int level = Singleton<GameManager>.instance.NetdataManager.GetMyCharacterSkillLevel(charInfo.charGrp, skillData.SkillID);
            // The level passed here is the raw server value, unlike skillData's own level, which
            // had 0 replaced by 1.
            SkillComUI.SetSkill(skillData, level);

            // The new-badge shows only while the skill is below both its table max and the
            // character level. E.g. skill 3 with max 10 and character level 5 shows it, while
            // character level 3 removes it.
            if (level < TableManager.GetSkillMaxLevel(skillData.SkillID) && level < charInfo.level)
                Singleton<GameManager>.instance.UIManager.AddNewObj(SkillComUI.gameObject, 0.6f, -30);
            else
                Singleton<GameManager>.instance.UIManager.RemoveNewObj(SkillComUI.gameObject);
            skillUIObjList.Add(skillData.SkillID, SkillComUI);
        }

        //allActiveSkillList 특성상 skillType설정이 되어있지 않지만 버그시 표시하기 위한 장치
        foreach (var skillData in allActiveSkillList.Values)
        {
            if (skillData.SkillType == LD.Protocol.Enum.CharSkillTypeInt.Aura)
                continue;

            //이미 배운스킬이면 다음으로 이동
            if (hasActiveSkillList.ContainsKey(skillData.SkillID))
                continue;

            GameObject SkillUI = NGUITools.AddChild(skillIconGrid.gameObject, common_SkillUIObj);
            SkillUI.transform.localScale = Variable.GetVector3(1.4f, 1.4f, 1.4f);
            Common_SkillUI SkillComUI = SkillUI.GetComponent<Common_SkillUI>();

            //beforButton 아직 배우지 않은 스킬설정일때 이벤트
            SkillComUI.SetUnUseSkill(skillData, charInfo.charGrp);
            skillUIObjList.Add(skillData.SkillID, SkillComUI);
        }

        // Click handlers are attached here, before padding, so the empty slots added next get no
        // handler.
        foreach (var SkillComUI in skillUIObjList.Values)
        {
            UIEventListener.Get(SkillComUI.gameObject).onClick = SkillUIObjClick;
        }

        //배우지못한 스킬 오라를 채우는데 UI가 누릴품이 나지 않도록 더미slot을 추가한다.
        for (int i = skillUIObjList.Count; i < 6; i++)
        {
            // Pads the grid to six slots keyed by slot position. With four skills, the dummies get
            // keys 4 and 5; with six or more skills, none are added.
            GameObject SkillUI = NGUITools.AddChild(skillIconGrid.gameObject, common_SkillUIObj);
            SkillUI.transform.localScale = Variable.GetVector3(1.4f, 1.4f, 1.4f);
            Common_SkillUI SkillComUI = SkillUI.GetComponent<Common_SkillUI>();

            //이벤트가 일어나지 않도록 만든 더미Slot을 추가한다.
            SkillComUI.SetEmptySkill(LD.Protocol.Enum.CharSkillTypeInt.Skill);
            skillUIObjList.Add(i, SkillComUI);
        }

        //ScrollView초기화
        skillIconScrollView.ResetPosition();
        // Scroll position is reset and the new children laid out only after every slot exists.
        skillIconGrid.Reposition();

        //맨처음 슬롯을 눌러준다.
        foreach (var SkillComUI in skillUIObjList.Values)
        {
            // With nothing reserved, the first slot is clicked; otherwise the slot whose ID
            // matches is clicked. A padding slot with ID 0 is ignored by SkillUIObjClick. If no
            // slot matches, nothing is selected and ReserveSkillID stays set for the next rebuild.
            if(ReserveSkillID == -1 || ReserveSkillID == SkillComUI.skillID)
            {
                SkillUIObjClick(SkillComUI.gameObject);
                ReserveSkillID = -1;
                break;
            }
        }
    }
    //패시브 스킬 리스트 보여준다.
    private void UpdatePassiveSkillList()
    {
        // Mirrors UpdateActiveSkillList for auras. It differs by having no type filter and by
        // using the stored aura level instead of a fresh server query.
        SetSkillList();

        skillUIObjList.Clear();
        Util.RemoveAllChild(skillIconGrid.gameObject);

        //배운 스킬 먼저 더한다.
        foreach (var skillData in hasPassiveSkillList.Values)
        {
            GameObject SkillUI = NGUITools.AddChild(skillIconGrid.gameObject, common_SkillUIObj);
            SkillUI.transform.localScale = Variable.GetVector3(1.4f, 1.4f, 1.4f);
            Common_SkillUI SkillComUI = SkillUI.GetComponent<Common_SkillUI>();

            //스킬 레벨(LDSkillProperty.Level)은 캐릭터 레벨과는 상관이 없기때문에
            //따로 배운스킬은 해당레벨로 셋해준다.
            SkillComUI.SetAura(skillData, skillData.Level);

            // Uses skillData.Level, where a server 0 already became 1, e.g. level 1 with max 5 and
            // character level 2 shows the badge.
            if (skillData.Level < TableManager.GetAuraMaxLevel(skillData.ID) && skillData.Level < charInfo.level)
                Singleton<GameManager>.instance.UIManager.AddNewObj(SkillComUI.gameObject, 0.6f, -30);
            else
                Singleton<GameManager>.instance.UIManager.RemoveNewObj(SkillComUI.gameObject);
            skillUIObjList.Add(skillData.ID, SkillComUI);
        }

        foreach (var skillData in allPassiveSkillList.Values)
        {
            //이미 배운스킬이면 다음으로 이동
            if (hasPassiveSkillList.ContainsKey(skillData.ID))
                continue;

            GameObject SkillUI = NGUITools.AddChild(skillIconGrid.gameObject, common_SkillUIObj);
            SkillUI.transform.localScale = Variable.GetVector3(1.4f, 1.4f, 1.4f);
            Common_SkillUI SkillComUI = SkillUI.GetComponent<Common_SkillUI>();

            //beforButton 아직 배우지 않은 스킬설정일때 이벤트
            SkillComUI.SetUnUseAura(skillData, charInfo.charGrp);
            skillUIObjList.Add(skillData.ID, SkillComUI);
        }

        // As in the active list, only real aura slots receive the click handler.
        foreach (var SkillComUI in skillUIObjList.Values)
        {
            UIEventListener.Get(SkillComUI.gameObject).onClick = SkillUIObjClick;
        }

        //배우지못한 스킬 오라를 채우는데 UI가 누릴품이 나지 않도록 더미slot을 추가한다.
        for (int i = skillUIObjList.Count; i < 6; i++)
        {
            GameObject SkillUI = NGUITools.AddChild(skillIconGrid.gameObject, common_SkillUIObj);
            SkillUI.transform.localScale = Variable.GetVector3(1.4f, 1.4f, 1.4f);
            Common_SkillUI SkillComUI = SkillUI.GetComponent<Common_SkillUI>();

            //이벤트가 일어나지 않도록 만든 더미Slot을 추가한다.
            SkillComUI.SetEmptySkill(LD.Protocol.Enum.CharSkillTypeInt.Aura);
            skillUIObjList.Add(i, SkillComUI);
        }

        //ScrollView초기화
        skillIconScrollView.ResetPosition();
        skillIconGrid.Reposition();

        //맨처음 슬롯을 눌러준다.
        foreach (var SkillComUI in skillUIObjList.Values)
        {
            // Uses the same selection rule as the active list: reserved ID if set, otherwise the
            // first slot.
            if(ReserveSkillID == -1 || ReserveSkillID == SkillComUI.skillID)
            {
                SkillUIObjClick(SkillComUI.gameObject);
                ReserveSkillID = -1;
                break;
            }
        }
    }
    //스킬 버튼 누르면 실행
    //배운 스킬과 배우지 않은 스킬 리스트 보여줌
    private void SkillUIObjClick(GameObject go)
    {
        long skillID = go.GetComponent<Common_SkillUI>().skillID;
        //더미 슬롯이면 pass
        if (skillID == 0)
            return;

        //전체 스킬UI로 돌아다니면서 선택은 끈다.
        foreach (var skillUI in skillUIObjList.Values)
        {
            // Every slot in the map, padding included, is deselected before the clicked one is
            // marked, so only one selection sprite shows.
            skillUI.SetSelectSprite(false);
        }

        //선택한 스킬UI만 선택아이콘을 켜준다.
        go.GetComponent<Common_SkillUI>().SetSelectSprite(true);
        //선택한 슬롯에 대한 데이터를 셋팅한다.
        ClickSkill(skillID, go.GetComponent<Common_SkillUI>().charSkillType, go.GetComponent<Common_SkillUI>());
    }
    //선택한 스킬 정보를 상세 패널에 보여준다.
    private void ClickSkill(long SkillID, int charSkillType, Common_SkillUI selectCom)
    {
        // The detail panel is looked up through UIManager on every click. It receives the skill
        // ID, the slot's skill or aura type and the slot component.
        Singleton<GameManager>.instance.UIManager.GetPanel(UI_PANEL.CHARACTER_DETAIL_PANEL).GetComponent<CharacterDetailPanel>().SetRightSkillInfo(SkillID, charSkillType, selectCom);
    }

    //기본 액티브, 패시브 타입
    public enum TabType
    {
        /// <summary>
        /// The values serve as TabList indices (TYPE_ACTIVE 0, TYPE_PASSIVE 1), so their order must
        /// match the tab order in TabList.
        /// </summary>
        TYPE_ACTIVE,
        TYPE_PASSIVE,
    };
}
