/*
 * Shows the entry screen for one guild dungeon stage, the stage the game data manager last
 * recorded as selected. Init registers ShowEnterPanel as an event handler, hides both action
 * buttons and asks the server for the joined clan's info, and that reply stores the clan and calls
 * ShowEnterPanel. When the stored clan stage table already holds the stage, a detail request
 * follows, and its reply fills the boss, ranking, challenge and button areas. When the stage is
 * not in the table, the same areas except the ranking list are filled from table data alone.
 * SetChallengeInfo writes the player's rank into myRanking, which SelectReward later hands to the
 * reward panel, and Hide removes the handler that Init registered.
 */
using UnityEngine;
using System.Collections.Generic;

public class GuildDungeonEnterPanel : BasePanel
{
    //Enter Panel

    public UILabel titleLabel;

    //BossInfo
    public GameObject bossInfoGroup;
    public GameObject bossCharInfoRoot;
    public GameObject characterPref;
    public UIGrid buffIconGrid;
    public GameObject buffIconPref;

    //Challenge Info
    public GameObject challengeGroup;

    //Ranking
    public UIScrollView rankingScrollView;
    public GameObject rankingListRoot;
    public GameObject rankingListItem;
    public UILabel rankingDiscLabel;//보상 안내

    //button
    public UIButton resetButton;
    public UILabel priceLabel;
    public UIButton enterButton;

    /// <summary>
    /// Set once in Init, and read by nearly every other method for the stage ID, name, count and
    /// toll, so Init must run before any of them.
    /// </summary>
    RowDataContainer.StageInfo.DataSegment SelectStage;
    /// <summary>
    /// The player's tie-aware rank among clan members who have a score on this stage, or 0 when the
    /// player has none; written by SetChallengeInfo and read by SelectReward.
    /// </summary>
    long myRanking = 0;

    void Update()
    {
    }

    /// <summary>
    /// Removes the same ShowEnterPanel delegate that Init registers, so a hidden panel is no longer
    /// refreshed by the event.
    /// </summary>
    public override void Hide()
    {
        base.Hide();
        EventListener.RemoveEvent(new EventListener.NoParameterFunc(ShowEnterPanel));
    }

    public override void Init(UI_PANEL panel, object data)
    {
        base.Init(panel, data);
        // Lets an event trigger re-run ShowEnterPanel, which re-reads the stored clan stage table
        // and refreshes the panel.
        EventListener.RegistEvent(new EventListener.NoParameterFunc(ShowEnterPanel));


        // The stage must be known before the title is set and before GetClanInfoReq, because every
        // step of the reply chain reads SelectStage.
        SelectStage = Singleton<GameManager>.instance.GamedataManager.GetLastSelectDungeonStageData().StageData;

        titleLabel.text = SelectStage.StageName;
        // Both buttons stay hidden until SetButton runs at the end of the server reply chain, so
        // neither can be pressed against out-of-date stage state.
        resetButton.gameObject.SetActive(false);
        enterButton.gameObject.SetActive(false);
        GetClanInfoReq();

        // Clicks anywhere on the buff icon grid open the guild boss info popup.
        UIEventListener.Get(buffIconGrid.gameObject).onClick = (go) =>
        {
             Singleton<GameManager>.instance.UIManager.ShowPanel(UI_PANEL.GUILD_BOSS_INFO_POPUP_PANEL);
        };
    }

    /// <summary>
    /// First step of the refresh chain: asks the game server for the joined clan's info, and
    /// GetClanInfoAck handles the reply.
    /// </summary>
    void GetClanInfoReq()
    {
        LD.EFClanInfoGet.Req _req = new LD.EFClanInfoGet.Req();
        _req.clanGid = Singleton<GameManager>.instance.NetdataManager.GetJoinClan().gid;
        _req.SetCallBack(GetClanInfoAck);
        Singleton<GameManager>.instance.NetworkManager.Send(NetworkManager.HTTPServerType.ServerType_Game, _req, false);
    }

    void GetClanInfoAck(string data)
    {
        LD.EFClanInfoGet.Ack _ack = NJson.Decode<LD.EFClanInfoGet.Ack>(data);
        // The clan is stored before ShowEnterPanel runs, because the member checks in
        // SetChallengeInfo and SetRank and the points check in SelectReset all read this stored
        // clan.
        Singleton<GameManager>.instance.NetdataManager.SetClan(_ack.clan);
        ShowEnterPanel();
    }

    /// <summary>
    /// Picks one of two paths by whether the stored clan stage table holds this stage ID. If it
    /// does, a detail request is sent and ClanDungeonDetailCallBack fills the panel. If it does
    /// not, the panel is filled at once with no detail data, so SetChallengeInfo and SetBossInfo
    /// fall back to table values and SetRank is not called.
    /// </summary>
    void ShowEnterPanel()
    {
        if (Singleton<GameManager>.instance.NetdataManager.GetClanStage().stages.ContainsKey(SelectStage.StageID))
        {
            LD.EFClanDungeonDetail.Req _req = new LD.EFClanDungeonDetail.Req();
            _req.clanGid = Singleton<GameManager>.instance.NetdataManager.GetJoinClan().gid;
            _req.stageIdx = SelectStage.StageID;
            _req.SetCallBack(ClanDungeonDetailCallBack);
            Singleton<GameManager>.instance.NetworkManager.Send(NetworkManager.HTTPServerType.ServerType_Game, _req, false);
        }
        else
        {
            SetChallengeInfo();
            SetBossInfo();
            SetButton();
        }

    }

    void ClanDungeonDetailCallBack(string data)
    {
        LD.EFClanDungeonDetail.Ack _ack = NJson.Decode<LD.EFClanDungeonDetail.Ack>(data);

        // Copies the detail reply's index, state, health and join count into a list-style stage
        // entry so the stored clan stage table matches the server.
        LD.EFClanDungeonList.Ack.Stage _stage = new LD.EFClanDungeonList.Ack.Stage();
        _stage.idx = _ack.stageIdx;
        _stage.state = _ack.state;
        _stage.health = _ack.health;
        _stage.joinNum = _ack.joinNum;

        // The table must be updated before SetChallengeInfo, which computes the remaining attempts
        // from the stored joinNum.
        Singleton<GameManager>.instance.NetdataManager.SetClanStageByStage(_stage);

        Singleton<GameManager>.instance.NetdataManager.SetJoinClanJoinNum(_ack.stageIdx, _ack.joinNum);
        SetBossInfo(_ack);
        SetRank(_ack);
        SetChallengeInfo(_ack);
        SetButton();
    }

    /// <summary>
    /// ack is null when ShowEnterPanel found no entry for the stage; every use of ack below checks
    /// for null first.
    /// </summary>
    void SetChallengeInfo(LD.EFClanDungeonDetail.Ack ack = null)
    {
        UILabel challengeCountLabel = challengeGroup.transform.FindChild("ChallengeGroup/ChallengeCountLabel").GetComponent<UILabel>();
        UILabel latelyScoreLabel = challengeGroup.transform.FindChild("LatelyScoreGroup/LatelyScoreLabel").GetComponent<UILabel>();
        UILabel bestScoreLabel = challengeGroup.transform.FindChild("BestScoreGroup/BestScoreLabel").GetComponent<UILabel>();
        UILabel rankLabel = challengeGroup.transform.FindChild("RankGroup/RankLabel").GetComponent<UILabel>();

        challengeCountLabel.text = TableManager.ParseUICode("Guild_Dungeon_UI_19", true) + " : ";

        // For a stage in the clan stage table, remaining attempts equal the
        // GUILD_DUNGEON_JOIN_COUNT value minus joinNum (for example 5 and 2 give "3"); otherwise
        // the stage's own Count is shown.
        challengeCountLabel.text += Singleton<GameManager>.instance.NetdataManager.GetClanStage().stages.ContainsKey(SelectStage.StageID) ?
            (TableManager.GetFixCByParameter("GUILD_DUNGEON_JOIN_COUNT").Value - Singleton<GameManager>.instance.NetdataManager.GetClanStage().stages[SelectStage.StageID].joinNum).ToString() : SelectStage.Count.ToString();

        // A last score of 0 is shown as "-", the same as having no detail data.
        latelyScoreLabel.text = (ack != null) && (ack.last != 0)? ack.last.ToString() : "-";
        // Scores are keyed by strings, so the account UID is converted to a string for the lookup;
        // a stored best score of 0 also shows "-".
        bestScoreLabel.text = (ack != null) && (ack.scores.ContainsKey(Singleton<GameManager>.instance.NetdataManager.GetAccountUID().ToString())) && (ack.scores[Singleton<GameManager>.instance.NetdataManager.GetAccountUID().ToString()] != 0) ?
             ack.scores[Singleton<GameManager>.instance.NetdataManager.GetAccountUID().ToString()].ToString() : "-";

        List<ScoreData> scoreList = new List<ScoreData>();
        if (ack != null)
        {
            // Keeps only keys found among the stored clan's members, then sorts by score from
            // highest to lowest.
            foreach (string key in ack.scores.Keys)
            {
                if (Singleton<GameManager>.instance.NetdataManager.GetClan().members.ContainsKey(key))
                {
                    ScoreData data = new ScoreData();
                    data.uid = key;
                    data.score = ack.scores[key];
                    scoreList.Add(data);
                }
            }
            scoreList.Sort((x, y) => y.score.CompareTo(x.score));
        }

        // Competition ranking: the rank changes only when a score differs from the one before, and
        // then jumps to the 1-based position. For scores 900, 900, 700 the ranks are 1, 1 and 3.
        // The loop stops at the player's own entry.
        long rank = 1;
        bool isContains = false;
        for (int i = 0; i < scoreList.Count; i++)
        {

            if (i > 0 && scoreList[i].score != scoreList[i - 1].score)
            {
                rank = i + 1;
            }
            if (scoreList[i].uid == Singleton<GameManager>.instance.NetdataManager.GetAccountUID().ToString())
            {
                isContains = true;
                break;
            }

        }

        if (isContains)
        {
            myRanking = rank;
            rankLabel.text = rank.ToString();
        }
        else
        {
            // 0 marks the player as unranked, and SelectReward passes it on as is.
            myRanking = 0;
            rankLabel.text = "-";
        }

        // If EnterAbleClanStageCheck fails, the reward text shows the Guild_Dungeon_UI_23 string.
        // Otherwise it is blank, unless the stage is not yet in the clan stage table, in which
        // case it shows the Guild_Dungeon_UI_12 string formatted with the stage's toll.
        if (!Util.EnterAbleClanStageCheck(SelectStage))
        {
            rankingDiscLabel.text = TableManager.ParseUICode("Guild_Dungeon_UI_23", true);
        }
        else
        {
            rankingDiscLabel.text = string.Empty;
            if (!Singleton<GameManager>.instance.NetdataManager.GetClanStage().stages.ContainsKey(SelectStage.StageID))
            {
                rankingDiscLabel.text = TextInterpretor.LDStringParser.Format(TableManager.ParseUICode("Guild_Dungeon_UI_12", false), SelectStage.Guild_D_Toll.ToString());
            }
           
        }
    }

    /// <summary>
    /// Stores the detail reply (null included) through SetClanDetailInfo, builds the boss portrait
    /// from the first link-info row of the stage, and shows the HP and time state. Only state 1 is
    /// drawn as a running raid; every other state, and a null reply, uses the idle layout.
    /// </summary>
    void SetBossInfo(LD.EFClanDungeonDetail.Ack bossData = null)
    {
        Singleton<GameManager>.instance.GamedataManager.SetClanDetailInfo(bossData);
        RowDataContainer.LinkInfo.DataSegment bossSegment = TableManager.GetLinkInfosByStageID(SelectStage.StageID)[0]; /* for gid dg has only one monster */
        UILabel bossNameLabel = bossInfoGroup.transform.FindChild("BossNameLabel").GetComponent<UILabel>();
        GameObject bossNameBgGO = bossInfoGroup.transform.FindChild("TitleBackgroud").gameObject;
        UILabel bossReidTimeLabel = bossInfoGroup.transform.FindChild("BossRaidTimeLabel").GetComponent<UILabel>();
        UILabel bossHPLabel = bossInfoGroup.transform.FindChild("HPLabel").GetComponent<UILabel>();
        UISlider bossHPSlider = bossInfoGroup.transform.FindChild("Slider").GetComponent<UISlider>();
        LDCharacterProperty charProp = new LDCharacterProperty(bossSegment.MonsterID);
        GameObject go = NGUITools.AddChild(bossCharInfoRoot, characterPref);
        go.GetComponent<Common_Character>().SetAppearInfo(bossSegment);
        // The added character object is shrunk to 0.68 of its prefab scale to fit the boss frame.
        go.transform.localScale = go.transform.localScale * 0.68f;
        bossNameLabel.text = charProp.ClassName;

        // Idle layout: the name background is shown and the time text is white. A stage in the
        // clan stage table shows the Guild_Dungeon_UI_25 text with an empty bar, and a stage not
        // in the table shows 100% with a full bar.
        if (bossData == null || bossData.state != 1)
        {
            bossNameBgGO.SetActive(true);
            bossReidTimeLabel.color = Color.white;
            bossHPLabel.applyGradient = false;
            bossReidTimeLabel.text = TableManager.ParseUICode("Guild_Dungeon_UI_1", true);
            if (Singleton<GameManager>.instance.NetdataManager.GetClanStage().stages.ContainsKey(SelectStage.StageID))
            {
                bossHPLabel.text = TableManager.ParseUICode("Guild_Dungeon_UI_25", true);
                bossHPSlider.value = 0;

            }
            else
            {
                bossHPLabel.text = "100%";
                bossHPSlider.value = 1;

            }
        }
        else
        {
            LDPawnStatInfo statInfo = null;
            // The server sends only current health, so the maximum HP is rebuilt on the client
            // from the boss's monster ID, grade and level.
            statInfo = CharacterGenerator.GenerateStatInfo(charProp, bossSegment.Monster_Grade, bossSegment.MonsterLevel);            
            
            Debug.Log(bossData.health.ToString());
            Debug.Log(statInfo.GetBasicMaxHP().ToString());

            // The percentage is cut off toward zero, not rounded. Health 45000 of a 60000 maximum
            // gives 0.75, shown as "75%", and 59999 of 60000 gives 99.998, shown as "99%". The
            // slider gets the exact fraction.
            bossHPLabel.text = ((int)((float)bossData.health / statInfo.GetBasicMaxHP() * 100)).ToString() + "%";
            // Server time minus openDate is the time since the raid opened, formatted at minute
            // precision and followed by the Guild_Dungeon_UI_5 text.
            bossReidTimeLabel.text = Util.ParseRemainTime(Singleton<GameManager>.instance.NetdataManager.GetServerTime() - bossData.openDate, Util.REMAINTIME_LIMIT.LIMIT_MINUTE) + " " + TableManager.ParseUICode("Guild_Dungeon_UI_5", true);
            bossHPSlider.value = (float)bossData.health / statInfo.GetBasicMaxHP();
            bossNameBgGO.SetActive(false);
            bossReidTimeLabel.color = Color.red;
            bossHPLabel.applyGradient = true;

        }

        // The buff icons are rebuilt at the end of every SetBossInfo call, on both the idle and
        // the running path.
        SetBossBuff();

    }





    /// <summary>
    /// Builds the visible ranking list from the detail scores. Entries are filtered to stored clan
    /// members, sorted from highest to lowest, and ranked with the same tie rule as
    /// SetChallengeInfo, one list item per entry. Called only from ClanDungeonDetailCallBack with
    /// its decoded reply.
    /// </summary>
    void SetRank(LD.EFClanDungeonDetail.Ack bossData = null)
    {
        List<ScoreData> scoreList = new List<ScoreData>();
        foreach (string key in bossData.scores.Keys)
        {
            if (Singleton<GameManager>.instance.NetdataManager.GetClan().members.ContainsKey(key))
            {
                ScoreData data = new ScoreData();
                data.uid = key;
                data.score = bossData.scores[key];
                scoreList.Add(data);
            }
        }
        scoreList.Sort((x, y) => y.score.CompareTo(x.score));
        // Old rows are removed first, so a refresh does not stack a second list under the first.
        NGUITools.RemoveAllChild(rankingListRoot);
        int rank = 1;
        for (int i = 0; i < scoreList.Count; i++)
        {

            if (i > 0 && scoreList[i].score != scoreList[i - 1].score)
            {
                rank = i + 1;
            }
            GameObject go = NGUITools.AddChild(rankingListRoot, rankingListItem);
            go.GetComponent<PVPUserListItem>().SetGuildDungeonRankData(rank, scoreList[i]);
            go.transform.localScale = Variable.GetVector3(1.1f, 1.1f, 1.1f);
        }
        // The scroll position is reset and the grid repositioned only after every row is added, so
        // the layout reflects the final row count.
        rankingScrollView.ResetPosition();
        rankingListRoot.GetComponent<UIGrid>().Reposition();
    }

    /// <summary>
    /// Exactly one of the two buttons is shown. The reset button appears, with the stage toll as
    /// its price, when IsResetButtonActive is true; otherwise the enter button appears and is
    /// enabled only when the stage is open.
    /// </summary>
    void SetButton()
    {
        if (IsResetButtonActive())
        {
            resetButton.gameObject.SetActive(true);
            enterButton.gameObject.SetActive(false);
            priceLabel.text = SelectStage.Guild_D_Toll.ToString();
        }

        else
        {            
            resetButton.gameObject.SetActive(false);
            enterButton.gameObject.SetActive(true);
            enterButton.isEnabled = IsEnterButtonActive();
        }
    }

    /// <summary>
    /// True only when OpenClanStageCheck fails, EnterAbleClanStageCheck passes, and the joined clan
    /// grade is 1 or 2; any other grade always gets false.
    /// </summary>
    bool IsResetButtonActive()
    {
        if(!Util.OpenClanStageCheck(SelectStage)&&
            Util.EnterAbleClanStageCheck(SelectStage))
        {
            if (Singleton<GameManager>.instance.NetdataManager.GetJoinClan().grade == 1 ||
                Singleton<GameManager>.instance.NetdataManager.GetJoinClan().grade == 2)
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Returns the OpenClanStageCheck result for the selected stage.
    /// </summary>
    bool IsEnterButtonActive()
    {
        if (Util.OpenClanStageCheck(SelectStage))
        {
            return true;
        }
        return false;
    }


    /// <summary>
    /// Passes myRanking cast to int, so it is 0 when the player has no rank or when
    /// SetChallengeInfo has not run yet.
    /// </summary>
    public void SelectReward()
    {
        GameObject rewardPanel = Singleton<GameManager>.instance.UIManager.ShowPanel(UI_PANEL.GUILD_DUNGEON_REWARD_PANEL);        
        rewardPanel.GetComponent<GuildDungeonRewardPanel>().Set(SelectStage.StageID,(int)myRanking);

    }

    /// <summary>
    /// Requests the clan dungeon kill ranking with the stage ID as sub key; ClanRankerListCallBack
    /// opens the rank panel with the decoded reply.
    /// </summary>
    public void SelectRank()
    {
        LD.EFClanRankerList.Req _req = new LD.EFClanRankerList.Req();
        _req.rankType = (int)LD.EFTopRankerList.RankType.eCLAN_DUNGEON_KILL;
        _req.subKey = (int)SelectStage.StageID;
        _req.SetCallBack(ClanRankerListCallBack);
        Singleton<GameManager>.instance.NetworkManager.Send(NetworkManager.HTTPServerType.ServerType_Game, _req, false);
    }

    void ClanRankerListCallBack(string data)
    {

        LD.EFClanRankerList.Ack _ack = NJson.Decode<LD.EFClanRankerList.Ack>(data);
        Singleton<GameManager>.instance.UIManager.ShowPanel(UI_PANEL.GUILD_DUNGEON_RANK_PANEL,_ack);
    }

    public void SelectEnter()
    {
        // Opens the team set panel, passing only the guild dungeon game mode.
        Singleton<GameManager>.instance.UIManager.ShowPanel(UI_PANEL.STAGE_ENTER_TEAM_SET_PANEL, GAME_MODE.GUILD_DUNGEON);
    }

    public void SelectReset()
    {
        // Checks on the client that the stored clan points cover the stage toll before sending the
        // open request; otherwise a message is shown with the Currency_UI_10 name as its
        // parameter.
        if (Singleton<GameManager>.instance.NetdataManager.GetClan().points >= SelectStage.Guild_D_Toll)
        {
            LD.EFClanDungeonOpen.Req _req = new LD.EFClanDungeonOpen.Req();
            _req.clanGid = Singleton<GameManager>.instance.NetdataManager.GetJoinClan().gid;
            _req.stageIdx = SelectStage.StageID;
            _req.SetCallBack(ClanDungeonOpenCallBack);
            Singleton<GameManager>.instance.NetworkManager.Send(NetworkManager.HTTPServerType.ServerType_Game, _req, false);
        }
        else
        {
            Singleton<GameManager>.instance.PopupManager.ShowMessageByCode("Not_Enough_Capital", new object[]{TableManager.ParseUICode("Currency_UI_10", true)}, null, null);
        }
    }

    /// <summary>
    /// After the stage opens, stores the returned clan points and fires UpdateAccInfo. It then
    /// writes a state-1 entry for the stage into the clan stage table, leaving the other fields at
    /// their defaults. Because the stage is now in the table, the final ShowEnterPanel sends a
    /// detail request that refreshes the whole panel with server values.
    /// </summary>
    void ClanDungeonOpenCallBack(string data)
    {
        LD.EFClanDungeonOpen.Ack _ack = NJson.Decode<LD.EFClanDungeonOpen.Ack>(data);
        Singleton<GameManager>.instance.NetdataManager.GetClan().points = _ack.points;
        EventListener.TriggerEvent("UpdateAccInfo");

        LD.EFClanDungeonList.Ack.Stage _stage = new LD.EFClanDungeonList.Ack.Stage();
        _stage.idx = SelectStage.StageID;
        _stage.state = 1;
        Singleton<GameManager>.instance.NetdataManager.SetClanStageByStage(_stage);
        ShowEnterPanel();
    }    

    public void SelectGuildShop()
    {
        //해금조건없음
        Util.ShowShop_CategoryGroup(SHOP_CATEGORY_GROUP.CLAN);        
    }

    /// <summary>
    /// Clears the grid, then collects every buff named by an AURA_BUFF aura skill across all
    /// link-info rows of the stage. The dictionary is keyed by BuffID, so a buff listed by two
    /// monsters appears once, and the first one seen is kept. One icon is added per collected buff
    /// that has a usable icon name.
    /// </summary>
    private void SetBossBuff()
    {
        Util.RemoveAllChild(buffIconGrid.gameObject,true);
        Dictionary<long, LDBuffProperty> IconResourceDic = new Dictionary<long, LDBuffProperty>();
        RowDataContainer.LinkInfo.DataSegment[] _LinkInfo = TableManager.GetLinkInfosByStageID(SelectStage.StageID);
        foreach (RowDataContainer.LinkInfo.DataSegment info in _LinkInfo)
        {
            foreach (long key in info.Monster_Aura.Keys)
            {
                LDAuraSkillProperty prop = new LDAuraSkillProperty(key, info.Monster_Aura[key]);
                if (prop != null)
                {
                    if ((prop.Type == "AURA_BUFF") && (prop.Value.Count > 0))
                    {
                        for (int j = 0; j < prop.Value.Count; j++)
                        {
                            // Each aura value entry is parsed as a long buff ID and paired with
                            // the same Monster_Aura value as its aura; a non-numeric entry makes
                            // long.Parse throw.
                            LDBuffProperty p = new LDBuffProperty(long.Parse(prop.Value[j]), info.Monster_Aura[key]);
                            if (!IconResourceDic.ContainsKey(p.BuffID))
                            {
                                IconResourceDic.Add(p.BuffID, p);
                            }
                        }
                    }
                }

            }
        }
        foreach (LDBuffProperty prop in IconResourceDic.Values)
        {
            // The strings "0" and empty both mean the buff has no icon, so no grid child is made
            // for it.
            if ((prop.BuffIcon == "0") || string.IsNullOrEmpty(prop.BuffIcon))
            {
                continue;
            }
            else
            {
                GameObject go = NGUITools.AddChild(buffIconGrid.gameObject, buffIconPref);
                Singleton<GameManager>.instance.UIManager.SetIconMakePixelPerfect(go.GetComponent<IngameBuffItem>().IconSprite, prop.BuffIcon, 1.25f);
                // The count label is cleared because these icons show no stack count.
                go.GetComponent<IngameBuffItem>().CountLabel.text = string.Empty;

            }
        }
        buffIconGrid.Reposition();

    }

    /// <summary>
    /// One clan member's score on the stage: uid is the string key from the reply's scores and
    /// score is its value. Both SetChallengeInfo and SetRank build lists of these.
    /// </summary>
    public class ScoreData
    {
        public string uid;
        public long score;
    }

}
