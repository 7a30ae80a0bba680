/*
 * Shows the end-of-battle result screen for the game modes in Init's switch and sends the player
 * on from it. Init gets an object array that holds a GAME_MODE value and the server's game-end
 * acknowledgement. It stores that ack in the field for the mode, fills the mode's info groups and
 * buttons, and then starts either the victory or the fail title animation. Both animations are
 * chains of tweens and timers that end in ShowEtcObj, which shows the groups Init turned on and
 * then slides the buttons up one at a time. The Next, Retry, Statistics and Exit handlers read the
 * same dungeonMode and stored ack. With them they hand end-of-game data to NetworkManager, ask the
 * server for another run, or reserve a lobby panel and load the GameLoading scene.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using TextInterpretor;
using System;
using System.Linq;

/// <summary>
/// Init is the entry point. Every later handler reads fields set there, so a handler that runs
/// before Init finds the ack fields still null.
/// </summary>
public class ResultPanel : BasePanel
{
    /// <summary>
    /// Victory title pieces. InitAnimation hides or zero-scales each of them, and the chain
    /// StartVictoryAni, StarDropAniStart, StarDropAniEnd brings them back. A new piece added here
    /// needs both a reset in InitAnimation and a reveal in that chain.
    /// </summary>
    public GameObject TitleGroup;
    /// <summary>
    /// The first starCount children are turned on as stars. StarDropAniStart reaches children by
    /// index 0 to 2, so the grid must hold at least as many children as the largest star count
    /// passed in.
    /// </summary>
    public UIGrid StarGrid;
    public UISprite TitleSparkSprite;
    public GameObject TitleBgGroup;
    /// <summary>
    /// StarDropAniEnd looks up children named "smothCircle" and "focus_effect" here by name, so
    /// renaming them in the prefab breaks the victory ending.
    /// </summary>
    public GameObject TitleBgEffGroup;
    public UILabel TitleLabel;
    public UILabel TitleAniLabel;
    public GameObject TitleDecoGroup;
    /// <summary>
    /// Each wing is zero-scaled in InitAnimation and grows back only through its own tween in
    /// StarDropAniEnd.
    /// </summary>
    public GameObject[] TitleDecoWings;

    /// <summary>
    /// Fail title pieces, used only by FailTitleAniStart. FailTitleBgGroup must carry a TweenScale,
    /// because its duration times the first timer. FailTitleBgEffGroup must have a child named
    /// "smothCircle".
    /// </summary>
    public GameObject FailTitleGroup;
    public GameObject FailTitleBgGroup;
    public GameObject FailTitleBgEffGroup;
    public UILabel FailTitleLabel;

    /// <summary>
    /// Always shown for every mode in ShowEtcObj. Its content comes from StageNameGroup.Set with
    /// the mode and the stage data.
    /// </summary>
    public ResultStageNameGroup StageNameGroup;

    /// <summary>
    /// RewardGroup must have a TweenPosition component, because SetRewardScrollItemAni reads its
    /// duration to time the item pop-in.
    /// </summary>
    public GameObject RewardGroup;
    public UIGrid RewardGrid;
    /// <summary>
    /// Prefab that is instantiated for each reward entry and for the friend-boss next reward. It
    /// must carry a Common_Item component.
    /// </summary>
    public GameObject RewardCommon_ItemObj;

    /// <summary>
    /// Shown only when the game data holds a material with a nonzero item ID, that is, when the
    /// stage was entered to look for a material.
    /// </summary>
    public GameObject MaterialGroup;
    public UISprite MaterialIcon;
    public UILabel MaterialLabel;

    /// <summary>
    /// Immortal-only record block. RenewalLabel's parent is the part that is turned on or off, not
    /// the label itself.
    /// </summary>
    public GameObject RecordGroup;
    public UILabel FinalStepLabel;
    public UILabel RankLabel;
    public UILabel TopRecordLabel;
    public UILabel RenewalLabel;

    /// <summary>
    /// Shared by both the normal and the skip guild dungeon results. SetGuildDungeonInfo and
    /// SetGuildSkipDungeonInfo fill the same labels from different acks.
    /// </summary>
    public GameObject GuildDungeonInfoGroup;
    public UILabel GD_NewScoreLabel;
    public UILabel GD_LastScoreLabel;
    public UILabel GD_BestScoreLabel;
    public UILabel GD_RankLabel;
    public UILabel GD_GoldLabel;

    /// <summary>
    /// Shared by single PvP (SetPvPInfo) and multi PvP (SetMultiPvPInfo). Only the rank source and
    /// the ack differ between them.
    /// </summary>
    public GameObject PvPInfoGroup;
    public UILabel PvP_PointLabel;
    public UILabel PvP_PointChangeLabel;
    public UILabel PvP_RankLabel;
    public UILabel PvP_RankChangeLabel;

    /// <summary>
    /// Friend boss block: the damage score, plus the next reward threshold taken from the rank
    /// reward table.
    /// </summary>
    public GameObject FriendBossInfoGroup;
    public UILabel FB_ScoreLabel;
    public UILabel FB_NextScoreLabel;
    public GameObject FB_NextRewardItemRoot;

    /// <summary>
    /// Its children are animated in child-list order by StartButtonAni. Each child must have a
    /// "Label" child, which stays hidden while the button slides in.
    /// </summary>
    public UIGrid ButtonGrid;
    public GameObject ExitButton;
    public GameObject StatisticsButton;
    public GameObject RetryButton;
    public UILabel RetryCurrencyLabel;
    public GameObject NextButton;
    /// <summary>
    /// One entry per multi-PvP team result. Each needs children named Label, VictoryGroup,
    /// FailGroup and NoGameGroup. SetButtonList indexes this array with the retList position, so it
    /// must be at least as long as retList.
    /// </summary>
    public GameObject[] TeamResultGroups;

    /// <summary>
    /// Final scale of each reward item. It is passed to AddChilGameReward and is also the end value
    /// of the pop-in tween in SetRewardScrollItemAni.
    /// </summary>
    private float commonItemSize = 0.85f;

    // Normal Dungeon Mode
    // Immortal Dungeon Mode
    // Guild Dungeon Mode
    // PvP Dungeon Mode
    private int dungeonMode;
    /// <summary>
    /// Only the ack field for the current mode is assigned in Init, and the rest stay null. For
    /// MULTI_PVP exactly one of MultiPVPEndAck and MultiPVPDrawAck is set, depending on the runtime
    /// type of objData[1].
    /// </summary>
    private LD.GameEnd.Ack GameEndAck = null;
    private LD.EFImmortalGameEnd.Ack ImmortalEndAck = null;
    private LD.EFClanDungeonEnd.Ack ClanDungeonEndAck = null;
    private LD.EFClanDungeonSkip.Ack ClanDungeonSkipAck = null;
    private LD.EFPvPGameEnd.Ack PvPEndAck = null;
    private LD.EFMultiPvPGameLinkEnd.Ack MultiPVPEndAck = null;
    private LD.EFMultiPvPGameDraw.Ack MultiPVPDrawAck = null;
    private LD.EFFriendBossEnd.Ack friendBossEndAck = null;
    private LD.EFSanctumEnd.Ack SanctumEndAck = null;


    /// <summary>
    /// The last selected dungeon's stage row, captured in Init. It is later used for the stage ID,
    /// dungeon ID, stage order and energy cost.
    /// </summary>
    private RowDataContainer.StageInfo.DataSegment stageData;

    /// <summary>
    /// NGUI color tags. Each colored run in SetRecordGroup opens with one of these and is closed
    /// with "[-]".
    /// </summary>
    private const string whiteColorToString = "[FFFFFF]";
    private const string grayColorToString = "[A2A2A2]";
    private const string redColorToString = "[FF683F]";
    private const string skyColorToString = "[83FFE6]";
    private const string greenColorToString = "[8FFF35]";
    /// <summary>
    /// Stars start at seven times their size and shrink to 1 while they fade in, which gives the
    /// drop-in look.
    /// </summary>
    private const float StarStartScale = 7f;



    /// <summary>
    /// Expects data to be an object[] with the GAME_MODE int at index 0 and the matching ack at
    /// index 1. A wrong ack type for the mode makes the cast throw.
    /// </summary>
    public override void Init(UI_PANEL panel, object data)
    {
        base.Init(panel, data);

        Singleton<GameManager>.instance.OptionManager.GameEndVibrate();

        // A cast, not a check: anything other than an object array throws here.
        object[] objData = (object[])(data);

        dungeonMode = (int)objData[0];

        GameObject basePanel = Singleton<GameManager>.instance.UIManager.GetPanel(UI_PANEL.BASE_GAME_PANEL);

        // Lets the in-game panel react to the game end with a null argument, but only if it is
        // still loaded.
        if (basePanel != null)
            basePanel.GetComponent<BaseGamePanel>().SetPlayerInfoByGameEnd(null);

        Singleton<SoundManager>.instance.StopBGMSound();

        // Every case calls InitAnimation before the Set* methods. InitAnimation turns off all info
        // groups, and ShowEtcObj later animates only the groups whose activeSelf is true. If the
        // order were reversed, the groups turned on here would be hidden again and never shown.
        switch (dungeonMode)
        {
            case GAME_MODE.NORMAL:
                GameEndAck = (LD.GameEnd.Ack)objData[1];
                stageData = Singleton<GameManager>.instance.GamedataManager.GetLastSelectDungeonStageData().StageData;

                TitleLabel.text = TableManager.ParseUICode("Battle_End_UI_2");
                TitleAniLabel.text = TableManager.ParseUICode("Battle_End_UI_2");
                InitAnimation();
                // The star count comes from the mode-specific ack subtype, reached with an as-cast
                // from the GameEnd.Ack stored above.
                StartVictoryAni((GameEndAck as LD.EFDungeonGameEnd.Ack).stars);
                StageNameGroup.Set(dungeonMode, stageData);
                SetMaterialFind();
                SetRewardScrollView();
                SetButtonList();
                break;

            case GAME_MODE.TOWER:
                GameEndAck = (LD.GameEnd.Ack)objData[1];
                stageData = Singleton<GameManager>.instance.GamedataManager.GetLastSelectDungeonStageData().StageData;

                TitleLabel.text = TableManager.ParseUICode("Battle_End_UI_2");
                TitleAniLabel.text = TableManager.ParseUICode("Battle_End_UI_2");
                InitAnimation();
                    StartVictoryAni((GameEndAck as LD.EFTowerGameEnd.Ack).stars);
                StageNameGroup.Set(dungeonMode, stageData);
                SetMaterialFind();
                SetRewardScrollView();
                SetButtonList();
                break;

            case GAME_MODE.IMMORTAL:
                ImmortalEndAck = (LD.EFImmortalGameEnd.Ack)objData[1];
                stageData = Singleton<GameManager>.instance.GamedataManager.GetLastSelectDungeonStageData().StageData;

                TitleLabel.text = TableManager.ParseUICode("Battle_End_UI_1");
                TitleAniLabel.text = TableManager.ParseUICode("Battle_End_UI_1");
                InitAnimation();
                // Modes that have no star rating pass 0. StarDropAniStart then fires the spark and
                // goes straight to the title ending.
                StartVictoryAni(0);
                StageNameGroup.Set(dungeonMode, stageData);
                SetRecordGroup();
                SetRewardScrollView();
                SetButtonList();
                break;

            case GAME_MODE.GUILD_DUNGEON:
                ClanDungeonEndAck = (LD.EFClanDungeonEnd.Ack)objData[1];
                stageData = Singleton<GameManager>.instance.GamedataManager.GetLastSelectDungeonStageData().StageData;

                TitleLabel.text = TableManager.ParseUICode("Battle_End_UI_1");
                TitleAniLabel.text = TableManager.ParseUICode("Battle_End_UI_1");
                InitAnimation();
                StartVictoryAni(0);
                StageNameGroup.Set(dungeonMode, stageData);
                SetGuildDungeonInfo();
                SetButtonList();
                break;

            case GAME_MODE.GUILD_DUNGEON_SKIP:
                ClanDungeonSkipAck = (LD.EFClanDungeonSkip.Ack)objData[1];
                stageData = Singleton<GameManager>.instance.GamedataManager.GetLastSelectDungeonStageData().StageData;

                TitleLabel.text = TableManager.ParseUICode("Battle_End_UI_1");
                TitleAniLabel.text = TableManager.ParseUICode("Battle_End_UI_1");
                InitAnimation();
                StartVictoryAni(0);
                StageNameGroup.Set(dungeonMode, stageData);
                SetGuildSkipDungeonInfo();
                SetButtonList();
                break;

            case GAME_MODE.PVP:
                PvPEndAck = (LD.EFPvPGameEnd.Ack)objData[1];
                stageData = Singleton<GameManager>.instance.GamedataManager.GetLastSelectDungeonStageData().StageData;

                InitAnimation();
                TitleLabel.text = TableManager.ParseUICode("Battle_End_UI_2");
                TitleAniLabel.text = TableManager.ParseUICode("Battle_End_UI_2");
                FailTitleLabel.text = TableManager.ParseUICode("Battle_UI_03");


                // The fail title text is set in every PvP run, but it is only revealed when
                // bWinner is not 1.
                if (PvPEndAck.bWinner == 1)
                {
                    StartVictoryAni(0);
                }
                else
                {
                    FailTitleAniStart();
                }

                StageNameGroup.Set(dungeonMode, stageData);
                SetPvPInfo();
                SetButtonList();
                break;

			case GAME_MODE.MULTI_PVP:
				// Counts the teams whose retList entry is 1. For example, retList {1, -1, 1} gives
				// wincount 2, which counts as a victory below.
				int wincount = 0;
				
				// Which ack is stored decides the data source for SetMultiPvPInfo, SetButtonList
				// and StatisticsButtonClick. Each of them tests MultiPVPEndAck for null to choose.
				if(objData[1] is LD.EFMultiPvPGameLinkEnd.Ack)
				{
					MultiPVPEndAck = (LD.EFMultiPvPGameLinkEnd.Ack)objData[1];
					
					for(int i=0; i<MultiPVPEndAck.retList.Count; i++)
					{
						if(MultiPVPEndAck.retList[i] == 1)
						{
							wincount++;
						}
					}
				}
				else if(objData[1] is LD.EFMultiPvPGameDraw.Ack)
				{
					MultiPVPDrawAck = (LD.EFMultiPvPGameDraw.Ack)objData[1];

					for(int i=0; i<MultiPVPDrawAck.retList.Count; i++)
					{
						if(MultiPVPDrawAck.retList[i] == 1)
						{
							wincount++;
						}
					}
				}

                stageData = Singleton<GameManager>.instance.GamedataManager.GetLastSelectDungeonStageData().StageData;

                InitAnimation();
                TitleLabel.text = TableManager.ParseUICode("Battle_End_UI_2");
                TitleAniLabel.text = TableManager.ParseUICode("Battle_End_UI_2");
                FailTitleLabel.text = TableManager.ParseUICode("Battle_UI_03");

                // Victory needs at least two team wins, whatever the length of retList.
                if (wincount >= 2)
                {
                    StartVictoryAni(0);
                }
                else
                {
                    FailTitleAniStart();
                }

                StageNameGroup.Set(dungeonMode, stageData);
                SetMultiPvPInfo();
                SetButtonList();
			break;

            case GAME_MODE.WEEKLY:
                GameEndAck = (LD.GameEnd.Ack)objData[1];
                stageData = Singleton<GameManager>.instance.GamedataManager.GetLastSelectDungeonStageData().StageData;

                TitleLabel.text = TableManager.ParseUICode("Battle_End_UI_2");
                TitleAniLabel.text = TableManager.ParseUICode("Battle_End_UI_2");
                InitAnimation();
                StartVictoryAni((GameEndAck as LD.EFAncientGameEnd.Ack).stars);
                StageNameGroup.Set(dungeonMode, stageData);
                SetRewardScrollView();
                SetButtonList();
                break;

            case GAME_MODE.FRIEND_BOSS:
                friendBossEndAck = (LD.EFFriendBossEnd.Ack)objData[1];
                stageData = Singleton<GameManager>.instance.GamedataManager.GetLastSelectDungeonStageData().StageData;

                TitleLabel.text = TableManager.ParseUICode("Battle_End_UI_1");
                TitleAniLabel.text = TableManager.ParseUICode("Battle_End_UI_1");
                InitAnimation();
                StartVictoryAni(0);

                StageNameGroup.Set(dungeonMode, stageData);
                SetRewardScrollView();
                SetFriendBossInfo();
                SetButtonList();

                break;

            case GAME_MODE.ST_DUNGEON:
                GameEndAck = (LD.GameEnd.Ack)objData[1];
                stageData = Singleton<GameManager>.instance.GamedataManager.GetLastSelectDungeonStageData().StageData;

                TitleLabel.text = TableManager.ParseUICode("Battle_End_UI_2");
                TitleAniLabel.text = TableManager.ParseUICode("Battle_End_UI_2");
                InitAnimation();
                    StartVictoryAni((GameEndAck as LD.EFSTDungeonGameEnd.Ack).stars);
                StageNameGroup.Set(dungeonMode, stageData);
                SetMaterialFind();
                SetRewardScrollView();
                SetButtonList();
                break;

            case GAME_MODE.SPIRIT_SANCTUM:
                SanctumEndAck = (LD.EFSanctumEnd.Ack)objData[1];
                stageData = Singleton<GameManager>.instance.GamedataManager.GetLastSelectDungeonStageData().StageData;

                InitAnimation();
                TitleLabel.text = TableManager.ParseUICode("Battle_End_UI_2");
                TitleAniLabel.text = TableManager.ParseUICode("Battle_End_UI_2");
                FailTitleLabel.text = TableManager.ParseUICode("Battle_UI_03");


                // Sanctum shows no info group. Only the title result, stage name and buttons are
                // set.
                if (SanctumEndAck.info.bWin == 1)
                {
                    StartVictoryAni(0);
                }
                else
                {
                    FailTitleAniStart();
                }
                StageNameGroup.Set(dungeonMode, stageData);
                SetButtonList();
                break;
        }
    }

    /// <summary>
    /// Runs at the end of both the victory and the fail chain. It first handles the shop and friend
    /// notices, then pops in each active group by resetting its scale from 0.001 to one and
    /// replaying its tweens.
    /// </summary>
    private void ShowEtcObj()
    {
        // Only NORMAL and TOWER runs do anything here. Those runs may leave for the shop or open a
        // popup before the rest of the screen appears.
        CheckOpenShop();

        StageNameGroup.gameObject.SetActive(true);
        StartTween(StageNameGroup.gameObject);

        if (RewardGroup.activeSelf)
        {
            // Scale goes back to one before StartTween. InitAnimation left the group at 0.001, and
            // the group's own tweens are not guaranteed to drive scale.
            RewardGroup.transform.localScale = Vector3.one;
            StartTween(RewardGroup);
            // Starts the per-item pop-in for reward entries. This is timed after the RewardGroup
            // slide that StartTween has just started.
            SetRewardScrollItemAni();
        }
        if (MaterialGroup.activeSelf)
        {
            MaterialGroup.transform.localScale = Vector3.one;
            StartTween(MaterialGroup);
        }
        if (RecordGroup.activeSelf)
        {
            RecordGroup.transform.localScale = Vector3.one;
            StartTween(RecordGroup);
        }

        if (GuildDungeonInfoGroup.activeSelf)
        {
            GuildDungeonInfoGroup.transform.localScale = Vector3.one;
            StartTween(GuildDungeonInfoGroup);
        }
        if (PvPInfoGroup.activeSelf)
        {
            PvPInfoGroup.transform.localScale = Vector3.one;
            StartTween(PvPInfoGroup);
        }
        if (FriendBossInfoGroup.activeSelf)
        {
            FriendBossInfoGroup.transform.localScale = Vector3.one;
            StartTween(FriendBossInfoGroup);
        }


        ButtonGrid.gameObject.SetActive(true);
        // Every button is shrunk to near zero so it stays invisible until StartButtonAni reaches
        // it in the chain.
        for (int i = 0; i < ButtonGrid.GetChildList().Count; i++)
        {
            ButtonGrid.GetChildList()[i].localScale = Vector3.one * 0.001f;
        }
        // StartButtonAni uses each child's current localPosition as the slide's end point. So the
        // first call waits until the end of the frame in which ButtonGrid was turned back on.
        StartCoroutine(DelayFrameStartButtonAni());

    }

    /// <summary>
    /// Waits one end-of-frame, then starts the button chain at index 0.
    /// </summary>
    private IEnumerator DelayFrameStartButtonAni()
    {
        yield return new WaitForEndOfFrame();
        StartButtonAni(0);
    }

    /// <summary>
    /// Hidden unless the game data holds material info with a nonzero item ID. When shown, it sets
    /// the material icon and an owned/needed counter.
    /// </summary>
    private void SetMaterialFind()
    {
        MaterialGroup.SetActive(false);

        if (Singleton<GameManager>.instance.GamedataManager.GetGameData().materialData != null
            && Singleton<GameManager>.instance.GamedataManager.GetGameData().materialData.itemListData.ID != 0)
        {
            MaterialGroup.SetActive(true);
            Singleton<GameManager>.instance.UIManager.SetIcon(MaterialIcon, 
                Singleton<GameManager>.instance.GamedataManager.GetGameData().materialData.itemListData.Image);
            // Text is the account's current count of the item over the needed count. For example,
            // 3 owned of 10 needed gives "3/10".
            MaterialLabel.text = Singleton<GameManager>.instance.NetdataManager.GetAccItemCountByItemID(Singleton<GameManager>.instance.GamedataManager.GetGameData().materialData.itemListData.ID).ToString()
                + "/" + Singleton<GameManager>.instance.GamedataManager.GetGameData().materialData.needCount.ToString();
        }
    }

    /// <summary>
    /// Fills the immortal record block from ImmortalEndAck: this run's final step and time, the
    /// rank with its change, and the top record with its time.
    /// </summary>
    private void SetRecordGroup()
    {
        RecordGroup.SetActive(true);
        // The renewal badge shows only when this run's maxLink equals the stage record's maxLvl,
        // that is, when the run reached the recorded top level.
        RenewalLabel.transform.parent.gameObject.SetActive(ImmortalEndAck.maxLink == ImmortalEndAck.stage.maxLvl);

        RenewalLabel.text = TableManager.ParseUICode("Immortal_UI_13") + "!!!";

        // lapTime is taken as whole seconds. For example, 125 seconds gives TotalMinutes 2.08,
        // cast to 2, and Seconds 5, so the text is "2" + minute unit + " 5" + second unit. Minutes
        // are not capped at 59, so 3700 seconds shows as 61 minutes.
        TimeSpan finalClearSpan = (new TimeSpan(0, 0, ImmortalEndAck.lapTime));
        string finalTimeStr = (int)finalClearSpan.TotalMinutes + TableManager.ParseUICode("VIP_UI_9") + " " + finalClearSpan.Seconds + TableManager.ParseUICode("VIP_UI_10");

        // Gray caption, then an empty red run, then the step count formatted into the
        // Immortal_UI_32 text, then the time in white brackets.
        FinalStepLabel.text = grayColorToString + TableManager.ParseUICode("Immortal_UI_10") + " [-]" + redColorToString + "[-]" + LDStringParser.Format(TableManager.ParseUICode("Immortal_UI_32", false), new object[] { ImmortalEndAck.maxLink.ToString() })
           + whiteColorToString + "( " + finalTimeStr + " )[-]";

        // The "###,##0" format groups thousands, so 12345 prints as "12,345". The change is always
        // shown with an up arrow in green, whatever its sign.
        RankLabel.text = grayColorToString + TableManager.ParseUICode("Immortal_UI_11") + " [-]" + skyColorToString  + ImmortalEndAck.ranking.ToString("###,##0") + Util.GetOrdinal(ImmortalEndAck.ranking)
            + "[-] " + greenColorToString + "( ▲" + ImmortalEndAck.change.ToString("###,##0") + Util.GetOrdinal(ImmortalEndAck.change) + " )[-]";

        // Same minute and second split as above, applied to the stage record's lapTime.
        TimeSpan topRecordSpan = (new TimeSpan(0, 0, ImmortalEndAck.stage.lapTime));
        string topTimeStr = (int)topRecordSpan.TotalMinutes + TableManager.ParseUICode("VIP_UI_9") + " " + topRecordSpan.Seconds + TableManager.ParseUICode("VIP_UI_10");
        TopRecordLabel.text = grayColorToString + TableManager.ParseUICode("Immortal_UI_12") + " [-]" + redColorToString + "[-]" + LDStringParser.Format(TableManager.ParseUICode("Immortal_UI_32", false), new object[] { ImmortalEndAck.stage.maxLvl.ToString() })
            + whiteColorToString + "( " + topTimeStr + " )[-]";
    }

    /// <summary>
    /// Fills the shared guild dungeon labels from ClanDungeonEndAck.
    /// </summary>
    private void SetGuildDungeonInfo()
    {
        GuildDungeonInfoGroup.SetActive(true);

        GD_BestScoreLabel.text = ClanDungeonEndAck.best.ToString();
        GD_LastScoreLabel.text = ClanDungeonEndAck.last.ToString();
        GD_RankLabel.text = ClanDungeonEndAck.ranking.ToString() + " " + Util.GetOrdinal(ClanDungeonEndAck.ranking);
        // The new-score mark shows when best is not above last. For example, best 500 and last 500
        // shows it, and best 600 and last 500 hides it.
        if (ClanDungeonEndAck.best <= ClanDungeonEndAck.last)
        {
            GD_NewScoreLabel.gameObject.SetActive(true);
        }
        else
        {
            GD_NewScoreLabel.gameObject.SetActive(false);
        }

        // Each pass overwrites the same label, so only the count of the last asset in the list
        // stays visible. With an empty list the label keeps its prefab text.
        for (int i = 0; i < ClanDungeonEndAck.rewards.assets.Count; i++)
        {
            GD_GoldLabel.text = ClanDungeonEndAck.rewards.assets[i].count.ToString() + " " 
                + TableManager.ParseUICode("Guild_Dungeon_UI_26");
        }
    }

    /// <summary>
    /// Same as SetGuildDungeonInfo but reads ClanDungeonSkipAck. Its rewards is a list, and only
    /// entry 0 is read.
    /// </summary>
    private void SetGuildSkipDungeonInfo()
    {
        GuildDungeonInfoGroup.SetActive(true);

        GD_BestScoreLabel.text = ClanDungeonSkipAck.best.ToString();
        GD_LastScoreLabel.text = ClanDungeonSkipAck.last.ToString();
        GD_RankLabel.text = ClanDungeonSkipAck.ranking.ToString() + " " + Util.GetOrdinal(ClanDungeonSkipAck.ranking);
        if (ClanDungeonSkipAck.best <= ClanDungeonSkipAck.last)
        {
            GD_NewScoreLabel.gameObject.SetActive(true);
        }
        else
        {
            GD_NewScoreLabel.gameObject.SetActive(false);
        }

        // As in the non-skip version, only the last asset of rewards[0] stays on the label.
        for (int i = 0; i < ClanDungeonSkipAck.rewards[0].assets.Count; i++)
        {
            GD_GoldLabel.text = ClanDungeonSkipAck.rewards[0].assets[i].count.ToString() + " "
                + TableManager.ParseUICode("Guild_Dungeon_UI_26");
        }
    }

    /// <summary>
    /// Shows the PvP points, the point change, the rank and the rank change against the ranking
    /// that NetdataManager holds.
    /// </summary>
    private void SetPvPInfo()
    {
        PvPInfoGroup.SetActive(true);

        PvP_PointLabel.text = PvPEndAck.points.ToString();
        // Positive gains show an up arrow. Zero and negative values take the else branch, so a
        // gain of 0 shows a red down arrow with 0.
        if (PvPEndAck.gainPoints > 0)
        {
           PvP_PointChangeLabel.text = "▲" + Mathf.Abs(PvPEndAck.gainPoints).ToString();
        }
        else
        {
            PvP_PointChangeLabel.color = Color.red;
            PvP_PointChangeLabel.text = "▼" + Mathf.Abs(PvPEndAck.gainPoints).ToString();
        }

        PvP_RankLabel.text = PvPEndAck.ranking.ToString() + " " + Util.GetOrdinal(PvPEndAck.ranking);

        // A held ranking of 0 is treated as "no earlier rank", so the change label stays empty.
        if (Singleton<GameManager>.instance.NetdataManager.GetMyPVPRanking() == 0)
        {
            PvP_RankChangeLabel.text = String.Empty;
        }
        else if ((PvPEndAck.ranking - Singleton<GameManager>.instance.NetdataManager.GetMyPVPRanking()) == 0)
        {
            PvP_RankChangeLabel.text = String.Empty;
        }
        else if ((PvPEndAck.ranking - Singleton<GameManager>.instance.NetdataManager.GetMyPVPRanking()) >= 0)
        {
            PvP_RankChangeLabel.color = Color.red;
            PvP_RankChangeLabel.text = "▼" +
                Mathf.Abs(PvPEndAck.ranking - Singleton<GameManager>.instance.NetdataManager.GetMyPVPRanking()).ToString();
        }
        else if ((PvPEndAck.ranking - Singleton<GameManager>.instance.NetdataManager.GetMyPVPRanking()) < 0)
        {
            PvP_RankChangeLabel.text = "▲" + 
                Mathf.Abs(PvPEndAck.ranking - Singleton<GameManager>.instance.NetdataManager.GetMyPVPRanking()).ToString();
        }
    }

    /// <summary>
    /// Multi-PvP version of SetPvPInfo. It takes points, gain and ranking from whichever of the two
    /// acks Init stored, and compares against the multi-PvP ranking.
    /// </summary>
    private void SetMultiPvPInfo()
    {
        PvPInfoGroup.SetActive(true);

		// MultiPVPEndAck null means Init stored the draw ack instead.
		int points = MultiPVPEndAck == null ? MultiPVPDrawAck.points : MultiPVPEndAck.points;
		int gainpoints = MultiPVPEndAck == null ? MultiPVPDrawAck.gainPoints : MultiPVPEndAck.gainPoints;
		int ranking = MultiPVPEndAck == null ? MultiPVPDrawAck.ranking : MultiPVPEndAck.ranking;
		
        PvP_PointLabel.text = points.ToString();
        if (gainpoints > 0)
        {
			PvP_PointChangeLabel.text = "▲" + Mathf.Abs(gainpoints).ToString();
        }
        else
        {
            PvP_PointChangeLabel.color = Color.red;
			PvP_PointChangeLabel.text = "▼" + Mathf.Abs(gainpoints).ToString();
        }
        
		PvP_RankLabel.text = ranking.ToString() + " " + Util.GetOrdinal(ranking);

        // Same rank-change rules as single PvP: held rank 0 or no difference leaves the label
        // empty, a larger number shows red with a down arrow, and a smaller number shows an up
        // arrow.
        if (Singleton<GameManager>.instance.NetdataManager.GetMyMultiPVPRanking() == 0)
        {
            PvP_RankChangeLabel.text = String.Empty;
        }
		else if ((ranking - Singleton<GameManager>.instance.NetdataManager.GetMyMultiPVPRanking()) == 0)
        {
            PvP_RankChangeLabel.text = String.Empty;
        }
		else if ((ranking - Singleton<GameManager>.instance.NetdataManager.GetMyMultiPVPRanking()) >= 0)
        {
            PvP_RankChangeLabel.color = Color.red;
            PvP_RankChangeLabel.text = "▼" +
				Mathf.Abs(ranking - Singleton<GameManager>.instance.NetdataManager.GetMyMultiPVPRanking()).ToString();
        }
		else if ((ranking - Singleton<GameManager>.instance.NetdataManager.GetMyMultiPVPRanking()) < 0)
        {
            PvP_RankChangeLabel.text = "▲" + 
				Mathf.Abs(ranking - Singleton<GameManager>.instance.NetdataManager.GetMyMultiPVPRanking()).ToString();
        }
    }

    /// <summary>
    /// Shows this run's damage, the score needed for the next reward tier, and that tier's reward
    /// item.
    /// </summary>
    private void SetFriendBossInfo()
    {
        FriendBossInfoGroup.SetActive(true);
        FB_ScoreLabel.text = Singleton<GameManager>.instance.GamedataManager.GetFriendBossEndInfo().damage.ToString("###,##0") + TableManager.ParseUICode("PVP_UI_26");

        // todayMax is this account's best recorded entry among the boss's joins, keyed by the
        // account UID as a string. With no entry it stays 0, so the lookup starts from the lowest
        // tier.
        long todayMax = 0;
        if (friendBossEndAck.boss.joins.ContainsKey(Singleton<GameManager>.instance.NetdataManager.GetAccountUID().ToString()))
            todayMax = friendBossEndAck.boss.joins[Singleton<GameManager>.instance.NetdataManager.GetAccountUID().ToString()].max;

        Util.RemoveAllChild(FB_NextRewardItemRoot);
        // The reward lookup uses the stage ID and todayMax. A null result means no higher tier is
        // left, and the label then shows the max-reward text.
        RowDataContainer.RankReward.DataSegment nextData = TableManager.GetRankRewardByFriendBossNextReward(REWARD_CLASS.FRIEND_BOSS, (int)stageData.StageID, todayMax);
        FB_NextScoreLabel.text = nextData == null ? TableManager.ParseUICode("F_Dungeon_MaxReward_01") :
            LDStringParser.Format(TableManager.ParseUICode("Friend_Dungeon_Result_03", false), new object[] { nextData.Min.ToString() });

        // The old item under the root was already removed above, so with no next tier the root
        // stays empty.
        if (nextData != null)
        {
            // Only the first reward row of the tier is shown.
            RowDataContainer.Reward.DataSegment rewardData = TableManager.GetRewardByRewardIndex(nextData.RewardID)[0];

            if (rewardData != null)
            {
                GameObject item = NGUITools.AddChild(FB_NextRewardItemRoot, RewardCommon_ItemObj);
                item.GetComponent<Common_Item>().SetCurrency(rewardData.Type, (int)rewardData.Count, rewardData.Value, false);
            }
        }
    }


    /// <summary>
    /// Turns on RewardGroup and adds one item per reward for the star modes, immortal and friend
    /// boss. Other modes never call this.
    /// </summary>
    private void SetRewardScrollView()
    {
        RewardGroup.SetActive(true);

        switch (dungeonMode)
        {
            case GAME_MODE.NORMAL:
            case GAME_MODE.TOWER:
            case GAME_MODE.WEEKLY:
            case GAME_MODE.ST_DUNGEON:
                RowDataContainer.StageItem.DataSegment firstClearStageItemData = Singleton<GameManager>.instance.GamedataManager.GetFirstClearStageItemData();

                // Normal rewards first, then first-clear rewards, which are marked by the trailing
                // true. Both share firstClearStageItemData, so entries sit in the grid in that
                // order.
                Util.AddChilGameReward(GameEndAck.rewards, RewardGrid.gameObject, RewardCommon_ItemObj, 
                    commonItemSize, null, null, null, null, firstClearStageItemData);
                Util.AddChilGameReward(GameEndAck.first, RewardGrid.gameObject, RewardCommon_ItemObj, 
                    commonItemSize, null, null, null, null, firstClearStageItemData, true);
                // Passes the same reward lists on to the UI manager's acquisition check. Modes
                // without first-clear rewards pass null for the second list.
                Singleton<GameManager>.instance.UIManager.CheckShowGetDirection(GameEndAck.rewards, GameEndAck.first);

                break;
            case GAME_MODE.IMMORTAL:
                Util.AddChilGameReward(ImmortalEndAck.rewards, RewardGrid.gameObject, RewardCommon_ItemObj, 
                    commonItemSize, null, Common_Item.JewelItemOnPress);
                Singleton<GameManager>.instance.UIManager.CheckShowGetDirection(ImmortalEndAck.rewards, null);

                break;

            case GAME_MODE.FRIEND_BOSS:
                Util.AddChilGameReward(friendBossEndAck.rewards, RewardGrid.gameObject, RewardCommon_ItemObj, commonItemSize);
                Singleton<GameManager>.instance.UIManager.CheckShowGetDirection(friendBossEndAck.rewards, null);

                break;
        }

        // Reposition lays out all items added by the branch above. Their scale is overridden later
        // in SetRewardScrollItemAni.
        RewardGrid.Reposition();
    }

    /// <summary>
    /// First resets all four buttons and every team group to hidden, then binds the click handlers,
    /// then turns on only what the mode allows.
    /// </summary>
    private void SetButtonList()
    {
        NextButton.SetActive(false);
        RetryButton.SetActive(false);
        StatisticsButton.SetActive(false);
        ExitButton.SetActive(false);

        for (int i = 0; i < TeamResultGroups.Length; i++)
        {
            TeamResultGroups[i].SetActive(false);
        }

        // The handlers are assigned with "=", so repeated calls replace the listeners rather than
        // stacking them.
        UIEventListener.Get(NextButton).onClick = NextDungeonButtonClick;
        UIEventListener.Get(RetryButton).onClick = RetryButtonClick;
        UIEventListener.Get(StatisticsButton).onClick = StatisticsButtonClick;
        UIEventListener.Get(ExitButton).onClick = ExitButtonClick;

        switch (dungeonMode)
        {
            case GAME_MODE.NORMAL:
            case GAME_MODE.TOWER:
                NextButton.SetActive(true);
                RetryButton.SetActive(true);
                StatisticsButton.SetActive(true);
                ExitButton.SetActive(true);
                // Retry is hidden while the main quest check is true or while the tutorial blocks
                // the result retry button. The SetActive(true) just above is overridden here.
                RetryButton.SetActive(!Singleton<GameManager>.instance.QuestManager.CheckMainQuest() && Singleton<GameManager>.instance.TutorialManager.IsUseableButton(TUTORIAL_CHECK_BUTTON.RESULT_RETRY_BUTTON));
                // Exit is gated by the same tutorial key as Retry.
                ExitButton.SetActive(Singleton<GameManager>.instance.TutorialManager.IsUseableButton(TUTORIAL_CHECK_BUTTON.RESULT_RETRY_BUTTON));

                RowDataContainer.StageInfo.DataSegment nowStageInfo = Singleton<GameManager>.instance.GamedataManager.GetLastSelectDungeonStageData().StageData;
                // The next stage is looked up by dungeon ID and stage order.
                // NextDungeonButtonClick repeats the same lookup for NORMAL.
                RowDataContainer.StageInfo.DataSegment nextStageInfo = TableManager.GetNextStageInfoByDungeonIDStageOrder(nowStageInfo.DungeonID, nowStageInfo.StageOrder);

                Singleton<GameManager>.instance.UIManager.SetCurrencyCountLabel(RetryCurrencyLabel, CURRENCY_TYPE.ENERGY, nowStageInfo.EnergySpend);
              
                // Next stays hidden when no next stage exists, so it never appears at the end of a
                // dungeon.
                if (nextStageInfo == null)
                {
                    NextButton.SetActive(false);
                }
                break;

            // These modes show Retry with its energy cost label. RetryDungeon checks that energy
            // for them before it does anything else.
            case GAME_MODE.FRIEND_BOSS:
            case GAME_MODE.ST_DUNGEON:
            case GAME_MODE.WEEKLY:
                StatisticsButton.SetActive(true);
                ExitButton.SetActive(true);
                RetryButton.SetActive(true);

                RowDataContainer.StageInfo.DataSegment stData = Singleton<GameManager>.instance.GamedataManager.GetLastSelectDungeonStageData().StageData;

                Singleton<GameManager>.instance.UIManager.SetCurrencyCountLabel(RetryCurrencyLabel, CURRENCY_TYPE.ENERGY, stData.EnergySpend);

                break;

            // No Retry or Next. Only Statistics and Exit.
            case GAME_MODE.IMMORTAL:
            case GAME_MODE.PVP:
            case GAME_MODE.GUILD_DUNGEON:
            case GAME_MODE.SPIRIT_SANCTUM:
                StatisticsButton.SetActive(true);
                ExitButton.SetActive(true);


                break;

            // A skip result offers only Exit, which just hides this panel.
            case GAME_MODE.GUILD_DUNGEON_SKIP:
                ExitButton.SetActive(true);
                break;

            case GAME_MODE.MULTI_PVP:
                StatisticsButton.SetActive(true);
                ExitButton.SetActive(true);
                
				// Each team slot i is turned on and labeled with its 1-based number. Entry 1 shows
				// the victory mark, -1 the no-game mark, and any other value the fail mark.
				if(MultiPVPEndAck != null)
				{
					for (int i=0; i<MultiPVPEndAck.retList.Count; i++)
	                {
	                    TeamResultGroups[i].SetActive(true);
	                    TeamResultGroups[i].transform.Find("Label").GetComponent<UILabel>().text = LDStringParser.Format(TableManager.ParseUICode("Hall_of_Victory_UI_19", false), new object[] { (i + 1).ToString() });

	                    if (MultiPVPEndAck.retList[i] == 1)
	                    {
	                        TeamResultGroups[i].transform.Find("VictoryGroup").gameObject.SetActive(true);
	                        TeamResultGroups[i].transform.Find("FailGroup").gameObject.SetActive(false);
							TeamResultGroups[i].transform.Find("NoGameGroup").gameObject.SetActive(false);
	                    }
						else if(MultiPVPEndAck.retList[i] == -1)
						{
							TeamResultGroups[i].transform.Find("VictoryGroup").gameObject.SetActive(false);
	                        TeamResultGroups[i].transform.Find("FailGroup").gameObject.SetActive(false);
	                        TeamResultGroups[i].transform.Find("NoGameGroup").gameObject.SetActive(true);
						}
	                    else
	                    {
	                        TeamResultGroups[i].transform.Find("VictoryGroup").gameObject.SetActive(false);
	                        TeamResultGroups[i].transform.Find("FailGroup").gameObject.SetActive(true);
							TeamResultGroups[i].transform.Find("NoGameGroup").gameObject.SetActive(false);
	                    }
	                }
				}
				else
				{
					// Same team layout, built from the draw ack's retList.
					for (int i=0; i<MultiPVPDrawAck.retList.Count; i++)
					{
						TeamResultGroups[i].SetActive(true);
						TeamResultGroups[i].transform.Find("Label").GetComponent<UILabel>().text = LDStringParser.Format(TableManager.ParseUICode("Hall_of_Victory_UI_19", false), new object[] { (i + 1).ToString() });

						if (MultiPVPDrawAck.retList[i] == 1)
						{
							TeamResultGroups[i].transform.Find("VictoryGroup").gameObject.SetActive(true);
							TeamResultGroups[i].transform.Find("FailGroup").gameObject.SetActive(false);
							TeamResultGroups[i].transform.Find("NoGameGroup").gameObject.SetActive(false);
						}
						else if(MultiPVPDrawAck.retList[i] == -1)
						{
							TeamResultGroups[i].transform.Find("VictoryGroup").gameObject.SetActive(false);
							TeamResultGroups[i].transform.Find("FailGroup").gameObject.SetActive(false);
							TeamResultGroups[i].transform.Find("NoGameGroup").gameObject.SetActive(true);
						}
						else
						{
							TeamResultGroups[i].transform.Find("VictoryGroup").gameObject.SetActive(false);
							TeamResultGroups[i].transform.Find("FailGroup").gameObject.SetActive(true);
							TeamResultGroups[i].transform.Find("NoGameGroup").gameObject.SetActive(false);
						}
					}
				}
                break;
        }

        ButtonGrid.Reposition();
    }

    /// <summary>
    /// The back or escape key behaves exactly like the Exit button, including its one-time bExit
    /// guard.
    /// </summary>
    public override void OnEscape()
    {
        ExitButtonClick(null);
    }

    /// <summary>
    /// Sends the finished run's end info, then moves to the next stage's team setup through the
    /// GameLoading scene. Only NORMAL and TOWER do anything here, and only they show Next.
    /// </summary>
    private void NextDungeonButtonClick(GameObject go)
    {
        // The auto-play panel is hidden before leaving, if it is open. Retry, Statistics and Exit
        // do the same.
        if (Singleton<GameManager>.instance.UIManager.GetPanel(UI_PANEL.AUTO_PLAY_PANEL) != null)
            Singleton<GameManager>.instance.UIManager.HidePanel(UI_PANEL.AUTO_PLAY_PANEL);

        switch (dungeonMode)
        {
            case GAME_MODE.NORMAL:
                // The end info is sent even when no next stage exists and the method returns
                // below.
                Singleton<GameManager>.instance.NetworkManager.SetNormalGameEndInfo(
                    Singleton<GameManager>.instance.GamedataManager.GetSelectStage(GAME_MODE.NORMAL).StageID, GameEndAck as LD.EFDungeonGameEnd.Ack);

                RowDataContainer.StageInfo.DataSegment nextStageInfo = TableManager.GetNextStageInfoByDungeonIDStageOrder(Singleton<GameManager>.instance.GamedataManager.GetSelectStage(GAME_MODE.NORMAL).DungeonID,
                    Singleton<GameManager>.instance.GamedataManager.GetSelectStage(GAME_MODE.NORMAL).StageOrder);

                // A silent return: no popup is shown. SetButtonList already hides Next in this
                // case.
                if (nextStageInfo == null)
                    return;

                // STAGE_MAP_PANEL is pushed onto the page stack before the lobby load, which is
                // reserved to open STAGE_ENTER_TEAM_SET_PANEL.
                PANEL_INFO currentPanel = new PANEL_INFO();
                currentPanel.panel = UI_PANEL.STAGE_MAP_PANEL;
                Singleton<GameManager>.instance.UIManager.pagePanelStack.Push(currentPanel);

                RowDataContainer.DungeonInfo.DataSegment dungeonInfo = TableManager.GetDungeonInfoByDungeonID(nextStageInfo.DungeonID);

                Singleton<GameManager>.instance.GamedataManager.SetSelectDungeonData(dungeonInfo);
                Singleton<GameManager>.instance.GamedataManager.SetSelectStageData(nextStageInfo);
                Singleton<GameManager>.instance.AppStateManager.SetReserve(AppStateManager.APP_STATE.APP_STATE_GAMELOADING,
                    new object[] { "Lobby", UI_PANEL.STAGE_ENTER_TEAM_SET_PANEL, GameLoadingPanel.LoadType.TYPE_LOBBY });
                Singleton<GameManager>.instance.SceneManager.LoadLevel("GameLoading");


                break;
            case GAME_MODE.TOWER:
                // Tower uses stageData from Init, while NORMAL reads the currently selected stage.
                Singleton<GameManager>.instance.NetworkManager.SetTowerGameEndInfo(stageData.StageID, GameEndAck as LD.EFTowerGameEnd.Ack);

                // The next tower stage is the row with stage order + 1 in the same dungeon. No
                // dungeon selection is changed here.
                RowDataContainer.StageInfo.DataSegment nextTowerStageInfo = TableManager.GetStageInfoByDungeonIDStageOrder(stageData.DungeonID, stageData.StageOrder + 1);

                if (nextTowerStageInfo == null)
                    return;

                Singleton<GameManager>.instance.GamedataManager.SetSelectStageData(nextTowerStageInfo);
                Singleton<GameManager>.instance.AppStateManager.SetReserve(AppStateManager.APP_STATE.APP_STATE_GAMELOADING,
                    new object[] { "Lobby", UI_PANEL.STAGE_ENTER_TEAM_SET_PANEL, GameLoadingPanel.LoadType.TYPE_LOBBY });
                Singleton<GameManager>.instance.SceneManager.LoadLevel("GameLoading");
                break;
        }
    }

    /// <summary>
    /// Public so it can also be used as a UI callback. It hides auto-play and then runs the shared
    /// retry logic.
    /// </summary>
    public void RetryButtonClick(GameObject go)
    {
        if (Singleton<GameManager>.instance.UIManager.GetPanel(UI_PANEL.AUTO_PLAY_PANEL) != null)
            Singleton<GameManager>.instance.UIManager.HidePanel(UI_PANEL.AUTO_PLAY_PANEL);
        RetryDungeon();
    }

    /// <summary>
    /// Public entry for replaying the same stage. Energy-based modes first check energy, then each
    /// mode applies its own entry limits before it calls GameStartReq with the selected characters
    /// and skills.
    /// </summary>
    public void RetryDungeon()
    {
        // These five modes spend energy per run. With too little energy for the stage's
        // EnergySpend, an energy popup is shown and nothing else runs.
        if (dungeonMode == GAME_MODE.NORMAL || dungeonMode == GAME_MODE.TOWER
            || dungeonMode == GAME_MODE.FRIEND_BOSS || dungeonMode == GAME_MODE.WEEKLY
            || dungeonMode == GAME_MODE.ST_DUNGEON)
        {
            if (!Singleton<GameManager>.instance.NetdataManager.CheckCurrency(
                CURRENCY_TYPE.ENERGY, Singleton<GameManager>.instance.GamedataManager.GetLastSelectDungeonStageData().StageData.EnergySpend))
            {
				Singleton<GameManager>.instance.PopupManager.ShowMessageByCode("__energy_count", null, null, null);
			    return;
			}
        }

        switch (dungeonMode)
        {
            case GAME_MODE.NORMAL:
                // The previous run's end info is sent before the new start request.
                Singleton<GameManager>.instance.NetworkManager.SetNormalGameEndInfo(Singleton<GameManager>.instance.GamedataManager.GetSelectStage(GAME_MODE.NORMAL).StageID, GameEndAck as LD.EFDungeonGameEnd.Ack);
                Singleton<GameManager>.instance.NetworkManager.GameStartReq(GAME_MODE.NORMAL,
                Singleton<GameManager>.instance.GamedataManager.GetSelectLDCharacterDATAList(), Singleton<GameManager>.instance.GamedataManager.GetSelectCharacterActiveSkillList(),
                Singleton<GameManager>.instance.GamedataManager.GetSelectCharacterPassiveSkillList(), Singleton<GameManager>.instance.GamedataManager.GetSelectCharacterNormalSkillList());
                break;
            case GAME_MODE.TOWER:
                Singleton<GameManager>.instance.NetworkManager.SetTowerGameEndInfo(stageData.StageID, GameEndAck as LD.EFTowerGameEnd.Ack);

                Dictionary<long, LD.Tower> towerDic = Singleton<GameManager>.instance.NetdataManager.GetAccTowerDic();
                RowDataContainer.StageInfo.DataSegment stageInfoData = Singleton<GameManager>.instance.GamedataManager.GetLastSelectDungeonStageData().StageData;

                // normal join
                int remainCount = Singleton<GameManager>.instance.NetdataManager.GetTowerRemainJoinCount(stageData.DungeonID, stageInfoData.StageID);

                // A remaining free join goes straight to GameStartReq. Otherwise the paid re-entry
                // path below is used.
                if (remainCount > 0)
                {
                    Singleton<GameManager>.instance.NetworkManager.GameStartReq(GAME_MODE.TOWER,
                        Singleton<GameManager>.instance.GamedataManager.GetSelectLDCharacterDATAList(), Singleton<GameManager>.instance.GamedataManager.GetSelectCharacterActiveSkillList(),
                        Singleton<GameManager>.instance.GamedataManager.GetSelectCharacterPassiveSkillList(), Singleton<GameManager>.instance.GamedataManager.GetSelectCharacterNormalSkillList());
                }
                else
                {
                    int todayRestRetryCount = 0;

                    // Re-entries left today = the VIP TOH_Re_Enter allowance minus this stage's
                    // charge count, if the stage has a record. For example, an allowance of 3 with
                    // 1 charge leaves 2.
                    if (towerDic.ContainsKey(stageData.DungeonID) && towerDic[stageData.DungeonID].stages.ContainsKey(stageInfoData.StageID))
                        todayRestRetryCount = Singleton<GameManager>.instance.NetdataManager.GetMyVipData().TOH_Re_Enter - towerDic[stageData.DungeonID].stages[stageInfoData.StageID].charge;
                    else
                        todayRestRetryCount = Singleton<GameManager>.instance.NetdataManager.GetMyVipData().TOH_Re_Enter;

                    // retry
                    if (todayRestRetryCount > 0)
                    {
                        int currencyType = TableManager.GetGoodsByCategory(GOODS_CATEGORY.TOWER_RETRY)[0].Currency;

                        int charge = 0;

                        if (towerDic.ContainsKey(stageData.DungeonID) && towerDic[stageData.DungeonID].stages.ContainsKey(stageInfoData.StageID))
                            charge = towerDic[stageData.DungeonID].stages[stageInfoData.StageID].charge;

                        // The price is Price_Min plus Price_Min times the price rate divided by
                        // 10000. These are integers, so the division truncates. For example,
                        // Price_Min 100 with a rate of 20000 gives 100 + 100 × 2 = 300, and a rate
                        // of 15000 gives 200.
                        int retryCurrencyCount = TableManager.GetGoodsByCategory(GOODS_CATEGORY.TOWER_RETRY)[0].Price_Min + TableManager.GetGoodsByCategory(GOODS_CATEGORY.TOWER_RETRY)[0].Price_Min * (TableManager.GetPriceRate(PRICE_RATE_TYPE.TOWER_RE_ENTER, charge + 1) / 10000);
                        
                        // Confirming the buy popup sends EFTowerEnterBuy for the current stage.
                        // The run starts only in towerSkipCallBack, once the server replies.
                        Singleton<GameManager>.instance.PopupManager.ShowBuyMessageByCode("Tower_Cannot_Enter", currencyType, retryCurrencyCount, null,
                            () =>
                            {
                                LD.EFTowerEnterBuy.Req ack = new LD.EFTowerEnterBuy.Req();
                                ack.stageIdx = Singleton<GameManager>.instance.GamedataManager.GetLastSelectDungeonStageData().StageData.StageID;
                                ack.SetCallBack((string data) => { towerSkipCallBack(data); });
                                Singleton<GameManager>.instance.NetworkManager.Send(NetworkManager.HTTPServerType.ServerType_Game, ack);
                            }, null, false);
                    }
                    else
                    {
                        Singleton<GameManager>.instance.PopupManager.ShowMessageByCode("__game_enter_lack", null, null, null);
                    }
                }
                break;
            // Friend boss retry is refused after two entries by this account or when 60 seconds or
            // less remain on the boss. Otherwise the entry cost is checked and the game is
            // started.
            case GAME_MODE.FRIEND_BOSS:
                {
                    Singleton<GameManager>.instance.NetdataManager.SetSelectedFriendDungeonData(friendBossEndAck.boss);
                    Dictionary<string, LD.EFFriendBossList.Join> joins = friendBossEndAck.boss.joins;

                    if (joins.ContainsKey(Singleton<GameManager>.instance.NetdataManager.GetAccountUID().ToString()) && joins[Singleton<GameManager>.instance.NetdataManager.GetAccountUID().ToString()].num >= 2)
                    {
                        Singleton<GameManager>.instance.PopupManager.ShowMessageByCode("__game_enter_lack", null, null, null);
                    }
                    else if (Singleton<GameManager>.instance.NetdataManager.GetRemainSecondsFromSelectedDungeonData() <= 60d)
                    {
                        Singleton<GameManager>.instance.PopupManager.ShowMessageByCode("__friend_boss_end", null, null, null);
                    }
                    else
                    {
                        // Any existing join switches the goods category from enter to rejoin, and
                        // that changes which currencies must be held.
                        var isFullJoin = Singleton<GameManager>.instance.NetdataManager.GetJoinCountFromSelectedFriendDungeonData() > 0 ? true : false;
                        var ltSpendCurrencys = new List<RowDataContainer.Goods.DataSegment>(TableManager.GetGoodsByCategory(isFullJoin ? GOODS_CATEGORY.FRIEND_BOSS_REJOIN : GOODS_CATEGORY.FRIEND_BOSS_ENTER));

                        // Checks every currency in the chosen goods list against its price and
                        // stops at the first one that is short. The game request is sent only if
                        // all of them pass.
                        System.Action reqCallBack = () =>
                        {
                            foreach (var cell in ltSpendCurrencys.ToArray())
                            {
                                var currencyType = Util.GetCurrencyName(cell.Currency);

                                if (Singleton<GameManager>.instance.NetdataManager.CheckCurrency(cell.Currency, Singleton<GameManager>.instance.NetdataManager.GetGoodsPrice(cell)) == false)
                                {
                                    Singleton<GameManager>.instance.PopupManager.ShowMessageByCode("Not_Enough_Capital", new string[] { currencyType }, null, null);
                                    return;
                                }
                            }

                            Singleton<GameManager>.instance.NetworkManager.GameStartReq(GAME_MODE.FRIEND_BOSS, Singleton<GameManager>.instance.GamedataManager.GetSelectLDCharacterDATAList(),
                                Singleton<GameManager>.instance.GamedataManager.GetSelectCharacterActiveSkillList(), Singleton<GameManager>.instance.GamedataManager.GetSelectCharacterPassiveSkillList(), Singleton<GameManager>.instance.GamedataManager.GetSelectCharacterNormalSkillList());
                        };

                        // A rejoin first shows a confirmation that carries the PVP_COIN price. A
                        // first entry runs the check and start at once.
                        if (isFullJoin)
                        {
                            Singleton<GameManager>.instance.PopupManager.ShowMessageByCode("Friend_Dungeon_Retry", new object[] { Singleton<GameManager>.instance.NetdataManager.GetGoodsPrice(ltSpendCurrencys.Find(x => x.Currency == CURRENCY_TYPE.PVP_COIN)).ToString() }, reqCallBack);
                        }
                        else
                        {
                            reqCallBack();
                        }
                    }
                }
                break;
            case GAME_MODE.WEEKLY:
                // The end info is sent only when the weekly run was not a loss. ExitButtonClick
                // uses the same rule.
                if ((GameEndAck as LD.EFAncientGameEnd.Ack).success != WIN_OR_LOSE.LOSE)
                    Singleton<GameManager>.instance.NetworkManager.SetWeeklyGameEndInfo(Singleton<GameManager>.instance.GamedataManager.GetSelectStage(GAME_MODE.WEEKLY).StageID, GameEndAck as LD.EFAncientGameEnd.Ack);

                // Only the first weekly rejoin goods row is used. Its currency and price are shown
                // in the buy popup.
                var weeklyRejoinCoinData = TableManager.GetGoodsByCategory(GOODS_CATEGORY.WEEKLY_REJOIN)[0];
                var spendedCurrencyType = weeklyRejoinCoinData.Currency;
                var currencyCount = Singleton<GameManager>.instance.NetdataManager.GetGoodsPrice(weeklyRejoinCoinData);

                RowDataContainer.DungeonInfo.DataSegment ancientDungeon = Singleton<GameManager>.instance.GamedataManager.GetLastSelectDungeonStageData().DungeonData;
                int remainJoinCnt = Singleton<GameManager>.instance.NetdataManager.GetWeeklyTotalEnterLeftCount(ancientDungeon.DungeonID);
                int rejoinAbleCnt = Singleton<GameManager>.instance.NetdataManager.GetWeeklyRejoinAbleCount(ancientDungeon.DungeonID);

                // With no entries left, a ticket purchase is offered if any rejoin is still
                // allowed, and a lack-of-entries message is shown if not. The method returns
                // either way, so the start request below is skipped.
                if (remainJoinCnt <= 0)
                {
                    if (rejoinAbleCnt > 0)
                        Singleton<GameManager>.instance.PopupManager.ShowBuyMessageByCode("Ancient_Dungeon_Retry", spendedCurrencyType, currencyCount, new object[] { rejoinAbleCnt.ToString() },
                        () =>
                        {
                            LD.EFAncientGameTicketBuy.Req ack = new LD.EFAncientGameTicketBuy.Req();
                            ack.dgIdx = (int)ancientDungeon.DungeonID;
                            ack.SetCallBack((string data) => { WeeklyTicketBuyCallBack(data); });
                            Singleton<GameManager>.instance.NetworkManager.Send(NetworkManager.HTTPServerType.ServerType_Game, ack);
                        }, null, false);
                    else if (rejoinAbleCnt <= 0)
                        Singleton<GameManager>.instance.PopupManager.ShowMessageByCode("__game_enter_lack", null, null, null);
                    return;
                }

                Singleton<GameManager>.instance.NetworkManager.GameStartReq(GAME_MODE.WEEKLY,
                Singleton<GameManager>.instance.GamedataManager.GetSelectLDCharacterDATAList(), Singleton<GameManager>.instance.GamedataManager.GetSelectCharacterActiveSkillList(),
                Singleton<GameManager>.instance.GamedataManager.GetSelectCharacterPassiveSkillList(), Singleton<GameManager>.instance.GamedataManager.GetSelectCharacterNormalSkillList());
                break;

            case GAME_MODE.ST_DUNGEON:
                // ST dungeon end info is sent before the entry count is checked, so it goes out
                // even when the retry is refused.
                Singleton<GameManager>.instance.NetworkManager.SetSTDungeonGameEndInfo(Singleton<GameManager>.instance.GamedataManager.GetSelectStage(GAME_MODE.ST_DUNGEON).StageID, GameEndAck as LD.EFSTDungeonGameEnd.Ack);

                if (Singleton<GameManager>.instance.NetdataManager.GetSTDungeonCount() <= 0)
                {
                    Singleton<GameManager>.instance.PopupManager.ShowMessageByCode("Hero_Sparring_Dungeon_Retry", null, null, null);
                    return;
                }

                Singleton<GameManager>.instance.NetworkManager.GameStartReq(GAME_MODE.ST_DUNGEON,
                Singleton<GameManager>.instance.GamedataManager.GetSelectLDCharacterDATAList(), Singleton<GameManager>.instance.GamedataManager.GetSelectCharacterActiveSkillList(),
                Singleton<GameManager>.instance.GamedataManager.GetSelectCharacterPassiveSkillList(), Singleton<GameManager>.instance.GamedataManager.GetSelectCharacterNormalSkillList());
                break;
        }
    }
    /// <summary>
    /// Handles the weekly ticket purchase reply: it updates the dungeon's added count, VIP data and
    /// assets from the ack, then starts the weekly run.
    /// </summary>
    private void WeeklyTicketBuyCallBack(string data)
    {
        // The reply is decoded from the JSON string passed to the request's callback.
        var ack = NJson.Decode<LD.EFAncientGameTicketBuy.Ack>(data);
        Singleton<GameManager>.instance.NetdataManager.SetWeeklyDungeonAddCount(ack.dgIdx, ack.addCount);
        Singleton<GameManager>.instance.NetdataManager.SetVipItem(ack.vip);
        Singleton<GameManager>.instance.NetdataManager.SetAssetInfo(ack.asset, true);

        Singleton<GameManager>.instance.NetworkManager.GameStartReq(GAME_MODE.WEEKLY,
        Singleton<GameManager>.instance.GamedataManager.GetSelectLDCharacterDATAList(), Singleton<GameManager>.instance.GamedataManager.GetSelectCharacterActiveSkillList(),
        Singleton<GameManager>.instance.GamedataManager.GetSelectCharacterPassiveSkillList(), Singleton<GameManager>.instance.GamedataManager.GetSelectCharacterNormalSkillList());
    }

    /// <summary>
    /// Handles the tower re-entry purchase reply. It stores the new charge count, sets the stage's
    /// count back to 0 and applies the returned assets, all before the tower run starts.
    /// </summary>
    private void towerSkipCallBack(string data)
    {
        LD.EFTowerEnterBuy.Ack ack = NJson.Decode<LD.EFTowerEnterBuy.Ack>(data);

        // 바로출발!
        // 리스폰차지
        Singleton<GameManager>.instance.NetdataManager.SetTodayTowerCharge(
            Singleton<GameManager>.instance.GamedataManager.GetLastSelectDungeonStageData().StageData.DungeonID,
            Singleton<GameManager>.instance.GamedataManager.GetLastSelectDungeonStageData().StageData.StageID,
            ack.charge);
        // 카운트리셋
        Singleton<GameManager>.instance.NetdataManager.SetTodayTowerCount(
            Singleton<GameManager>.instance.GamedataManager.GetLastSelectDungeonStageData().StageData.DungeonID,
            Singleton<GameManager>.instance.GamedataManager.GetLastSelectDungeonStageData().StageData.StageID, 0);
        // 재화
        Singleton<GameManager>.instance.NetdataManager.SetAssetInfo(ack.assets, true);

        // play
        Singleton<GameManager>.instance.NetworkManager.GameStartReq(GAME_MODE.TOWER,
            Singleton<GameManager>.instance.GamedataManager.GetSelectLDCharacterDATAList(), Singleton<GameManager>.instance.GamedataManager.GetSelectCharacterActiveSkillList(),
            Singleton<GameManager>.instance.GamedataManager.GetSelectCharacterPassiveSkillList(), Singleton<GameManager>.instance.GamedataManager.GetSelectCharacterNormalSkillList());
    }

    /// <summary>
    /// Opens the battle stats panel. Only multi PvP passes data, namely the stored end or draw ack.
    /// Every other mode passes null.
    /// </summary>
    private void StatisticsButtonClick(GameObject go)
    {
        if (Singleton<GameManager>.instance.UIManager.GetPanel(UI_PANEL.AUTO_PLAY_PANEL) != null)
            Singleton<GameManager>.instance.UIManager.HidePanel(UI_PANEL.AUTO_PLAY_PANEL);

        object data = null;
        
		// If both acks were set, the draw ack would win because it is checked last. Init sets only
		// one of them.
		if(MultiPVPEndAck != null)
		{
			data = MultiPVPEndAck;
		}
		if(MultiPVPDrawAck != null)
		{
			data = MultiPVPDrawAck;
		}
		
		Singleton<GameManager>.instance.UIManager.ShowPanel(UI_PANEL.BATTLE_STATS_PANEL, data);
    }

    /// <summary>
    /// Set on the first Exit and never cleared, so later Exit clicks and escape presses do nothing
    /// on this panel instance.
    /// </summary>
    private bool bExit = false;

    /// <summary>
    /// Sends any mode-specific end info, then reserves the lobby panel to open and loads
    /// GameLoading. For GUILD_DUNGEON_SKIP it only hides this panel.
    /// </summary>
    public void ExitButtonClick(GameObject go)
    {
        if (bExit) return;
        bExit = true;

        if (Singleton<GameManager>.instance.UIManager.GetPanel(UI_PANEL.AUTO_PLAY_PANEL) != null)
            Singleton<GameManager>.instance.UIManager.HidePanel(UI_PANEL.AUTO_PLAY_PANEL);

        switch (dungeonMode)
        {
            case GAME_MODE.NORMAL:
                Singleton<GameManager>.instance.NetworkManager.SetNormalGameEndInfo(
                    Singleton<GameManager>.instance.GamedataManager.GetSelectStage(GAME_MODE.NORMAL).StageID, GameEndAck as LD.EFDungeonGameEnd.Ack);

                // When the run was started to find a material, exit pops the page stack and lands
                // on the character detail panel instead of the stage map.
                if (Singleton<GameManager>.instance.GamedataManager.GetGameData().materialData != null
                    && Singleton<GameManager>.instance.GamedataManager.GetGameData().materialData.itemListData.ID != 0)
                {
                    Singleton<GameManager>.instance.UIManager.pagePanelStack.Pop();
                    Singleton<GameManager>.instance.AppStateManager.SetReserve(AppStateManager.APP_STATE.APP_STATE_GAMELOADING,
                        new object[] { "Lobby", UI_PANEL.CHARACTER_DETAIL_PANEL, GameLoadingPanel.LoadType.TYPE_LOBBY });
                    Singleton<GameManager>.instance.SceneManager.LoadLevel("GameLoading");
                }
                else
                {
                    Singleton<GameManager>.instance.AppStateManager.SetReserve(AppStateManager.APP_STATE.APP_STATE_GAMELOADING,
                        new object[] { "Lobby", UI_PANEL.STAGE_MAP_PANEL, GameLoadingPanel.LoadType.TYPE_LOBBY });
                    Singleton<GameManager>.instance.SceneManager.LoadLevel("GameLoading");
                }
                break;
            case GAME_MODE.TOWER:
                Singleton<GameManager>.instance.NetworkManager.SetTowerGameEndInfo(stageData.StageID, GameEndAck as LD.EFTowerGameEnd.Ack);
                // The daily stage's Attribute is passed as extra data to HEROES_TOWER_PANEL in the
                // non-material path.
                object data = TableManager.GetDailyStageByValue(stageData.DungeonID).Attribute;

                if (Singleton<GameManager>.instance.GamedataManager.GetGameData().materialData != null
                    && Singleton<GameManager>.instance.GamedataManager.GetGameData().materialData.itemListData.ID != 0)
                {
                    Singleton<GameManager>.instance.UIManager.pagePanelStack.Pop();
                    Singleton<GameManager>.instance.AppStateManager.SetReserve(AppStateManager.APP_STATE.APP_STATE_GAMELOADING,
                        new object[] { "Lobby", UI_PANEL.CHARACTER_DETAIL_PANEL, GameLoadingPanel.LoadType.TYPE_LOBBY });
                    Singleton<GameManager>.instance.SceneManager.LoadLevel("GameLoading");
                }
                else
                {
                    Singleton<GameManager>.instance.AppStateManager.SetReserve(AppStateManager.APP_STATE.APP_STATE_GAMELOADING,
                        new object[] { "Lobby", UI_PANEL.HEROES_TOWER_PANEL, GameLoadingPanel.LoadType.TYPE_LOBBY, null, data });
                    Singleton<GameManager>.instance.SceneManager.LoadLevel("GameLoading");
                }
                break;
            case GAME_MODE.IMMORTAL:
                Singleton<GameManager>.instance.NetworkManager.SetImmortalGameEndInfo(ImmortalEndAck);

                Singleton<GameManager>.instance.AppStateManager.SetReserve(AppStateManager.APP_STATE.APP_STATE_GAMELOADING,
                    new object[] { "Lobby", UI_PANEL.IMMORTAL_TEMPLE_MAP_PANEL, GameLoadingPanel.LoadType.TYPE_LOBBY });
                Singleton<GameManager>.instance.SceneManager.LoadLevel("GameLoading");
                break;
            case GAME_MODE.GUILD_DUNGEON:
                Singleton<GameManager>.instance.AppStateManager.SetReserve(AppStateManager.APP_STATE.APP_STATE_GAMELOADING,
                    new object[] { "Lobby", UI_PANEL.GUILD_DUNGEON_ENTER_PANEL, GameLoadingPanel.LoadType.TYPE_LOBBY });
                Singleton<GameManager>.instance.SceneManager.LoadLevel("GameLoading");
                break;
            case GAME_MODE.GUILD_DUNGEON_SKIP:
                // No scene load: the skip result is closed in place.
                Singleton<GameManager>.instance.UIManager.HidePanel(UI_PANEL.RESULT_PANEL);
                break;
            case GAME_MODE.SPIRIT_SANCTUM:
                // Sanctum state is updated from the ack before loading, but no lobby panel is
                // reserved here.
                Singleton<GameManager>.instance.GamedataManager.SetSpiritSanctumOpInfoByGameEndAck(SanctumEndAck.info);
                Singleton<GameManager>.instance.SceneManager.LoadLevel("GameLoading");
                break;
            case GAME_MODE.PVP:
                // PvP and multi PvP load GameLoading without reserving a panel in this method.
                Singleton<GameManager>.instance.SceneManager.LoadLevel("GameLoading");
                break;
			case GAME_MODE.MULTI_PVP:
                Singleton<GameManager>.instance.SceneManager.LoadLevel("GameLoading");
			    break;
            case GAME_MODE.WEEKLY:
                if ((GameEndAck as LD.EFAncientGameEnd.Ack).success != WIN_OR_LOSE.LOSE)
                    Singleton<GameManager>.instance.NetworkManager.SetWeeklyGameEndInfo(Singleton<GameManager>.instance.GamedataManager.GetSelectStage(GAME_MODE.WEEKLY).StageID, GameEndAck as LD.EFAncientGameEnd.Ack);

                Singleton<GameManager>.instance.AppStateManager.SetReserve(AppStateManager.APP_STATE.APP_STATE_GAMELOADING,
                    new object[] { "Lobby", UI_PANEL.WEEKLY_DUNGEON_MAP_PANEL, GameLoadingPanel.LoadType.TYPE_LOBBY });
                Singleton<GameManager>.instance.SceneManager.LoadLevel("GameLoading");
                break;
            case GAME_MODE.FRIEND_BOSS:
                // The friend-boss result returns to the friend boss main panel, except when the
                // boss was not cleared and the end state is BEFORE_PURCHASE_PUSH, which goes to
                // the main panel instead.
                if (((APP_STATE_GAME)(Singleton<GameManager>.instance.AppStateManager.stateBase)).GB.IsGameClear())
                    Singleton<GameManager>.instance.AppStateManager.SetReserve(AppStateManager.APP_STATE.APP_STATE_GAMELOADING,
                        new object[] { "Lobby", UI_PANEL.FRIENDBOSS_MAIN_PANEL, GameLoadingPanel.LoadType.TYPE_LOBBY });

                else
                {
                    if (Singleton<GameManager>.instance.NetdataManager.GetGameEndState() == GameEndState.BEFORE_PURCHASE_PUSH)
                        Singleton<GameManager>.instance.AppStateManager.SetReserve(AppStateManager.APP_STATE.APP_STATE_GAMELOADING,
                            new object[] { "Lobby", UI_PANEL.MAIN_PANEL, GameLoadingPanel.LoadType.TYPE_LOBBY });
                    else
                        Singleton<GameManager>.instance.AppStateManager.SetReserve(AppStateManager.APP_STATE.APP_STATE_GAMELOADING,
                            new object[] { "Lobby", UI_PANEL.FRIENDBOSS_MAIN_PANEL, GameLoadingPanel.LoadType.TYPE_LOBBY });
                }
                Singleton<GameManager>.instance.SceneManager.LoadLevel("GameLoading");

                break;
            case GAME_MODE.ST_DUNGEON:
                Singleton<GameManager>.instance.NetworkManager.SetSTDungeonGameEndInfo(Singleton<GameManager>.instance.GamedataManager.GetSelectStage(GAME_MODE.ST_DUNGEON).StageID, GameEndAck as LD.EFSTDungeonGameEnd.Ack);
                Singleton<GameManager>.instance.AppStateManager.SetReserve(AppStateManager.APP_STATE.APP_STATE_GAMELOADING,
                    new object[] { "Lobby", UI_PANEL.HEROES_BATTLE_MAIN_PANEL, GameLoadingPanel.LoadType.TYPE_LOBBY });
                Singleton<GameManager>.instance.SceneManager.LoadLevel("GameLoading");
                break;
        }
    }

    /// <summary>
    /// For NORMAL and TOWER, builds a queue of notices (hidden shop, dark shop, and for NORMAL a
    /// found friend stage) in that order, then handles them one at a time.
    /// </summary>
    private void CheckOpenShop()
    {
        switch (dungeonMode)
        {
            case GAME_MODE.NORMAL:
            case GAME_MODE.TOWER:

                List<CheckNotiData> checkNotiDataList = new List<CheckNotiData>();

                if (Singleton<GameManager>.instance.GamedataManager.GetHiddenShopOpenStatus())
                {
                    CheckNotiData newData = new CheckNotiData();
                    newData.CheckNotiType = 1;  // Hidden Shop Noti
                    checkNotiDataList.Add(newData);
                }

                if (Singleton<GameManager>.instance.GamedataManager.GetDarkShopOpenStatus())
                {
                    CheckNotiData newData = new CheckNotiData();
                    newData.CheckNotiType = 2; // Dark Shop Noti
                    checkNotiDataList.Add(newData);
                }
                //친구던젼 발견
                if (dungeonMode == GAME_MODE.NORMAL && (GameEndAck as LD.EFDungeonGameEnd.Ack).friendStage > 0)
                {
                    CheckNotiData newData = new CheckNotiData();
                    newData.CheckNotiType = 3; //친구던젼 Noti
                    checkNotiDataList.Add(newData);
                }

                // The list is shared with the callbacks below. Each step removes its own entry, so
                // later steps see only what remains.
                ProcessCheckNotiDataList(checkNotiDataList);

                break;
        }



    }

    /// <summary>
    /// Handles the first queued notice. Shop checks get two callbacks: the first goes to the shop
    /// (sending end info first) and the second calls this method again for the next notice. A
    /// friend notice ends the queue. An empty list does nothing.
    /// </summary>
    void ProcessCheckNotiDataList(List<CheckNotiData> checkNotiDataList)
    {
        if (checkNotiDataList.Count > 0)
        {
            if (checkNotiDataList[0].CheckNotiType == 1)
            {
                // The entry is removed before the asynchronous check, so re-entering through the
                // continue callback cannot handle it twice.
                checkNotiDataList.RemoveAt(0); 

                if (dungeonMode == GAME_MODE.NORMAL)
                {
                    Singleton<GameManager>.instance.GamedataManager.CheckHiddenShopOpen(() =>
                    {
                        Singleton<GameManager>.instance.NetworkManager.SetNormalGameEndInfo(Singleton<GameManager>.instance.GamedataManager.GetSelectStage(GAME_MODE.NORMAL).StageID, GameEndAck as LD.EFDungeonGameEnd.Ack);
                        Singleton<GameManager>.instance.AppStateManager.SetReserve(AppStateManager.APP_STATE.APP_STATE_GAMELOADING,
                            new object[] { "Lobby", UI_PANEL.SHOP_PANEL, GameLoadingPanel.LoadType.TYPE_LOBBY, null, SHOP_CATEGORY_GROUP.HIDDEN });
                        Singleton<GameManager>.instance.SceneManager.LoadLevel("GameLoading");
                        checkNotiDataList.Clear();
                    }, ()=> 
                    { 
                        // Continues with whatever is left in the queue, for example the dark shop
                        // or friend notice.
                        ProcessCheckNotiDataList(checkNotiDataList); 
                    });
                }
                else if (dungeonMode == GAME_MODE.TOWER)
                {
                    Singleton<GameManager>.instance.GamedataManager.CheckHiddenShopOpen(() =>
                    {
                        Singleton<GameManager>.instance.NetworkManager.SetTowerGameEndInfo(stageData.StageID, GameEndAck as LD.EFTowerGameEnd.Ack);

                        Singleton<GameManager>.instance.AppStateManager.SetReserve(AppStateManager.APP_STATE.APP_STATE_GAMELOADING,
                            new object[] { "Lobby", UI_PANEL.SHOP_PANEL, GameLoadingPanel.LoadType.TYPE_LOBBY, null, SHOP_CATEGORY_GROUP.HIDDEN });
                        Singleton<GameManager>.instance.SceneManager.LoadLevel("GameLoading");
                    }
                    , () => { ProcessCheckNotiDataList(checkNotiDataList); });
                }
            }
            else if (checkNotiDataList[0].CheckNotiType == 2)
            {
                checkNotiDataList.RemoveAt(0);

                if (dungeonMode == GAME_MODE.NORMAL)
                {
                    Singleton<GameManager>.instance.GamedataManager.CheckDarkShopOpen(() =>
                    {
                        Singleton<GameManager>.instance.NetworkManager.SetNormalGameEndInfo(Singleton<GameManager>.instance.GamedataManager.GetSelectStage(GAME_MODE.NORMAL).StageID, GameEndAck as LD.EFDungeonGameEnd.Ack);

                        Singleton<GameManager>.instance.AppStateManager.SetReserve(AppStateManager.APP_STATE.APP_STATE_GAMELOADING,
                            new object[] { "Lobby", UI_PANEL.SHOP_PANEL, GameLoadingPanel.LoadType.TYPE_LOBBY, null, SHOP_CATEGORY_GROUP.DARK });
                        Singleton<GameManager>.instance.SceneManager.LoadLevel("GameLoading");
                    }
                    , () => { ProcessCheckNotiDataList(checkNotiDataList); });
                }
                else if (dungeonMode == GAME_MODE.TOWER)
                {
                    Singleton<GameManager>.instance.GamedataManager.CheckDarkShopOpen(() =>
                    {
                        Singleton<GameManager>.instance.NetworkManager.SetTowerGameEndInfo(stageData.StageID, GameEndAck as LD.EFTowerGameEnd.Ack);

                        Singleton<GameManager>.instance.AppStateManager.SetReserve(AppStateManager.APP_STATE.APP_STATE_GAMELOADING,
                            new object[] { "Lobby", UI_PANEL.SHOP_PANEL, GameLoadingPanel.LoadType.TYPE_LOBBY, null, SHOP_CATEGORY_GROUP.DARK });
                        Singleton<GameManager>.instance.SceneManager.LoadLevel("GameLoading");
                    }
                    , () => { ProcessCheckNotiDataList(checkNotiDataList); });
                }
            }
            else if (checkNotiDataList[0].CheckNotiType == 3)
            {
                checkNotiDataList.RemoveAt(0);
                //친구던젼
                if (dungeonMode == GAME_MODE.NORMAL)
                {
                    Singleton<GameManager>.instance.NetworkManager.SetNormalGameEndInfo(Singleton<GameManager>.instance.GamedataManager.GetSelectStage(GAME_MODE.NORMAL).StageID, GameEndAck as LD.EFDungeonGameEnd.Ack);
                }
                // The friend boss popup gets the friendStage value from the NORMAL ack. The queue
                // is then cleared, so nothing further is handled.
                Singleton<GameManager>.instance.UIManager.ShowPopupPanel(UI_PANEL.FRIENDBOSS_FOUND_POPUP_PANEL, (long)(GameEndAck as LD.EFDungeonGameEnd.Ack).friendStage);
                checkNotiDataList.Clear();
            }
        }
    }

    /// <summary>
    /// Puts every animated piece into its starting state: titles off, scales at zero or 0.001,
    /// label alphas at 0, and all info groups and the button grid turned off. The Set* calls in
    /// Init then turn back on the groups their mode uses.
    /// </summary>
    private void InitAnimation()
    {
        TitleGroup.SetActive(false);
        FailTitleGroup.SetActive(false);
        StarGrid.gameObject.SetActive(false);
        TitleBgGroup.transform.localScale = Vector3.zero;
        TitleDecoGroup.transform.localScale = Vector3.zero;
        for (int i = 0; i < TitleDecoWings.Length; i++)
        {
            TitleDecoWings[i].transform.localScale = Vector3.zero;
        }
        TitleBgEffGroup.SetActive(false);
        TitleSparkSprite.transform.localScale = Vector3.one;
        TitleGroup.transform.localPosition = Vector3.zero;
        TitleLabel.alpha = 0;
        TitleAniLabel.alpha = 0;
        FailTitleLabel.alpha = 0;

        StageNameGroup.gameObject.SetActive(false);

        RewardGroup.SetActive(false);
        // 0.001 rather than zero keeps the groups near-invisible until ShowEtcObj resets them to
        // one.
        RewardGroup.transform.localScale = Vector3.one * 0.001f;

        MaterialGroup.SetActive(false);
        MaterialGroup.transform.localScale = Vector3.one * 0.001f;

        RecordGroup.SetActive(false);
        RecordGroup.transform.localScale = Vector3.one * 0.001f;

        GuildDungeonInfoGroup.SetActive(false);
        GuildDungeonInfoGroup.transform.localScale = Vector3.one * 0.001f;

        PvPInfoGroup.SetActive(false);
        PvPInfoGroup.transform.localScale = Vector3.one * 0.001f;

        FriendBossInfoGroup.SetActive(false);
        FriendBossInfoGroup.transform.localScale = Vector3.one * 0.001f;

        ButtonGrid.gameObject.SetActive(false);
    }

    /// <summary>
    /// Fail chain: play the background tween, then after its TweenScale duration show the effect,
    /// play the fail sound and reveal the label. After 0.25 seconds more, tween the group and show
    /// the rest of the screen.
    /// </summary>
    private void FailTitleAniStart()
    {
        FailTitleGroup.SetActive(true);
        StartTween(FailTitleBgGroup);
        // Every timer callback returns early when bDestroy is set, so late timers do not touch
        // objects after the panel is gone.
        Singleton<GameManager>.instance.timeModulator.CreateTimer((obj) =>
        {
            if (bDestroy) return;
            FailTitleBgEffGroup.SetActive(true);
            StartTween(FailTitleBgEffGroup.transform.FindChild("smothCircle").gameObject);

            NGUITools.PlaySound(Singleton<GameManager>.instance.UIManager.UISoundList[UISound.Stage_Fail]);

            FailTitleLabel.alpha = 1;

            Singleton<GameManager>.instance.timeModulator.CreateTimer((timerKey) =>
            {
                if (bDestroy) return;
                StartTween(FailTitleGroup);
                ShowEtcObj();
            }, "TitleDecoAniEnd", 0.25f, false, false);

        }, "FailTitleAniStart", FailTitleBgGroup.GetComponent<TweenScale>().duration, false, false);
    }

    /// <summary>
    /// Victory chain: the title background and decoration tweens start together, and the star drop
    /// begins once the TitleBgGroup TweenScale duration has passed.
    /// </summary>
    private void StartVictoryAni(int starCount)
    {
        TitleGroup.SetActive(true);
        TitleBgScaleAniStart();
        TitleDecoAniStart();

        // star drop ani
        Singleton<GameManager>.instance.timeModulator.CreateTimer((obj) =>
        {
            if (bDestroy) return;
            StarDropAniStart(starCount);
        }, "StartVictoryAni", TitleBgGroup.GetComponent<TweenScale>().duration, false, false);
    }

    /// <summary>
    /// All star children are turned off first, then the first starCount are turned on, and the grid
    /// is laid out. The branch is picked by how many children GetChildList reports. The last star's
    /// tween-finish callback runs StarDropAniEnd.
    /// </summary>
    private void StarDropAniStart(int starCount)
    {
        StarGrid.gameObject.SetActive(true);

        for (int i = 0; i < StarGrid.transform.childCount; i++)
        {
            StarGrid.transform.GetChild(i).gameObject.SetActive(false);
        }

        // Zero stars: the spark fires at once and the title ending starts without waiting for any
        // star tween.
        if (starCount == 0)
        {
            StartTween(TitleSparkSprite.gameObject);
            StarDropAniEnd();
        }

        // starCount larger than the number of grid children would make GetChild throw.
        for (int i = 0; i < starCount; i++)
        {
            StarGrid.transform.GetChild(i).gameObject.SetActive(true);
        }

        StarGrid.Reposition();

        // Three stars, spaced 0.15 seconds apart. Star 1 slides in from 250 to the left, star 2
        // only shrinks in place, and star 3 slides in from 250 to the right. The whole drop ends
        // at 0.3 + 0.15 = 0.45 seconds.
        if (StarGrid.GetChildList().Count == 3)
        {
            for (int i = 0; i < StarGrid.GetChildList().Count; i++)
            {
                StarGrid.GetChildList()[i].localScale = Vector3.one;
                StarGrid.GetChildList()[i].GetComponent<UIWidget>().alpha = 0;
            }

            float dropTime1 = 0.15f;
            float dropTime2 = 0.15f;
            float dropTime3 = 0.15f;

            // ani 1
            Vector3 startScale1 = Vector3.one * StarStartScale;
            Vector3 endScale1 = Vector3.one;

            // The scale tween here lasts 0.1 seconds while the slide and fade take 0.15 seconds,
            // so the star reaches full size before it settles.
            TweenScale scaleAni1 = TweenScale.Begin(StarGrid.GetChildList()[0].gameObject, 0.1f, endScale1);
            scaleAni1.from = startScale1;

            Vector3 startPos1 = StarGrid.GetChildList()[0].localPosition + Variable.GetVector3(-250f, 0f, 0f);
            Vector3 endPos1 = StarGrid.GetChildList()[0].localPosition;

            TweenPosition posAni1 = TweenPosition.Begin(StarGrid.GetChildList()[0].gameObject, dropTime1, endPos1);
            posAni1.from = startPos1;
            posAni1.onFinished.Clear();
            posAni1.onFinished.Add(new EventDelegate(delegate
            {
                if (bDestroy) return;
                StartTween(TitleSparkSprite.gameObject);
                NGUITools.PlaySound(Singleton<GameManager>.instance.UIManager.UISoundList[UISound.End_Star]);
            }));

            TweenAlpha alphaAni1 = TweenAlpha.Begin(StarGrid.GetChildList()[0].gameObject, dropTime1, 1f);
            alphaAni1.from = 0;

            // ani 2
            Vector3 startScale2 = Vector3.one * StarStartScale;
            Vector3 endScale2 = Vector3.one;

            // The middle star has no position tween. Its scale tween's finish plays the spark and
            // sound.
            TweenScale scaleAni2 = TweenScale.Begin(StarGrid.GetChildList()[1].gameObject, dropTime2, endScale2);
            scaleAni2.from = startScale2;
            scaleAni2.delay = dropTime1;
            scaleAni2.onFinished.Clear();
            scaleAni2.onFinished.Add(new EventDelegate(delegate
            {
                if (bDestroy) return;
                StartTween(TitleSparkSprite.gameObject);
                NGUITools.PlaySound(Singleton<GameManager>.instance.UIManager.UISoundList[UISound.End_Star]);
            }));

            TweenAlpha alphaAni2 = TweenAlpha.Begin(StarGrid.GetChildList()[1].gameObject, dropTime2, 1f);
            alphaAni2.from = 0;
            alphaAni2.delay = dropTime1;

            // ani 3
            Vector3 startScale3 = Vector3.one * StarStartScale;
            Vector3 endScale3 = Vector3.one;

            // The third star starts after dropTime1 + dropTime2 = 0.3 seconds. Its position
            // tween's finish is the one that moves the chain on.
            TweenScale scaleAni3 = TweenScale.Begin(StarGrid.GetChildList()[2].gameObject, 0.1f, endScale3);
            scaleAni3.from = startScale3;
            scaleAni3.delay = dropTime1 + dropTime2;

            Vector3 startPos3 = StarGrid.GetChildList()[2].localPosition + Variable.GetVector3(250f, 0f, 0f);
            Vector3 endPos3 = StarGrid.GetChildList()[2].localPosition;

            TweenPosition posAni3 = TweenPosition.Begin(StarGrid.GetChildList()[2].gameObject, dropTime3, endPos3);
            posAni3.from = startPos3;
            posAni3.delay = dropTime1 + dropTime2;
            posAni3.onFinished.Clear();
            posAni3.onFinished.Add(new EventDelegate(delegate
            {
                if (bDestroy) return;
                StartTween(TitleSparkSprite.gameObject);
                NGUITools.PlaySound(Singleton<GameManager>.instance.UIManager.UISoundList[UISound.End_Star]);
                StarDropAniEnd();
            }));

            TweenAlpha alphaAni3 = TweenAlpha.Begin(StarGrid.GetChildList()[2].gameObject, dropTime3, 1f);
            alphaAni3.from = 0;
            alphaAni3.delay = dropTime1 + dropTime2;
        }
        else if (StarGrid.GetChildList().Count == 2)
        {
            // Two stars: the left one slides from -250 and the right one from +250, 0.15 seconds
            // apart. The second slide's finish ends the drop.
            for (int i = 0; i < StarGrid.GetChildList().Count; i++)
            {
                StarGrid.GetChildList()[i].localScale = Vector3.one;
                StarGrid.GetChildList()[i].GetComponent<UIWidget>().alpha = 0;
            }

            float dropTime1 = 0.15f;
            float dropTime2 = 0.15f;

            // ani 1
            Vector3 startScale1 = Vector3.one * StarStartScale;
            Vector3 endScale1 = Vector3.one;

            TweenScale scaleAni1 = TweenScale.Begin(StarGrid.GetChildList()[0].gameObject, 0.1f, endScale1);
            scaleAni1.from = startScale1;

            Vector3 startPos1 = StarGrid.GetChildList()[0].localPosition + Variable.GetVector3(-250f, 0f, 0f);
            Vector3 endPos1 = StarGrid.GetChildList()[0].localPosition;

            TweenPosition posAni1 = TweenPosition.Begin(StarGrid.GetChildList()[0].gameObject, dropTime1, endPos1);
            posAni1.from = startPos1;
            posAni1.onFinished.Clear();
            posAni1.onFinished.Add(new EventDelegate(delegate
            {
                if (bDestroy) return;
                StartTween(TitleSparkSprite.gameObject);
                NGUITools.PlaySound(Singleton<GameManager>.instance.UIManager.UISoundList[UISound.End_Star]);
            }));

            TweenAlpha alphaAni1 = TweenAlpha.Begin(StarGrid.GetChildList()[0].gameObject, dropTime1, 1f);
            alphaAni1.from = 0;

            // ani 2
            Vector3 startScale2 = Vector3.one * StarStartScale;
            Vector3 endScale2 = Vector3.one;

            TweenScale scaleAni2 = TweenScale.Begin(StarGrid.GetChildList()[1].gameObject, 0.1f, endScale2);
            scaleAni2.from = startScale2;
            scaleAni2.delay = dropTime1;

            Vector3 startPos2 = StarGrid.GetChildList()[1].localPosition + Variable.GetVector3(250f, 0f, 0f);
            Vector3 endPos2 = StarGrid.GetChildList()[1].localPosition;

            TweenPosition posAni2 = TweenPosition.Begin(StarGrid.GetChildList()[1].gameObject, dropTime2, endPos2);
            posAni2.from = startPos2;
            posAni2.delay = dropTime1;
            posAni2.onFinished.Clear();
            posAni2.onFinished.Add(new EventDelegate(delegate
            {
                if (bDestroy) return;
                StartTween(TitleSparkSprite.gameObject);
                NGUITools.PlaySound(Singleton<GameManager>.instance.UIManager.UISoundList[UISound.End_Star]);
                StarDropAniEnd();
            }));

            TweenAlpha alphaAni2 = TweenAlpha.Begin(StarGrid.GetChildList()[1].gameObject, dropTime2, 1f);
            alphaAni2.from = 0;
            alphaAni2.delay = dropTime1;
        }
        else if (StarGrid.GetChildList().Count == 1)
        {
            // One star: it only scales from 7 down to 1 and fades in over 0.15 seconds, and the
            // scale tween's finish ends the drop.
            for (int i = 0; i < StarGrid.GetChildList().Count; i++)
            {
                StarGrid.GetChildList()[i].localScale = Vector3.one;
                StarGrid.GetChildList()[i].GetComponent<UIWidget>().alpha = 0;
            }

            float dropTime1 = 0.15f;

            // ani 1
            Vector3 startScale1 = Vector3.one * StarStartScale;
            Vector3 endScale1 = Vector3.one;

            TweenScale scaleAni1 = TweenScale.Begin(StarGrid.GetChildList()[0].gameObject, dropTime1, endScale1);
            scaleAni1.from = startScale1;
            scaleAni1.onFinished.Clear();
            scaleAni1.onFinished.Add(new EventDelegate(delegate
            {
                if (bDestroy) return;
                StartTween(TitleSparkSprite.gameObject);
                NGUITools.PlaySound(Singleton<GameManager>.instance.UIManager.UISoundList[UISound.End_Star]);
                StarDropAniEnd();
            }));

            TweenAlpha alphaAni1 = TweenAlpha.Begin(StarGrid.GetChildList()[0].gameObject, dropTime1, 1f);
            alphaAni1.from = 0;
        }
    }

    /// <summary>
    /// Reveals the full victory title (wings, background effects and both labels), plays the
    /// success sound, and 0.25 seconds later tweens the title group and shows the rest of the
    /// screen.
    /// </summary>
    private void StarDropAniEnd()
    {
        foreach (GameObject cell in TitleDecoWings)
        {
            StartTween(cell);
        }

        TitleBgEffGroup.SetActive(true);
        StartTween(TitleBgEffGroup.transform.FindChild("smothCircle").gameObject);
        StartTween(TitleBgEffGroup.transform.FindChild("focus_effect").gameObject);
        TitleLabel.alpha = 1;
        TitleAniLabel.alpha = 1;
        StartTween(TitleAniLabel.gameObject);
        NGUITools.PlaySound(Singleton<GameManager>.instance.UIManager.UISoundList[UISound.Stage_Succ]);
        // The 0.25 second gap lets the title effects play before the groups and buttons appear.
        Singleton<GameManager>.instance.timeModulator.CreateTimer((obj) =>
        {
            if (bDestroy) return;
            StartTween(TitleGroup);
            ShowEtcObj();
        }, "StarDropAniEnd", 0.25f, false, false);
    }

    private void TitleBgScaleAniStart()
    {
        StartTween(TitleBgGroup);
    }

    private void TitleDecoAniStart()
    {
        StartTween(TitleDecoGroup);
    }

    /// <summary>
    /// Slides button i up from 200 units below its laid-out spot over 0.15 seconds with its label
    /// hidden. When the slide ends, it shows the label and calls itself for i + 1. The chain stops
    /// when i equals the child count.
    /// </summary>
    private void StartButtonAni(int i)
    {
        int cnt = ButtonGrid.GetChildList().Count;

        // This is the end of the recursion. With no buttons the chain stops at once.
        if (i == cnt)
            return;

        ButtonGrid.GetChildList()[i].localScale = Vector3.one;
        ButtonGrid.GetChildList()[i].transform.FindChild("Label").gameObject.SetActive(false);

        Vector3 startPos = ButtonGrid.GetChildList()[i].localPosition + Variable.GetVector3(0f, -200f, 0f);
        Vector3 endPos = ButtonGrid.GetChildList()[i].localPosition;

        TweenPosition posAni = TweenPosition.Begin(ButtonGrid.GetChildList()[i].gameObject, 0.15f, endPos);
        posAni.from = startPos;
        // The position is set to the start point right away, so the button does not flash at its
        // final spot for a frame before the tween takes over.
        ButtonGrid.GetChildList()[i].localPosition = startPos;

        // Each timer key includes the index, so every button in the chain gets its own key.
        Singleton<GameManager>.instance.timeModulator.CreateTimer((obj) =>
        {
            if (bDestroy) return;
            ButtonGrid.GetChildList()[i].transform.FindChild("Label").gameObject.SetActive(true);
            StartButtonAni(i + 1);
        }, "StartButtonAni" + i, posAni.duration, false, false);
    }

    /// <summary>
    /// Shrinks every reward item to near zero, then after the RewardGroup slide's duration pops
    /// each one from scale 2 down to commonItemSize with a pickup sound.
    /// </summary>
    private void SetRewardScrollItemAni()
    {
        for (int i = 0; i < RewardGrid.GetChildList().Count; i++)
            RewardGrid.GetChildList()[i].localScale = Vector3.one * 0.001f;

        Singleton<GameManager>.instance.timeModulator.CreateTimer((obj) =>
        {
            if (bDestroy) return;

            for (int i = 0; i < RewardGrid.GetChildList().Count; i++)
            {
                TweenScale reward_item_scale = TweenScale.Begin(RewardGrid.GetChildList()[i].gameObject, 0.3f, Vector3.one * commonItemSize);

                // Items are staggered by 0.1 seconds after a 0.7 second lead. For example, the
                // third item (i = 2) starts at 0.9 seconds and settles at 1.2 seconds.
                reward_item_scale.delay = 0.7f + (0.1f * i);
                reward_item_scale.from = Vector3.one * 2f;

                Singleton<GameManager>.instance.timeModulator.CreateTimer((timerKey) =>
                {
                    if (bDestroy) return;
                    NGUITools.PlaySound(Singleton<GameManager>.instance.UIManager.UISoundList[UISound.End_Get_Item]);
                }, "RewardItemScaleEnd" + i, reward_item_scale.delay, false, false);
            }
        }, "SetRewardScrollItemPosAni", RewardGroup.GetComponent<TweenPosition>().duration, false, false);
    }

    /// <summary>
    /// Replays from the start every UITweener on the object, whatever property each one drives.
    /// Objects with no tweeners are left unchanged.
    /// </summary>
    private void StartTween(GameObject go)
    {
        UITweener[] widgets = go.GetComponents<UITweener>();
        foreach (var cell in widgets)
        {
            // Resetting first makes a tween that has already played run again from its from value,
            // rather than staying at its end.
            cell.ResetToBeginning();
            cell.PlayForward();
        }
    }
}
