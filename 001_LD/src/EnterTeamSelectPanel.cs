/*
 * Lets the player build a team of up to five characters for the last selected dungeon stage. A
 * scrolling list of owned characters feeds five card slots. The picks live in
 * SelectCharacterDataList, plus three skill dictionaries keyed by character group. Init builds the
 * cards and can seed the team; SetTeamList and UpdateCharacterList then fill the scroll list one
 * frame later through a coroutine. Picks, cancels and skill choices all pass through
 * SetSelectSkill, SelectCharaterListDataInit and SetSelectCharaterTeam, which keep three
 * per-position counters in step with the list. SaveData sends the team to the server or stores it
 * locally, then returns to the previous panel or runs a callback.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class EnterTeamSelectPanel : BasePanel
{
    /// <summary>
    /// CHARACTER is the only member and also the enum's default value, so teamSetType already holds
    /// it before SetTeamList runs, and the CHARACTER guards in ChangeSortOption1 and
    /// ChangeSortOption2 pass from the start.
    /// </summary>
    public enum SELECT_TYPE
    {
        CHARACTER
    }

    /// <summary>
    /// Holds the five slot cards created in Init, in creation order. SetSelectCharaterTeam pairs
    /// card i with SelectCharacterDataList[i], so this order is the on-screen order of the team.
    /// </summary>
    private List<GameObject> selectCharacterCardGOList = new List<GameObject>();
    public GameObject charButton;
    public GameObject charButtonBackground;
    public UILabel sortOption2Label;
    public GameObject charPositionSortGroup;
    public UILabel selectTeamListTitleLabel;
    public UISprite selectTeamListTitleBackground;
    public UISprite selectTeamBackground;
    public GameObject attributeGroup;
    public GameObject characterListRoot;
    public UIScrollView characterScrollView;
    public EFUIWrapContent wrapCharacterList;
    /// <summary>
    /// Data behind the recycled scroll items: the sorted, filtered characters with the current team
    /// moved to the front. UpdateCharacterList rebuilds it, and OnInitializeCharacterItem reads it
    /// by realIndex.
    /// </summary>
    private List<LD.Character> WrapCharacterDataList;
    public GameObject characterPref;
    public GameObject characterSelectIconGroup;
    public GameObject SortButtonGroup;
    public UIPopupList popupList1;
    public UIPopupList popupList2;
    public UILabel teamStrength;
    /// <summary>
    /// The chosen team, kept ordered by table Position: Position 3 members first, then Position 2,
    /// then Position 1. The insert offsets in SetSelectSkill and SetCharacterList maintain that
    /// order. Each member also needs an entry in the skill dictionaries below, because
    /// SetSelectCharaterTeam indexes the active-skill dictionary directly and throws
    /// KeyNotFoundException when an entry is missing.
    /// </summary>
    private List<LD.Character> SelectCharacterDataList = new List<LD.Character>();
    private Dictionary<int, List<long>> SelectChatacterActiveSkillList = new Dictionary<int, List<long>>();
    private Dictionary<int, List<long>> SelectChatacterPassiveSkillList = new Dictionary<int, List<long>>();
    private Dictionary<int, long> SelectChatacterNormalSkillList = new Dictionary<int, long>();
    /// <summary>
    /// The card or list item whose character is currently being chosen. SelectCharacterTeam,
    /// SelectCharacterCard and TeamCancel set it. SetSelectSkill reads it to learn which character
    /// to commit, and TeamCancel reads it when called without an argument. SkillSelectCancel clears
    /// it.
    /// </summary>
    private GameObject SelectCharacterGO;
    [HideInInspector]
    public RowDataContainer.DungeonInfo.DataSegment dungeonData;
    /// <summary>
    /// The last tab and sort choices. They are stored so that a team switch or the rebuild after an
    /// evolution can re-sort the list exactly as the player left it.
    /// </summary>
    private CHARACTER_POSITION position;
    private SortOptionType1 sortType1;
    private SortOptionType2 sortType2;
    public GameObject OkButton;
    /// <summary>
    /// Cap on how many members may share one Position, read from the table in Init and truncated to
    /// int. SelectCharacterTeam enforces it only once the team already has at least this many
    /// members.
    /// </summary>
    private int max_position;
    /// <summary>
    /// Counts of team members whose table Position is 1, 2 or 3. They double as insert offsets into
    /// SelectCharacterDataList, so every add or remove has to adjust the matching counter. Only the
    /// team-switch arrows reset them to zero.
    /// </summary>
    private int position_1;
    private int position_2;
    private int position_3;
    private SELECT_TYPE teamSetType;
    public GameObject LeftArrowGroup;
    public GameObject RightArrowGroup;
    public GameObject MultiPVPGroup;
    public UILabel CurrentTitleLabel;
    public UILabel LeftTitleLabel;
    public UILabel RightTitleLabel;
    public UILabel CurrentAttributeLabel;
    public UILabel LeftAttributeLabel;
    public UILabel RightAttributeLabel;
    /// <summary>
    /// Filled once in Init from the last selected stage. It is handed to every card and list item
    /// through SetAttributeRelation.
    /// </summary>
    private StageAttributeInfo stageAttributeInfo = new StageAttributeInfo();

	/// <summary>
	/// Turns a sort option into its label text. Any value outside these cases yields an empty
	/// string. ChangeSortOption2 converts the picked popup index into a SortOptionType2, so the
	/// item order added in SetTeamList must match the enum's numeric order.
	/// </summary>
	private string GetSort2String(SortOptionType2 type)
    {
        switch (type)
        {
            case SortOptionType2.LEVEL:
                return TableManager.ParseUICode("N_D_UI_17", true);

            case SortOptionType2.GRADE:
                return TableManager.ParseUICode("Hero_UI_72", true);

            case SortOptionType2.BATTLE_POINT:
                return TableManager.ParseUICode("Battle_Point_2", true);

            case SortOptionType2.FIRE:
                return TableManager.ParseUICode("Attribute_1", true);

            case SortOptionType2.WATER:
                return TableManager.ParseUICode("Attribute_2", true);

            case SortOptionType2.EARTH:
                return TableManager.ParseUICode("Attribute_3", true);

            case SortOptionType2.WIND:
                return TableManager.ParseUICode("Attribute_4", true);

            case SortOptionType2.LIGHT:
                return TableManager.ParseUICode("Attribute_5", true);

            case SortOptionType2.DARK:
                return TableManager.ParseUICode("Attribute_6", true);
        }
        return string.Empty;
    }

	/// <summary>
	/// Util computes the team total from the picked characters and their active skills, and the
	/// result fills a looked-up text template. SetSelectCharaterTeam calls this after every team
	/// change.
	/// </summary>
	void SetTeamStrength()
    {
        teamStrength.text = TextInterpretor.LDStringParser.Format(TableManager.ParseUICode("Battle_Point_1", false), new object[]
        {
            Util.GetTeamStrength(this.SelectCharacterDataList, this.SelectChatacterActiveSkillList).ToString()
        });
    }

	/// <summary>
	/// The index of the picked text inside popupList1, which holds the two items added in Init,
	/// becomes the new SortOptionType1. The position filter and the second sort option stay as they
	/// were.
	/// </summary>
	public void ChangeSortOption1(GameObject go, string select)
    {
        if (teamSetType == SELECT_TYPE.CHARACTER)
        {
            UpdateCharacterList(position, (SortOptionType1)go.GetComponent<UIPopupList>().items.IndexOf(select), sortType2);
        }
    }

    /// <summary>
    /// Same as ChangeSortOption1, but the picked index among the nine popupList2 items becomes the
    /// SortOptionType2.
    /// </summary>
    public void ChangeSortOption2(GameObject go, string select)
    {
        if (teamSetType == SELECT_TYPE.CHARACTER)
        {
            UpdateCharacterList(position, sortType1, (SortOptionType2)go.GetComponent<UIPopupList>().items.IndexOf(select));
        }
    }


    /// <summary>
    /// Leaves without saving: pops the previous page entry and shows that panel again with its
    /// stored data.
    /// </summary>
    public void SelectCancel()
    {
        PANEL_INFO pinfo = GameManager.instance.UIManager.pagePanelStack.Pop();
        GameManager.instance.UIManager.ShowPanel(pinfo.panel, pinfo.data);
    }

    /// <summary>
    /// Resets the character list panel's sort state through its static method, then opens that
    /// panel.
    /// </summary>
    public void CharacterDetailGo()
    {
        CharacterListPanel.InitIsOnSortList();
        GameManager.instance.UIManager.ShowPanel(UI_PANEL.CHARACTER_LIST_PANEL, null);
    }



    /// <summary>
    /// Seeds the team from outside data, ordering by table Position. For example, with all counters
    /// at zero, input [A(pos 1), B(pos 3), C(pos 2)] gives: A added, [A], p1=1; B inserted at 0,
    /// [B,A], p3=1; C inserted at p3+p2=1, [B,C,A], p2=1. Characters whose Position is not 1, 2 or
    /// 3 are dropped. The dictionaries are copied, but their inner lists are still shared with the
    /// caller.
    /// </summary>
    public void SetCharacterList(List<LD.Character> characterDataList, Dictionary<int, List<long>> activeSkillList, Dictionary<int, List<long>> passiveSkillList, Dictionary<int, long> normalSkillList)
    {
        List<LD.Character> sortedList = new List<LD.Character>();
        foreach (LD.Character character in characterDataList)
        {
            int position = TableManager.GetChar_ListByCharGroupIndex(character.charGrp).Position;
            if (position != 1)
            {
                if (position != 2)
                {
                    if (position == 3)
                    {
                        // The local sortedList is empty at first, but these indexes use the member
                        // counters. They only stay in range when the counters start at zero, as
                        // they do after a team switch or on a fresh panel.
                        sortedList.Insert(this.position_3, character);
                        this.position_3++;
                    }
                }
                else
                {
                    sortedList.Insert(this.position_3 + this.position_2, character);
                    this.position_2++;
                }
            }
            else
            {
                sortedList.Add(character);
                this.position_1++;
            }
        }
        // AddRange appends after any members already picked, which is why the team-switch code
        // clears the list and the counters first.
        this.SelectCharacterDataList.AddRange(sortedList);
        // The three dictionaries are replaced outright rather than merged, so any skills kept for
        // earlier members are lost.
        this.SelectChatacterActiveSkillList = new Dictionary<int, List<long>>(activeSkillList);
        this.SelectChatacterPassiveSkillList = new Dictionary<int, List<long>>(passiveSkillList);
        this.SelectChatacterNormalSkillList = new Dictionary<int, long>(normalSkillList);
        this.SetSelectCharaterTeam(this.SelectCharacterDataList);
    }


    /// <summary>
    /// Builds the panel: hooks the OK button, shows the multi-team controls when needed, prepares
    /// the stage attribute info, creates the five slot cards, and seeds the team when data is an
    /// object array.
    /// </summary>
    public override void Init(UI_PANEL panel, object data)
    {
        base.Init(panel, data);
        UIEventListener.Get(OkButton).onClick = this.SelectChange;
        dungeonData = Singleton<GameManager>.instance.GamedataManager.GetLastSelectDungeonStageData().DungeonData;
        

		//단체전 추가
		MultiPVPGroup.SetActive(false);
		// The team arrows and the multi-team group start hidden and are shown only for MULTI_PVP
		// dungeons.
		LeftArrowGroup.SetActive(false);
		RightArrowGroup.SetActive(false);
		if (dungeonData.Type == GAME_MODE.MULTI_PVP)
		{
			this.MultiPVPGroup.SetActive(true);
			this.LeftArrowGroup.SetActive(true);
			this.RightArrowGroup.SetActive(true);
			UpdateMultiPVPLabel();

			// In multi-team mode, the attribute group is visible only while
			// MultiPVPReadyPanel.selectPVPMember is set.
			if (MultiPVPReadyPanel.selectPVPMember == null)
			{
				this.attributeGroup.SetActive(false);
			}
			else
			{
				this.attributeGroup.SetActive(true);
			}
		}

        // All three values come from the same stage data. The relation bits are taken with
        // argument 2 for tankerAttribute and 1 for dealerAttribute.
        stageAttributeInfo.multiAttribute = Util.IsMultiAttributeTankerDealer( Singleton<GameManager>.instance.GamedataManager.GetLastSelectDungeonStageData() );
        stageAttributeInfo.tankerAttribute = Util.GetAttributeRelationBit( Singleton<GameManager>.instance.GamedataManager.GetLastSelectDungeonStageData() , 2 );
        stageAttributeInfo.dealerAttribute = Util.GetAttributeRelationBit( Singleton<GameManager>.instance.GamedataManager.GetLastSelectDungeonStageData() , 1 );




		max_position = (int)TableManager.GetFixCByParameter("MAX_SAMEPOS").Value;
        // Creates exactly five empty slot cards, each scaled to 0.8 and wired to
        // SelectCharacterCard. SetSelectCharaterTeam addresses them by index 0 to 4.
        for (int i = 0; i < 5; i++)
        {
            GameObject cardObject = NGUITools.AddChild(this.characterListRoot, characterPref);
            cardObject.GetComponent<Common_Character>().SetEmpty(i);
            this.selectCharacterCardGOList.Add(cardObject);
            cardObject.transform.localScale = Vector3.one * 0.8f;
            UIEventListener.Get(cardObject).onClick = this.SelectCharacterCard;
        }

        // popupList1 gets two items here, so ChangeSortOption1 can only produce indexes 0 and 1
        // for texts it finds.
        this.popupList1.AddItem(TableManager.ParseUICode("N_D_UI_13", true));
        this.popupList1.AddItem(TableManager.ParseUICode("N_D_UI_14", true));

        // The expected layout is five entries: the character list, the active, passive and normal
        // skill dictionaries, and the select type unboxed as int at index 4. For any other kind of
        // data the team starts empty, and the scroll list stays unbuilt until SetTeamList or
        // SelectTab runs.
        object[] array = (data as object[]);
        if (array != null)
        {
            SetCharacterList(array[0] as List<LD.Character>, array[1] as Dictionary<int, List<long>>, array[2] as Dictionary<int, List<long>>, array[3] as Dictionary<int, long>);
            this.SetTeamList((SELECT_TYPE)(int)array[4]);
        }

        // Raises SortButtonGroup's depth by 3, then places attributeGroup 3 above that new value.
        // For example, a depth of 10 becomes 13, and attributeGroup gets 16.
        this.SortButtonGroup.GetComponent<UIPanel>().depth = this.SortButtonGroup.GetComponent<UIPanel>().depth + 3;
        this.attributeGroup.GetComponent<UIPanel>().depth = this.SortButtonGroup.GetComponent<UIPanel>().depth + 3;
    }

    /// <summary>
    /// Rebuilds the picked team for the current multi-team index. With no selectPVPMember it reads
    /// the server's stored team; otherwise it reads the char groups saved locally under DungeonID
    /// plus team index (dungeon 50, team 2 gives key "502"). Each found character gets up to two
    /// saved active skills that pass skillCheck, and its table skills fill the rest.
    /// SetCharacterList then takes over, so the counters must already be zero.
    /// </summary>
    void UpdateMultiPVPTeamInfo()
    {
        List<LD.Character> characterDataList = new List<LD.Character>();
        Dictionary<int, List<long>> activeSkillList = new Dictionary<int, List<long>>();
        Dictionary<int, List<long>> passiveSkillList = new Dictionary<int, List<long>>();
        Dictionary<int, long> normalSkillList = new Dictionary<int, long>();
        if (MultiPVPReadyPanel.selectPVPMember == null)
        {
            // The server's team map is keyed by the team index as a string.
            foreach (LD.Account.Team.Character slot in Singleton<GameManager>.instance.NetdataManager.GetMultiPVPTeamInfo()[Singleton<GameManager>.instance.GamedataManager.GetSelectMultiPVPTeamIndex().ToString()].slots)
            {
                LD.Character character = Singleton<GameManager>.instance.NetdataManager.GetCharacter(slot.charGrp);
                // Slots whose group GetCharacter returns null for are skipped entirely, with no
                // skill entries.
                if (character != null)
                {
                    characterDataList.Add(character);
                    activeSkillList.Add(character.charGrp, new List<long>());
                    passiveSkillList.Add(character.charGrp, new List<long>());
                    // Only the first two stored skills count. A zero marks an empty slot and is
                    // skipped, as is any skill that fails skillCheck.
                    for (int i = 0; i < slot.skills.Count && i < 2; i++)
                    {
                        if (slot.skills[i] != 0L && Singleton<GameManager>.instance.GamedataManager.skillCheck(character.charGrp, slot.skills[i], 1))
                        {
                            activeSkillList[character.charGrp].Add(slot.skills[i]);
                        }
                    }

                    // Type 1 rows that are not already chosen fill the active characterDataList up to two. Type
                    // 2 rows are all added as passives. An active row whose skill property reports
                    // type 2 becomes the normal skill.
                    RowDataContainer.Char_Skill.DataSegment[] charSkillsByBelowGrade = TableManager.GetCharSkillsByBelowGrade(character.charGrp, character.grade);
                    for (int i = 0; i < charSkillsByBelowGrade.Length; i++)
                    {
                        if (charSkillsByBelowGrade[i].SkillType == LD.Protocol.Enum.CharSkillTypeInt.Skill)
                        {
                            // The skill level comes from the character's active entry keyed by the
                            // skill index string; if there is no entry, the level is 1.
                            LDSkillProperty lDSkillProperty = new LDSkillProperty(charSkillsByBelowGrade[i].skill_index, (!character.active.ContainsKey(charSkillsByBelowGrade[i].skill_index.ToString())) ? 1 : character.active[charSkillsByBelowGrade[i].skill_index.ToString()].level);
                            // The first normal-attack row creates the entry. Later normal-attack
                            // rows overwrite it while the stored ID is nonzero, so the last such
                            // row usually wins.
                            if (lDSkillProperty.SkillType == SKILL_TYPE.SKILL_NORMALATTACK && !normalSkillList.ContainsKey(character.charGrp))
                            {
                                normalSkillList.Add(character.charGrp, lDSkillProperty.SkillID);
                            }
                            else if (normalSkillList.ContainsKey(character.charGrp) && lDSkillProperty.SkillType == SKILL_TYPE.SKILL_NORMALATTACK && normalSkillList[character.charGrp] != 0L)
                            {
                                normalSkillList[character.charGrp] = lDSkillProperty.SkillID;
                            }
                            // Actives from the table only fill the gaps after the saved picks, up
                            // to two per character, with no duplicates.
                            if (lDSkillProperty.SkillType == SKILL_TYPE.SKILL_ACTIVE && activeSkillList[character.charGrp].Count < 2 && !activeSkillList[character.charGrp].Contains(lDSkillProperty.SkillID))
                            {
                                activeSkillList[character.charGrp].Add(lDSkillProperty.SkillID);
                            }
                        }
                        else if (charSkillsByBelowGrade[i].SkillType == LD.Protocol.Enum.CharSkillTypeInt.Aura)
                        {
                            // Every aura row goes into the passive list by its skill index, with
                            // no cap.
                            passiveSkillList[character.charGrp].Add(charSkillsByBelowGrade[i].skill_index);
                        }
                    }
                }
            }
        }
        else
        {
            // Here the local save supplies the members, under the same DungeonID-plus-team-index
            // key that SaveData writes for MULTI_PVP.
            foreach (string savedCharGrp in Singleton<GameManager>.instance.GamedataManager.GetSaveCharacterListPlayerPrefData(Singleton<GameManager>.instance.GamedataManager.GetSelectDungeonData(GAME_MODE.MULTI_PVP).DungeonID.ToString() + Singleton<GameManager>.instance.GamedataManager.GetSelectMultiPVPTeamIndex().ToString()))
            {
                // Saved entries are char groups stored as strings; int.Parse throws
                // FormatException on text that is not numeric.
                LD.Character character = Singleton<GameManager>.instance.NetdataManager.GetCharacter(int.Parse(savedCharGrp));
                if (character != null)
                {
                    characterDataList.Add(character);
                    activeSkillList.Add(character.charGrp, new List<long>());
                    passiveSkillList.Add(character.charGrp, new List<long>());
                    string[] saveSkillPlayerPrefData = Singleton<GameManager>.instance.GamedataManager.GetSaveSkillPlayerPrefData(character.charGrp, -1, -1L);
                    // Empty saved strings mark unused skill slots and are skipped before
                    // long.Parse runs.
                    for (int j = 0; j < saveSkillPlayerPrefData.Length && j < 2; j++)
                    {
                        if (!string.IsNullOrEmpty(saveSkillPlayerPrefData[j]) && Singleton<GameManager>.instance.GamedataManager.skillCheck(character.charGrp, long.Parse(saveSkillPlayerPrefData[j]), 1))
                        {
                            activeSkillList[character.charGrp].Add(long.Parse(saveSkillPlayerPrefData[j]));
                        }
                    }
                    RowDataContainer.Char_Skill.DataSegment[] charSkillsByBelowGrade = TableManager.GetCharSkillsByBelowGrade(character.charGrp, character.grade);
                    for (int j = 0; j < charSkillsByBelowGrade.Length; j++)
                    {
                        if (charSkillsByBelowGrade[j].SkillType == LD.Protocol.Enum.CharSkillTypeInt.Skill)
                        {
                            LDSkillProperty lDSkillProperty = new LDSkillProperty(charSkillsByBelowGrade[j].skill_index, (!character.active.ContainsKey(charSkillsByBelowGrade[j].skill_index.ToString())) ? 1 : character.active[charSkillsByBelowGrade[j].skill_index.ToString()].level);
                            if (lDSkillProperty.SkillType == SKILL_TYPE.SKILL_NORMALATTACK && !normalSkillList.ContainsKey(character.charGrp))
                            {
                                normalSkillList.Add(character.charGrp, lDSkillProperty.SkillID);
                            }
                            else if (normalSkillList.ContainsKey(character.charGrp) && lDSkillProperty.SkillType == SKILL_TYPE.SKILL_NORMALATTACK && normalSkillList[character.charGrp] != 0L)
                            {
                                normalSkillList[character.charGrp] = lDSkillProperty.SkillID;
                            }
                            if (lDSkillProperty.SkillType == SKILL_TYPE.SKILL_ACTIVE && activeSkillList[character.charGrp].Count < 2 && !activeSkillList[character.charGrp].Contains(lDSkillProperty.SkillID))
                            {
                                activeSkillList[character.charGrp].Add(lDSkillProperty.SkillID);
                            }
                        }
                        else if (charSkillsByBelowGrade[j].SkillType == LD.Protocol.Enum.CharSkillTypeInt.Aura)
                        {
                            passiveSkillList[character.charGrp].Add(charSkillsByBelowGrade[j].skill_index);
                        }
                    }
                }
            }
        }
        // Hands the rebuilt data to SetCharacterList, which appends it and redraws the cards.
        this.SetCharacterList(characterDataList, activeSkillList, passiveSkillList, normalSkillList);
    }

    /// <summary>
    /// Refuses with a message when no one is picked. Otherwise it saves the current team without
    /// closing and, in the callback, steps the team index down, wrapping from 1 to 3. In the two
    /// server modes the switch waits for the reply; in the local path it runs at once.
    /// </summary>
    public void SelectLeftTeam()
    {
        if( SelectCharacterDataList.Count == 0 )
        {
            GameManager.instance.PopupManager.ShowMessageByCode("Team_Not_Select", null, null, null, true );
        }
        else
        {
            SaveData( false , ()=>
            {
                int index = GameManager.instance.GamedataManager.GetSelectMultiPVPTeamIndex();

                index = index - 1;

                if( 1 > index )
                {
                    index = 3;
                }

                GameManager.instance.GamedataManager.SetSelectMultiPVPTeamIndex( index );
                // The counters are reset before the reload because SetCharacterList uses them as
                // insert offsets; stale values would place members at wrong indexes.
                position_1 = 0;
                position_2 = 0;
                position_3 = 0;
                SelectCharacterDataList.Clear();
                SelectChatacterActiveSkillList.Clear();
                SelectChatacterPassiveSkillList.Clear();
                SelectChatacterNormalSkillList.Clear();

                UpdateMultiPVPLabel();
                UpdateMultiPVPTeamInfo();
                SetTeamList( this.teamSetType );
                // Reloading happens in this order: the labels first, then the team data, then the
                // scroll list (which excludes the new team from the sorted rows), and finally the
                // attribute group reset.
                this.attributeGroup.GetComponent< TeamSet_AttributeGroup >().ReSet() ;
            } );
        }
    }

    /// <summary>
    /// Mirrors SelectLeftTeam, but steps the index up and wraps from 3 back to 1.
    /// </summary>
    public void SelectRightTeam()
    {
        if( SelectCharacterDataList.Count == 0 )
        {
            GameManager.instance.PopupManager.ShowMessageByCode("Team_Not_Select", null, null, null, true );
        }
        else
        {
            SaveData( false , ()=>
            {
                int index = GameManager.instance.GamedataManager.GetSelectMultiPVPTeamIndex();

                index = index + 1;

                if( 3 < index )
                {
                    index = 1;
                }

                GameManager.instance.GamedataManager.SetSelectMultiPVPTeamIndex( index );
                position_1 = 0;
                position_2 = 0;
                position_3 = 0;
                SelectCharacterDataList.Clear();
                SelectChatacterActiveSkillList.Clear();
                SelectChatacterPassiveSkillList.Clear();
                SelectChatacterNormalSkillList.Clear();

                UpdateMultiPVPLabel();
                UpdateMultiPVPTeamInfo();
                SetTeamList( this.teamSetType);
                this.attributeGroup.GetComponent< TeamSet_AttributeGroup >().ReSet() ;
            } );
        }
    }

    /// <summary>
    /// Fills the title and attribute labels for the current, previous and next teams. Each team's
    /// attribute bits come from the table key TEAMPVP_TEAM{n}_ATTRIBUTE. The names are joined with
    /// "/", or replaced by one text when the bits equal every attribute.
    /// </summary>
    void UpdateMultiPVPLabel()
    {
        int index = GameManager.instance.GamedataManager.GetSelectMultiPVPTeamIndex();

        this.CurrentTitleLabel.text = TextInterpretor.LDStringParser.Format( TableManager.ParseUICode( "Hall_of_Victory_UI_19" , false ) , new object[] { index.ToString() } );
        int attribute = (int)TableManager.GetFixCByParameter( "TEAMPVP_TEAM"+index.ToString()+"_ATTRIBUTE" ).Value;

        string s = string.Empty;
        string[] attributes = Util.GetAttributeStrings( attribute );
        // The current team's names stay on one line: [X,Y,Z] gives "X/Y/Z".
        for( int i = 0 ; i < attributes.Length ; i++ )
        {
            if( i == attributes.Length - 1 )
            {
                s = s + attributes[i];
            }
            else
            {
                s = s + attributes[i] + "/";
            }
        }

        this.CurrentAttributeLabel.text = attribute == Util.GetAllAttributeBit() ? TableManager.ParseUICode( "Hall_of_Victory_UI_14" , true ) : s;

        // Previous team with wrap: team 1 gives 0, which becomes 3.
        index = GameManager.instance.GamedataManager.GetSelectMultiPVPTeamIndex() - 1;

        if( 1 > index )
        {
            index = 3;
        }

        this.LeftTitleLabel.text = TextInterpretor.LDStringParser.Format( TableManager.ParseUICode( "Hall_of_Victory_UI_19" , false ) , new object[] { index.ToString() } );
        attribute = (int)TableManager.GetFixCByParameter( "TEAMPVP_TEAM"+index.ToString()+"_ATTRIBUTE" ).Value;

        s = string.Empty;
        attributes = Util.GetAttributeStrings( attribute );
        // The side labels break after the first name: [X,Y,Z] gives "X/", a newline, then "Y/Z".
        // Because the first-item branch is tested first, a single name gives "X/" followed by a
        // newline.
        for( int i = 0 ; i < attributes.Length ; i++ )
        {
            if( i == 0 )
            {
                s = s + attributes[i] + "/\n";
            }
            else if( i == attributes.Length - 1 )
            {
                s = s + attributes[i];
            }
            else
            {
                s = s + attributes[i] + "/";
            }
        }

        this.LeftAttributeLabel.text = attribute == Util.GetAllAttributeBit() ? TableManager.ParseUICode( "Hall_of_Victory_UI_14" , true ) : s;

        // Next team with wrap: team 3 gives 4, which becomes 1.
        index = GameManager.instance.GamedataManager.GetSelectMultiPVPTeamIndex() + 1;

        if( 3 < index )
        {
            index = 1;
        }

        this.RightTitleLabel.text = TextInterpretor.LDStringParser.Format( TableManager.ParseUICode( "Hall_of_Victory_UI_19" , false ) , new object[] { index.ToString() } );
        attribute = (int)TableManager.GetFixCByParameter( "TEAMPVP_TEAM"+index.ToString()+"_ATTRIBUTE" ).Value;

        s = string.Empty;
        attributes = Util.GetAttributeStrings( attribute );
        for( int i = 0 ; i < attributes.Length ; i++ )
        {
            if( i == 0 )
            {
                s = s + attributes[i] + "/\n";
            }
            else if( i == attributes.Length - 1 )
            {
                s = s + attributes[i];
            }
            else
            {
                s = s + attributes[i] + "/";
            }
        }

        this.RightAttributeLabel.text = attribute == Util.GetAllAttributeBit() ? TableManager.ParseUICode( "Hall_of_Victory_UI_14" , true ) : s;
    }

	/// <summary>
	/// Records the type, shows the scroll view, styles the title area, refills popupList2, makes it
	/// clickable and fully opaque, and then rebuilds the list using the stored tab and sort
	/// choices.
	/// </summary>
	public void SetTeamList(SELECT_TYPE type)
	{
		this.teamSetType = type;
		this.characterScrollView.gameObject.SetActive(false);
		if (type == SELECT_TYPE.CHARACTER)
		{
			this.characterScrollView.gameObject.SetActive(true);
			this.selectTeamListTitleLabel.text = TableManager.ParseUICode("N_D_UI_37", true);
			// Color expects components from 0 to 1, so the 0-255 values are divided by 255.
			this.selectTeamListTitleLabel.color = new Color(49f / 255f, 162f / 255f, 210f / 255f);
			this.selectTeamListTitleBackground.color = new Color(49f / 255f, 57f / 255f, 98f / 255f);
			this.selectTeamBackground.color = new Color(42f / 255f, 56f / 255f, 62f / 255f);
			this.charPositionSortGroup.SetActive(true);
			this.characterSelectIconGroup.SetActive(true);
			// Clearing first keeps repeated calls, such as on every team switch, from duplicating
			// the nine items. The nine items follow the same order as the cases in GetSort2String.
			this.popupList2.Clear();
			this.popupList2.AddItem(TableManager.ParseUICode("N_D_UI_17", true));
			this.popupList2.AddItem(TableManager.ParseUICode("Hero_UI_72", true));
			this.popupList2.AddItem(TableManager.ParseUICode("Battle_Point_2", true));
            this.popupList2.AddItem(TableManager.ParseUICode("Attribute_1", true));
			this.popupList2.AddItem(TableManager.ParseUICode("Attribute_2", true));
			this.popupList2.AddItem(TableManager.ParseUICode("Attribute_3", true));
			this.popupList2.AddItem(TableManager.ParseUICode("Attribute_4", true));
			this.popupList2.AddItem(TableManager.ParseUICode("Attribute_5", true));
			this.popupList2.AddItem(TableManager.ParseUICode("Attribute_6", true));
			this.popupList2.collider.enabled = true;
			// Passing true includes inactive child widgets, so hidden parts of the popup are reset
			// to alpha 1 as well.
			UIWidget[] popupWidgets = this.popupList2.GetComponentsInChildren<UIWidget>(true);
			for (int i = 0; i < popupWidgets.Length; i++)
			{
				UIWidget uIWidget = popupWidgets[i];
				uIWidget.alpha = 1f;
			}
			this.sortOption2Label.text = this.GetSort2String(this.sortType2);
			this.UpdateCharacterList(this.position, this.sortType1, this.sortType2);
			this.charButtonBackground.SetActive(true);
		}
	}

	/// <summary>
	/// Stores the filter, removes every scroll item, and rebuilds WrapCharacterDataList. Outside
	/// MULTI_PVP the attribute filter is -1; in MULTI_PVP it is the current team's attribute bits.
	/// Picked members are moved to the front. For example, sorted [D,A,E,B] with team [B,A] becomes
	/// [D,E] after the removals and then [B,A,D,E].
	/// </summary>
	private void UpdateCharacterList(CHARACTER_POSITION position, SortOptionType1 sortType1, SortOptionType2 sortType2)
	{
		this.position = position;
		this.sortType1 = sortType1;
		this.sortType2 = sortType2;
		NGUITools.RemoveAllChild(this.wrapCharacterList.gameObject);
		int attribute = -1;
		if (Singleton<GameManager>.instance.GamedataManager.GetLastSelectDungeonStageData().DungeonData.Type == GAME_MODE.MULTI_PVP)
		{
			attribute = (int)TableManager.GetFixCByParameter("TEAMPVP_TEAM" + Singleton<GameManager>.instance.GamedataManager.GetSelectMultiPVPTeamIndex().ToString() + "_ATTRIBUTE").Value;
		}
		this.WrapCharacterDataList = Util.SortCharacterInfo(this.position, this.sortType1, this.sortType2, true, attribute);
		foreach (LD.Character selectedCharacter in this.SelectCharacterDataList)
		{
			this.WrapCharacterDataList.Remove(selectedCharacter);
		}
		this.WrapCharacterDataList.InsertRange(0, this.SelectCharacterDataList);
		// Filling the scroll items is deferred to the coroutine rather than done in this call.
		base.StartCoroutine(this.DelayFrameSetWrapCharList());
	}

	/// <summary>
	/// After the frame ends, if the wrap holds no children it creates ten items from characterPref
	/// and arranges them. Those ten are recycled for a list of any length.
	/// </summary>
	private IEnumerator DelayFrameSetWrapCharList()
	{
		yield return new WaitForEndOfFrame();
		if (this.wrapCharacterList.transform.childCount <= 0)
		{
			for (int i = 0; i < 10; i++)
			{
				NGUITools.AddChild(this.wrapCharacterList.gameObject, this.characterPref);
			}
			this.wrapCharacterList.SortBasedOnScrollMovement();
		}
		// The item callback is hooked before the children update, so every visible item is filled
		// from the new WrapCharacterDataList.
		this.wrapCharacterList.onInitializeItem = new EFUIWrapContent.OnInitializeItem(this.OnInitializeCharacterItem);
		this.wrapCharacterList.SetMinMaxIndex(this.WrapCharacterDataList.Count);
		this.wrapCharacterList.UpdateChildren();
		this.characterScrollView.ResetPosition();
		this.wrapCharacterList.ResetClipping();
		this.wrapCharacterList.WrapContent();
	}

    /// <summary>
    /// Fills one recycled scroll item from WrapCharacterDataList[realIndex], or deactivates it when
    /// realIndex is past the end. The character goes into ExtraObjectScript.data, where the click
    /// handlers read it back. The click action is chosen below, while press and drag always open
    /// character info.
    /// </summary>
    public void OnInitializeCharacterItem(GameObject go, int wrapIndex, int realIndex)
    {
        if (WrapCharacterDataList.Count > realIndex)
        {
            Common_Character item = go.GetComponent<Common_Character>();
            item.gameObject.name = WrapCharacterDataList[realIndex].charGrp.ToString();
            item.SetAttribute_Grade_BotInfo(WrapCharacterDataList[realIndex]);
            item.SetAttributeRelation( Singleton<GameManager>.instance.GamedataManager.GetLastSelectDungeonStageData() , stageAttributeInfo );
            item.emptyGroup.SetActive(true);
            item.GetComponent<ExtraObjectScript>().data = WrapCharacterDataList[realIndex];
            item.gameObject.transform.localScale = Vector3.one * 0.9f;
            item.emptyGroup.transform.FindChild("CharacterBackgroundSprite").localPosition = Variable.GetVector3(0f, -20f, 0f);
            item.emptyGroup.transform.FindChild("CharacterBackgroundSprite").localScale = Vector3.one * 1.15f;
            item.emptyGroup.transform.FindChild("CharacterBackgroundSprite").GetComponent<UISprite>().width = 160;
            item.emptyGroup.transform.FindChild("CharacterBackgroundSprite").GetComponent<UISprite>().height = 192;
            // Only picked characters get the highlight here; cancelling clears it through
            // TeamCancel.
            if (this.SelectCharacterDataList.Contains(WrapCharacterDataList[realIndex]))
            {
                item.SelectItem(true);
            }
            RowDataContainer.Char_List.DataSegment charListData = TableManager.GetChar_ListByCharGroupIndex(WrapCharacterDataList[realIndex].charGrp);
            // A grade-0 character that has enough soul stones for its start grade gets the spawn
            // button instead of a pick action. For example, a required count of 30 and 30 stones
            // held qualify.
            if ( WrapCharacterDataList[realIndex].grade == 0 && WrapCharacterDataList[realIndex].soulStone >= TableManager.GetSoulStoneCount( WrapCharacterDataList[realIndex].charGrp , charListData.Start_Grade ) ) // 영웅의 기운으로 최초 각성
            {
                item.SetSpwanButton();
                UIEventListener.Get(item.gameObject).onClick = SelectCharacterSpwan;
            }
            else if (Singleton<GameManager>.instance.GamedataManager.GetLastSelectDungeonStageData().DungeonData.Type == GAME_MODE.MULTI_PVP)
            {
                // With no selectPVPMember, defence team membership is checked; otherwise attack
                // team membership. A character on another team (index neither -1 nor the current
                // one) gets no click action, and its label shows that team's number.
                if (MultiPVPReadyPanel.selectPVPMember == null)
                {
                    int otherTeamIndex = Singleton<GameManager>.instance.NetdataManager.GetMultiPVPDeffenceTeamIndex(WrapCharacterDataList[realIndex].charGrp);
                    item.OtherTeamGroup.SetActive(false);
                    if (otherTeamIndex == -1 || otherTeamIndex == Singleton<GameManager>.instance.GamedataManager.GetSelectMultiPVPTeamIndex())
                    {
                        UIEventListener.Get(item.gameObject).onClick = this.SelectCharacterTeam;
                    }
                    else
                    {
                        UIEventListener.Get(item.gameObject).onClick = null;
                        item.OtherTeamGroup.SetActive(true);
                        item.OtherTeamLabel.text = TextInterpretor.LDStringParser.Format(TableManager.ParseUICode("Hall_of_Victory_UI_18", true), new object[]
                        {
                            otherTeamIndex.ToString()
                        });
                    }
                }
                else
                {
                    int otherTeamIndex = Singleton<GameManager>.instance.NetdataManager.GetMultiPVPAttackTeamIndex(WrapCharacterDataList[realIndex].charGrp);
                    item.OtherTeamGroup.SetActive(false);
                    if (otherTeamIndex == -1 || otherTeamIndex == Singleton<GameManager>.instance.GamedataManager.GetSelectMultiPVPTeamIndex())
                    {
                        UIEventListener.Get(item.gameObject).onClick = this.SelectCharacterTeam;
                    }
                    else
                    {
                        UIEventListener.Get(item.gameObject).onClick = null;
                        item.OtherTeamGroup.SetActive(true);
                        item.OtherTeamLabel.text = TextInterpretor.LDStringParser.Format(TableManager.ParseUICode("Hall_of_Victory_UI_18", true), new object[]
                        {
                            otherTeamIndex.ToString()
                        });
                    }
                }
            }
            else
            {
                UIEventListener.Get(item.gameObject).onClick = this.SelectCharacterTeam;
            }
            UIEventListener.Get(item.gameObject).onPress = item.CharInfoOnPress;
            UIEventListener.Get(item.gameObject).onDrag = item.CharInfoOnDrag;
        }
        else
        {
            go.SetActive(false);
        }
    }


    /// <summary>
    /// Behind the tutorial gate, it plays the click sound and sends a first-evolution request for
    /// the character stored on the item. FirstEvolutionCallback handles the reply.
    /// </summary>
    public void SelectCharacterSpwan(GameObject go)
    {
        if (GameManager.instance.TutorialManager.IsUseableButton(TUTORIAL_CHECK_BUTTON.CHARACTER_SPAWN_BUTTON, true))
        {
            NGUITools.PlaySound(GameManager.instance.UIManager.UISoundList[0]);
            LD.Character character = (LD.Character)go.GetComponent<ExtraObjectScript>().data;
            LD.EFCharacterEvol.Req req = new LD.EFCharacterEvol.Req();
            req.charGrp = character.charGrp;
            req.SetCallBack(new Action<string>(this.FirstEvolutionCallback));
            GameManager.instance.NetworkManager.Send(NetworkManager.HTTPServerType.ServerType_Game, req, false);
        }
    }


    /// <summary>
    /// Decodes the reply, stores the updated character, queues it for the evolution show, and opens
    /// the direction panel with its char group. The tutorial check runs last.
    /// </summary>
    private void FirstEvolutionCallback(string data)
    {
        LD.EFCharacterEvol.Ack ack = NJson.Decode<LD.EFCharacterEvol.Ack>(data);
        Singleton<GameManager>.instance.NetdataManager.SetCharacter(ack.character);
        GameManager.instance.UIManager.AddEvolutionCharacter(ack.character);
        GameManager.instance.UIManager.ShowPanel(UI_PANEL.CHARACTER_GET_DIRECTION_PANEL, new object[]
        {
            ack.character.charGrp,
            0,
            2
        });
        // The list is rebuilt so the evolved hero loses the spawn button and can be picked: once the show has closed,
        // as it hides this panel, whose coroutines cannot run meanwhile.
        EventListener.RegistEvent(AllHideGetDirection);
		Singleton<GameManager>.instance.TutorialManager.CheckTutorial(TutorialCheckType.CHECK_LOBBY, 0L, 0, 0);
    }

    /// <summary>
    /// It unregisters itself first, so each registration fires once, and then rebuilds the list
    /// with the stored tab and sort.
    /// </summary>
    public void AllHideGetDirection()
    {
        EventListener.RemoveEvent(AllHideGetDirection);
        this.UpdateCharacterList(this.position, this.sortType1, this.sortType2);
    }

	/// <summary>
	/// Fills the five cards from the list by index. A filled card shows the character's active
	/// skills and keeps the character in its data; slots past the list's end return to empty with
	/// null data, so SelectCharacterCard ignores them. Team strength is recomputed at the end.
	/// </summary>
	public void SetSelectCharaterTeam(List<LD.Character> list)
	{
		for (int i = 0; i < 5; i++)
		{
			if (list.Count > i)
			{
				GameObject cardObject = this.selectCharacterCardGOList[i];
				cardObject.GetComponent<Common_Character>().SetAttribute_Name_Grade_BotInfo_Skill(list[i], this.SelectChatacterActiveSkillList[list[i].charGrp].ToArray());
				cardObject.GetComponent<Common_Character>().SetAttributeRelation(Singleton<GameManager>.instance.GamedataManager.GetLastSelectDungeonStageData(), stageAttributeInfo);
				cardObject.GetComponent<Common_Character>().emptyGroup.SetActive(true);
				cardObject.GetComponent<ExtraObjectScript>().data = list[i];
				UIEventListener.Get(cardObject).onPress = cardObject.GetComponent<Common_Character>().CharInfoOnPress;
			}
			else
			{
				GameObject emptyCardObject = this.selectCharacterCardGOList[i];
				emptyCardObject.GetComponent<Common_Character>().SetEmpty(i);
				emptyCardObject.GetComponent<ExtraObjectScript>().data = null;
			}
		}
		if (this.teamSetType != SELECT_TYPE.CHARACTER)
		{
			this.SetTeamList(SELECT_TYPE.CHARACTER);
		}
		this.SetTeamStrength();
	}

    /// <summary>
    /// Commits the character held by SelectCharacterGO with the given skills. Any existing entry is
    /// removed first, because Dictionary.Add throws ArgumentException on a duplicate key. For
    /// example, team [B(3),C(2),A(1)] with p3=1 and p2=1 inserts a new Position 2 member at index
    /// 2, giving [B,C,D,A] and p2=2.
    /// </summary>
    public void SetSelectSkill(List<long> activeSkillList, List<long> passiveSkill, long NormalSkill)
    {
        SelectCharacterGO.GetComponent<Common_Character>().SelectItem(true);
        LD.Character character = (LD.Character)SelectCharacterGO.GetComponent<ExtraObjectScript>().data;
        if (this.SelectCharacterDataList.Contains(character))
        {
            SelectCharaterListDataInit(character);
        }
        switch (TableManager.GetChar_ListByCharGroupIndex(character.charGrp).Position)
        {
            case 1:
                this.SelectCharacterDataList.Add(character);
                this.position_1++;
                break;

            case 2:
                this.SelectCharacterDataList.Insert(this.position_2 + this.position_3, character);
                this.position_2++;
                break;

            case 3:
                this.SelectCharacterDataList.Insert(this.position_3, character);
                this.position_3++;
                break;
        }
        this.SelectChatacterActiveSkillList.Add(character.charGrp, activeSkillList);
        this.SelectChatacterPassiveSkillList.Add(character.charGrp, passiveSkill);
        this.SelectChatacterNormalSkillList.Add(character.charGrp, NormalSkill);
        this.SetSelectCharaterTeam(this.SelectCharacterDataList);
    }

    /// <summary>
    /// Removes the character from the list and all three dictionaries and decrements its Position
    /// counter. It does nothing when the character is not on the team.
    /// </summary>
    public void SelectCharaterListDataInit(LD.Character characterData)
    {
        if (this.SelectCharacterDataList.Contains(characterData))
        {
            this.SelectCharacterDataList.Remove(characterData);
            this.SelectChatacterActiveSkillList.Remove(characterData.charGrp);
            this.SelectChatacterPassiveSkillList.Remove(characterData.charGrp);
            this.SelectChatacterNormalSkillList.Remove(characterData.charGrp);
            switch (TableManager.GetChar_ListByCharGroupIndex(characterData.charGrp).Position)
            {
                case 1:
                    this.position_1--;
                    break;

                case 2:
                    this.position_2--;
                    break;

                case 3:
                    this.position_3--;
                    break;
            }
        }
    }

    /// <summary>
    /// Tapping a picked character cancels it. With five members, further taps do nothing. The
    /// position cap applies only once Count reaches max_position: with a cap of 2 and a team of 3
    /// where p1=2, another Position 1 character is refused with a message. Otherwise the
    /// character's table skills are gathered. More than two actives opens the skill set panel; two
    /// or fewer are committed at once.
    /// </summary>
    public void SelectCharacterTeam(GameObject go)
    {
        LD.Character character = (LD.Character)go.GetComponent<ExtraObjectScript>().data;
        if (this.SelectCharacterDataList.Contains(character))
        {
            NGUITools.PlaySound(GameManager.instance.UIManager.UISoundList[0]);
            TeamCancel(go);
        }
        else if (this.SelectCharacterDataList.Count != 5)
        {
            NGUITools.PlaySound(GameManager.instance.UIManager.UISoundList[0]);
            if (this.SelectCharacterDataList.Count >= this.max_position)
            {
                switch (TableManager.GetChar_ListByCharGroupIndex(character.charGrp).Position)
                {
                    case 1:
                        if (this.position_1 == this.max_position)
                        {
                            GameManager.instance.PopupManager.ShowMessageByCode("Position_Limit", null, null, null, true);
                            return;
                        }
                        break;

                    case 2:
                        if (this.position_2 == this.max_position)
                        {
                            GameManager.instance.PopupManager.ShowMessageByCode("Position_Limit", null, null, null, true);
                            return;
                        }
                        break;

                    case 3:
                        if (this.position_3 == this.max_position)
                        {
                            GameManager.instance.PopupManager.ShowMessageByCode("Position_Limit", null, null, null, true);
                            return;
                        }
                        break;
                }
            }
            this.SelectCharacterGO = go;
            RowDataContainer.Char_Skill.DataSegment[] charSkillsByBelowGrade = TableManager.GetCharSkillsByBelowGrade(character.charGrp, character.grade);
            List<long> activeSkills = new List<long>();
            List<long> passiveSkills = new List<long>();
            long normalSkill = 0L;
            // Rows are limited to the character's current grade or below. Every non-normal skill
            // counts as active, the last normal-attack row becomes the normal skill, and auras
            // become passives.
            foreach (RowDataContainer.Char_Skill.DataSegment dataSegment in charSkillsByBelowGrade)
            {
                if (dataSegment.SkillType == LD.Protocol.Enum.CharSkillTypeInt.Skill)
                {
                    LDSkillProperty lDSkillProperty = new LDSkillProperty(dataSegment.skill_index, (!character.active.ContainsKey(dataSegment.skill_index.ToString())) ? 1 : character.active[dataSegment.skill_index.ToString()].level);
                    if (lDSkillProperty.SkillType == SKILL_TYPE.SKILL_NORMALATTACK)
                    {
                        normalSkill = lDSkillProperty.SkillID;
                    }
                    else
                    {
                        activeSkills.Add(lDSkillProperty.SkillID);
                    }
                }
                else if (dataSegment.SkillType == LD.Protocol.Enum.CharSkillTypeInt.Aura)
                {
                    passiveSkills.Add(dataSegment.skill_index);
                }
            }
            if (activeSkills.Count > 2)
            {
                GameManager.instance.UIManager.ShowPanel(UI_PANEL.ENTER_TEAM_SKILL_SET_PANEL, character).GetComponent<EnterTeamSkillSetPanel>().SetCancelLabel();
            }
            else
            {
                SetSelectSkill(activeSkills, passiveSkills, normalSkill);
            }
        }
    }

    /// <summary>
    /// Clears the pending card so that no later commit or cancel acts on it.
    /// </summary>
    public void SkillSelectCancel()
    {
        SelectCharacterGO = null;
    }

    /// <summary>
    /// When go is given it becomes the pending card and loses its highlight; when it is not,
    /// SelectCharacterGO must already be set. An empty card carries null data and is skipped. The
    /// wrap children are refreshed before the cards are redrawn.
    /// </summary>
    public void TeamCancel(GameObject go = null)
    {
        if (this.teamSetType != SELECT_TYPE.CHARACTER)
        {
            this.SetTeamList(SELECT_TYPE.CHARACTER);
        }
        if (go != null)
        {
            this.SelectCharacterGO = go;
            this.SelectCharacterGO.GetComponent<Common_Character>().SelectItem(false);
        }
        LD.Character characterData = (LD.Character)SelectCharacterGO.GetComponent<ExtraObjectScript>().data;
        if (characterData != null)
        {
            this.SelectCharaterListDataInit(characterData);
        }
        this.wrapCharacterList.UpdateChildren();
        this.SetSelectCharaterTeam(this.SelectCharacterDataList);
    }

    /// <summary>
    /// Behind the tutorial gate, it plays the click sound. An occupied slot opens the skill set
    /// panel for its character and becomes the pending card; an empty slot has null data and does
    /// nothing more.
    /// </summary>
    public void SelectCharacterCard(GameObject go)
    {
        if (GameManager.instance.TutorialManager.IsUseableButton(TUTORIAL_CHECK_BUTTON.TEAM_SET_BUTTON, true))
        {
            NGUITools.PlaySound(GameManager.instance.UIManager.UISoundList[0]);
            LD.Character character = (LD.Character)go.GetComponent<ExtraObjectScript>().data;
            if (go.GetComponent<ExtraObjectScript>().data != null)
            {
                Debug.Log("SelectCard");
                GameManager.instance.UIManager.ShowPanel(UI_PANEL.ENTER_TEAM_SKILL_SET_PANEL, character);
                SelectCharacterGO = go;
            }
        }
    }

    /// <summary>
    /// OK button handler: an empty team gets a message; otherwise the team is saved and the panel
    /// returns to the previous one.
    /// </summary>
    public void SelectChange(GameObject go)
    {
        if (SelectCharacterDataList.Count == 0)
        {
            GameManager.instance.PopupManager.ShowMessageByCode("Team_Not_Select", null, null, null, true);
        }
        else
        {
            SaveData(true, null);
        }
    }

    /// <summary>
    /// Three paths. Single PVP with no selectPVPMember sends the defence team to the server.
    /// MULTI_PVP with no selectPVPMember sends the team for the current team index. Every other
    /// case stores the team locally. In the server paths, the return or EndAction runs in the reply
    /// callback; in the local path it runs at once. bEnd wins over EndAction and passes the team to
    /// the previous panel's EnterTeamPanel.
    /// </summary>
    private void SaveData(bool bEnd = false, Action EndAction = null)
    {
        if (Singleton<GameManager>.instance.GamedataManager.GetLastSelectDungeonStageData().DungeonData.Type == GAME_MODE.PVP && PVPReadyPanel.selectPVPMember == null)
        {
            LD.EFPvPDefendTeamSet.Req req = new LD.EFPvPDefendTeamSet.Req();
            req.SetCallBack(delegate (string obj)
            {
                LD.EFPvPDefendTeamSet.Ack ack = NJson.Decode<LD.EFPvPDefendTeamSet.Ack>(obj);
                Singleton<GameManager>.instance.NetdataManager.SetPVPTeamInfo(ack.team);
                if (bEnd)
                {
                    PANEL_INFO pinfo = Singleton<GameManager>.instance.UIManager.pagePanelStack.Pop();
                    Singleton<GameManager>.instance.UIManager.ShowPanel(pinfo.panel, pinfo.data).GetComponent<EnterTeamPanel>().SetCharacterList(this.SelectCharacterDataList, this.SelectChatacterActiveSkillList, this.SelectChatacterPassiveSkillList, this.SelectChatacterNormalSkillList);
                }
                else if (EndAction != null)
                {
                    EndAction();
                }
            });
            // Only the single-PVP request carries the stage ID.
            req.stageIdx = Singleton<GameManager>.instance.GamedataManager.GetLastSelectDungeonStageData().StageData.StageID;
            List<int> charGrpList = new List<int>();

            foreach (LD.Character selectedCharacter in this.SelectCharacterDataList)
            {
                // Each slot gets the class ID for its char group and grade, the active skills, and
                // the stats from Util.GetCharacterVerifyStat.
                LD.GameStart.Req.Team.Character character = new LD.GameStart.Req.Team.Character();
                LDCharacterProperty lDCharacterProperty = new LDCharacterProperty(selectedCharacter.charGrp, selectedCharacter.grade);
                character.charIdx = lDCharacterProperty.ClassID;
                charGrpList.Add(selectedCharacter.charGrp);
                if (SelectChatacterActiveSkillList.ContainsKey(selectedCharacter.charGrp))
                {
                    character.skills.AddRange(this.SelectChatacterActiveSkillList[selectedCharacter.charGrp]);
                }
                else
                {
                    // When a member has no active-skill entry, two zeros stand in as empty skill
                    // slots.
                    character.skills.AddRange(new long[2]);
                }
                List<long> activeSkills = new List<long>();
                if (this.SelectChatacterActiveSkillList.ContainsKey(selectedCharacter.charGrp))
                {
                    activeSkills.AddRange(this.SelectChatacterActiveSkillList[selectedCharacter.charGrp]);
                }
                else
                {
                    activeSkills.AddRange(new long[2]);
                }
                LDPawnStatInfo lDPawnStatInfo = CharacterGenerator.GenerateStatInfo(lDCharacterProperty, selectedCharacter);

                character.stats.AddRange(Util.GetCharacterVerifyStat(selectedCharacter, lDCharacterProperty, lDPawnStatInfo));
                req.team.slots.Add(character);
            }
            GameManager.instance.NetworkManager.Send(NetworkManager.HTTPServerType.ServerType_Game, req, false);
        }
        else if (Singleton<GameManager>.instance.GamedataManager.GetLastSelectDungeonStageData().DungeonData.Type == GAME_MODE.MULTI_PVP && MultiPVPReadyPanel.selectPVPMember == null)
        {
            LD.EFMultiPvPDefendTeamSet.Req req = new LD.EFMultiPvPDefendTeamSet.Req();
            // The request's turn is the current team index, from 1 to 3, and the reply stores the
            // team under the turn it returns.
            req.turn = GameManager.instance.GamedataManager.GetSelectMultiPVPTeamIndex();
            req.SetCallBack(delegate (string obj)
            {
                LD.EFMultiPvPDefendTeamSet.Ack ack = NJson.Decode<LD.EFMultiPvPDefendTeamSet.Ack>(obj);
                Singleton<GameManager>.instance.NetdataManager.SetMultiPVPTeamInfo(ack.turn, ack.team, ack.teamBP);
                if (bEnd)
                {
                    PANEL_INFO pinfo = Singleton<GameManager>.instance.UIManager.pagePanelStack.Pop();
                    Singleton<GameManager>.instance.UIManager.ShowPanel(pinfo.panel, pinfo.data).GetComponent<EnterTeamPanel>().SetCharacterList(this.SelectCharacterDataList, this.SelectChatacterActiveSkillList, this.SelectChatacterPassiveSkillList, this.SelectChatacterNormalSkillList);
                }
                else if (EndAction != null)
                {
                    EndAction();
                }
            });
            List<int> charGrpList = new List<int>();
            foreach (LD.Character selectedCharacter in this.SelectCharacterDataList)
            {
                LD.GameStart.Req.Team.Character character = new LD.GameStart.Req.Team.Character();
                LDCharacterProperty lDCharacterProperty = new LDCharacterProperty(selectedCharacter.charGrp, selectedCharacter.grade);
                character.charIdx = lDCharacterProperty.ClassID;
                charGrpList.Add(selectedCharacter.charGrp);
                if (SelectChatacterActiveSkillList.ContainsKey(selectedCharacter.charGrp))
                {
                    character.skills.AddRange(this.SelectChatacterActiveSkillList[selectedCharacter.charGrp]);
                }
                else
                {
                    character.skills.AddRange(new long[2]);
                }
                List<long> activeSkills = new List<long>();
                if (this.SelectChatacterActiveSkillList.ContainsKey(selectedCharacter.charGrp))
                {
                    activeSkills.AddRange(this.SelectChatacterActiveSkillList[selectedCharacter.charGrp]);
                }
                else
                {
                    activeSkills.AddRange(new long[2]);
                }
                LDPawnStatInfo lDPawnStatInfo = CharacterGenerator.GenerateStatInfo(lDCharacterProperty, selectedCharacter);

                character.stats.AddRange(Util.GetCharacterVerifyStat(selectedCharacter, lDCharacterProperty, lDPawnStatInfo));
                req.team.slots.Add(character);
            }
            GameManager.instance.NetworkManager.Send(NetworkManager.HTTPServerType.ServerType_Game, req, false);
        }
        else
        {
            List<int> charGrpList = new List<int>();
            foreach (LD.Character selectedCharacter in this.SelectCharacterDataList)
            {
                charGrpList.Add(selectedCharacter.charGrp);
            }
            // The storage key depends on the mode: the stage ID for these three modes, DungeonID
            // plus team index for MULTI_PVP, and DungeonID otherwise. The mode comes from
            // dungeonData captured in Init.
            switch (dungeonData.Type)
            {
                case GAME_MODE.IMMORTAL:
                case GAME_MODE.FRIEND_BOSS:
                case GAME_MODE.GUILD_DUNGEON:
                    {
                        RowDataContainer.StageInfo.DataSegment stageData = Singleton<GameManager>.instance.GamedataManager.GetLastSelectDungeonStageData().StageData;
                        Singleton<GameManager>.instance.GamedataManager.SetSelectCharacterList(charGrpList.ToArray(), stageData.StageID.ToString());
                        break;
                    }

                case GAME_MODE.MULTI_PVP:
                    Singleton<GameManager>.instance.GamedataManager.SetSelectCharacterList(charGrpList.ToArray(), dungeonData.DungeonID.ToString() + Singleton<GameManager>.instance.GamedataManager.GetSelectMultiPVPTeamIndex().ToString());
                    break;

                default:
                    Singleton<GameManager>.instance.GamedataManager.SetSelectCharacterList(charGrpList.ToArray(), dungeonData.DungeonID.ToString());
                    break;
            }


            // Skills are saved for the picked char groups in every local mode, after the member
            // list.
            Singleton<GameManager>.instance.GamedataManager.SetSelectCharacterSkillList(charGrpList, this.SelectChatacterActiveSkillList, this.SelectChatacterPassiveSkillList, this.SelectChatacterNormalSkillList);
            if (bEnd)
            {
                PANEL_INFO pinfo = Singleton<GameManager>.instance.UIManager.pagePanelStack.Pop();
                Singleton<GameManager>.instance.UIManager.ShowPanel(pinfo.panel, pinfo.data).GetComponent<EnterTeamPanel>().SetCharacterList(this.SelectCharacterDataList, this.SelectChatacterActiveSkillList, this.SelectChatacterPassiveSkillList, this.SelectChatacterNormalSkillList);
            }
            else if (EndAction != null)
            {
                EndAction();
            }
        }
    }

    /// <summary>
    /// Only a clicked object named exactly "CharacterButton" switches the view.
    /// </summary>
    public void SelectTeamType(GameObject go)
    {
        if (go.name == "CharacterButton")
        {
            this.SetTeamList(SELECT_TYPE.CHARACTER);
        }
    }

    /// <summary>
    /// The tab's GameObject name is parsed as the CHARACTER_POSITION number, so tab names must be
    /// numeric; int.Parse throws FormatException otherwise.
    /// </summary>
    public void SelectTab(GameObject go)
    {
        this.UpdateCharacterList((CHARACTER_POSITION)int.Parse(go.name), this.sortType1, this.sortType2);
    }
}
