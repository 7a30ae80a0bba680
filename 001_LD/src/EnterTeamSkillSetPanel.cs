/*
 * Lets the player choose which learned active skills a character takes into a team. Init reads the
 * character from the panel data and loads its skill rows up to its current grade (learned) and up
 * to its max grade (all). It sorts them into the normal attack, active skills and auras, then
 * builds the widgets and the count label. Learned active skills toggle in and out of the selection
 * when clicked; unlearned skills and all auras are display only, and learned auras start
 * preselected. When the selection reaches the limit, it is sent to whichever team panel is open
 * and this panel closes.
 */
using UnityEngine;
using System.Collections.Generic;
using LD;

public class EnterTeamSkillSetPanel : BasePanel
{
 	public UILabel titleLabel;
    public UILabel teamCancelDescLabel;
    public UILabel cancelLabel;
    public GameObject charRoot;
    public UILabel activeSkillTitleLabel;
    public UILabel activeSkillCountLabel;
    public GameObject activeSkillRoot, passiveSkillRoot;
    public GameObject skillPref;

    /// <summary>
    /// Rows up to the character's current grade; these are treated as learned.
    /// </summary>
    RowDataContainer.Char_Skill.DataSegment[] hasCharSkillList;
    /// <summary>
    /// Rows up to the group's max grade, so they include every learned row as well.
    /// </summary>
    RowDataContainer.Char_Skill.DataSegment[] allCharSkillList;
    LD.Character charData;
    /// <summary>
    /// Keyed by SkillID. Dictionary.Add throws on a duplicate id, so each table row must map to a
    /// distinct skill.
    /// </summary>
    Dictionary<long, LDSkillProperty> hasActiveSkillList = new Dictionary<long, LDSkillProperty>();
    Dictionary<long, LDSkillProperty> allActiveSkillList = new Dictionary<long, LDSkillProperty>();
    Dictionary<long, LDAuraSkillProperty> allPassiveSkillList = new Dictionary<long, LDAuraSkillProperty>();

    /// <summary>
    /// Holds the ids chosen so far. Its count is compared against ActiveSkillCount on every click.
    /// </summary>
    List<long> SelectActiveSkillList = new List<long>();
    List<long> SelectPassiveSkillList = new List<long>();

    /// <summary>
    /// The normal attack is kept apart from the selectable skills and is passed along with every
    /// selection.
    /// </summary>
    long NormalSkill;
    int ActiveSkillCount;

    void Init()
    {
        hasActiveSkillList.Clear();
        allActiveSkillList.Clear();
        allPassiveSkillList.Clear();
    }

    public override void Init(UI_PANEL panel, object data)
    {
        base.Init(panel, data);

        // The panel data must be a LD.Character; any other type makes this cast throw.
        charData = (LD.Character)data;

        LDCharacterProperty tempChar = new LDCharacterProperty(charData.charGrp, charData.grade);

        titleLabel.text = Util.GetCharacterName(tempChar);
        GameManager.instance.UIManager.SetIcon(charRoot.GetComponent<UISprite>(), tempChar.CharacterIcon_Sq);

        //유저가 가진 순수 스킬들 count만큼
        hasCharSkillList = TableManager.GetCharSkillsByBelowGrade(charData.charGrp, charData.grade);
        allCharSkillList = TableManager.GetCharSkillsByBelowGrade(charData.charGrp, TableManager.GetCharMaxGrade(charData.charGrp));

        foreach (RowDataContainer.Char_Skill.DataSegment skill in hasCharSkillList)
        {
            if (skill.SkillType == LD.Protocol.Enum.CharSkillTypeInt.Skill)
            {
                // The level comes from charData.active, keyed by the skill index as a string, and
                // defaults to 1 when the character has no entry for that skill.
                LDSkillProperty tempSkill = new LDSkillProperty(skill.skill_index, charData.active.ContainsKey(skill.skill_index.ToString()) == true ? charData.active[skill.skill_index.ToString()].level : 1);
                if (tempSkill.SkillType == SKILL_TYPE.SKILL_NORMALATTACK)
                {
                    NormalSkill = tempSkill.SkillID;
                }
                else
                {
                    hasActiveSkillList.Add(tempSkill.SkillID, tempSkill);
                }
            }
            //aura
            else if(skill.SkillType == LD.Protocol.Enum.CharSkillTypeInt.Aura)
            {
                //aura의 경우는 기존 것 1개만 표시해야하므로 일단 여기서 리스트에 넣어준다.
                SelectPassiveSkillList.Add(skill.skill_index);
            }
        }

        foreach (RowDataContainer.Char_Skill.DataSegment skill in allCharSkillList)
        {
            if (skill.SkillType == LD.Protocol.Enum.CharSkillTypeInt.Skill)
            {
                //최대스킬의 경우 레벨은 비활성 표시만 할뿐 상세에서는 보이지 않으므로 기존 계승 배워진 스킬레벨로 셋팅해준다.
                LDSkillProperty tempSkill = new LDSkillProperty(skill.skill_index, charData.active.ContainsKey(skill.skill_index.ToString()) == true ? charData.active[skill.skill_index.ToString()].level : 1);
                if (tempSkill.SkillType != SKILL_TYPE.SKILL_NORMALATTACK)
                {
                    allActiveSkillList.Add(tempSkill.SkillID, tempSkill);
                }
            }
            //aura
            else if (skill.SkillType == LD.Protocol.Enum.CharSkillTypeInt.Aura)
            {
                //최대스킬의 경우 레벨은 비활성 표시만 할뿐 상세에서는 보이지 않으므로 기존 계승 배워진 스킬레벨로 셋팅해준다.
                LDAuraSkillProperty tempAura = new LDAuraSkillProperty(skill.skill_index, charData.passive.ContainsKey(skill.skill_index.ToString()) == true ? charData.passive[skill.skill_index.ToString()].level : 1);
                allPassiveSkillList.Add(tempAura.ID, tempAura);
            }
        }

        // The limit is computed before the count label is drawn, because SetCountLabel prints
        // ActiveSkillCount.
        SetSelectMaxSkillCount();
        SetActiveSkillGO();
        SetPassiveSkillGo();
        SetCountLabel();
    }

    public void SetSelectMaxSkillCount()
    {
        // The limit is capped at two: three learned skills give 2, one gives 1, and none gives 0.
        if (hasActiveSkillList.Count >= 2)
        {
            ActiveSkillCount = 2;
        }
        else
        {
            ActiveSkillCount = hasActiveSkillList.Count;
        }
    }

    public void SetActiveSkillGO()
    {
        //배운 스킬 먼저 출력
        foreach (LDSkillProperty skill in hasActiveSkillList.Values)
        {
            GameObject skillObj = NGUITools.AddChild(activeSkillRoot, skillPref);
            skillObj.transform.localScale = Variable.GetVector3(1.4f, 1.4f, 1f);
            Common_SkillUI Skill = skillObj.GetComponent<Common_SkillUI>();
            Skill.SetSkill(skill, skill.Level);
            Skill.RegistSkillToolTip(charData);
            // Only learned skills get a click handler and an ExtraObjectScript payload.
            // ActiveSkillUIObjClick casts that payload, so it relies on both being set here.
            UIEventListener.Get(Skill.gameObject).onClick = ActiveSkillUIObjClick;
            skillObj.GetComponent<ExtraObjectScript>().data = skill;
        }

        //배우지 못한 스킬 출력
        //배운 스킬들은 skip
        foreach (LDSkillProperty skill in allActiveSkillList.Values)
        {
            // Learned skills also appear in the max-grade list, so this check stops them from
            // being drawn a second time as unusable.
            if (hasActiveSkillList.ContainsKey(skill.SkillID) == true)
            {
                continue;
            }

            GameObject skillObj = NGUITools.AddChild(activeSkillRoot, skillPref);
            skillObj.transform.localScale = Variable.GetVector3(1.4f, 1.4f, 1f);
            Common_SkillUI Skill = skillObj.GetComponent<Common_SkillUI>();
            Skill.SetUnUseSkill(skill, charData.charGrp);
            Skill.RegistUnUseSkillToolTip(charData.charGrp, charData.grade, charData.level);
        }
    }

    public void SetPassiveSkillGo()
    {
        //배운 스킬 먼저 출력
        foreach (long id in SelectPassiveSkillList)
        {
            GameObject skillObj = NGUITools.AddChild(passiveSkillRoot, skillPref);
            skillObj.transform.localScale = Variable.GetVector3(1.4f, 1.4f, 1f);
            Common_SkillUI Skill = skillObj.GetComponent<Common_SkillUI>();
            // Every preselected aura id must also be in allPassiveSkillList, because indexing a
            // missing key throws.
            Skill.SetAura(allPassiveSkillList[id], allPassiveSkillList[id].Level);
            Skill.SetCheckSprite(true);
            Skill.RegistSkillToolTip(charData);
            skillObj.GetComponent<ExtraObjectScript>().data = allPassiveSkillList[id];
        }

        //배우지 못한 스킬 출력
        //배운 스킬들은 skip
        foreach (LDAuraSkillProperty skill in allPassiveSkillList.Values)
        {
            if (SelectPassiveSkillList.Contains(skill.ID))
            {
                continue;
            }

            GameObject skillObj = NGUITools.AddChild(passiveSkillRoot, skillPref);
            skillObj.transform.localScale = Variable.GetVector3(1.4f, 1.4f, 1f);
            Common_SkillUI Skill = skillObj.GetComponent<Common_SkillUI>();
            Skill.SetUnUseAura(skill, charData.charGrp);
            Skill.RegistUnUseSkillToolTip(charData.charGrp, charData.grade, charData.level);
        }
    }

    public void ActiveSkillUIObjClick(GameObject go)
    {
        NGUITools.PlaySound(GameManager.instance.UIManager.UISoundList[0]);
        LDSkillProperty skill = (LDSkillProperty)go.GetComponent<ExtraObjectScript>().data;

        // A second click on a selected skill removes it and clears its check mark.
        if (SelectActiveSkillList.Contains(skill.SkillID))
        {
            SelectActiveSkillList.Remove(skill.SkillID);
            go.GetComponent<Common_SkillUI>().SetCheckSprite(false);
            SetCountLabel();
        }
        else
        {
            // Clicks past the limit add nothing, but they still reach the completion check below.
            if (SelectActiveSkillList.Count < ActiveSkillCount)
            {
                SelectActiveSkillList.Add(skill.SkillID);
                go.GetComponent<Common_SkillUI>().SetCheckSprite(true);
                SetCountLabel();
            }

            // With a limit of 1, a single click completes the selection. The select panel is
            // checked first and wins if both team panels are open; the stage panel also saves its
            // skill info.
            if (SelectActiveSkillList.Count == ActiveSkillCount)
            {
                CheckSkill();

                if (GameManager.instance.UIManager.GetPanel(UI_PANEL.ENTER_TEAM_SELECT_PANEL) != null)
                {
                    GameManager.instance.UIManager.GetPanel(UI_PANEL.ENTER_TEAM_SELECT_PANEL).GetComponent<EnterTeamSelectPanel>().SetSelectSkill(SelectActiveSkillList, SelectPassiveSkillList, NormalSkill);
                }
                else if (GameManager.instance.UIManager.GetPanel(UI_PANEL.STAGE_ENTER_TEAM_SET_PANEL) != null)
                {
                    GameManager.instance.UIManager.GetPanel(UI_PANEL.STAGE_ENTER_TEAM_SET_PANEL).GetComponent<EnterTeamPanel>().SetSelectSkill(SelectActiveSkillList, SelectPassiveSkillList, NormalSkill);
					GameManager.instance.UIManager.GetPanel(UI_PANEL.STAGE_ENTER_TEAM_SET_PANEL).GetComponent<EnterTeamPanel>().SaveSkillInfo();
                }
                // Closing right after handing over the selection means a completed pick also runs
                // the cancel notification in CloseClick.
                CloseClick();
            }
        }
    }

    public void SetCountLabel()
    {
        activeSkillTitleLabel.text = TextInterpretor.LDStringParser.Format(TableManager.ParseUICode("N_D_UI_42", false), ActiveSkillCount.ToString());
        // Shows progress as selected over limit, for example "(1/2)".
        activeSkillCountLabel.text = "(" + SelectActiveSkillList.Count.ToString() + "/" + ActiveSkillCount.ToString() + ")";
    }

    //선택 스킬이 없을 경우 0으로 추가
    public void CheckSkill()
    {
        // When fewer than two ids are selected, zero entries are appended, so the receiving panel
        // gets placeholder ids instead of a shorter list.
        if (SelectActiveSkillList.Count < 2)
        {
            for (int i = 0; i < 2 - SelectActiveSkillList.Count; i++)
            {
                SelectActiveSkillList.Add(0);
            }
        }
    }

    public override void CloseClick()
    {
        // After the base close, the open team panel is told that skill selection ended. The stage
        // panel also clears the new label for this character.
        base.CloseClick();

        if (GameManager.instance.UIManager.GetPanel(UI_PANEL.ENTER_TEAM_SELECT_PANEL) != null)
        {
            GameManager.instance.UIManager.GetPanel(UI_PANEL.ENTER_TEAM_SELECT_PANEL).GetComponent<EnterTeamSelectPanel>().SkillSelectCancel();
        }
        else if (GameManager.instance.UIManager.GetPanel(UI_PANEL.STAGE_ENTER_TEAM_SET_PANEL) != null)
        {
            GameManager.instance.UIManager.GetPanel(UI_PANEL.STAGE_ENTER_TEAM_SET_PANEL).GetComponent<EnterTeamPanel>().SkillSelectCancel();
            GameManager.instance.UIManager.GetPanel(UI_PANEL.STAGE_ENTER_TEAM_SET_PANEL).GetComponent<EnterTeamPanel>().RemoveEvoCharNewLabel(charData);
        }
    }

    public void SelectTeamCancel()
    {
		if (GameManager.instance.UIManager.GetPanel ( UI_PANEL.ENTER_TEAM_SELECT_PANEL ) != null) 
		{
			// The team panels are tried in the same order as in CloseClick, and this panel closes
			// after the cancel.
			GameManager.instance.UIManager.GetPanel ( UI_PANEL.ENTER_TEAM_SELECT_PANEL ).GetComponent <EnterTeamSelectPanel> ().TeamCancel ( null );
		} 
		else if ( GameManager.instance.UIManager.GetPanel ( UI_PANEL.STAGE_ENTER_TEAM_SET_PANEL ) != null ) 
		{
			GameManager.instance.UIManager.GetPanel ( UI_PANEL.STAGE_ENTER_TEAM_SET_PANEL ).GetComponent <EnterTeamPanel> ().TeamCancel ();
		}

		CloseClick ();
    }

    public void SetCancelLabel()
    {
		cancelLabel.text = TableManager.ParseUICode ( "N_D_UI_40", true );
	    // Only the cancel label text is set here; the description label is hidden.
	    teamCancelDescLabel.gameObject.SetActive ( false );
    }

    public override void OnEscape()
    {
        base.OnEscape();
        CloseClick();
    }
}
