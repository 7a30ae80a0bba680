/*
 * Builds the panel that shows what the player will face in the last selected dungeon stage. The
 * panel slides in through a position tween. Set reads the selected dungeon and stage, hides every
 * mode group, and then branches on the game mode. List modes fill the monster grid with 0.65-scale
 * character cells, taken either from table data or from the chosen opponent team, and may narrow
 * the background to fit. Immortal, guild dungeon, friend boss and hero modes instead show a story,
 * or a single boss with its aura buff icons. The tween start x is always the negative background
 * width plus formPosition, and SelectGroupButton and the scroll buttons work on the state that Set
 * leaves behind.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

using LD;

public class TeamSet_AttributeGroup : MonoBehaviour 
{
    public UISprite background;
    public TweenPosition panelTP;
    public UILabel monsterButtonLabel;

	public GameObject[] buttonGroup;
	
    public UIScrollView monsterListScrollView;
	public UIGrid monsterListRoot;
	public GameObject characterPref;
    public GameObject arrowGroup;

    public GameObject attributeGroup;
	public GameObject monsterGroup;
    public GameObject normalDungeonGroup;
    public GameObject PVPGroup;
    public GameObject immotalGroup;
    public GameObject guildDungeonGroup;

    public UILabel PVPBattlePointLabel;
    public UILabel storyLabel;
    public UISprite attributeIcon;

    public GameObject bossCharInfoRoot;
    public UIPanel buffIconUIScrollView;
    public UIGrid buffIconGrid;
    public GameObject buffIconPref;

    public GameObject heroesBattleGroup;
    public GameObject heroesBattleCharInfoRoot;
    public UILabel heroesBattleNameLabel;
    public UILabel heroesBattleStoryLabel;

    public GameObject OpenButton;
    /// <summary>
    /// The attribute view uses a fixed size. The monster size can shrink per stage, but Set puts it
    /// back to its full value each time.
    /// </summary>
    private Vector3 attributeBackgroundSize = Variable.GetVector3(634, 206, 0);
    private Vector3 monsterBackgroundSize = Variable.GetVector3(912, 206, 0);

	/// <summary>
	/// Limit on enemy count: more than this shows the scroll arrows, and fewer narrows the
	/// background by one cell per missing enemy.
	/// </summary>
	private int maxMonsterListCount = 5;
    /// <summary>
    /// Added to the negative background width to get the tween start x. For example, a width of 912
    /// gives -912 + 92 = -820.
    /// </summary>
    private float formPosition = 92;

    private RowDataContainer.StageInfo.DataSegment stageData;

	void Start()
	{
		Set();
	}

    /// <summary>
    /// Rewinds every tween that a play-tween under OpenButton targets, then selects the monster
    /// group with the first button before rebuilding. buttonGroup must therefore have at least one
    /// element.
    /// </summary>
    public void ReSet()
    {       
        foreach (UIPlayTween pt in OpenButton.GetComponentsInChildren<UIPlayTween>(true))
        {
            if (pt.tweenTarget.GetComponent<UITweener>() != null)
            {
                pt.tweenTarget.GetComponent<UITweener>().ResetToBeginning();
            }
        }

        SelectGroupButton(monsterGroup, buttonGroup[0]);
        Set();
    }

	public void Set()
    {
        RowDataContainer.DungeonInfo.DataSegment dungeonData = Singleton<GameManager>.instance.GamedataManager.GetLastSelectDungeonStageData().DungeonData;
        stageData = Singleton<GameManager>.instance.GamedataManager.GetLastSelectDungeonStageData().StageData;

        // Both scroll panels are placed one depth above this panel, so their contents draw over
        // it.
        monsterListScrollView.GetComponent<UIPanel>().depth = gameObject.GetComponent<UIPanel>().depth + 1;
        buffIconUIScrollView.GetComponent<UIPanel>().depth = gameObject.GetComponent<UIPanel>().depth + 1;

		Init();

        // Every mode group starts hidden, so only the groups switched on by the matching case stay
        // visible.
        normalDungeonGroup.SetActive(false);
        PVPGroup.SetActive(false);
        immotalGroup.SetActive(false);
        guildDungeonGroup.SetActive(false);
        heroesBattleGroup.SetActive(false);

        monsterBackgroundSize = Variable.GetVector3(912, 206, 0);
        // The grid is emptied for every mode, so modes that show no list leave it empty.
        NGUITools.RemoveAllChild(monsterListRoot.gameObject);

        // A mode with no case leaves both monster and attribute groups hidden, because Init hid
        // them, and only the tween position is applied.
        switch (dungeonData.Type)
		{
            // 일반 던전
            case GAME_MODE.NORMAL:
                monsterGroup.SetActive(true);
                normalDungeonGroup.SetActive(true);

                // Normal stages list the monsters from the stage's appearance link info. Each
                // monster cell gets press and drag handlers.
                RowDataContainer.LinkInfo.DataSegment[] linkInfo = TableManager.GetLikInfosByStageID_AppearInfo(stageData.StageID);
                for (int i = 0; i < linkInfo.Length; i++)
                {
                    GameObject monsterObj = NGUITools.AddChild(monsterListRoot.gameObject, characterPref);
                    monsterObj.GetComponent<Common_Character>().SetAppearInfo(linkInfo[i]);
                    monsterObj.transform.localScale = monsterObj.transform.localScale * 0.65f;
                    UIEventListener.Get(monsterObj).onPress = monsterObj.GetComponent<Common_Character>().CharInfoOnPress;
                    UIEventListener.Get(monsterObj).onDrag = monsterObj.GetComponent<Common_Character>().CharInfoOnDrag;
                }

                // The arrows appear only when there are more than five enemies, meaning the list
                // can scroll.
                arrowGroup.SetActive(linkInfo.Length > maxMonsterListCount);
                // Each missing cell takes one cellWidth off the panel. For example, with 3 enemies
                // the width is 912 - 2 * cellWidth. monsterBackgroundSize is put back to the full
                // width at the start of Set, so each call subtracts from the full width.
                if (linkInfo.Length < maxMonsterListCount)
                {
                    monsterBackgroundSize = Variable.GetVector3(monsterBackgroundSize.x - (maxMonsterListCount - linkInfo.Length) * monsterListRoot.cellWidth, monsterBackgroundSize.y, monsterBackgroundSize.z);
                    background.SetDimensions((int)monsterBackgroundSize.x, (int)monsterBackgroundSize.y);
                    // The tween start follows the narrowed width. For example, if cellWidth were
                    // 100, three enemies give a width of 712 and a start x of -712 + 92 = -620.
                    panelTP.from = Variable.GetVector3(-monsterBackgroundSize.x + formPosition , transform.localPosition.y, transform.localPosition.z);
                }
                
                monsterListRoot.Reposition();
                monsterListScrollView.ResetPosition();
                break;
                
            // 험난한 던전
            case GAME_MODE.TOWER:
            // Tower and weekly stages share this branch, which builds the list exactly as normal
            // stages do.
            case GAME_MODE.WEEKLY:
                monsterGroup.SetActive(true);
                normalDungeonGroup.SetActive(true);

                RowDataContainer.LinkInfo.DataSegment[] linkInfo1 = TableManager.GetLikInfosByStageID_AppearInfo(stageData.StageID);
                for (int i = 0; i < linkInfo1.Length; i++)
                {
                    GameObject monsterObj = NGUITools.AddChild(monsterListRoot.gameObject, characterPref);
                    monsterObj.GetComponent<Common_Character>().SetAppearInfo(linkInfo1[i]);
                    monsterObj.transform.localScale = monsterObj.transform.localScale * 0.65f;
                    UIEventListener.Get(monsterObj).onPress = monsterObj.GetComponent<Common_Character>().CharInfoOnPress;
                    UIEventListener.Get(monsterObj).onDrag = monsterObj.GetComponent<Common_Character>().CharInfoOnDrag;
                }


                arrowGroup.SetActive(linkInfo1.Length > maxMonsterListCount);
                if (linkInfo1.Length < maxMonsterListCount)
                {
                    monsterBackgroundSize = Variable.GetVector3(monsterBackgroundSize.x - (maxMonsterListCount - linkInfo1.Length) * monsterListRoot.cellWidth, monsterBackgroundSize.y, monsterBackgroundSize.z);
                    background.SetDimensions((int)monsterBackgroundSize.x, (int)monsterBackgroundSize.y);
                    panelTP.from = Variable.GetVector3(-monsterBackgroundSize.x + formPosition, transform.localPosition.y, transform.localPosition.z);
                }

                monsterListRoot.Reposition();
                monsterListScrollView.ResetPosition();
                break;

            // PVP
            case GAME_MODE.PVP:
                monsterGroup.SetActive(true);
                normalDungeonGroup.SetActive(true);
                PVPGroup.SetActive(true);

                // The button label switches to the PVP text because this branch lists the
                // opponent's team, not monsters.
                monsterButtonLabel.text = TableManager.ParseUICode("PVP_Info_UI_1", true);

                // With no opponent selected the method returns here. The grid stays empty and the
                // transform is not moved to the tween start.
                if (PVPReadyPanel.selectPVPMember == null)
                {
                    return;
                }
                // Passing true lets the helper narrow the background and move the panel itself.
                SetAttributeGroupOpponent(PVPReadyPanel.selectPVPMember.teams.slots, true);
                PVPBattlePointLabel.text = PVPReadyPanel.selectPVPMember.teamBP.ToString();

                monsterListRoot.Reposition();
                monsterListScrollView.ResetPosition();
                break;

            // 멀티 PVP
            // 결투의 제물
            case GAME_MODE.MULTI_PVP:
                monsterGroup.SetActive(true);
                normalDungeonGroup.SetActive(true);
                PVPGroup.SetActive(true);

                // The label starts with the selected multi-PVP team index.
                monsterButtonLabel.text = Singleton<GameManager>.instance.GamedataManager.GetSelectMultiPVPTeamIndex().ToString() + " " + TableManager.ParseUICode("PVP_Info_UI_1", true);

                if (MultiPVPReadyPanel.selectPVPMember == null)
                {
                    return;
                }
                // Opponent teams are keyed by that index as a string. Passing false keeps the
                // background at full width whatever the team size.
                SetAttributeGroupOpponent(MultiPVPReadyPanel.selectPVPMember.teams[Singleton<GameManager>.instance.GamedataManager.GetSelectMultiPVPTeamIndex().ToString()].slots, false);
                PVPBattlePointLabel.text = MultiPVPReadyPanel.selectPVPMember.teams[Singleton<GameManager>.instance.GamedataManager.GetSelectMultiPVPTeamIndex().ToString()].teamBP.ToString();

                monsterListRoot.Reposition();
                monsterListScrollView.ResetPosition();
                break;

            // 정령의 성역
            case GAME_MODE.SPIRIT_SANCTUM:
                monsterGroup.SetActive(true);
                normalDungeonGroup.SetActive(true);
                PVPGroup.SetActive(true);

                monsterButtonLabel.text = TableManager.ParseUICode("PVP_Info_UI_1", true);
                
                // The opponent comes from the spirit sanctum reply stored in GamedataManager, and
                // its whole team is listed with resizing.
                SetAttributeGroupOpponent(Singleton<GameManager>.instance.GamedataManager.GetSpiritSanctumLickAck().opponent.teams.slots, true);
                PVPBattlePointLabel.text = Singleton<GameManager>.instance.GamedataManager.GetSpiritSanctumLickAck().opponent.teamBP.ToString();

                monsterListRoot.Reposition();
                monsterListScrollView.ResetPosition();
                break;

            // 불멸자의 위령제
            case GAME_MODE.IMMORTAL:
                monsterGroup.SetActive(true);
                immotalGroup.SetActive(true);

				// Immortal stages show no list. They fill a story text and an attribute icon, and
				// the icon casts StageOrder to ATTRIBUTE.
				storyLabel.text = TextInterpretor.LDStringParser.Format(stageData.Explanation);
				attributeIcon.spriteName = Util.GetAttributeIconName((ATTRIBUTE)stageData.StageOrder);
                break;

            // 길드 던전
            case GAME_MODE.GUILD_DUNGEON:
                monsterGroup.SetActive(true);
                guildDungeonGroup.SetActive(true);

                SetBossInfo();

                // onClick is assigned rather than added, so repeated Set calls replace the handler
                // instead of stacking popups.
                UIEventListener.Get(buffIconGrid.gameObject).onClick = (GameObject go) => 
                {
                    Singleton<GameManager>.instance.UIManager.ShowPanel(UI_PANEL.GUILD_BOSS_INFO_POPUP_PANEL);
                };

                break;
            // 우정의 격전장
            case GAME_MODE.FRIEND_BOSS:
                monsterGroup.SetActive(true);
                guildDungeonGroup.SetActive(true);

                SetFriendBossInfo();

                UIEventListener.Get(buffIconGrid.gameObject).onClick = (GameObject go) =>
                {
                    Singleton<GameManager>.instance.UIManager.ShowPanel(UI_PANEL.GUILD_BOSS_INFO_POPUP_PANEL);
                };

                break;

            // 영웅전
            case GAME_MODE.ST_DUNGEON:
                monsterGroup.SetActive(true);
                heroesBattleGroup.SetActive(true);

                // Hero stages show one grade-5 monster with its name and the stage story.
                SetHeroesBattleInfo();
                break;
        }

		// Moves the panel to the tween start, so it begins from the collapsed position computed
		// above.
		transform.localPosition = panelTP.from;
	}

    /// <summary>
    /// Adds one 0.65-scale cell per opponent character and removes each cell's grade scroll view.
    /// Only characters with a non-zero level get the press handler that opens character info. When
    /// bResize is true and there are fewer than five characters, the narrowing matches normal mode,
    /// except the transform also moves to the new start at once.
    /// </summary>
    void SetAttributeGroupOpponent(List<LD.Opponent.Character> characterList, bool bResize = true)
    {
        for (int i = 0; i < characterList.Count; i++)
        {
            Common_Character go = NGUITools.AddChild(monsterListRoot.gameObject, characterPref).GetComponent<Common_Character>();
            go.gameObject.transform.localScale = go.gameObject.transform.localScale * 0.65f;
            go.SetAttribute_Grade_BotInfo(characterList[i]);
            go.DestoryGradeScrollView();

            if (characterList[i].level != 0)
            {
                UIEventListener.Get(go.gameObject).onPress = go.CharInfoOnPress;
            }
        }

        arrowGroup.SetActive(characterList.Count > maxMonsterListCount);
        if (bResize && characterList.Count < maxMonsterListCount)
        {
            monsterBackgroundSize = Variable.GetVector3(monsterBackgroundSize.x - (maxMonsterListCount - characterList.Count) * monsterListRoot.cellWidth, monsterBackgroundSize.y, monsterBackgroundSize.z);
            background.SetDimensions((int)monsterBackgroundSize.x, (int)monsterBackgroundSize.y);
            panelTP.from = Variable.GetVector3(-monsterBackgroundSize.x + formPosition, transform.localPosition.y, transform.localPosition.z);
            transform.localPosition = Variable.GetVector3(-monsterBackgroundSize.x + formPosition, transform.localPosition.y, transform.localPosition.z);
        }
    }

    /// <summary>
    /// Hides both switchable groups. Callers then turn on the one they want.
    /// </summary>
    void Init()
	{
		attributeGroup.SetActive(false);
		monsterGroup.SetActive(false);
    }

    /// <summary>
    /// Shows go and lights only the Background child of the pressed button; each button needs that
    /// child, or FindChild returns null and the call throws. The background and tween start then
    /// use the attribute size for attributeGroup and the monster size otherwise. In the monster
    /// branch, the rotation of every OpenButton child is also reset to zero.
    /// </summary>
    public void SelectGroupButton(GameObject go, GameObject button)
    {
        Init();
        go.SetActive(true);

		for (int i = 0; i < buttonGroup.Length; i++)
		{
			if (buttonGroup[i] == button)
			{
				buttonGroup[i].transform.FindChild("Background").gameObject.SetActive(true);
			}
			else
			{
				buttonGroup[i].transform.FindChild("Background").gameObject.SetActive(false);
			}
		}

        if (attributeGroup == go)
		{
			background.SetDimensions((int)attributeBackgroundSize.x, (int)attributeBackgroundSize.y);
			panelTP.from = Variable.GetVector3(-attributeBackgroundSize.x + formPosition, transform.localPosition.y, transform.localPosition.z);
		}
		else
		{
			background.SetDimensions((int)monsterBackgroundSize.x, (int)monsterBackgroundSize.y);
			panelTP.from = Variable.GetVector3(-monsterBackgroundSize.x + formPosition, transform.localPosition.y, transform.localPosition.z);

            for(int i = 0; i < OpenButton.transform.childCount; i++)
            {
                OpenButton.transform.GetChild(i).localEulerAngles = Vector3.zero;
            }
		}
    }

    public void SelectRecommendCharacter()
    {
        // The recommend panel receives the stage data that the last Set loaded.
        Singleton<GameManager>.instance.UIManager.ShowPanel(UI_PANEL.RECOMMEND_CHARACTER_PANEL, stageData);
    }

    void SetFriendBossInfo()
    {
        // Only the first link info for the stage is used, so the stage must have at least one.
        RowDataContainer.LinkInfo.DataSegment linkInfo = TableManager.GetLinkInfosByStageID(stageData.StageID)[0];

        // These children are found by name under guildDungeonGroup, which SetBossInfo also uses.
        UILabel bossNameLabel = guildDungeonGroup.transform.FindChild("BossNameLabel").GetComponent<UILabel>();
        UILabel bossHPLabel = guildDungeonGroup.transform.FindChild("HPLabel").GetComponent<UILabel>();
        UISlider bossHPSlider = guildDungeonGroup.transform.FindChild("Slider").GetComponent<UISlider>();

        LDCharacterProperty monsterInfo = new LDCharacterProperty(linkInfo.MonsterID);

        NGUITools.RemoveAllChild(bossCharInfoRoot);
        GameObject go = NGUITools.AddChild(bossCharInfoRoot, characterPref);
        go.GetComponent<Common_Character>().SetAppearInfo(linkInfo);
        go.transform.localScale *= 0.68f;

        bossNameLabel.text = monsterInfo.ClassName;
        // HP is always shown as full, because this mode has no live health data here.
        bossHPLabel.text = "100%";
        bossHPSlider.value = 1f;

        SetBossBuff();
    }

    void SetHeroesBattleInfo()
    {
        // Only the stage's grade-5 monster is shown as the hero.
        RowDataContainer.LinkInfo.DataSegment linkInfo = TableManager.GetLinkInfosByStageID_MonsterGrade(stageData.StageID, 5);

        LDCharacterProperty monsterInfo = new LDCharacterProperty(linkInfo.MonsterID);

        NGUITools.RemoveAllChild(heroesBattleCharInfoRoot);
        GameObject go = NGUITools.AddChild(heroesBattleCharInfoRoot, characterPref);
        go.GetComponent<Common_Character>().SetAppearInfo(linkInfo);
        go.transform.localScale *= 0.68f;

        heroesBattleNameLabel.text = Util.GetCharacterName(monsterInfo);
        heroesBattleStoryLabel.text = TextInterpretor.LDStringParser.Format(stageData.Explanation);
    }

	public void SetBossInfo()
	{
        // The clan dungeon detail decides between a static view and a live view of the boss's HP.
        EFClanDungeonDetail.Ack raid = Singleton<GameManager>.instance.GamedataManager.GetClanDetailInfo();
        RowDataContainer.LinkInfo.DataSegment linkInfo = TableManager.GetLinkInfosByStageID(stageData.StageID)[0];

        UILabel bossNameLabel = guildDungeonGroup.transform.FindChild("BossNameLabel").GetComponent<UILabel>();
        UILabel bossRaidTimeLabel = guildDungeonGroup.transform.FindChild("BossRaidTimeLabel").GetComponent<UILabel>();
        UILabel bossHPLabel = guildDungeonGroup.transform.FindChild("HPLabel").GetComponent<UILabel>();
        UISlider bossHPSlider = guildDungeonGroup.transform.FindChild("Slider").GetComponent<UISlider>();

		LDCharacterProperty monsterInfo = new LDCharacterProperty(linkInfo.MonsterID);

		NGUITools.RemoveAllChild(bossCharInfoRoot);
		GameObject go = NGUITools.AddChild(bossCharInfoRoot, characterPref);
        go.GetComponent<Common_Character>().SetAppearInfo(linkInfo);
		go.transform.localScale *= 0.68f;
		
		bossNameLabel.text = monsterInfo.ClassName;

        // With no detail, or a state other than 1, the time label shows a fixed text. HP then
        // reads the other UI text at 0 if the clan stage map has this stage, and otherwise reads
        // 100%.
        if (raid == null || raid.state != 1)
        {
            bossRaidTimeLabel.text = TableManager.ParseUICode("Guild_Dungeon_UI_1", true);
            if (Singleton<GameManager>.instance.NetdataManager.GetClanStage().stages.ContainsKey(stageData.StageID))
            {
                bossHPLabel.text = TableManager.ParseUICode("Guild_Dungeon_UI_25", true);
                bossHPSlider.value = 0f;
            }
            else
            {
                bossHPLabel.text = "100%";
                bossHPSlider.value = 1f;
            }
        }
        else
        {
            LDPawnStatInfo statInfo = CharacterGenerator.GenerateStatInfo(monsterInfo, linkInfo.Monster_Grade, linkInfo.MonsterLevel);
            Debug.Log(raid.health.ToString());
            Debug.Log(statInfo.GetBasicMaxHP().ToString());
            // HP percent is health divided by basic max HP at this link's grade and level, times
            // 100, truncated to an int. The slider gets the same ratio.
            bossHPLabel.text = ((int)((raid.health / statInfo.GetBasicMaxHP()) * 100)).ToString() + "%";
            // Elapsed time is server time minus the raid open date, formatted down to minutes and
            // followed by a UI text.
            bossRaidTimeLabel.text = Util.ParseRemainTime(Singleton<GameManager>.instance.NetdataManager.GetServerTime() - raid.openDate, Util.REMAINTIME_LIMIT.LIMIT_MINUTE) + " " + TableManager.ParseUICode("Guild_Dungeon_UI_5", true);
            bossHPSlider.value = raid.health / statInfo.GetBasicMaxHP();
        }

        SetBossBuff();
	}

    /// <summary>
    /// Collects aura buffs from every link info of the stage. Only auras of type AURA_BUFF with at
    /// least one value count, and each value is parsed as a buff ID, so a non-numeric value throws.
    /// The dictionary keeps the first property for each buff ID, so a buff shared by several
    /// monsters shows once.
    /// </summary>
    void SetBossBuff()
    {
        NGUITools.RemoveAllChild(buffIconGrid.gameObject);

        Dictionary<long, LDBuffProperty> buffDic = new Dictionary<long, LDBuffProperty>();
        RowDataContainer.LinkInfo.DataSegment[] linkInfos = TableManager.GetLinkInfosByStageID(stageData.StageID);
        foreach (RowDataContainer.LinkInfo.DataSegment ld in linkInfos)
        {
            foreach (long key in ld.Monster_Aura.Keys)
            {
                LDAuraSkillProperty aProperty = new LDAuraSkillProperty(key, ld.Monster_Aura[key]);
                if (aProperty != null && aProperty.Type == "AURA_BUFF" && aProperty.Value.Count > 0)
                {
                    for (int i = 0; i < aProperty.Value.Count; i++)
                    {
                        LDBuffProperty buffProperty = new LDBuffProperty(long.Parse(aProperty.Value[i]), ld.Monster_Aura[key]);
                        if(!buffDic.ContainsKey(buffProperty.BuffID))
                        {
                            buffDic.Add(buffProperty.BuffID, buffProperty);
                        }
                    }
                }
            }
        }

        foreach (LDBuffProperty bp in buffDic.Values)
        {
            // Buffs whose icon is empty or "0" are skipped, so they add no empty icons.
            if (bp.BuffIcon == "0" || string.IsNullOrEmpty(bp.BuffIcon)){
                continue;
            }

            GameObject buffIcon = NGUITools.AddChild(buffIconGrid.gameObject, buffIconPref);
            Singleton<GameManager>.instance.UIManager.SetIconMakePixelPerfect(buffIcon.GetComponent<IngameBuffItem>().IconSprite, bp.BuffIcon, 1.25f);
            // The count text is blanked because this view shows no stack counts.
            buffIcon.GetComponent<IngameBuffItem>().CountLabel.text = string.Empty;
        }

        buffIconGrid.Reposition();
    }

    /// <summary>
    /// Moves the list one cell to the right. The move is clamped so x never exceeds half the
    /// content width minus half the view width; for example, content 800 wide in a 500-wide view
    /// caps x at 150. SpringPanel then animates to that target.
    /// </summary>
    public void SelectLeftSlot()
	{
        Vector3 targetPosition = Variable.GetVector3(monsterListScrollView.transform.localPosition.x + monsterListRoot.cellWidth, 
                                                     monsterListScrollView.transform.localPosition.y, monsterListScrollView.transform.localPosition.z);

        if (targetPosition.x > (monsterListScrollView.bounds.size.x / 2) - (monsterListScrollView.panel.GetViewSize().x / 2))
        {
            targetPosition = Variable.GetVector3((monsterListScrollView.bounds.size.x / 2) - (monsterListScrollView.panel.GetViewSize().x / 2), 
                monsterListScrollView.transform.localPosition.y, monsterListScrollView.transform.localPosition.z);
        }


        SpringPanel.Begin(monsterListScrollView.gameObject, targetPosition, 13f).strength = 8;
	}

	/// <summary>
	/// Mirrors SelectLeftSlot: moves one cell to the left, never past the negative of that same
	/// limit, which is -150 in the example.
	/// </summary>
	public void SelectRightSlot()
	{
        Vector3 targetPosition = Variable.GetVector3(monsterListScrollView.transform.localPosition.x - monsterListRoot.cellWidth, 
                                                     monsterListScrollView.transform.localPosition.y, monsterListScrollView.transform.localPosition.z);

        if (targetPosition.x < -(monsterListScrollView.bounds.size.x / 2) + (monsterListScrollView.panel.GetViewSize().x / 2))
        {
            targetPosition = Variable.GetVector3(-(monsterListScrollView.bounds.size.x / 2) + (monsterListScrollView.panel.GetViewSize().x / 2), 
                monsterListScrollView.transform.localPosition.y, monsterListScrollView.transform.localPosition.z);
        }

        SpringPanel.Begin(monsterListScrollView.gameObject, targetPosition, 13f).strength = 8;
	}
}
