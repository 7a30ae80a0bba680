/*
 * Runs the panel where the player builds a team of up to five characters and their skills before
 * entering a stage. It then turns that team into start, skip or purchase requests for the selected
 * game mode. Init picks the dungeon, decides whether a locally saved team may be used, and loads
 * the team from saved preferences or from server team data. It then fills the per-character skill
 * maps and draws five slot cards and their 3D models. The team list and the three skill maps,
 * keyed by character group, are the state that the skill and team-select panels edit and that
 * start requests send. Enter, straight and skip buttons run mode-specific checks that either start
 * the game, offer a purchase whose reply refreshes the labels, or show a message.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text;

public class EnterTeamPanel : BasePanel
{
    /// <summary>
    /// Shown while the team has fewer than five members; SetSelectCharaterTeam hides it only when
    /// exactly five slots are filled.
    /// </summary>
    public GameObject characterAddLabel;
    public UITable buttonTable;
    public GameObject characterButton;
    public GameObject spiritButton;
    public GameObject enterButton;
    /// <summary>
    /// Enter button variant with two cost icons. SetEnterLabel activates it only for friend-boss
    /// retries and fills it from the first two goods rows of the retry category, so that category
    /// needs at least two rows.
    /// </summary>
    public GameObject enterButton_Currency_Two;
    public GameObject enterButton_Currency_Three;
    public GameObject clearTeamButton;
    public GameObject recommendCharacterButton;
    public GameObject skipButton;
    public GameObject straightButton;
    /// <summary>
    /// Shown only for the spirit sanctum, at a fixed offset beside the enter button. Its "Currency"
    /// and "CurrencyLabel" children show a cost read from fixed parameters.
    /// </summary>
    public GameObject straightSanctumButton;
    /// <summary>
    /// Starts several skips at once. For normal stages the count comes from the SKIP_TICKET_COUNT
    /// parameter; for towers it is the remaining join count.
    /// </summary>
    public GameObject multiSkipButton;
    /// <summary>
    /// Immortal jump-step button. Code looks up its children by name ("CheckMark", "Label",
    /// "currencyIcon", "currencyCount"), so renaming them in the prefab throws at runtime.
    /// </summary>
    public GameObject stepPopupButton;
    

    /// <summary>
    /// Shown when the team is not full and the account owns more usable characters than are
    /// selected, for example three chosen out of seven usable.
    /// </summary>
    public GameObject characterNewIcon;


    public UILabel enterLabel;
    public UISprite enterCurrencyIcon;
    public UILabel enterEnergyLabel;

    public UILabel enterCurrencyTwoLabel;
    public UISprite enterCurrencyTwo_CurrencyIcon_A;
    public UILabel enterCurrencyTwo_CurrencyCountLabel_A;
    public UISprite enterCurrencyTwo_CurrencyIcon_B;
    public UILabel enterCurrencyTwo_CurrencyCountLabel_B;

    public UILabel enterCurrencyThreeLabel;
    public UISprite enterCurrencyThree_CurrencyIcon_A;
    public UILabel enterCurrencyThree_CurrencyCountLabel_A;
    public UISprite enterCurrencyThree_CurrencyIcon_B;
    public UILabel enterCurrencyThree_CurrencyCountLabel_B;
    public UISprite enterCurrencyThree_CurrencyIcon_C;
    public UILabel enterCurrencyThree_CurrencyCountLabel_C;

    public UISprite skipEnergyIcon;
    public UILabel skipEnergyLabel;

    /// <summary>
    /// Energy total for a multi-skip: stage energy times skip count, so 6 energy with 10 skips
    /// shows 60.
    /// </summary>
    public UILabel multiSkipEnergyLabel;
    public UISprite skipCurrencyIcon;
    public UILabel skipCurrencyLabel;
    /// <summary>
    /// Text built from the Skip_UI_1 code, formatted with the number of skips the multi-skip button
    /// will run.
    /// </summary>
    public UILabel multiSkipLabel;
    public UILabel multiSkipCurrencyLabel;

    public GameObject attributeGroup;
    public GameObject characterListRoot;
    public GameObject spiritListRoot;
    /// <summary>
    /// Card prefab instantiated exactly five times in ShowPanel. Each instance needs
    /// Common_Character and ExtraObjectScript components, which the slot code reads.
    /// </summary>
    public GameObject characterPref;
    public GameObject character3DPref;
    /// <summary>
    /// Holders for the 3D models, indexed by the character's Position minus one. A position of 3
    /// goes under element 2, so the array must cover every position value, and every element needs
    /// a UIGrid for repositioning.
    /// </summary>
    public GameObject[] character3DRoot;
    public GameObject spiritPref;
    public UILabel teamStrength;
    public UILabel descLabel;

    /// <summary>
    /// Card last clicked while it held a character. SetSelectSkill and TeamCancel read its data, so
    /// they must run after SelectCharacterCard and before SkillSelectCancel clears it.
    /// </summary>
    private GameObject SelectCharacterGO;


    public GameObject towerInfoGroup;
    public UILabel towerTitleLabel;
    public UILabel towerTimeLabel;
    public UILabel towerEnterCountLabel;
    /// <summary>
    /// Shown only for normal stages. It holds the text from GetRecommendString, which stays empty
    /// unless the stage has the easy difficulty.
    /// </summary>
    public UILabel recommendLabel;
    //PVP 시즌 종료 시간
    public GameObject PVPTicketResetTimeGroup;
    /// <summary>
    /// Filled by UpdatePVPTime with hours, minutes and seconds until one day after the reset date.
    /// It is blanked once that moment has passed.
    /// </summary>
    public UILabel PVPTicketResetTime;

    /// <summary>
    /// Dungeon row chosen in Init; its Type selects the branch in nearly every method below.
    /// </summary>
    [HideInInspector]
    public RowDataContainer.DungeonInfo.DataSegment dungeonData;
    /// <summary>
    /// Set only for the immortal, friend-boss and guild-dungeon modes. Those modes key the saved
    /// team by this stage's ID instead of the dungeon ID.
    /// </summary>
    public RowDataContainer.StageInfo.DataSegment stageData;

    /// <summary>
    /// Mode value from Init, used by the switches that choose the saved-team key. Elsewhere the
    /// code switches on dungeonData.Type instead.
    /// </summary>
    private int dungeonType;

    public GameObject GuideArrowRoot;
    /// <summary>
    /// Time the guide-arrow countdown starts. Init resets it, and so does every panel shown through
    /// UIManager, so the arrow appears only after a quiet stretch.
    /// </summary>
    float GuideCheckStartTime;

    /// <summary>
    /// The five slot cards in display order; slot index i is element i. SetSelectCharaterTeam
    /// writes slot i from team member i, so member order decides card order.
    /// </summary>
    List<GameObject> selectCharacterCardGOList = new List<GameObject>();
    /// <summary>
    /// Chosen active skill IDs per character group. SetClientSaveSkillData fills each list up to
    /// two entries. SetSelectCharaterTeam indexes it for every team member, so each member needs an
    /// entry.
    /// </summary>
    Dictionary<int, List<long>> SelectChatacterActiveSkillList = new Dictionary<int, List<long>>();
    /// <summary>
    /// Passive (aura) skill IDs per character group, collected from the skill table rows for the
    /// character's grade.
    /// </summary>
    Dictionary<int, List<long>> SelectChatacterPassiveSkillList = new Dictionary<int, List<long>>();
    /// <summary>
    /// Normal-attack skill ID per character group, taken from the first or latest normal-attack row
    /// of the character's skill table.
    /// </summary>
    Dictionary<int, long> SelectChatacterNormalSkillList = new Dictionary<int, long>();
    /// <summary>
    /// Current team in slot order, at most five entries. An empty list blocks entry in CheckStart.
    /// </summary>
    List<LD.Character> SelectCharacterDataList = new List<LD.Character>();

    public GameObject AutoButton;
    public GameObject LeftArrowGroup;
    public GameObject RightArrowGroup;
    /// <summary>
    /// Shown only in multi-PVP mode, together with the left and right arrows that cycle the team
    /// index 1 to 3.
    /// </summary>
    public GameObject MultiPVPGroup;
    /// <summary>
    /// The Current labels describe the selected multi-PVP team. The Left and Right labels describe
    /// the neighbouring indexes, which wrap around 1 to 3.
    /// </summary>
    public UILabel CurrentTitleLabel;
    public UILabel LeftTitleLabel;
    public UILabel RightTitleLabel;
    public UILabel CurrentAttributeLabel;
    public UILabel LeftAttributeLabel;
    public UILabel RightAttributeLabel;



    /// <summary>
    /// Static, so the chosen immortal jump step outlives this panel. -1 asks ShowPanel to recompute
    /// the highest allowed step, 0 means no jump, and any other value is a goods ID sent with the
    /// immortal start request.
    /// </summary>
    [HideInInspector]
    public static int changeImmortalJumpStep = 0;
    /// <summary>
    /// True when Util.teamClientDataVaildCheck accepts the locally saved team for the current key.
    /// It picks saved preferences over server team data when the team and skills are loaded.
    /// </summary>
    private bool clientDataCheck;
    /// <summary>
    /// Set once the event handlers are removed, so Hide and Destroy do not remove them twice.
    /// OnApplicationQuit also sets it, so the removal is skipped at shutdown.
    /// </summary>
    private bool HideAction;

    /// <summary>
    /// Cleared once the daily reset has passed; after that, Update stops refreshing the countdown.
    /// </summary>
    bool bUpdate = true;
    /// <summary>
    /// Refreshes the reset countdown each frame for tower, special, weekly and immortal dungeons.
    /// The label turns red in the final hour.
    /// </summary>
    void Update()
    {
        if (!bUpdate) return;
        if (dungeonData.Type == GAME_MODE.TOWER || dungeonData.Type == GAME_MODE.ST_DUNGEON || dungeonData.Type == GAME_MODE.WEEKLY || dungeonData.Type == GAME_MODE.IMMORTAL)
        {
            // Time left until one day after the stored reset date. With a reset date of today
            // 00:00 and a server time of 21:15, remain is 2:45:00.
            System.TimeSpan remain = Singleton<GameManager>.instance.NetdataManager.GetResetDate().AddDays(1) - Singleton<GameManager>.instance.NetdataManager.GetServerTime();

            // Lets the network layer act on a passed reset. The check below then stops this loop,
            // so a stale negative countdown is not drawn.
            Singleton<GameManager>.instance.NetworkManager.CheckResetDate();

            if (Singleton<GameManager>.instance.NetdataManager.GetResetDate().AddDays(1) < Singleton<GameManager>.instance.NetdataManager.GetServerTime())
            {
                bUpdate = false;
                return;
            }

            towerTimeLabel.text = string.Format("[FF0000]{0:00}:{1:00}:{2:00}[-]", remain.Hours, remain.Minutes, remain.Seconds);
            // Whole hours left. For 0:45:00, TotalSeconds is 2700, so 2700/3600 truncates to 0 and
            // the label turns red; at 1:10:00 it is 1 and the label goes back to white.
            if ((int)(remain.TotalSeconds / 60 / 60) == 0)
            {
                towerTimeLabel.color = Color.red;
            }
            else if ((int)(remain.TotalSeconds / 60 / 60) != 0 && towerTimeLabel.color == Color.red)
            {
                towerTimeLabel.color = Color.white;
            }
        }
    }

    // Use this for initialization
    public override void Init(UI_PANEL panel, object data)
    {
        // Base setup and the UI-group notice run first. The dungeon and stage selection must be
        // stored before ShowPanel, because every label it draws reads the last selected
        // dungeon-stage data.
        base.Init(panel, data);

        Singleton<GameManager>.instance.AppStateManager.GetAppStateBase().Notify("SetUIGroup");

        // Draws the attribute group three depth steps above this panel so it stays on top of the
        // panel's widgets.
        attributeGroup.GetComponent<UIPanel>().depth = base.gameObject.GetComponent<UIPanel>().depth + 3;

        // Null data restores the previously selected dungeon. Otherwise data must be a boxed int
        // mode value, or the cast throws.
        if (data == null)
        {
            dungeonData = Singleton<GameManager>.instance.GamedataManager.GetLastSelectDungeonStageData().DungeonData;
            // dungeonType follows the restored dungeon, so the switches below pick its branch.
            dungeonType = dungeonData.Type;
            Singleton<GameManager>.instance.GamedataManager.SetSelectDungeonData(dungeonData);
            Singleton<GameManager>.instance.GamedataManager.SetSelectStageData(Singleton<GameManager>.instance.GamedataManager.GetSelectStage(dungeonData.Type));
        }
        else
        {
            dungeonType = (int)data;
            dungeonData = Singleton<GameManager>.instance.GamedataManager.GetSelectDungeonData(dungeonType);
            Singleton<GameManager>.instance.GamedataManager.SetSelectDungeonData(dungeonData);
            Singleton<GameManager>.instance.GamedataManager.SetSelectStageData(Singleton<GameManager>.instance.GamedataManager.GetSelectStage(dungeonData.Type));
        }

        // Remembers the last entered stage per mode: the stage ID for normal stages, and dungeon
        // plus stage ID for towers.
        if (dungeonType == GAME_MODE.NORMAL)
        {
            Singleton<GameManager>.instance.GamedataManager.SetLastEnterNormalStageID(Singleton<GameManager>.instance.GamedataManager.GetSelectStage(dungeonData.Type).StageID.ToString());
        }
        else if (dungeonType == GAME_MODE.TOWER)
        {
            Singleton<GameManager>.instance.GamedataManager.SetLastEnterTowerStageID(Singleton<GameManager>.instance.GamedataManager.GetSelectStage(dungeonData.Type).DungeonID.ToString(), Singleton<GameManager>.instance.GamedataManager.GetSelectStage(dungeonData.Type).StageID.ToString());
        }

        // Creates the five slot cards. SetSelectCharaterTeam below writes into them by index, so
        // this call has to come first.
        ShowPanel();

        // Chooses the key under which a local team was saved: the stage ID for immortal,
        // friend-boss and guild dungeons; the dungeon ID followed by the team index for multi-PVP;
        // otherwise the dungeon ID. SelectRightTeam and SelectLeftTeam repeat this switch.
        switch (dungeonType)
        {
            case GAME_MODE.IMMORTAL:
            case GAME_MODE.FRIEND_BOSS:
            case GAME_MODE.GUILD_DUNGEON:
                stageData = Singleton<GameManager>.instance.GamedataManager.GetSelectStage(dungeonData.Type);
                clientDataCheck = Util.teamClientDataVaildCheck(stageData.StageID.ToString());
                break;
            case GAME_MODE.MULTI_PVP:
                clientDataCheck = Util.teamClientDataVaildCheck(dungeonData.DungeonID.ToString() + Singleton<GameManager>.instance.GamedataManager.GetSelectMultiPVPTeamIndex().ToString());
                break;
            default:
                clientDataCheck = Util.teamClientDataVaildCheck(dungeonData.DungeonID.ToString());
                break;
        }
            
        Debug.Log("clientDataCheck: " + clientDataCheck);


        // The order matters. The team is loaded first, then the skill maps are filled for exactly
        // those characters, then the cards are drawn; drawing reads the active-skill map by
        // character group and throws for a missing entry.
        SelectCharacterDataList = GetSelectCharaterTeam(dungeonData);
        SetClientSaveSkillData(SelectCharacterDataList);
        SetSelectCharaterTeam(SelectCharacterDataList);

        if (dungeonType == GAME_MODE.MULTI_PVP)
        {
            UpdateMultiPVPLabel();
        }


        // Started by name so that it can also be stopped by name. Each run waits one second and
        // then starts itself again.
        StartCoroutine("UpdatePerSecond");
        GuideCheckStartTime = Time.time;
        GuideArrowRoot.SetActive(false);
        // Any newly shown panel restarts the guide-arrow countdown through OnShowPanel. Hide and
        // Destroy unsubscribe it.
        Singleton<GameManager>.instance.UIManager.OnShowPanel += OnShowPanel;
    }

    /// <summary>
    /// Hides the guide arrow and restarts its countdown whenever another panel opens, unless this
    /// panel is already destroyed.
    /// </summary>
    void OnShowPanel(BasePanel.PANEL_TYPE pType)
    {
        if (!bDestroy)
        {
            GuideCheckStartTime = Time.time;
            GuideArrowRoot.SetActive(false);
        }
    }

    /// <summary>
    /// Subscribes the label refreshers and the immortal step handler to EventListener. Hide and
    /// Destroy remove them.
    /// </summary>
    public override void Start()
    {
        base.Start();
        EventListener.RegistEvent(UpdateTowerInfoGroup);
        EventListener.RegistEvent(SetEnterLabel);
        EventListener.RegistEvent(ChangeStepValue);
    }

    /// <summary>
    /// Removes the subscriptions only while GameManager still exists and they have not been removed
    /// before.
    /// </summary>
    public override void Destroy()
    {
        base.Destroy();
        if (!HideAction && Singleton<GameManager>.HasReferences())
        {
            HideAction = true;
            Singleton<GameManager>.instance.UIManager.OnShowPanel -= OnShowPanel;
            EventListener.RemoveEvent(UpdateTowerInfoGroup);
            EventListener.RemoveEvent(SetEnterLabel);
            EventListener.RemoveEvent(ChangeStepValue);
        }
    }

    /// <summary>
    /// Same cleanup as Destroy, without the GameManager check; HideAction keeps the pair from
    /// unsubscribing twice.
    /// </summary>
    public override void Hide()
    {
        base.Hide();
        if (!HideAction)
        {
            HideAction = true;
            Singleton<GameManager>.instance.UIManager.OnShowPanel -= OnShowPanel;
            EventListener.RemoveEvent(UpdateTowerInfoGroup);
            EventListener.RemoveEvent(SetEnterLabel);
            EventListener.RemoveEvent(ChangeStepValue);
        }
    }
    void OnApplicationQuit()
    {
        HideAction = true;
    }

    /// <summary>
    /// Fills the three skill maps for the team, using the same source per mode as
    /// GetSelectCharaterTeam. Each member of that team then gets entries. PVP and multi-PVP with no
    /// opponent use the server's defence team; the others fall back to saved preferences or the
    /// last team.
    /// </summary>
    public void SetClientSaveSkillData(List<LD.Character> list)
    {
        switch (dungeonData.Type)
        {
            case GAME_MODE.PVP:
                if (PVPReadyPanel.selectPVPMember == null)
                {
                    // Defence-team editing: skills come straight from the server's PVP team slots.
                    // Slots whose character the account no longer owns are skipped.
                    foreach (LD.Account.Team.Character tmpTeam in Singleton<GameManager>.instance.NetdataManager.GetPVPTeamInfo().slots)
                    {
                        LD.Character myCharData = Singleton<GameManager>.instance.NetdataManager.GetCharacter(tmpTeam.charGrp);
                        if (myCharData != null)
                        {
                            SetClientSaveSkillData(myCharData, tmpTeam.skills);
                        }
                    }
                }
                else
                {
                    SetDefaultClientSaveSkillData(list);
                }
                break;

            case GAME_MODE.MULTI_PVP:
                if (MultiPVPReadyPanel.selectPVPMember == null)
                {
                    // The multi-PVP team dictionary is keyed by the selected team index as a
                    // string. A missing index throws KeyNotFoundException.
                    foreach (LD.Account.Team.Character tmpTeam in Singleton<GameManager>.instance.NetdataManager.GetMultiPVPTeamInfo()[Singleton<GameManager>.instance.GamedataManager.GetSelectMultiPVPTeamIndex().ToString()].slots)
                    {
                        LD.Character myCharData = Singleton<GameManager>.instance.NetdataManager.GetCharacter(tmpTeam.charGrp);
                        if (myCharData != null)
                        {
                            SetClientSaveSkillData(myCharData, tmpTeam.skills);
                        }
                    }
                }
                else
                {
                    if (clientDataCheck)
                    {
                        GameDataManager dataMgr = Singleton<GameManager>.instance.GamedataManager;
                        foreach (LD.Character tmpUnit in list)
                        {
                            if (tmpUnit == null)
                                continue;

                            List<long> tmpSkillDL = new List<long>();
                            // Saved skill entries are strings. "0" marks an empty slot and is
                            // dropped; any other value must parse as a long, or long.Parse throws.
                            foreach (string index in dataMgr.GetSaveSkillPlayerPrefData(tmpUnit.charGrp))
                            {
                                if (index != "0")
                                    tmpSkillDL.Add(long.Parse(index));
                            }
                            SetClientSaveSkillData(tmpUnit, tmpSkillDL);
                        }

                    }
                    else
                    {
                        GameDataManager dataMgr = Singleton<GameManager>.instance.GamedataManager;
                        // No usable local save: skills are read for the characters
                        // Util.GetMultiPVPTeam returns for the selected index, matching the team
                        // list built in GetSelectCharaterTeam.
                        foreach (LD.Character tmpUnit in Util.GetMultiPVPTeam(Singleton<GameManager>.instance.GamedataManager.GetSelectMultiPVPTeamIndex(), 1))
                        {
                            if (tmpUnit == null)
                                continue;

                            List<long> tmpSkillDL = new List<long>();
                            foreach (string index in dataMgr.GetSaveSkillPlayerPrefData(tmpUnit.charGrp))
                            {
                                if (index != "0")
                                    tmpSkillDL.Add(long.Parse(index));
                            }
                            SetClientSaveSkillData(tmpUnit, tmpSkillDL);
                        }
                    }
                }
                break;
            default:
                SetDefaultClientSaveSkillData(list);
                break;
        }
    }

    /// <summary>
    /// Fills skills for the modes without special rules. It uses saved preferences when the local
    /// team is valid, otherwise the server's last team, and adds nothing if that team is empty too.
    /// </summary>
    void SetDefaultClientSaveSkillData(List<LD.Character> list)
    {
        if (clientDataCheck)
        {
            GameDataManager dataMgr = Singleton<GameManager>.instance.GamedataManager;
            foreach (LD.Character tmpUnit in list)
            {
                if (tmpUnit == null)
                    continue;


                List<long> tmpSkillDL = new List<long>();
                foreach (string index in dataMgr.GetSaveSkillPlayerPrefData(tmpUnit.charGrp))
                {
                    if (index != "0")
                        tmpSkillDL.Add(long.Parse(index));
                }
                SetClientSaveSkillData(tmpUnit, tmpSkillDL);
            }
        }
        else if (Singleton<GameManager>.instance.NetdataManager.GetAccLastTeamInfo().slots.Count > 0)
        {
            foreach (LD.Account.Team.Character tmpTeam in Singleton<GameManager>.instance.NetdataManager.GetAccLastTeamInfo().slots)
            {
                LD.Character myCharData = Singleton<GameManager>.instance.NetdataManager.GetCharacter(tmpTeam.charGrp);
                if (myCharData != null)
                {
                    if (tmpTeam.skills.Count > 0)
                    {
                        // Removes zero entries from the server list in place; the index steps back
                        // after each removal so the shifted element is checked. For [0, 7, 0] the
                        // list becomes [7].
                        for (int i = 0; i < tmpTeam.skills.Count; ++i)
                        {
                            if (tmpTeam.skills[i] == 0)
                            {
                                tmpTeam.skills.RemoveAt(i);
                                --i;
                            }
                        }
                    }
                    SetClientSaveSkillData(myCharData, tmpTeam.skills);
                }
            }
        }
    }

    /// <summary>
    /// Builds the starting team for the current mode. It reads the dungeonData field rather than
    /// its parameter. Characters the account does not own (GetCharacter returns null) are left out,
    /// so the result can be shorter than the saved list.
    /// </summary>
    List<LD.Character> GetSelectCharaterTeam(RowDataContainer.DungeonInfo.DataSegment dungoneData)
    {
        List<LD.Character> retList = new List<LD.Character>();
        switch (dungeonData.Type)
        {
            case GAME_MODE.PVP:
                // A null opponent means the defence team is being edited, so the server's saved
                // PVP team is loaded. With an opponent chosen, the normal saved-team rules apply.
                if (PVPReadyPanel.selectPVPMember == null)
                {
                    foreach (LD.Account.Team.Character tmpTeam in Singleton<GameManager>.instance.NetdataManager.GetPVPTeamInfo().slots)
                    {
                        LD.Character myCharData = Singleton<GameManager>.instance.NetdataManager.GetCharacter(tmpTeam.charGrp);
                        if (myCharData != null)
                        {
                            retList.Add(myCharData);
                        }
                    }
                }
                else
                {
                    AddDefaultCharacterTeam(retList);
                }
                break;
            case GAME_MODE.MULTI_PVP:
                if (MultiPVPReadyPanel.selectPVPMember == null)
                {
                    foreach (LD.Account.Team.Character tmpTeam in Singleton<GameManager>.instance.NetdataManager.GetMultiPVPTeamInfo()[Singleton<GameManager>.instance.GamedataManager.GetSelectMultiPVPTeamIndex().ToString()].slots)
                    {
                        LD.Character myCharData = Singleton<GameManager>.instance.NetdataManager.GetCharacter(tmpTeam.charGrp);
                        if (myCharData != null)
                        {
                            retList.Add(myCharData);
                        }
                    }
                }
                else
                {
                    if (clientDataCheck)
                    {
                        GameDataManager dataMgr = Singleton<GameManager>.instance.GamedataManager;
                        // Saved multi-PVP teams are stored per dungeon and team index, for example
                        // dungeon 5 with team 2 uses the key "52". Each entry must parse as an int
                        // character group.
                        string[] saveCharPref = dataMgr.GetSaveCharacterListPlayerPrefData(dungeonData.DungeonID.ToString() + Singleton<GameManager>.instance.GamedataManager.GetSelectMultiPVPTeamIndex().ToString());
                        foreach (string saveChar in saveCharPref)
                        {
                            LD.Character myCharData = Singleton<GameManager>.instance.NetdataManager.GetCharacter(int.Parse(saveChar));
                            if (myCharData != null)
                            {
                                retList.Add(myCharData); ;
                            }
                        }
                    }
                    else
                    {
                        retList.AddRange(Util.GetMultiPVPTeam(Singleton<GameManager>.instance.GamedataManager.GetSelectMultiPVPTeamIndex(), 1));
                    }
                }
                break;
            case GAME_MODE.IMMORTAL:
            case GAME_MODE.FRIEND_BOSS:
            case GAME_MODE.GUILD_DUNGEON:
                if (clientDataCheck)
                {
                    GameDataManager dataMgr = Singleton<GameManager>.instance.GamedataManager;
                    // These modes save one team per stage, so the key is the stage ID. stageData
                    // was set just before by the clientDataCheck switch.
                    string[] saveCharPref = dataMgr.GetSaveCharacterListPlayerPrefData(stageData.StageID.ToString());
                    foreach (string saveChar in saveCharPref)
                    {
                        LD.Character myCharData = Singleton<GameManager>.instance.NetdataManager.GetCharacter(int.Parse(saveChar));
                        if (myCharData != null)
                        {
                            retList.Add(myCharData); ;
                        }
                    }
                }
                else if (Singleton<GameManager>.instance.NetdataManager.GetAccLastTeamInfo().slots.Count > 0)
                {
                    foreach (LD.Account.Team.Character tmpTeam in Singleton<GameManager>.instance.NetdataManager.GetAccLastTeamInfo().slots)
                    {
                        LD.Character myCharData = Singleton<GameManager>.instance.NetdataManager.GetCharacter(tmpTeam.charGrp);
                        if (myCharData != null)
                        {
                            retList.Add(myCharData);
                        }
                    }

                }
                break;
            default:
                AddDefaultCharacterTeam(retList);
                break;
        }

        return retList;
    }

    /// <summary>
    /// Appends the saved team for the dungeon when the local save is valid, otherwise the server's
    /// last team; with neither, the list stays empty.
    /// </summary>
    void AddDefaultCharacterTeam(List<LD.Character> retList)
    {
        if (clientDataCheck)
        {
            GameDataManager dataMgr = Singleton<GameManager>.instance.GamedataManager;
            string[] saveCharPref = dataMgr.GetSaveCharacterListPlayerPrefData(dungeonData.DungeonID.ToString());
            foreach (string saveChar in saveCharPref)
            {
                LD.Character myCharData = Singleton<GameManager>.instance.NetdataManager.GetCharacter(int.Parse(saveChar));
                if (myCharData != null)
                {
                    retList.Add(myCharData); ;
                }
            }
        }
        else if (Singleton<GameManager>.instance.NetdataManager.GetAccLastTeamInfo().slots.Count > 0)
        {
            foreach (LD.Account.Team.Character tmpTeam in Singleton<GameManager>.instance.NetdataManager.GetAccLastTeamInfo().slots)
            {
                LD.Character myCharData = Singleton<GameManager>.instance.NetdataManager.GetCharacter(tmpTeam.charGrp);
                if (myCharData != null)
                {
                    retList.Add(myCharData);
                }
            }

        }
    }

    /// <summary>
    /// Builds the fixed part of the panel: five empty cards, cost labels, tower info, and a button
    /// set chosen by mode. It also does the layout that depends on whether the stage can be
    /// skipped. Optional buttons are turned off first and the mode switch turns on only what
    /// applies.
    /// </summary>
    private void ShowPanel()
    {
        LeftArrowGroup.SetActive(false);
        RightArrowGroup.SetActive(false);
        MultiPVPGroup.SetActive(false);
        PVPTicketResetTimeGroup.gameObject.SetActive(false);

        // Exactly five slot cards are made, shown at 80% scale; a click opens the skill panel for
        // a filled slot or the team-select panel for an empty one.
        for (int i = 0; i < 5; ++i)
        {
            GameObject card = NGUITools.AddChild(characterListRoot, characterPref);
            card.GetComponent<Common_Character>().SetTouchEmpty(i);
            selectCharacterCardGOList.Add(card);

            card.transform.localScale = Vector3.one * 0.8f;

            UIEventListener.Get(card).onClick = SelectCharacterCard;
        }

        
        SetEnterLabel();
        UpdateTowerInfoGroup();
        
        if (Util.CheckNewLabel(CHARACTER_POSITION.ALL))
        {
            // Marks the character button as new when Util.CheckNewLabel reports something new for
            // any position.
            Singleton<GameManager>.instance.UIManager.AddNewObj(characterButton, 0.8f, -60, 30, 0, false);
        }

            
        straightButton.SetActive(false);
        straightSanctumButton.SetActive(false);
        AutoButton.SetActive(false);
        clearTeamButton.SetActive(false);
        recommendCharacterButton.SetActive(false);
        descLabel.gameObject.SetActive(false);
        // Negative mode values stand for skip starts (SelectSkip sends -GAME_MODE.NORMAL and so
        // on). Those cases share the layout of the positive mode.
        switch (dungeonData.Type)
        {
            //자동플레이가 가능한 스테이지 
            case -GAME_MODE.NORMAL:
            case GAME_MODE.NORMAL:
                AutoButton.SetActive(true);

                List<CurrencyGroup.CurrencySet> dataList = new List<CurrencyGroup.CurrencySet>();
                dataList.Add(new CurrencyGroup.CurrencySet(CURRENCY_TYPE.ENERGY, Singleton<GameManager>.instance.GamedataManager.GetLastSelectDungeonStageData().StageData.EnergySpend, 0));
                dataList.Add(new CurrencyGroup.CurrencySet(CURRENCY_TYPE.GOLD, Singleton<GameManager>.instance.GamedataManager.GetLastSelectDungeonStageData().StageData.ContinueGoldSpend, 0));
                AutoButton.GetComponent<CurrencyGroup>().SetCurrency(dataList.ToArray());
                clearTeamButton.SetActive(true);
                // The recommended-character button appears only for stage difficulty 2 or 3.
                recommendCharacterButton.SetActive(Singleton<GameManager>.instance.GamedataManager.GetLastSelectDungeonStageData().StageData.StageDifficulty == 2 || Singleton<GameManager>.instance.GamedataManager.GetLastSelectDungeonStageData().StageData.StageDifficulty == 3 ? true : false);
                
                // For stages that cannot be skipped, the skip, multi-skip and auto buttons are
                // hidden and the enter button is moved back to the layout position.
                if (!Util.AbleSkipStageCheck(Singleton<GameManager>.instance.GamedataManager.GetLastSelectDungeonStageData().StageData))
                {
                    // 스킵이 불가능한스테이지는 시작버튼 위치 조정 
                    enterButton.transform.localPosition = Vector3.one;
                    skipButton.SetActive(false);
                    multiSkipButton.SetActive(false);
                    AutoButton.SetActive(false);
                }
                break;

                // 전용진형 가능한 스테이지 
            case -GAME_MODE.TOWER:
            case GAME_MODE.TOWER:
                clearTeamButton.SetActive(true);
                if (!Util.AbleSkipStageCheck(Singleton<GameManager>.instance.GamedataManager.GetLastSelectDungeonStageData().StageData))
                {
                    // 스킵이 불가능한스테이지는 시작버튼 위치 조정 
                    enterButton.transform.localPosition = Vector3.one;
                    skipButton.SetActive(false);
                    multiSkipButton.SetActive(false);
                }
                break;

            case GAME_MODE.IMMORTAL:
                stepPopupButton.SetActive(true);
                skipButton.SetActive(false);
                multiSkipButton.SetActive(false);
                attributeGroup.SetActive(true);

                int stageOrder = Singleton<GameManager>.instance.GamedataManager.GetLastSelectDungeonStageData().StageData.StageOrder;

                

                // A stage that can be entered again gets a straight-skip button, and the three
                // buttons are spread out; otherwise only the enter and step buttons are placed.
                if (!Singleton<GameManager>.instance.NetdataManager.IsReJoinAbleImmortal(stageOrder))
                {
                    enterButton.transform.localPosition = Variable.GetVector3(190, 0, 0);
                    stepPopupButton.transform.localPosition = Variable.GetVector3(-110, 0, 0);
                }
                else
                {
                    straightButton.SetActive(true);
                    stepPopupButton.transform.localPosition = Variable.GetVector3(-160, 0, 0);
                    enterButton.transform.localPosition = Variable.GetVector3(100, 0, 0);
                    straightButton.transform.localPosition = Variable.GetVector3(262, 0, 0);
                }

                // The lambda captures the button itself, so the jump panel opens at the button's
                // world position.
                UIEventListener.Get(stepPopupButton).onClick = (go) =>
                {
                    Singleton<GameManager>.instance.UIManager.ShowPanel(UI_PANEL.IMMORTAL_JUMP_PANEL, stepPopupButton.transform.position);
                };

                stepPopupButton.transform.FindChild("CheckMark").gameObject.SetActive(true);

                // Sentinel -1: pick the highest immortal-step goods ID the account's max level
                // allows. With IDs 10, 20, 30 sorted ascending and max level 25, the loop keeps
                // 10, then 20, and stops at 30, giving 20. If no ID fits, the step stays 0.
                if (changeImmortalJumpStep == -1)
                {
                    changeImmortalJumpStep = 0;

                    List<RowDataContainer.Goods.DataSegment> lt = new List<RowDataContainer.Goods.DataSegment>();

                    lt.AddRange(TableManager.GetGoodsByCategory(GOODS_CATEGORY.IMMORTAL_STEP));

                    lt.Sort((x, y) => x.ID.CompareTo(y.ID));

                    for (int i = 0; i < lt.Count; i++)
                    {
                        if (Singleton<GameManager>.instance.NetdataManager.GetImmortalMaxLevel(stageOrder) >= lt[i].ID)
                        {
                            changeImmortalJumpStep = (int)lt[i].ID;
                        }
                        else
                            break;
                    }
                }

                // Step 0 shows the default text; any other step shows Immortal_UI_34 formatted
                // with the step number.
                if (changeImmortalJumpStep == 0)
                    stepPopupButton.transform.FindChild("Label").GetComponent<UILabel>().text = TableManager.ParseUICode("Immortal_UI_21");
                else
                    stepPopupButton.transform.FindChild("Label").GetComponent<UILabel>().text = TableManager.ParseUICode("Immortal_UI_34", false).Format(changeImmortalJumpStep.ToString());
                        
                break;

            case GAME_MODE.ST_DUNGEON:
                multiSkipButton.SetActive(false);
                AutoButton.SetActive(false);
                if (!Util.AbleSkipStageCheck(Singleton<GameManager>.instance.GamedataManager.GetLastSelectDungeonStageData().StageData))
                {
                    // 스킵이 불가능한스테이지는 시작버튼 위치 조정 
                    enterButton.transform.localPosition = Vector3.one;
                    skipButton.SetActive(false);
                    multiSkipButton.SetActive(false);
                    AutoButton.SetActive(false);
                }
                break;

            case GAME_MODE.WEEKLY:
                multiSkipButton.SetActive(false);
                AutoButton.SetActive(false);
                if (!Util.AbleSkipStageCheck(Singleton<GameManager>.instance.GamedataManager.GetLastSelectDungeonStageData().StageData))
                {
                    // 스킵이 불가능한스테이지는 시작버튼 위치 조정 
                    enterButton.transform.localPosition = Vector3.one;
                    skipButton.SetActive(false);
                    multiSkipButton.SetActive(false);
                    AutoButton.SetActive(false);
                }
                break;

            case GAME_MODE.GUILD_DUNGEON:
                descLabel.gameObject.SetActive(true);
                multiSkipButton.SetActive(false);
                AutoButton.SetActive(false);
                if (!Util.AbleSkipStageCheck(Singleton<GameManager>.instance.GamedataManager.GetLastSelectDungeonStageData().StageData))
                {
                    // 스킵이 불가능한스테이지는 시작버튼 위치 조정 
                    enterButton.transform.localPosition = Vector3.one;
                    skipButton.SetActive(false);
                    multiSkipButton.SetActive(false);
                    AutoButton.SetActive(false);
                    descLabel.gameObject.SetActive(false);
                }
                break;

            // PVP는 스킵 불가능
            case GAME_MODE.PVP:
                skipButton.SetActive(false);
                multiSkipButton.SetActive(false);
                UpdatePVPTime();
                // With no opponent chosen, the panel only edits the defence team, so the enter
                // button and attribute group are hidden.
                if (PVPReadyPanel.selectPVPMember == null)
                {
                    enterButton.gameObject.SetActive(false);
                    attributeGroup.SetActive(false);
                }
                else
                {
                    enterButton.transform.localPosition = Vector3.zero;
                    attributeGroup.SetActive(true);
                }    
                break;

            // Multi PVP는 스킵 불가능
            case GAME_MODE.MULTI_PVP:
                skipButton.SetActive(false);
                multiSkipButton.SetActive(false);
                MultiPVPGroup.SetActive(true);
                LeftArrowGroup.SetActive(true);
                RightArrowGroup.SetActive(true);
                UpdatePVPTime();
                if(MultiPVPReadyPanel.selectPVPMember == null)
                {
                    enterButton.gameObject.SetActive(false);
                    attributeGroup.SetActive(false);
                }
                else
                {
                    enterButton.transform.localPosition = Vector3.zero;
                    attributeGroup.SetActive(true);
                }
                break;

            // 성소 스페셜 던전은 스킵 불가능
            case GAME_MODE.SPIRIT_SANCTUM:
                attributeGroup.SetActive(true);
                skipButton.SetActive(false);
                multiSkipButton.SetActive(false);
                enterButton.transform.localPosition = Variable.GetVector3(-100.0f, 0, 0);
                straightSanctumButton.SetActive(true);
                straightSanctumButton.transform.localPosition = Variable.GetVector3(100.0f, 0, 0);
                break;
            case GAME_MODE.FRIEND_BOSS:
                skipButton.SetActive(false);
                multiSkipButton.SetActive(false);
                break;
        }

        // Buttons were switched on and off above, so the table lays out again on its next update.
        buttonTable.repositionNow = true;
    }


    /// <summary>
    /// Runs once a second: refreshes the PVP reset countdown, then shows the guide arrow if all
    /// conditions hold. The conditions are a low account level, a long enough idle time, no popup,
    /// ending panel or asset page open, and the arrow not already showing.
    /// </summary>
    private IEnumerator UpdatePerSecond()
    {
        // 1초 기다림
        yield return new WaitForSeconds(1f);
        UpdatePVPTime();

        // Both limits come from the fixed-parameter table: GUIDE_LIMIT_LEVEL_2 caps the account
        // level, and GUIDE_SHOW_TIME is the idle time in seconds since GuideCheckStartTime.
        if (Singleton<GameManager>.instance.NetdataManager.GetAccLevel() <= TableManager.GetFixCByParameter("GUIDE_LIMIT_LEVEL_2").Value &&
            Time.time - GuideCheckStartTime > TableManager.GetFixCByParameter("GUIDE_SHOW_TIME").Value &&
            Singleton<GameManager>.instance.UIManager.GetEndingPopupPanel() == null &&
            Singleton<GameManager>.instance.UIManager.GetPopupPanel() == null &&
            Singleton<GameManager>.instance.UIManager.GetSubPagePanel(UI_PANEL.ASSET_PANEL) == null &&
            !GuideArrowRoot.activeSelf)
        {
            GuideArrowRoot.SetActive(true);
            Singleton<GameManager>.instance.UIManager.ShowGuideArrow(GuideArrowRoot.transform, transform);
        }

        // Restarts itself instead of looping, so the routine keeps running until the component's
        // coroutines stop.
        StartCoroutine("UpdatePerSecond");
    }

    /// <summary>
    /// Only PVP and multi-PVP show the reset countdown and the ticket ratio; other modes return at
    /// once.
    /// </summary>
    private void UpdatePVPTime()
    {
        if (dungeonData.Type != GAME_MODE.PVP && dungeonData.Type != GAME_MODE.MULTI_PVP)
            return;

        PVPTicketResetTimeGroup.gameObject.SetActive(true);
        System.TimeSpan remain = Singleton<GameManager>.instance.NetdataManager.GetResetDate().AddDays(1) - Singleton<GameManager>.instance.NetdataManager.GetServerTime();
        PVPTicketResetTime.text = TableManager.ParseUICode("PVP_UI_27", false).Format(remain.Hours.ToString(), remain.Minutes.ToString(), remain.Seconds.ToString());

        if (Singleton<GameManager>.instance.NetdataManager.GetResetDate().AddDays(1) < Singleton<GameManager>.instance.NetdataManager.GetServerTime())
        {
            PVPTicketResetTime.text = string.Empty;
        }

        // Overwrites the cost with "tickets/daily limit", for example "3/5", only while tickets
        // remain. With none left, the price set by SetEnterLabel stays.
        if (dungeonData.Type == GAME_MODE.PVP && Singleton<GameManager>.instance.NetdataManager.GetPvP().ticket > 0)
            enterEnergyLabel.text = Singleton<GameManager>.instance.NetdataManager.GetPvP().ticket.ToString() + "/" + ((int)TableManager.GetFixCByParameter("PVP_DAY_ENTER_COUNT").Value).ToString();

        if (dungeonData.Type == GAME_MODE.MULTI_PVP && Singleton<GameManager>.instance.NetdataManager.GetMultiPvP().ticket > 0)
            enterEnergyLabel.text = Singleton<GameManager>.instance.NetdataManager.GetMultiPvP().ticket.ToString() + "/" + ((int)TableManager.GetFixCByParameter("PVP_DAY_ENTER_COUNT").Value).ToString();
    }

    /// <summary>
    /// Registers the character's active list and then tops it up from the skill table. Because the
    /// dictionary stores the given list, the additions also land in the caller's list.
    /// Dictionary.Add throws if the character group already has an entry, so the maps must be
    /// cleared before a team is reloaded.
    /// </summary>
    void SetClientSaveSkillData(LD.Character characterInfo, List<long> skillDL)
    {
        SelectChatacterActiveSkillList.Add(characterInfo.charGrp, skillDL);
        List<long> passiveSkillList = new List<long>();

        RowDataContainer.Char_Skill.DataSegment[] charSkills = TableManager.GetCharSkillsByBelowGrade(characterInfo.charGrp, characterInfo.grade);
        for (int i = 0; i < charSkills.Length; i++)
        {
            // 액티브 스킬
            if (charSkills[i].SkillType == LD.Protocol.Enum.CharSkillTypeInt.Skill)
            {
                // The level comes from the character's learned active skills, keyed by skill index
                // as a string; skills not yet learned use level 1.
                LDSkillProperty skillProperty = new LDSkillProperty(charSkills[i].skill_index, characterInfo.active.ContainsKey(charSkills[i].skill_index.ToString()) ? characterInfo.active[charSkills[i].skill_index.ToString()].level : 1);

                // The first normal-attack row is stored. A later normal-attack row replaces it
                // only while the stored ID is non-zero, so the last such row in table order wins.
                if (skillProperty.SkillType == SKILL_TYPE.SKILL_NORMALATTACK && SelectChatacterNormalSkillList.ContainsKey(characterInfo.charGrp) == false)
                    SelectChatacterNormalSkillList.Add(characterInfo.charGrp, skillProperty.SkillID);
                else if (SelectChatacterNormalSkillList.ContainsKey(characterInfo.charGrp) && skillProperty.SkillType == SKILL_TYPE.SKILL_NORMALATTACK && SelectChatacterNormalSkillList[characterInfo.charGrp] != 0)
                    SelectChatacterNormalSkillList[characterInfo.charGrp] = skillProperty.SkillID;



                // Fills empty active slots in table order up to two, without duplicates. A saved
                // list [501] with table actives 501, 502, 503 ends as [501, 502].
                if (skillProperty.SkillType == SKILL_TYPE.SKILL_ACTIVE && SelectChatacterActiveSkillList[characterInfo.charGrp].Count < 2)
                {
                    if (SelectChatacterActiveSkillList[characterInfo.charGrp].Contains(skillProperty.SkillID) == false)
                        SelectChatacterActiveSkillList[characterInfo.charGrp].Add(skillProperty.SkillID);
                }

            }
            // 패시브 스킬
            else if (charSkills[i].SkillType == LD.Protocol.Enum.CharSkillTypeInt.Aura)
                passiveSkillList.Add(charSkills[i].skill_index);
        }

        // Dictionary.Add throws if this group already has passives; strength is recalculated after
        // each character is added.
        SelectChatacterPassiveSkillList.Add(characterInfo.charGrp, passiveSkillList);
        SetTeamStrength();
    }


    /// <summary>
    /// Redraws the enter and skip costs for the current mode. The enter button is turned back on
    /// first, because the PVP branches disable it when no ticket can be bought. It runs on the
    /// registered event and after each purchase reply.
    /// </summary>
    public void SetEnterLabel()
    {
        enterButton.GetComponent<UIButton>().isEnabled = true;


        switch (dungeonData.Type)
        {
            case GAME_MODE.NORMAL:
                enterEnergyLabel.text = Singleton<GameManager>.instance.GamedataManager.GetLastSelectDungeonStageData().StageData.EnergySpend.ToString();
                // The multi-skip count is the SKIP_TICKET_COUNT parameter shown without decimals.
                // The energy label below multiplies the stage cost by the same count, for example
                // 6 energy × 10 = 60.
                multiSkipLabel.text = TableManager.ParseUICode("Skip_UI_1", false).Format(TableManager.GetFixCByParameter("SKIP_TICKET_COUNT").Value.ToString("0"));
                multiSkipCurrencyLabel.text = Mathf.RoundToInt(TableManager.GetFixCByParameter("SKIP_TICKET_COUNT").Value).ToString();

                Singleton<GameManager>.instance.UIManager.SetCurrencyCountLabel(enterEnergyLabel, CURRENCY_TYPE.ENERGY, Singleton<GameManager>.instance.GamedataManager.GetLastSelectDungeonStageData().StageData.EnergySpend);
                Singleton<GameManager>.instance.UIManager.SetCurrencyCountLabel(skipEnergyLabel, CURRENCY_TYPE.ENERGY, Singleton<GameManager>.instance.GamedataManager.GetLastSelectDungeonStageData().StageData.EnergySpend);
                Singleton<GameManager>.instance.UIManager.SetCurrencyCountLabel(multiSkipEnergyLabel, CURRENCY_TYPE.ENERGY, Singleton<GameManager>.instance.GamedataManager.GetLastSelectDungeonStageData().StageData.EnergySpend * (int)TableManager.GetFixCByParameter("SKIP_TICKET_COUNT").Value);
                Singleton<GameManager>.instance.UIManager.SetCurrencyCountLabel(skipCurrencyLabel, CURRENCY_TYPE.SKIP_TICKET, 1);
                Singleton<GameManager>.instance.UIManager.SetCurrencyCountLabel(multiSkipCurrencyLabel, CURRENCY_TYPE.SKIP_TICKET, (int)TableManager.GetFixCByParameter("SKIP_TICKET_COUNT").Value);
                break;
            case GAME_MODE.IMMORTAL:
                enterLabel.text = TableManager.ParseUICode("N_D_UI_19");
                enterEnergyLabel.text = Singleton<GameManager>.instance.GamedataManager.GetLastSelectDungeonStageData().StageData.EnergySpend.ToString();
                Singleton<GameManager>.instance.UIManager.SetCurrencyCountLabel(enterEnergyLabel, CURRENCY_TYPE.ENERGY, Singleton<GameManager>.instance.GamedataManager.GetLastSelectDungeonStageData().StageData.EnergySpend);
                Singleton<GameManager>.instance.UIManager.SetCurrencyCountLabel(straightButton.transform.FindChild("CurrencyLabel").GetComponent<UILabel>(), CURRENCY_TYPE.ENERGY, Singleton<GameManager>.instance.GamedataManager.GetLastSelectDungeonStageData().StageData.EnergySpend);
                break;

            case GAME_MODE.TOWER:
                RowDataContainer.StageInfo.DataSegment tohStage = Singleton<GameManager>.instance.GamedataManager.GetLastSelectDungeonStageData().StageData;

                enterEnergyLabel.text = tohStage.EnergySpend.ToString();


                // For towers, multi-skip runs all remaining joins for this stage, so both the
                // ticket and the energy totals scale with that count.
                int tohRemainCount = Singleton<GameManager>.instance.NetdataManager.GetTowerRemainJoinCount(dungeonData.DungeonID, tohStage.StageID);

                multiSkipLabel.text = TableManager.ParseUICode("Skip_UI_1", false).Format(tohRemainCount.ToString());
                multiSkipCurrencyLabel.text = tohRemainCount.ToString();

                Singleton<GameManager>.instance.UIManager.SetCurrencyCountLabel(enterEnergyLabel, CURRENCY_TYPE.ENERGY, tohStage.EnergySpend);
                Singleton<GameManager>.instance.UIManager.SetCurrencyCountLabel(skipEnergyLabel, CURRENCY_TYPE.ENERGY, tohStage.EnergySpend);
                Singleton<GameManager>.instance.UIManager.SetCurrencyCountLabel(multiSkipEnergyLabel, CURRENCY_TYPE.ENERGY, tohStage.EnergySpend * tohRemainCount);
                Singleton<GameManager>.instance.UIManager.SetCurrencyCountLabel(skipCurrencyLabel, CURRENCY_TYPE.SKIP_TICKET, 1);
                Singleton<GameManager>.instance.UIManager.SetCurrencyCountLabel(multiSkipCurrencyLabel, CURRENCY_TYPE.SKIP_TICKET, tohRemainCount);

                break;
            case GAME_MODE.PVP:
                if (Singleton<GameManager>.instance.NetdataManager.GetPvP().ticket > 0)
                {
                    enterLabel.text = TableManager.ParseUICode("PVP_UI_44");
                    Singleton<GameManager>.instance.UIManager.SetIcon(enterCurrencyIcon, Util.GetCurrencyIconSpriteName(CURRENCY_TYPE.PVP_TICKET));
                    enterEnergyLabel.text = Singleton<GameManager>.instance.NetdataManager.GetPvP().ticket.ToString() + "/" + ((int)TableManager.GetFixCByParameter("PVP_DAY_ENTER_COUNT").Value).ToString();
                }
                else if (Singleton<GameManager>.instance.NetdataManager.GetVipInfoLeftValue(GOODS_CATEGORY.PVP_TICKET) == 0)
                {
                    enterCurrencyIcon.gameObject.SetActive(false);
                    enterEnergyLabel.gameObject.SetActive(false);
                    enterButton.GetComponent<UIButton>().isEnabled = false;
                    enterLabel.transform.localPosition = Vector3.zero;
                    enterLabel.text = TableManager.ParseUICode("Common_UI_19");
                }
                else
                {
                    enterLabel.text = TableManager.ParseUICode("PVP_UI_44");
                    // Tickets can still be bought, so the button shows the price of the first PVP
                    // ticket goods row.
                    RowDataContainer.Goods.DataSegment[] t = TableManager.GetGoodsByCategory(GOODS_CATEGORY.PVP_TICKET);
                    Singleton<GameManager>.instance.UIManager.SetIcon(enterCurrencyIcon, Util.GetCurrencyIconSpriteName(t[0].Currency));
                    Singleton<GameManager>.instance.UIManager.SetCurrencyCountLabel(enterEnergyLabel, t[0].Currency, Singleton<GameManager>.instance.NetdataManager.GetGoodsPrice(t[0]));
                }
                break;
            case GAME_MODE.MULTI_PVP:
                if (Singleton<GameManager>.instance.NetdataManager.GetMultiPvP().ticket > 0)
                {
                    enterLabel.text = TableManager.ParseUICode("PVP_UI_44");
                    Singleton<GameManager>.instance.UIManager.SetIcon(enterCurrencyIcon, Util.GetCurrencyIconSpriteName(CURRENCY_TYPE.MULTI_PVP_TICKET));
                    enterEnergyLabel.text = Singleton<GameManager>.instance.NetdataManager.GetMultiPvP().ticket.ToString() + "/" + ((int)TableManager.GetFixCByParameter("PVP_DAY_ENTER_COUNT").Value).ToString();
                }
                else if (Singleton<GameManager>.instance.NetdataManager.GetVipInfoLeftValue(GOODS_CATEGORY.MULTI_PVP_TICKET) == 0)
                {
                    enterCurrencyIcon.gameObject.SetActive(false);
                    enterEnergyLabel.gameObject.SetActive(false);
                    enterButton.GetComponent<UIButton>().isEnabled = false;
                    enterLabel.transform.localPosition = Vector3.zero;
                    enterLabel.text = TableManager.ParseUICode("Common_UI_19");
                }
                else
                {
                    enterLabel.text = TableManager.ParseUICode("PVP_UI_44");
                    RowDataContainer.Goods.DataSegment[] t = TableManager.GetGoodsByCategory(GOODS_CATEGORY.MULTI_PVP_TICKET);
                    Singleton<GameManager>.instance.UIManager.SetIcon(enterCurrencyIcon, Util.GetCurrencyIconSpriteName(t[0].Currency));
                    Singleton<GameManager>.instance.UIManager.SetCurrencyCountLabel(enterEnergyLabel, t[0].Currency, Singleton<GameManager>.instance.NetdataManager.GetGoodsPrice(t[0]));
                }
                break;

            case GAME_MODE.FRIEND_BOSS:
                enterButton.SetActive(false);

                // A join count of zero or less picks the free-entry goods category, otherwise the
                // paid one. The same count picks the single-cost button or the two-cost button
                // below.
                RowDataContainer.Goods.DataSegment[] tmpGoodsFriendShip = TableManager.GetGoodsByCategory(Singleton<GameManager>.instance.NetdataManager.GetJoinCountFromSelectedFriendDungeonData() <= 0 ? GOODS_CATEGORY.FRIEND_BOSS_ENTER_FREE : GOODS_CATEGORY.FRIEND_BOSS_ENTER);

                if (Singleton<GameManager>.instance.NetdataManager.GetJoinCountFromSelectedFriendDungeonData() <= 0)
                {
                    enterButton.SetActive(true);
                    enterButton.transform.localPosition = Vector3.zero;
                    enterEnergyLabel.text = TableManager.ParseUICode("N_D_UI_3");
                    Singleton<GameManager>.instance.UIManager.SetIcon(enterCurrencyIcon, Util.GetCurrencyIconSpriteName(tmpGoodsFriendShip[0].Currency));
                    Singleton<GameManager>.instance.UIManager.SetCurrencyCountLabel(enterButton.transform.FindChild("CurrencyLabel").GetComponent<UILabel>(), tmpGoodsFriendShip[0].Currency, Singleton<GameManager>.instance.NetdataManager.GetGoodsPrice(tmpGoodsFriendShip[0]));
                }
                else
                {
                    enterButton_Currency_Two.SetActive(true);
                    enterButton_Currency_Two.transform.localPosition = Vector3.zero;
                    enterCurrencyTwoLabel.text = TableManager.ParseUICode("Friend_Dungeon_UI_33");
                    Singleton<GameManager>.instance.UIManager.SetIcon(enterCurrencyTwo_CurrencyIcon_A, Util.GetCurrencyIconSpriteName(tmpGoodsFriendShip[0].Currency));
                    Singleton<GameManager>.instance.UIManager.SetCurrencyCountLabel(enterCurrencyTwo_CurrencyCountLabel_A, tmpGoodsFriendShip[0].Currency, Singleton<GameManager>.instance.NetdataManager.GetGoodsPrice(tmpGoodsFriendShip[0]));
                    Singleton<GameManager>.instance.UIManager.SetIcon(enterCurrencyTwo_CurrencyIcon_B, Util.GetCurrencyIconSpriteName(tmpGoodsFriendShip[1].Currency));
                    Singleton<GameManager>.instance.UIManager.SetCurrencyCountLabel(enterCurrencyTwo_CurrencyCountLabel_B, tmpGoodsFriendShip[1].Currency, Singleton<GameManager>.instance.NetdataManager.GetGoodsPrice(tmpGoodsFriendShip[1]));
                }
                break;

            case GAME_MODE.ST_DUNGEON:
                RowDataContainer.StageInfo.DataSegment spStage = Singleton<GameManager>.instance.GamedataManager.GetLastSelectDungeonStageData().StageData;
                enterEnergyLabel.text = Singleton<GameManager>.instance.GamedataManager.GetLastSelectDungeonStageData().StageData.EnergySpend.ToString();
                Singleton<GameManager>.instance.UIManager.SetCurrencyCountLabel(enterEnergyLabel, CURRENCY_TYPE.ENERGY, spStage.EnergySpend);
                Singleton<GameManager>.instance.UIManager.SetCurrencyCountLabel(skipEnergyLabel, CURRENCY_TYPE.ENERGY, spStage.EnergySpend);
                Singleton<GameManager>.instance.UIManager.SetIcon(skipCurrencyIcon, Util.GetCurrencyIconSpriteName(spStage.Skip_Price_Type));
                Singleton<GameManager>.instance.UIManager.SetCurrencyCountLabel(skipCurrencyLabel, spStage.Skip_Price_Type, spStage.Skip_Price_Count);
                break;

            case GAME_MODE.WEEKLY:
                RowDataContainer.StageInfo.DataSegment ancientStage = Singleton<GameManager>.instance.GamedataManager.GetLastSelectDungeonStageData().StageData;
                enterEnergyLabel.text = Singleton<GameManager>.instance.GamedataManager.GetLastSelectDungeonStageData().StageData.EnergySpend.ToString();
                Singleton<GameManager>.instance.UIManager.SetCurrencyCountLabel(enterEnergyLabel, CURRENCY_TYPE.ENERGY, ancientStage.EnergySpend);
                Singleton<GameManager>.instance.UIManager.SetCurrencyCountLabel(skipEnergyLabel, CURRENCY_TYPE.ENERGY, ancientStage.EnergySpend);
                Singleton<GameManager>.instance.UIManager.SetCurrencyCountLabel(skipCurrencyLabel, ancientStage.Skip_Price_Type, ancientStage.Skip_Price_Count);
                break;

            case GAME_MODE.SPIRIT_SANCTUM:
                enterCurrencyIcon.gameObject.SetActive(false);
                enterEnergyLabel.gameObject.SetActive(false);
                enterLabel.transform.localPosition = Vector3.zero;
                enterLabel.text = TableManager.ParseUICode("PVP_UI_44");

                RowDataContainer.StageInfo.DataSegment spotStage = Singleton<GameManager>.instance.GamedataManager.GetLastSelectDungeonStageData().StageData;
                // The sanctum cost is read from fixed parameters: the currency type, and an amount
                // whose key ends with the stage order, for example
                // SPIRIT_SANCTUM_NEED_SKIPTICKET_3 for stage order 3.
                int currencyType = (int)TableManager.GetFixCByParameter("SPIRIT_SANCTUM_NEED_CURRENCY").Value;
                int currencyValue = (int)TableManager.GetFixCByParameter("SPIRIT_SANCTUM_NEED_SKIPTICKET_" + spotStage.StageOrder).Value;

                UISprite SanctumCurrencyIcon = straightSanctumButton.transform.FindChild("Currency").GetComponent<UISprite>();

                Singleton<GameManager>.instance.UIManager.SetIcon(SanctumCurrencyIcon, Util.GetCurrencyIconSpriteName(currencyType));
                Singleton<GameManager>.instance.UIManager.SetCurrencyCountLabel(straightSanctumButton.transform.FindChild("CurrencyLabel").GetComponent<UILabel>(), currencyType, currencyValue);

                break;

            case GAME_MODE.GUILD_DUNGEON:
                RowDataContainer.StageInfo.DataSegment guildStage = Singleton<GameManager>.instance.GamedataManager.GetLastSelectDungeonStageData().StageData;
                // Shows clan joins used against the GUILD_DUNGEON_JOIN_COUNT parameter, for
                // example "2/3", on both the enter and the skip button.
                int clanLimitCount = Singleton<GameManager>.instance.NetdataManager.GetJoinClanStageCount(guildStage.StageID);
                Singleton<GameManager>.instance.UIManager.SetIcon(enterCurrencyIcon, "icon_guild");
                enterEnergyLabel.text = clanLimitCount.ToString() + "/" + ((int)TableManager.GetFixCByParameter("GUILD_DUNGEON_JOIN_COUNT").Value).ToString();
                Singleton<GameManager>.instance.UIManager.SetIcon(skipEnergyIcon, "icon_guild");
                skipEnergyLabel.text = clanLimitCount.ToString() + "/" + ((int)TableManager.GetFixCByParameter("GUILD_DUNGEON_JOIN_COUNT").Value).ToString();
                Singleton<GameManager>.instance.UIManager.SetCurrencyCountLabel(skipCurrencyLabel, guildStage.Skip_Price_Type, guildStage.Skip_Price_Count);
                break;

            default:
                enterCurrencyIcon.gameObject.SetActive(false);
                enterEnergyLabel.gameObject.SetActive(false);
                enterLabel.transform.localPosition = Vector3.zero;
                break;
        }


    }



    /// <summary>
    /// Replaces the team with the given list and with new dictionaries built from the three given
    /// maps. The inner skill lists are not copied, so they stay shared with the caller. Then it
    /// redraws.
    /// </summary>
    public void SetCharacterList(List<LD.Character> characterDataList, Dictionary<int, List<long>> activeSkillList, Dictionary<int, List<long>> passiveSkillList, Dictionary<int, long> normalSkillList)
    {
        SelectCharacterDataList.Clear();
        SelectChatacterActiveSkillList.Clear();
        SelectChatacterPassiveSkillList.Clear();
        SelectChatacterNormalSkillList.Clear();
        SelectCharacterDataList.AddRange(characterDataList);
        SelectChatacterActiveSkillList = new Dictionary<int, List<long>>(activeSkillList);
        SelectChatacterPassiveSkillList = new Dictionary<int, List<long>>(passiveSkillList);
        SelectChatacterNormalSkillList = new Dictionary<int, long>(normalSkillList);

        SetSelectCharaterTeam(SelectCharacterDataList);
    }

    /// <summary>
    /// Redraws all five slots from the list. Each member must have an active-skill entry, or the
    /// indexer throws. Old 3D models are removed first, so a redraw never stacks duplicates.
    /// </summary>
    public void SetSelectCharaterTeam(List<LD.Character> list)
    {
        for (int i = 0; i < character3DRoot.Length; i++)
        {
            NGUITools.RemoveAllChild(character3DRoot[i]);
        }


        if (list.Count == 5)
        {
            characterAddLabel.SetActive(false);
            characterNewIcon.SetActive(false);
        }
        else
        {
            characterAddLabel.SetActive(true);

            // The add-character hint appears when the account could still fill more slots than it
            // has; with every usable character chosen, it stays hidden.
            if (list.Count < Singleton<GameManager>.instance.NetdataManager.GetUseAbleCharacterList().Count)
            { 
                characterNewIcon.SetActive(true);
            }else
            {
                characterNewIcon.SetActive(false);
            }
        }


        // The stage's attribute relations for tankers and dealers are computed once and shared by
        // every card.
        StageAttributeInfo attributeInfo = new StageAttributeInfo();

        attributeInfo.multiAttribute = Util.IsMultiAttributeTankerDealer(Singleton<GameManager>.instance.GamedataManager.GetLastSelectDungeonStageData());
        attributeInfo.tankerAttribute = Util.GetAttributeRelationBit(Singleton<GameManager>.instance.GamedataManager.GetLastSelectDungeonStageData(), CHARACTER_CATEGORY.TANKER);
        attributeInfo.dealerAttribute = Util.GetAttributeRelationBit(Singleton<GameManager>.instance.GamedataManager.GetLastSelectDungeonStageData(), CHARACTER_CATEGORY.DAMAGE);
        
        for (int i = 0; i < 5; ++i)
        {
            // 팀셋에서 캐릭터의 스킬과 리스트를 넘겨주기 위한 땜빵
            if (list.Count > i)
            {
                GameObject cardGO = selectCharacterCardGOList[i];
                cardGO.GetComponent<Common_Character>().SetAttribute_Name_Grade_BotInfo_Skill(list[i], SelectChatacterActiveSkillList[list[i].charGrp].ToArray());
                cardGO.GetComponent<Common_Character>().SetAttributeRelation(Singleton<GameManager>.instance.GamedataManager.GetLastSelectDungeonStageData(), attributeInfo);
                cardGO.GetComponent<Common_Character>().emptyGroup.SetActive(true);

                cardGO.GetComponent<ExtraObjectScript>().data = list[i];
                UIEventListener.Get(cardGO).onPress = cardGO.GetComponent<Common_Character>().CharInfoOnPress;



                GameObject character3DGO = ResourceManager.LoadPrefap(character3DPref);
                character3DGO.GetComponent<Common_3dCharacter>().Set3dCharacter(Common_3dCharacter.Type.NONE_TITLE_ANGLES_BACK, list[i].charGrp, list[i].grade, list[i].level, list[i].spirit);
                LDCharacterProperty characterProperty = new LDCharacterProperty(list[i].charGrp, list[i].grade);
                // The model goes under the holder for its battle position (Position is 1-based) at
                // half scale, so several characters with the same position share one grid.
                Util.AttatchChild(character3DGO, character3DRoot[characterProperty.Position - 1], Vector3.one * 0.5f);

                character3DGO.GetComponent<ExtraObjectScript>().data = list[i];
                UIEventListener.Get(character3DGO).onClick = Select3DCharacter;

                // Removes leftover alpha tweens from earlier redraws before deciding below whether
                // this character gets the pulsing evolution highlight.
                for (int j = 0; j < cardGO.GetComponent<Common_Character>().skillGroup.transform.childCount; j++)
                {
                    if (cardGO.GetComponent<Common_Character>().skillGroup.transform.GetChild(j).GetComponent<TweenAlpha>() != null)
                        ResourceManager.Destroy(cardGO.GetComponent<Common_Character>().skillGroup.transform.GetChild(j).GetComponent<TweenAlpha>(), 0);
                }
                
                Singleton<GameManager>.instance.UIManager.RemoveNewObj(cardGO);

              
                // Characters listed as recently evolved get a new marker on the card and ping-pong
                // alpha tweens on every skill icon; RemoveEvoCharNewLabel undoes this.
                if (Singleton<GameManager>.instance.UIManager.evolutionCharacterGroupList.Contains(list[i].charGrp))
                {
                    Singleton<GameManager>.instance.UIManager.AddNewObj(cardGO, 1f, 50f, 65f, 0, false);

                    for (int j = 0; j < cardGO.GetComponent<Common_Character>().skillGroup.transform.childCount; j++)
                    {
                        UIDirectionManager.SetAnimation(cardGO.GetComponent<Common_Character>().skillGroup.transform.GetChild(j).gameObject, UIDirectionManager.ANIMAIONTYPE.TWEEN_ALPHA_PINGPONG);
                    }
                }
            }
            else
            {
                GameObject cardGO = selectCharacterCardGOList[i];
                cardGO.GetComponent<Common_Character>().SetTouchEmpty(i);
                cardGO.GetComponent<ExtraObjectScript>().data = null;
            }
        }

        // Grids lay out their children only when asked, so each is repositioned after the models
        // are added.
        foreach (GameObject select3DCharacterGrid in character3DRoot)
        {
            select3DCharacterGrid.GetComponent<UIGrid>().Reposition();
        }

        SetTeamStrength();
    }

    /// <summary>
    /// Finds the first card whose character group matches, removes its new marker, and strips the
    /// pulsing tweens. A short tween from alpha 1 to 1 then leaves each icon fully opaque.
    /// </summary>
    public void RemoveEvoCharNewLabel(LD.Character charData)
    {
        for (int i = 0; i < selectCharacterCardGOList.Count; i++)
        {
            if (selectCharacterCardGOList[i].GetComponent<Common_Character>().characterInfo.charGrp == charData.charGrp)
            {
                Singleton<GameManager>.instance.UIManager.RemoveNewObj(selectCharacterCardGOList[i]);
                for (int j = 0; j < selectCharacterCardGOList[i].GetComponent<Common_Character>().skillGroup.transform.childCount; j++)
                {
                    Util.RemoveComponentsImmediate(selectCharacterCardGOList[i].GetComponent<Common_Character>().skillGroup.transform.GetChild(j).gameObject, typeof(TweenAlpha));
                    TweenAlpha tweenAlpha = TweenAlpha.Begin(selectCharacterCardGOList[i].GetComponent<Common_Character>().skillGroup.transform.GetChild(j).gameObject, 0.1f, 1.0F);
                    tweenAlpha.from = 1.0F;
                }
                return;
            }
        }
    }

    /// <summary>
    /// Clicking a 3D model makes every card holding the same character group blink.
    /// </summary>
    public void Select3DCharacter(GameObject go)
    {
        LD.Character characterData = (LD.Character)go.GetComponent<ExtraObjectScript>().data;

        for (int i = 0; i < selectCharacterCardGOList.Count; i++)
        {
            if (selectCharacterCardGOList[i].GetComponent<ExtraObjectScript>().data != null && ((LD.Character)selectCharacterCardGOList[i].GetComponent<ExtraObjectScript>().data).charGrp == characterData.charGrp)
            {
                UIDirectionManager.SetAnimation(selectCharacterCardGOList[i].transform.FindChild("CharacterGroup/HighlightSprite").gameObject, UIDirectionManager.ANIMAIONTYPE.HIGHLIGHT_TWINKLE);
            }
        }
    }

    /// <summary>
    /// A card with data opens the skill panel for that character and remembers the card for
    /// SetSelectSkill. A card with null data opens team selection.
    /// </summary>
    public void SelectCharacterCard(GameObject go)
    {
        NGUITools.PlaySound(Singleton<GameManager>.instance.UIManager.UISoundList[0]);
        LD.Character characterData = (LD.Character)go.GetComponent<ExtraObjectScript>().data;
        if (go.GetComponent<ExtraObjectScript>().data != null)
        {
            Debug.Log("SelectCard");
            Singleton<GameManager>.instance.UIManager.ShowPanel(UI_PANEL.ENTER_TEAM_SKILL_SET_PANEL, characterData);
            SelectCharacterGO = go;
        }
        else
        {
            ShowTeamSelectPanel(EnterTeamSelectPanel.SELECT_TYPE.CHARACTER);
        }
    }

    /// <summary>
    /// Applies the skill panel's choices to the character on the remembered card. The choices are
    /// stored only if that character is still in the team, then all slots are redrawn.
    /// </summary>
    public void SetSelectSkill(List<long> activeSkillList, List<long> passiveSkill, long NormalSkill)
    {
        SelectCharacterGO.GetComponent<Common_Character>().SelectItem(true);
        LD.Character characterData = (LD.Character)SelectCharacterGO.GetComponent<ExtraObjectScript>().data;
        if (SelectCharacterDataList.Contains(characterData))
        {
            SelectChatacterActiveSkillList[characterData.charGrp] = activeSkillList;
            SelectChatacterPassiveSkillList[characterData.charGrp] = passiveSkill;
            SelectChatacterNormalSkillList[characterData.charGrp] = NormalSkill;
        }

        SetSelectCharaterTeam(SelectCharacterDataList);
    }

    public void SkillSelectCancel()
    {
        SelectCharacterGO = null;
    }

    /// <summary>
    /// Passes the live team list and skill maps, not copies. The select panel works on this panel's
    /// state, and the tutorial can block the call.
    /// </summary>
    public void ShowTeamSelectPanel(EnterTeamSelectPanel.SELECT_TYPE tpye)
    {
        if (Singleton<GameManager>.instance.TutorialManager.IsUseableButton(TUTORIAL_CHECK_BUTTON.TEAM_SET_BUTTON))
        {

            Singleton<GameManager>.instance.UIManager.ShowPanel(UI_PANEL.ENTER_TEAM_SELECT_PANEL, new object[] { SelectCharacterDataList, SelectChatacterActiveSkillList, SelectChatacterPassiveSkillList, SelectChatacterNormalSkillList, tpye });
        }
    }

    public void SelectEnter()
    {
        CheckStart(GameStart);
    }
    /// <summary>
    /// The sanctum straight start checks only for an empty team, skipping the position, team-size
    /// and level checks that CheckStart applies elsewhere.
    /// </summary>
    public void SelectStraight()
    {
        if (dungeonData.Type == GAME_MODE.SPIRIT_SANCTUM)
        {
            if(SelectCharacterDataList.Count == 0)
            {
                Singleton<GameManager>.instance.PopupManager.ShowMessageByCode("Team_Not_Select", null, null, null, true);
            }
            else
            {
                StraightGameStart();
            }
        }else
        CheckStart(StraightGameStart);
    }

    /// <summary>
    /// Runs the checks in order: empty team, too many at one position, room for more characters
    /// (confirm, or go pick more), then average level. The start action runs only after each check
    /// passes or the player confirms its warning.
    /// </summary>
    private void CheckStart(System.Action start)
    {
        if (SelectCharacterDataList.Count == 0)
        {
            Singleton<GameManager>.instance.PopupManager.ShowMessageByCode("Team_Not_Select", null, null, null, true);
        }
        else if (!IsCharacterPositionCheck())
        {
            Singleton<GameManager>.instance.PopupManager.ShowMessageByCode("Change_Position_Warning", null, null, null, true);
        }
        else if (SelectCharacterDataList.Count < 5 && SelectCharacterDataList.Count < Singleton<GameManager>.instance.NetdataManager.GetUseAbleCharacterList().Count)
        {
            Singleton<GameManager>.instance.PopupManager.ShowMessageByCode("Addable_Character", null, delegate
            {
                if (IsRocommanLevelCheck())
                {
                    if (start != null)
                        start();
                }
                else
                    Singleton<GameManager>.instance.PopupManager.ShowMessageByCode("Level_Warning", null, delegate { if (start != null) start(); }, null, true);

            }, delegate
            {
                ShowTeamSelectPanel(EnterTeamSelectPanel.SELECT_TYPE.CHARACTER);
            }, true);
        }
        else if (IsRocommanLevelCheck())
        {
            if (start != null)
                start();
        }
        else
            Singleton<GameManager>.instance.PopupManager.ShowMessageByCode("Level_Warning", null, delegate { if (start != null) start(); }, null, true);
    }

    /// <summary>
    /// Entry with the real team after CheckStart. Each mode checks its own entry cost. When
    /// something is short, the player is offered a shop, a purchase or a VIP message instead of a
    /// start.
    /// </summary>
    void GameStart()
    {
        switch (dungeonData.Type)
        {
            case GAME_MODE.NORMAL:
                RowDataContainer.StageInfo.DataSegment SelectStage = Singleton<GameManager>.instance.GamedataManager.GetLastSelectDungeonStageData().StageData;

                if (!Singleton<GameManager>.instance.NetdataManager.CheckCurrency(CURRENCY_TYPE.ENERGY, SelectStage.EnergySpend))
                {
                    // CheckStart on the payment manager decides whether its own offer is shown;
                    // only when it returns false does the plain shop prompt appear.
                    if (!Singleton<GameManager>.instance.inductionPaymentManager.CheckStart(InductionPaymentManager.START_TYPE.DATE_ENERGY))
                        Singleton<GameManager>.instance.PopupManager.ShowMessageByCode("Not_Enough_Move_Shop", new object[] { Util.GetCurrencyName(CURRENCY_TYPE.ENERGY), Util.GetCurrencyName(CURRENCY_TYPE.ENERGY) }, delegate { Util.ShowCurrencyShop(CURRENCY_TYPE.ENERGY); }, null, true);
                }
                else if(Singleton<GameManager>.instance.GamedataManager.GetAutoPlayCount() > 0 && !Singleton<GameManager>.instance.NetdataManager.CheckCurrency(CURRENCY_TYPE.GOLD, SelectStage.ContinueGoldSpend))
                {
                    if (!Singleton<GameManager>.instance.inductionPaymentManager.CheckStart(InductionPaymentManager.START_TYPE.DATE_GOLD))
                        Singleton<GameManager>.instance.PopupManager.ShowMessageByCode("Not_Enough_Move_Shop", new object[] { Util.GetCurrencyName(CURRENCY_TYPE.GOLD), Util.GetCurrencyName(CURRENCY_TYPE.GOLD) }, delegate { Util.ShowCurrencyShop(CURRENCY_TYPE.GOLD); }, null, true);
                }
                else
                {
                    Singleton<GameManager>.instance.NetworkManager.GameStartReq(GAME_MODE.NORMAL, SelectCharacterDataList, SelectChatacterActiveSkillList, SelectChatacterPassiveSkillList, SelectChatacterNormalSkillList);
                }
                break;
            case GAME_MODE.TOWER:
                Dictionary<long, LD.Tower> towerDic = Singleton<GameManager>.instance.NetdataManager.GetAccTowerDic();

                RowDataContainer.StageInfo.DataSegment tohStage = Singleton<GameManager>.instance.GamedataManager.GetLastSelectDungeonStageData().StageData;

                int remainCount = Singleton<GameManager>.instance.NetdataManager.GetTowerRemainJoinCount(dungeonData.DungeonID, tohStage.StageID);

                // With daily tower joins left, only energy is checked. With none, an extra entry
                // can be bought up to the VIP re-entry limit.
                if (remainCount > 0)
                {

                    if (!Singleton<GameManager>.instance.NetdataManager.CheckCurrency(CURRENCY_TYPE.ENERGY, tohStage.EnergySpend))
                    {
                        if (!Singleton<GameManager>.instance.inductionPaymentManager.CheckStart(InductionPaymentManager.START_TYPE.DATE_ENERGY))
                            Singleton<GameManager>.instance.PopupManager.ShowMessageByCode("Not_Enough_Move_Shop", new object[] { Util.GetCurrencyName(CURRENCY_TYPE.ENERGY), Util.GetCurrencyName(CURRENCY_TYPE.ENERGY) }, delegate { Util.ShowCurrencyShop(CURRENCY_TYPE.ENERGY); }, null, true);
                    }
                    else
                    {
                        Singleton<GameManager>.instance.NetworkManager.GameStartReq(GAME_MODE.TOWER, SelectCharacterDataList, SelectChatacterActiveSkillList, SelectChatacterPassiveSkillList, SelectChatacterNormalSkillList);
                    }
                }
                else
                {
                    // Extra entries left = the VIP TOH_Re_Enter allowance minus purchases already
                    // made for this stage; a stage with no tower record counts as 0 purchases.
                    int remainRetryCount = towerDic.ContainsKey(dungeonData.DungeonID) && towerDic[dungeonData.DungeonID].stages.ContainsKey(tohStage.StageID) ? Singleton<GameManager>.instance.NetdataManager.GetMyVipData().TOH_Re_Enter - towerDic[dungeonData.DungeonID].stages[tohStage.StageID].charge : Singleton<GameManager>.instance.NetdataManager.GetMyVipData().TOH_Re_Enter;
                    if (remainRetryCount > 0)
                    {
                        int currencyType = TableManager.GetGoodsByCategory(GOODS_CATEGORY.TOWER_RETRY)[0].Currency;
                        int charge = 0;
                        if (towerDic.ContainsKey(dungeonData.DungeonID) && towerDic[dungeonData.DungeonID].stages.ContainsKey(tohStage.StageID))
                        {
                            charge = towerDic[dungeonData.DungeonID].stages[tohStage.StageID].charge;
                        }
                        // The price grows with the purchase number: Price_Min plus Price_Min times
                        // the rate for purchase charge+1 divided by 10000. With Price_Min 100 and
                        // a rate of 20000 that is 100 + 100 × 2 = 300.
                        int price = TableManager.GetGoodsByCategory(GOODS_CATEGORY.TOWER_RETRY)[0].Price_Min + TableManager.GetGoodsByCategory(GOODS_CATEGORY.TOWER_RETRY)[0].Price_Min * (TableManager.GetPriceRate(CURRENCY_TYPE.ENERGY, (charge + 1)) / 10000);

                        Singleton<GameManager>.instance.PopupManager.ShowBuyMessageByCode("Tower_Cannot_Enter", currencyType, price, null, delegate
                        {
                            if (!Singleton<GameManager>.instance.NetdataManager.CheckCurrency(currencyType, price))
                            {
                                Singleton<GameManager>.instance.PopupManager.ShowMessageByCode("Not_Enough_Move_Shop", new object[] { Util.GetCurrencyName(currencyType), Util.GetCurrencyName(currencyType) }, delegate { Util.ShowCurrencyShop(currencyType); }, null, true);
                            }
                            else
                            {
                                // Buying does not start the game; towerSkipCallBack stores the new
                                // count and refreshes the labels, and the player then presses
                                // enter again.
                                LD.EFTowerEnterBuy.Req tempReq = new LD.EFTowerEnterBuy.Req();
                                tempReq.stageIdx = Singleton<GameManager>.instance.GamedataManager.GetLastSelectDungeonStageData().StageData.StageID;
                                tempReq.SetCallBack(towerSkipCallBack);
                                Singleton<GameManager>.instance.NetworkManager.Send(NetworkManager.HTTPServerType.ServerType_Game, tempReq, false);
                            }
                        }, null, true);
                    }
                    else
                    {
                        Util.ShowCannotAbleVipButton(VIP_ABLE_BUTTON.TOH_RE_ENTER, new object[] { remainRetryCount });
                    }
                }
                break;

            case GAME_MODE.IMMORTAL:
                RowDataContainer.StageInfo.DataSegment var_the_immortal_SelectStage = Singleton<GameManager>.instance.GamedataManager.GetLastSelectDungeonStageData().StageData;

                if (!CheckImmortalStart())
                    return;

                // A paid re-entry is bought first, with GameStart passed as the callback, so this
                // method runs again once the purchase is done.
                if (Singleton<GameManager>.instance.NetdataManager.IsReJoinBuyAbleImmortal(var_the_immortal_SelectStage.StageOrder))
                {
                    Singleton<GameManager>.instance.NetworkManager.ImmortalRetryBuy(var_the_immortal_SelectStage.StageOrder, GameStart);
                    break;
                }

                if (Util.CheckJewelEnoughStash(true))
                {
                    if (!Singleton<GameManager>.instance.NetdataManager.CheckCurrency(CURRENCY_TYPE.ENERGY, var_the_immortal_SelectStage.EnergySpend))
                    {
                        if (!Singleton<GameManager>.instance.inductionPaymentManager.CheckStart(InductionPaymentManager.START_TYPE.DATE_ENERGY))
                            Singleton<GameManager>.instance.PopupManager.ShowMessageByCode("Not_Enough_Move_Shop", new object[] { Util.GetCurrencyName(CURRENCY_TYPE.ENERGY), Util.GetCurrencyName(CURRENCY_TYPE.ENERGY) }, delegate { Util.ShowCurrencyShop(CURRENCY_TYPE.ENERGY); }, null, true);
                    }
                    else
                        Singleton<GameManager>.instance.NetworkManager.GameStartReq(GAME_MODE.IMMORTAL, SelectCharacterDataList, SelectChatacterActiveSkillList, SelectChatacterPassiveSkillList, SelectChatacterNormalSkillList, changeImmortalJumpStep);
                }

                break;

            case GAME_MODE.ST_DUNGEON:
                RowDataContainer.Goods.DataSegment tmpSpecialDungeonTicket = TableManager.GetGoodsByCategory(GOODS_CATEGORY.SPECIAL_ENTER)[0];
                int specialCurrency = tmpSpecialDungeonTicket.Currency;
                int specialPrice = Singleton<GameManager>.instance.NetdataManager.GetGoodsPrice(tmpSpecialDungeonTicket);

                int remain = Singleton<GameManager>.instance.NetdataManager.GetWeeklyTotalEnterLeftCount(dungeonData.DungeonID);
                int able = Singleton<GameManager>.instance.NetdataManager.GetWeeklyRejoinAbleCount(dungeonData.DungeonID);

                // With no entries left this week, re-entry tickets can be bought while able is
                // above zero; otherwise the VIP limit message appears. TicketBuyCallBack only
                // refreshes the info, and no game starts here.
                if (remain <= 0)
                {
                    if (able > 0)
                    {
                        Singleton<GameManager>.instance.PopupManager.ShowBuyMessageByCode("Ancient_Dungeon_Retry", specialCurrency, specialPrice, new object[] { able.ToString() }, delegate
                        {
                            LD.EFAncientGameTicketBuy.Req tempReq = new LD.EFAncientGameTicketBuy.Req();
                            tempReq.dgIdx = (int)dungeonData.DungeonID;
                            tempReq.SetCallBack(TicketBuyCallBack);
                            Singleton<GameManager>.instance.NetworkManager.Send(NetworkManager.HTTPServerType.ServerType_Game, tempReq, false);
                        }, null, true);
                    }

                    if (able <= 0)
                    {
                        Util.ShowCannotAbleVipButton(VIP_ABLE_BUTTON.WEEKLY_RE_ENTER_COUNT, new object[] { able });
                    }
                }
                else
                {
                    RowDataContainer.StageInfo.DataSegment SpecialStage = Singleton<GameManager>.instance.GamedataManager.GetLastSelectDungeonStageData().StageData;

                    if (!Singleton<GameManager>.instance.NetdataManager.CheckCurrency(CURRENCY_TYPE.ENERGY, SpecialStage.EnergySpend))
                    {
                        if (!Singleton<GameManager>.instance.inductionPaymentManager.CheckStart(InductionPaymentManager.START_TYPE.DATE_ENERGY))
                            Singleton<GameManager>.instance.PopupManager.ShowMessageByCode("Not_Enough_Move_Shop", new object[] { Util.GetCurrencyName(CURRENCY_TYPE.ENERGY), Util.GetCurrencyName(CURRENCY_TYPE.ENERGY) }, delegate { Util.ShowCurrencyShop(CURRENCY_TYPE.ENERGY); }, null, true);
                    }
                    else
                        Singleton<GameManager>.instance.NetworkManager.GameStartReq(GAME_MODE.ST_DUNGEON, SelectCharacterDataList, SelectChatacterActiveSkillList, SelectChatacterPassiveSkillList, SelectChatacterNormalSkillList);
                }
                break;

            case GAME_MODE.PVP:

                if (PVPReadyPanel.selectPVPMember != null)
                {
                    // Matches are closed from Sunday after 21:59 to Monday before 04:00 local
                    // time: Sunday 22:30 and Monday 03:59 are blocked, Sunday 21:30 is not. The &&
                    // binds tighter than ||, which gives these two windows.
                    if (Singleton<GameManager>.instance.NetdataManager.GetLocalTime().DayOfWeek == System.DayOfWeek.Sunday
                        && Singleton<GameManager>.instance.NetdataManager.GetLocalTime().Hour > 21 || (Singleton<GameManager>.instance.NetdataManager.GetLocalTime().DayOfWeek == System.DayOfWeek.Monday && Singleton<GameManager>.instance.NetdataManager.GetLocalTime().Hour < 4))
                    {
                        Singleton<GameManager>.instance.PopupManager.ShowMessageByCode("PvP_Wait_New", new object[] { Util.GetDungeonTypeString(GAME_MODE.PVP) });
                    }
                    else
                    {
                        if (Singleton<GameManager>.instance.NetdataManager.GetPvP().ticket == 0)
                        {
                            // ShowCannotAbleVipButton reports whether the action is blocked by VIP
                            // limits; the purchase prompt is shown only when it is not.
                            bool cancel = Util.ShowCannotAbleVipButton(VIP_ABLE_BUTTON.PVP_RE_ENTER);
                            if (!cancel)
                            {
                                RowDataContainer.Goods.DataSegment[] tmpTicketData = TableManager.GetGoodsByCategory(GOODS_CATEGORY.PVP_TICKET);
                                RowDataContainer.VIP.DataSegment myVipInfoData = Singleton<GameManager>.instance.NetdataManager.GetMyVipData();
                                Singleton<GameManager>.instance.PopupManager.ShowMessageByCode("PvP_Add_Buy", new object[] { Singleton<GameManager>.instance.NetdataManager.GetGoodsPrice(tmpTicketData[0]).ToString(), Singleton<GameManager>.instance.NetdataManager.GetVipInfoLeftValue(GOODS_CATEGORY.PVP_TICKET).ToString(), myVipInfoData.PvP_Re_Enter.ToString() }, delegate
                                {
                                    if (!Singleton<GameManager>.instance.NetdataManager.CheckCurrency(tmpTicketData[0].Currency, Singleton<GameManager>.instance.NetdataManager.GetGoodsPrice(tmpTicketData[0])))
                                    {
                                        Singleton<GameManager>.instance.PopupManager.ShowMessageByCode("Not_Enough_Move_Shop", new object[] { Util.GetCurrencyName(tmpTicketData[0].Currency), Util.GetCurrencyName(tmpTicketData[0].Currency) }, delegate { Util.ShowCurrencyShop(tmpTicketData[0].Currency); }, null, true);
                                    }
                                    else
                                        Singleton<GameManager>.instance.NetworkManager.GameStartReq(GAME_MODE.PVP, SelectCharacterDataList, SelectChatacterActiveSkillList, SelectChatacterPassiveSkillList, SelectChatacterNormalSkillList);
                                }, null, true);
                            }
                        }
                        else
                            Singleton<GameManager>.instance.NetworkManager.GameStartReq(GAME_MODE.PVP, SelectCharacterDataList, SelectChatacterActiveSkillList, SelectChatacterPassiveSkillList, SelectChatacterNormalSkillList);
                    }
                }
                else
                {
                    Singleton<GameManager>.instance.NetworkManager.GameStartReq(GAME_MODE.GUILD_DUNGEON, SelectCharacterDataList, SelectChatacterActiveSkillList, SelectChatacterPassiveSkillList, SelectChatacterNormalSkillList);
                }
                break;

            case GAME_MODE.MULTI_PVP:
                if (MultiPVPReadyPanel.selectPVPMember != null)
                {
                    if (Singleton<GameManager>.instance.NetdataManager.GetLocalTime().DayOfWeek == System.DayOfWeek.Sunday
                        && Singleton<GameManager>.instance.NetdataManager.GetLocalTime().Hour > 21 || (Singleton<GameManager>.instance.NetdataManager.GetLocalTime().DayOfWeek == System.DayOfWeek.Monday && Singleton<GameManager>.instance.NetdataManager.GetLocalTime().Hour < 4))
                    {
                        Singleton<GameManager>.instance.PopupManager.ShowMessageByCode("PvP_Wait_New", new object[] { Util.GetDungeonTypeString(GAME_MODE.MULTI_PVP) });
                    }
                    else
                    {

                        if (Singleton<GameManager>.instance.NetdataManager.GetMultiPvP().ticket == 0)
                        {
                            bool cancel = Util.ShowCannotAbleVipButton(VIP_ABLE_BUTTON.MULTI_PVP_RE_ENTER);
                            if (!cancel)
                            {
                                RowDataContainer.Goods.DataSegment[] tmpTicketData = TableManager.GetGoodsByCategory(GOODS_CATEGORY.MULTI_PVP_TICKET);
                                RowDataContainer.VIP.DataSegment myVipInfoData = Singleton<GameManager>.instance.NetdataManager.GetMyVipData();
                                Singleton<GameManager>.instance.PopupManager.ShowMessageByCode("TeamPvP_Add_Buy", new object[] { Singleton<GameManager>.instance.NetdataManager.GetGoodsPrice(tmpTicketData[0]).ToString(), Singleton<GameManager>.instance.NetdataManager.GetVipInfoLeftValue(GOODS_CATEGORY.MULTI_PVP_TICKET).ToString(), myVipInfoData.TeamPvP_Re_Enter.ToString() }, delegate
                                {
                                    if (!Singleton<GameManager>.instance.NetdataManager.CheckCurrency(tmpTicketData[0].Currency, Singleton<GameManager>.instance.NetdataManager.GetGoodsPrice(tmpTicketData[0])))
                                    {
                                        Singleton<GameManager>.instance.PopupManager.ShowMessageByCode("Not_Enough_Move_Shop", new object[] { Util.GetCurrencyName(tmpTicketData[0].Currency), Util.GetCurrencyName(tmpTicketData[0].Currency) }, delegate { Util.ShowCurrencyShop(tmpTicketData[0].Currency); }, null, true);
                                    }
                                    else
                                    {
                                        List<LD.Character> teamCharacterList = new List<LD.Character>();
                                        List<int> saveCharacterGrp = new List<int>();
                                        Dictionary<int, List<long>> tmpActiveSkillList = new Dictionary<int, List<long>>();
                                        Dictionary<int, List<long>> tmpPassiveSkillList = new Dictionary<int, List<long>>();
                                        Dictionary<int, long> tmpNormalSkillList = new Dictionary<int, long>();

                                        // Starting a multi-PVP match switches the team index to 1
                                        // and builds the request from the saved team-1
                                        // preferences, not from the in-memory team shown on the
                                        // panel.
                                        Singleton<GameManager>.instance.GamedataManager.SetSelectMultiPVPTeamIndex(1);

                                        foreach (string saveChar in Singleton<GameManager>.instance.GamedataManager.GetSaveCharacterListPlayerPrefData(Singleton<GameManager>.instance.GamedataManager.GetLastSelectDungeonStageData().DungeonData.DungeonID.ToString() + "1"))
                                        {
                                            int charIndex = int.Parse(saveChar);

                                            saveCharacterGrp.Add(charIndex);

                                            LD.Character charData = Singleton<GameManager>.instance.NetdataManager.GetCharacter(charIndex);
                                            teamCharacterList.Add(charData);

                                            tmpActiveSkillList.Add(charIndex, new List<long>());
                                            tmpPassiveSkillList.Add(charIndex, new List<long>());

                                            RowDataContainer.Char_Skill.DataSegment[] charSkills = TableManager.GetCharSkillsByBelowGrade(charIndex, charData.grade);
                                            for (int i = 0; i < charSkills.Length; i++)
                                            {
                                                // 액티브 스킬
                                                if (charSkills[i].SkillType == LD.Protocol.Enum.CharSkillTypeInt.Skill)
                                                {
                                                    // Only the normal-attack ID is taken from the table,
                                                    // at level 1. Every non-skill row is treated as
                                                    // passive, and the saved skill entries, zeros
                                                    // included, become the active list.
                                                    LDSkillProperty skillProperty = new LDSkillProperty(charSkills[i].skill_index, 1);

                                                    if (skillProperty.SkillType == SKILL_TYPE.SKILL_NORMALATTACK)
                                                        tmpNormalSkillList.Add(charIndex, skillProperty.SkillID);
                                                }
                                                // 패시브 스킬
                                                else
                                                {
                                                    tmpPassiveSkillList[charIndex].Add(charSkills[i].skill_index);
                                                }


                                            }

                                            foreach (string saveSkill in Singleton<GameManager>.instance.GamedataManager.GetSaveSkillPlayerPrefData(charIndex))
                                            {
                                                long skillIndex = long.Parse(saveSkill);
                                                tmpActiveSkillList[charIndex].Add(skillIndex);
                                            }

                                        }

                                        Singleton<GameManager>.instance.NetworkManager.GameStartReq(GAME_MODE.MULTI_PVP, teamCharacterList, tmpActiveSkillList, tmpPassiveSkillList, tmpNormalSkillList);
                                    }
                                }, null, true);
                            }
                        }
                        else
                        {
                            List<LD.Character> teamCharacterList = new List<LD.Character>();
                            List<int> saveCharacterGrp = new List<int>();
                            Dictionary<int, List<long>> tmpActiveSkillList = new Dictionary<int, List<long>>();
                            Dictionary<int, List<long>> tmpPassiveSkillList = new Dictionary<int, List<long>>();
                            Dictionary<int, long> tmpNormalSkillList = new Dictionary<int, long>();

                            Singleton<GameManager>.instance.GamedataManager.SetSelectMultiPVPTeamIndex(1);

                            foreach (string saveChar in Singleton<GameManager>.instance.GamedataManager.GetSaveCharacterListPlayerPrefData(Singleton<GameManager>.instance.GamedataManager.GetLastSelectDungeonStageData().DungeonData.DungeonID.ToString() + "1"))
                            {
                                int charIndex = int.Parse(saveChar);

                                saveCharacterGrp.Add(charIndex);

                                LD.Character charData = Singleton<GameManager>.instance.NetdataManager.GetCharacter(charIndex);
                                teamCharacterList.Add(charData);

                                tmpActiveSkillList.Add(charIndex, new List<long>());
                                tmpPassiveSkillList.Add(charIndex, new List<long>());

                                RowDataContainer.Char_Skill.DataSegment[] charSkills = TableManager.GetCharSkillsByBelowGrade(charIndex, charData.grade);
                                for (int i = 0; i < charSkills.Length; i++)
                                {
                                    // 액티브 스킬
                                    if (charSkills[i].SkillType == LD.Protocol.Enum.CharSkillTypeInt.Skill)
                                    {
                                        LDSkillProperty skillProperty = new LDSkillProperty(charSkills[i].skill_index, 1);

                                        if (skillProperty.SkillType == SKILL_TYPE.SKILL_NORMALATTACK)
                                            tmpNormalSkillList.Add(charIndex, skillProperty.SkillID);
                                    }
                                    // 패시브 스킬
                                    else
                                    {
                                        tmpPassiveSkillList[charIndex].Add(charSkills[i].skill_index);
                                    }


                                }

                                foreach (string saveSkill in Singleton<GameManager>.instance.GamedataManager.GetSaveSkillPlayerPrefData(charIndex))
                                {
                                    long skillIndex = long.Parse(saveSkill);
                                    tmpActiveSkillList[charIndex].Add(skillIndex);
                                }

                            }

                            Singleton<GameManager>.instance.NetworkManager.GameStartReq(GAME_MODE.MULTI_PVP, teamCharacterList, tmpActiveSkillList, tmpPassiveSkillList, tmpNormalSkillList);
                        }
                    }
                }
                else
                {
                    Singleton<GameManager>.instance.NetworkManager.GameStartReq(GAME_MODE.GUILD_DUNGEON, SelectCharacterDataList, SelectChatacterActiveSkillList, SelectChatacterPassiveSkillList, SelectChatacterNormalSkillList);
                }
                break;

            case GAME_MODE.SPIRIT_SANCTUM:
                Singleton<GameManager>.instance.NetworkManager.GameStartReq(GAME_MODE.SPIRIT_SANCTUM, SelectCharacterDataList, SelectChatacterActiveSkillList, SelectChatacterPassiveSkillList, SelectChatacterNormalSkillList);
                break;

            case GAME_MODE.FRIEND_BOSS:
                // A boss with 60 seconds or less remaining is treated as ended, and no entry is
                // attempted.
                if (Singleton<GameManager>.instance.NetdataManager.GetRemainSecondsFromSelectedDungeonData() <= 60)
                {
                    Singleton<GameManager>.instance.PopupManager.ShowMessageByCode("__friend_boss_end", null, null, null, true);
                }
                else
                {
                    bool isRetry = Singleton<GameManager>.instance.NetdataManager.GetJoinCountFromSelectedFriendDungeonData() > 0;
                    List<RowDataContainer.Goods.DataSegment> spendCurrencyList = new List<RowDataContainer.Goods.DataSegment>(TableManager.GetGoodsByCategory(isRetry ? GOODS_CATEGORY.FRIEND_BOSS_ENTER : GOODS_CATEGORY.FRIEND_BOSS_ENTER_FREE));

                    // Checks each cost row in order. The first unaffordable currency shows a
                    // message (a plain notice if no shop sells it) and stops; the request is sent
                    // only when every row is affordable.
                    System.Action startFriendshipDungeon = delegate
                    {
                        foreach (RowDataContainer.Goods.DataSegment spendCurrency in spendCurrencyList.ToArray())
                        {
                            RowDataContainer.Goods.DataSegment lackCurrency = spendCurrency;
                            string currencyName = Util.GetCurrencyName(lackCurrency.Currency);
                            if (!Singleton<GameManager>.instance.NetdataManager.CheckCurrency(lackCurrency.Currency, Singleton<GameManager>.instance.NetdataManager.GetGoodsPrice(lackCurrency)))
                            {
                                if (!Util.IsCurrencyShop(lackCurrency.Currency))
                                {
                                    Singleton<GameManager>.instance.PopupManager.ShowMessageByCode("Not_Enough_Capital", new object[] { currencyName }, null, null, true);
                                }
                                else if (lackCurrency.Currency == CURRENCY_TYPE.ENERGY && !Singleton<GameManager>.instance.inductionPaymentManager.CheckStart(InductionPaymentManager.START_TYPE.DATE_ENERGY))
                                {
                                    Singleton<GameManager>.instance.PopupManager.ShowMessageByCode("Not_Enough_Move_Shop", new object[] { Util.GetCurrencyName(CURRENCY_TYPE.ENERGY), Util.GetCurrencyName(CURRENCY_TYPE.ENERGY) }, delegate { Util.ShowCurrencyShop(CURRENCY_TYPE.ENERGY); }, null, true);
                                }
                                else
                                {
                                    Singleton<GameManager>.instance.PopupManager.ShowMessageByCode("Not_Enough_Move_Shop", new object[] { Util.GetCurrencyName(lackCurrency.Currency), Util.GetCurrencyName(lackCurrency.Currency) }, delegate { Util.ShowCurrencyShop(lackCurrency.Currency); }, null, true);
                                }
                                return;
                            }
                        }

                        Singleton<GameManager>.instance.NetworkManager.GameStartReq(GAME_MODE.FRIEND_BOSS, SelectCharacterDataList, SelectChatacterActiveSkillList, SelectChatacterPassiveSkillList, SelectChatacterNormalSkillList);
                    };

                    // Retries confirm first, showing the DIA price from the paid goods list; the
                    // first entry starts at once.
                    if (isRetry)
                    {
                        Singleton<GameManager>.instance.PopupManager.ShowMessageByCode("Friend_Dungeon_Retry", new object[] { Singleton<GameManager>.instance.NetdataManager.GetGoodsPrice(spendCurrencyList.Find(x => x.Currency == CURRENCY_TYPE.DIA)).ToString() }, startFriendshipDungeon, null, true);
                    }
                    else
                    {
                        startFriendshipDungeon();
                    }
                }
                break;

            case GAME_MODE.WEEKLY:
                RowDataContainer.StageInfo.DataSegment ancientStage = Singleton<GameManager>.instance.GamedataManager.GetLastSelectDungeonStageData().StageData;

                if (!Singleton<GameManager>.instance.NetdataManager.CheckCurrency(CURRENCY_TYPE.ENERGY, ancientStage.EnergySpend))
                {
                    if (!Singleton<GameManager>.instance.inductionPaymentManager.CheckStart(InductionPaymentManager.START_TYPE.DATE_ENERGY))
                        Singleton<GameManager>.instance.PopupManager.ShowMessageByCode("Not_Enough_Move_Shop", new object[] { Util.GetCurrencyName(CURRENCY_TYPE.ENERGY), Util.GetCurrencyName(CURRENCY_TYPE.ENERGY) }, delegate { Util.ShowCurrencyShop(CURRENCY_TYPE.ENERGY); }, null, true);
                }
                else
                    Singleton<GameManager>.instance.NetworkManager.GameStartReq(GAME_MODE.WEEKLY, SelectCharacterDataList, SelectChatacterActiveSkillList, SelectChatacterPassiveSkillList, SelectChatacterNormalSkillList);
                break;

            default:
                Singleton<GameManager>.instance.NetworkManager.GameStartReq(GAME_MODE.GUILD_DUNGEON, SelectCharacterDataList, SelectChatacterActiveSkillList, SelectChatacterPassiveSkillList, SelectChatacterNormalSkillList);
                break;
        }


    }
    /// <summary>
    /// Skips the battle: immortal stages and the spirit sanctum store the team and skills in the
    /// game data, set the dungeon mode, and send a skip request whose callback belongs to the
    /// network layer.
    /// </summary>
    void StraightGameStart()
    {
        switch(dungeonData.Type)
        {
            case GAME_MODE.IMMORTAL:
                RowDataContainer.StageInfo.DataSegment var_the_immortal_SelectStage = Singleton<GameManager>.instance.GamedataManager.GetLastSelectDungeonStageData().StageData;

                if (!CheckImmortalStart())
                    return;

                if (Singleton<GameManager>.instance.NetdataManager.IsReJoinBuyAbleImmortal(var_the_immortal_SelectStage.StageOrder))
                {
                    // Like GameStart, a paid re-entry is bought first and this method is passed as
                    // the callback so it runs again afterwards.
                    Singleton<GameManager>.instance.NetworkManager.ImmortalRetryBuy(var_the_immortal_SelectStage.StageOrder, StraightGameStart);
                    break;
                }

                if (Util.CheckJewelEnoughStash(true))
                {
                    if (!Singleton<GameManager>.instance.NetdataManager.CheckCurrency(CURRENCY_TYPE.ENERGY, var_the_immortal_SelectStage.EnergySpend))
                    {
                        Singleton<GameManager>.instance.PopupManager.ShowMessageByCode("Not_Enough_Move_Shop", new object[] { Util.GetCurrencyName(CURRENCY_TYPE.ENERGY), Util.GetCurrencyName(CURRENCY_TYPE.ENERGY) }, delegate { Util.ShowCurrencyShop(CURRENCY_TYPE.ENERGY); }, null, true);
                    }
                    else
                    {
                        // The team and its skills are stored before the skip request, under the
                        // stage ID as the key, with the current skill maps.
                        List<int> tokGrp = new List<int>();

                        foreach (LD.Character tokChar in SelectCharacterDataList)
                        {
                            tokGrp.Add(tokChar.charGrp);
                        }

                        Singleton<GameManager>.instance.GamedataManager.SetSelectCharacterList(tokGrp.ToArray(), var_the_immortal_SelectStage.StageID.ToString());
                        Singleton<GameManager>.instance.GamedataManager.SetSelectCharacterSkillList(tokGrp, SelectChatacterActiveSkillList, SelectChatacterPassiveSkillList, SelectChatacterNormalSkillList);

                        Singleton<GameManager>.instance.GamedataManager.SetDungeonMode(GAME_MODE.IMMORTAL);

                        LD.EFImmortalGameSkip.Req tempReq = new LD.EFImmortalGameSkip.Req();
                        tempReq.stageIdx = var_the_immortal_SelectStage.StageID;
                        tempReq.SetCallBack(Singleton<GameManager>.instance.NetworkManager.ImmortalGameSkipCallback);
                        Singleton<GameManager>.instance.NetworkManager.Send(NetworkManager.HTTPServerType.ServerType_Game, tempReq, false);
                    }
                }

                break;

            case GAME_MODE.SPIRIT_SANCTUM:
                RowDataContainer.StageInfo.DataSegment SelectStage = Singleton<GameManager>.instance.GamedataManager.GetLastSelectDungeonStageData().StageData;

                int currencyType = (int)TableManager.GetFixCByParameter("SPIRIT_SANCTUM_NEED_CURRENCY").Value;
                int currencyValue = (int)TableManager.GetFixCByParameter("SPIRIT_SANCTUM_NEED_SKIPTICKET_" + SelectStage.StageOrder).Value;

                // 스킵권 체크
                if(currencyType == CURRENCY_TYPE.SKIP_TICKET)
                    if (!IsSkipTicketCheck((int)TableManager.GetFixCByParameter("SPIRIT_SANCTUM_NEED_SKIPTICKET_" + SelectStage.StageOrder).Value))
                        return;

                if (!Singleton<GameManager>.instance.NetdataManager.CheckCurrency(currencyType, currencyValue))
                {
                    Singleton<GameManager>.instance.PopupManager.ShowMessageByCode("Not_Enough_Move_Shop", new object[] { Util.GetCurrencyName(currencyType), Util.GetCurrencyName(currencyType) }, delegate { Util.ShowCurrencyShop(currencyType); }, null, true);
                }
                else
                {
                    Singleton<GameManager>.instance.PopupManager.ShowBuyMessageByCode("Sanctum_Skip_Warning", currencyType, currencyValue, null, delegate
                    {
                        List<int> tokGrp = new List<int>();

                        foreach (LD.Character tokChar in SelectCharacterDataList)
                        {
                            tokGrp.Add(tokChar.charGrp);
                        }

                        Singleton<GameManager>.instance.GamedataManager.SetSelectCharacterList(tokGrp.ToArray(), SelectStage.StageID.ToString());
                        Singleton<GameManager>.instance.GamedataManager.SetSelectCharacterSkillList(tokGrp, SelectChatacterActiveSkillList, SelectChatacterPassiveSkillList, SelectChatacterNormalSkillList);

                        Singleton<GameManager>.instance.GamedataManager.SetDungeonMode(GAME_MODE.SPIRIT_SANCTUM);

                        LD.EFSanctumSkip.Req tempReq = new LD.EFSanctumSkip.Req();
                        tempReq.stageIdx = SelectStage.StageID;
                        // The skip request names the opponent from the stored sanctum data, so
                        // that data must be loaded before this point.
                        tempReq.opUid = Singleton<GameManager>.instance.GamedataManager.GetSpiritSanctumLickAck().opponent.uid;
                        tempReq.SetCallBack(Singleton<GameManager>.instance.NetworkManager.SanctumGameSkipCallback);
                        Singleton<GameManager>.instance.NetworkManager.Send(NetworkManager.HTTPServerType.ServerType_Game, tempReq, false);
                    }, null, true);
                }
                break;
        }
    }

    /// <summary>
    /// Removes one character and all its skill entries; removing something that is absent does
    /// nothing.
    /// </summary>
    public void SelectCharaterListDataInit(LD.Character characterData)
    {
        SelectCharacterDataList.Remove(characterData);
        SelectChatacterActiveSkillList.Remove(characterData.charGrp);
        SelectChatacterPassiveSkillList.Remove(characterData.charGrp);
        SelectChatacterNormalSkillList.Remove(characterData.charGrp);
    }



    /// <summary>
    /// Drops the remembered card's character from the team and reopens team selection with the
    /// reduced team.
    /// </summary>
    public void TeamCancel()
    {
        LD.Character characterData = (LD.Character)SelectCharacterGO.GetComponent<ExtraObjectScript>().data;
        
        if (characterData != null)
            SelectCharaterListDataInit(characterData);
        
        Singleton<GameManager>.instance.UIManager.ShowPanel(UI_PANEL.ENTER_TEAM_SELECT_PANEL, new object[] { SelectCharacterDataList, SelectChatacterActiveSkillList, SelectChatacterPassiveSkillList, SelectChatacterNormalSkillList, EnterTeamSelectPanel.SELECT_TYPE.CHARACTER });
    }

    /// <summary>
    /// Shows the entry counters only for tower and special dungeons, a title for weekly dungeons,
    /// and the recommendation text for normal stages. It starts from all hidden, so switching modes
    /// leaves nothing stale.
    /// </summary>
    void UpdateTowerInfoGroup()
    {
        towerInfoGroup.SetActive(false);
        recommendLabel.gameObject.SetActive(false);
        switch (dungeonData.Type)
        {
            case GAME_MODE.TOWER:
                towerInfoGroup.SetActive(true);
                RowDataContainer.StageInfo.DataSegment tohStage = Singleton<GameManager>.instance.GamedataManager.GetSelectStage(dungeonData.Type);

                int remainCount = Singleton<GameManager>.instance.NetdataManager.GetTowerRemainJoinCount(dungeonData.DungeonID, tohStage.StageID);
                int addedRemainCount = Singleton<GameManager>.instance.NetdataManager.GetTowerAddedRemainJoinCount(dungeonData.DungeonID, tohStage.StageID);

                towerEnterCountLabel.text = TableManager.ParseUICode("Tower_Remain_Ticket", false).Format(remainCount.ToString(), addedRemainCount.ToString());

                break;

            case GAME_MODE.ST_DUNGEON:
                towerInfoGroup.SetActive(true);
                RowDataContainer.StageInfo.DataSegment spStage = Singleton<GameManager>.instance.GamedataManager.GetSelectStage(dungeonData.Type);

                int remainJoinCount = Singleton<GameManager>.instance.NetdataManager.GetWeeklyTotalEnterLeftCount(spStage.DungeonID);
                int remainBuyCount = Singleton<GameManager>.instance.NetdataManager.GetWeeklyRejoinAbleCount(spStage.DungeonID);

                towerEnterCountLabel.text = TableManager.ParseUICode("Tower_Remain_Ticket", false).Format(remainJoinCount.ToString(), remainBuyCount.ToString());

                break;

            case GAME_MODE.WEEKLY:
                towerInfoGroup.SetActive(true);
                towerEnterCountLabel.text = string.Empty;
                towerTitleLabel.text = TableManager.ParseUICode("Ancient_Dungeon_UI_3");
                break;

            case GAME_MODE.NORMAL:
                recommendLabel.gameObject.SetActive(true);
                recommendLabel.text = GetRecommendString(Singleton<GameManager>.instance.GamedataManager.GetSelectStage(dungeonData.Type));
                break;
        }
    }

    /// <summary>
    /// Builds recommendation lines only for easy stages: attribute, level and character class, each
    /// present only when its value is set. Attribute and level lines end in a newline; other
    /// difficulties give an empty string.
    /// </summary>
    string GetRecommendString(RowDataContainer.StageInfo.DataSegment stageInfo)
    {
        StringBuilder retString = new StringBuilder();
        if (stageInfo.StageDifficulty == (int)STAGE_DIFFICULTY.EAZY)
        {
            if (stageInfo.RecommAttribute != (int)ATTRIBUTE.NONE)
            {
                retString.Append(TableManager.ParseUICode("Dungeon_Recommended_UI_01", false).Format(Util.GetAttriduteString((ATTRIBUTE)stageInfo.RecommAttribute)));
                retString.Append("\n");
            }
            if (stageInfo.RecommLevel != 0)
            {
                retString.Append(TableManager.ParseUICode("Dungeon_Recommended_UI_02", false).Format(stageInfo.RecommLevel.ToString()));
                retString.Append("\n");
            }
            if (stageInfo.RecommCharacter != 0)
            {
                // The recommended character is looked up by group index; if the table has no such
                // row, the line is left out.
                RowDataContainer.Char_List.DataSegment tmpCharListData = TableManager.GetChar_ListByCharGroupIndex(stageInfo.RecommCharacter);
                if (tmpCharListData != null)
                {
                    retString.Append(TableManager.ParseUICode("Dungeon_Recommended_UI_03", false).Format(tmpCharListData.ClassName));
                }
            }
        }
        return retString.ToString();
    }

    public void SelectClearTeam()
    {
        Singleton<GameManager>.instance.UIManager.ShowPanel(UI_PANEL.STAGE_CLEAR_TEAM_PANEL, Singleton<GameManager>.instance.GamedataManager.GetSelectStage(dungeonData.Type));
    }

    public void SelectRecommendCharacter()
    {
        Singleton<GameManager>.instance.UIManager.ShowPanel(UI_PANEL.RECOMMEND_CHARACTER_PANEL, Singleton<GameManager>.instance.GamedataManager.GetSelectStage(dungeonData.Type));
    }

    /// <summary>
    /// Entry without playing: the mode is negated in the request to mark a skip, with one run.
    /// Towers with no joins left and special dungeons with no weekly entries go to their purchase
    /// flows instead.
    /// </summary>
    public void SelectSkip()
    {
        RowDataContainer.StageInfo.DataSegment SelectStage = Singleton<GameManager>.instance.GamedataManager.GetLastSelectDungeonStageData().StageData;

        switch (dungeonData.Type)
        {
            case GAME_MODE.NORMAL:
                CheckSkipTicketWithEnergy(SelectStage, delegate { Singleton<GameManager>.instance.NetworkManager.GameStartReq(-GAME_MODE.NORMAL, SelectCharacterDataList, SelectChatacterActiveSkillList, SelectChatacterPassiveSkillList, SelectChatacterNormalSkillList, 1); });
                break;
            case GAME_MODE.TOWER:
                Dictionary<long, LD.Tower> towerDic = Singleton<GameManager>.instance.NetdataManager.GetAccTowerDic();

                int remainCount = Singleton<GameManager>.instance.NetdataManager.GetTowerRemainJoinCount(dungeonData.DungeonID, SelectStage.StageID);

                if (remainCount > 0)
                {
                    CheckSkipTicketWithEnergy(SelectStage, delegate { Singleton<GameManager>.instance.NetworkManager.GameStartReq(-GAME_MODE.TOWER, SelectCharacterDataList, SelectChatacterActiveSkillList, SelectChatacterPassiveSkillList, SelectChatacterNormalSkillList, 1); });
                }
                else
                {
                    int remainRetryCount = towerDic.ContainsKey(dungeonData.DungeonID) && towerDic[dungeonData.DungeonID].stages.ContainsKey(SelectStage.StageID) ? Singleton<GameManager>.instance.NetdataManager.GetMyVipData().TOH_Re_Enter - towerDic[dungeonData.DungeonID].stages[SelectStage.StageID].charge : Singleton<GameManager>.instance.NetdataManager.GetMyVipData().TOH_Re_Enter;
                    if (remainRetryCount > 0)
                    {
                        int currencyType = TableManager.GetGoodsByCategory(GOODS_CATEGORY.TOWER_RETRY)[0].Currency;
                        int charge = 0;
                        if (towerDic.ContainsKey(dungeonData.DungeonID) && towerDic[dungeonData.DungeonID].stages.ContainsKey(SelectStage.StageID))
                        {
                            charge = towerDic[dungeonData.DungeonID].stages[SelectStage.StageID].charge;
                        }
                        int price = TableManager.GetGoodsByCategory(GOODS_CATEGORY.TOWER_RETRY)[0].Price_Min + TableManager.GetGoodsByCategory(GOODS_CATEGORY.TOWER_RETRY)[0].Price_Min * (TableManager.GetPriceRate(CURRENCY_TYPE.ENERGY, (charge + 1)) / 10000);
                        Singleton<GameManager>.instance.PopupManager.ShowBuyMessageByCode("Tower_Cannot_Enter", currencyType, price, null, delegate
                        {
                            if (!Singleton<GameManager>.instance.NetdataManager.CheckCurrency(currencyType, price))
                            {
                                Singleton<GameManager>.instance.PopupManager.ShowMessageByCode("Not_Enough_Move_Shop", new object[] { Util.GetCurrencyName(currencyType), Util.GetCurrencyName(currencyType) }, delegate { Util.ShowCurrencyShop(currencyType); }, null, true);
                            }
                            else
                            {
                                LD.EFTowerEnterBuy.Req tempReq = new LD.EFTowerEnterBuy.Req();
                                tempReq.stageIdx = Singleton<GameManager>.instance.GamedataManager.GetLastSelectDungeonStageData().StageData.StageID;
                                tempReq.SetCallBack(towerSkipCallBack);
                                Singleton<GameManager>.instance.NetworkManager.Send(NetworkManager.HTTPServerType.ServerType_Game, tempReq, false);
                            }
                        }, null, true);
                    }
                    else
                    {
                        Util.ShowCannotAbleVipButton(VIP_ABLE_BUTTON.TOH_RE_ENTER, new object[] { remainRetryCount });
                    }
                }
                break;

            case GAME_MODE.ST_DUNGEON:
                RowDataContainer.Goods.DataSegment tmpSpecialDungeonTicket = TableManager.GetGoodsByCategory(GOODS_CATEGORY.SPECIAL_ENTER)[0];
                int specialCurrency = tmpSpecialDungeonTicket.Currency;
                int specialPrice = Singleton<GameManager>.instance.NetdataManager.GetGoodsPrice(tmpSpecialDungeonTicket);

                int remain = Singleton<GameManager>.instance.NetdataManager.GetWeeklyTotalEnterLeftCount(dungeonData.DungeonID);
                int able = Singleton<GameManager>.instance.NetdataManager.GetWeeklyRejoinAbleCount(dungeonData.DungeonID);

                if (remain <= 0)
                {
                    if (able > 0)
                    {
                        Singleton<GameManager>.instance.PopupManager.ShowBuyMessageByCode("Ancient_Dungeon_Retry", specialCurrency, specialPrice, new object[] { able.ToString() }, delegate
                        {
                            LD.EFAncientGameTicketBuy.Req tempReq = new LD.EFAncientGameTicketBuy.Req();
                            tempReq.dgIdx = (int)dungeonData.DungeonID;
                            tempReq.SetCallBack(TicketBuyCallBack);
                            Singleton<GameManager>.instance.NetworkManager.Send(NetworkManager.HTTPServerType.ServerType_Game, tempReq, false);
                        }, null, true);
                    }
                    if (able <= 0)
                    {
                        Util.ShowCannotAbleVipButton(VIP_ABLE_BUTTON.WEEKLY_RE_ENTER_COUNT, new object[] { able });
                    }
                }
                else
                {
                    CheckSkipTicketWithEnergy(SelectStage, delegate { Singleton<GameManager>.instance.NetworkManager.GameStartReq(-GAME_MODE.ST_DUNGEON, SelectCharacterDataList, SelectChatacterActiveSkillList, SelectChatacterPassiveSkillList, SelectChatacterNormalSkillList); });
                }
                break;

            case GAME_MODE.WEEKLY:
                CheckSkipTicketWithEnergy(SelectStage, delegate { Singleton<GameManager>.instance.NetworkManager.GameStartReq(-GAME_MODE.WEEKLY, SelectCharacterDataList, SelectChatacterActiveSkillList, SelectChatacterPassiveSkillList, SelectChatacterNormalSkillList, 1); });
                break;
            case GAME_MODE.GUILD_DUNGEON:
                CheckSkipTicketWithEnergy(SelectStage, delegate { Singleton<GameManager>.instance.NetworkManager.GameStartReq(-GAME_MODE.GUILD_DUNGEON, SelectCharacterDataList, SelectChatacterActiveSkillList, SelectChatacterPassiveSkillList, SelectChatacterNormalSkillList, 1); });
                break;
        }


    }

    /// <summary>
    /// Checks the skip ticket first (only when the stage is priced in skip tickets), then energy.
    /// The callback runs only when both pass.
    /// </summary>
    void CheckSkipTicketWithEnergy(RowDataContainer.StageInfo.DataSegment SelectStage, System.Action startCallback)
    {
        if (SelectStage.Skip_Price_Type == CURRENCY_TYPE.SKIP_TICKET && !IsSkipTicketCheck(SelectStage.Skip_Price_Count))
        {
            return;
        }

        if (!Singleton<GameManager>.instance.NetdataManager.CheckCurrency(CURRENCY_TYPE.ENERGY, SelectStage.EnergySpend))
        {
            if (!Singleton<GameManager>.instance.inductionPaymentManager.CheckStart(InductionPaymentManager.START_TYPE.DATE_ENERGY))
                Singleton<GameManager>.instance.PopupManager.ShowMessageByCode("Not_Enough_Move_Shop", new object[] { Util.GetCurrencyName(CURRENCY_TYPE.ENERGY), Util.GetCurrencyName(CURRENCY_TYPE.ENERGY) }, delegate { Util.ShowCurrencyShop(CURRENCY_TYPE.ENERGY); }, null, true);
        }
        else if (startCallback != null)
        {
            startCallback();
            startCallback = null;
        }
    }

    /// <summary>
    /// When tickets are short, it offers to buy exactly the shortfall and returns false. Needing 10
    /// with 3 owned buys 7 at Price_Min × 7. The purchase reply refreshes the labels, and the skip
    /// must then be pressed again.
    /// </summary>
    bool IsSkipTicketCheck(int ticketCount)
    {
        if (!Singleton<GameManager>.instance.NetdataManager.CheckCurrency(CURRENCY_TYPE.SKIP_TICKET, ticketCount))
        {
            int ticketBuyCount = ticketCount - Singleton<GameManager>.instance.NetdataManager.GetCurrency(CURRENCY_TYPE.SKIP_TICKET);
            bool cancel = Util.ShowCannotAbleVipButton(VIP_ABLE_BUTTON.SKIP_TICKET_BUY);
            if (!cancel)
            {
                int currencyType = TableManager.GetGoodsByCategory(GOODS_CATEGORY.SKIP_TICKET)[0].Currency;
                int price = TableManager.GetGoodsByCategory(GOODS_CATEGORY.SKIP_TICKET)[0].Price_Min * ticketBuyCount;
                Singleton<GameManager>.instance.PopupManager.ShowBuyMessageByCode("Not_Enough_Skip_Ticket", currencyType, price, new object[] { ticketBuyCount.ToString() }, delegate
                {
                    if (!Singleton<GameManager>.instance.NetdataManager.CheckCurrency(currencyType, price))
                    {
                        Singleton<GameManager>.instance.PopupManager.ShowMessageByCode("Not_Enough_Move_Shop", new object[] { Util.GetCurrencyName(currencyType) }, delegate { Util.ShowCurrencyShop(currencyType); }, null, true);
                    }
                    else
                    {
                        LD.EFSkipTicketBuy.Req tempReq = new LD.EFSkipTicketBuy.Req();
                        tempReq.count = ticketBuyCount;

                        tempReq.SetCallBack(skipCallBack);
                        Singleton<GameManager>.instance.NetworkManager.Send(NetworkManager.HTTPServerType.ServerType_Game, tempReq, false);
                    }
                }, null, true);
            }

            return false;
        }

        return true;
    }

    /// <summary>
    /// Runs several skips in one request, after the VIP gate, the ticket check for the whole count,
    /// and an energy check for stage energy times the count.
    /// </summary>
    public void SelectMultiSkip()
    {
        bool cancel = Util.ShowCannotAbleVipButton(VIP_ABLE_BUTTON.SKIP_TICKET_USE);
        if (!cancel)
        {
            int tempCount = 0;

            if (dungeonData.Type == GAME_MODE.NORMAL)
                tempCount = (int)TableManager.GetFixCByParameter("SKIP_TICKET_COUNT").Value;
            else
            {
                RowDataContainer.StageInfo.DataSegment SelectStage = Singleton<GameManager>.instance.GamedataManager.GetLastSelectDungeonStageData().StageData;
                tempCount = Singleton<GameManager>.instance.NetdataManager.GetTowerRemainJoinCount(dungeonData.DungeonID, SelectStage.StageID);
            }

            if (!IsSkipTicketCheck(tempCount))
                return;

            // Energy must cover every run at once: 6 energy per run with 10 runs needs 60.
            if (Singleton<GameManager>.instance.NetdataManager.GetEnergyCount() < Singleton<GameManager>.instance.GamedataManager.GetLastSelectDungeonStageData().StageData.EnergySpend * tempCount)
            {
                if (!Singleton<GameManager>.instance.inductionPaymentManager.CheckStart(InductionPaymentManager.START_TYPE.DATE_ENERGY))
                    Singleton<GameManager>.instance.PopupManager.ShowMessageByCode("Not_Enough_Energy", delegate { Util.ShowCurrencyShop(CURRENCY_TYPE.ENERGY); }, true);
            }
            else if (dungeonData.Type == GAME_MODE.NORMAL)
            {
                RowDataContainer.StageInfo.DataSegment SelectStage = Singleton<GameManager>.instance.GamedataManager.GetLastSelectDungeonStageData().StageData;

                int useEnergy = SelectStage.EnergySpend * tempCount;
                if (!Singleton<GameManager>.instance.NetdataManager.CheckCurrency(CURRENCY_TYPE.ENERGY, useEnergy))
                {
                    if (!Singleton<GameManager>.instance.inductionPaymentManager.CheckStart(InductionPaymentManager.START_TYPE.DATE_ENERGY))
                        Singleton<GameManager>.instance.PopupManager.ShowMessageByCode("Not_Enough_Move_Shop", new object[] { Util.GetCurrencyName(CURRENCY_TYPE.ENERGY)}, delegate { Util.ShowCurrencyShop(CURRENCY_TYPE.ENERGY); }, null, true);
                }
                else
                {
                    Singleton<GameManager>.instance.NetworkManager.GameStartReq(-GAME_MODE.NORMAL, SelectCharacterDataList, SelectChatacterActiveSkillList, SelectChatacterPassiveSkillList, SelectChatacterNormalSkillList, (int)TableManager.GetFixCByParameter("SKIP_TICKET_COUNT").Value);
                }

                
            }
            else if (dungeonData.Type == GAME_MODE.TOWER)
            {
                Dictionary<long, LD.Tower> towerDic = Singleton<GameManager>.instance.NetdataManager.GetAccTowerDic();

                RowDataContainer.StageInfo.DataSegment SelectStage = Singleton<GameManager>.instance.GamedataManager.GetLastSelectDungeonStageData().StageData;

                // The tower count is read again; with joins left, all of them are skipped in one
                // request. With none, the extra-entry purchase flow from GameStart is offered.
                tempCount = Singleton<GameManager>.instance.NetdataManager.GetTowerRemainJoinCount(dungeonData.DungeonID, SelectStage.StageID);

                if (tempCount > 0)
                {
                    int useEnergy = SelectStage.EnergySpend * tempCount;
                    if (!Singleton<GameManager>.instance.NetdataManager.CheckCurrency(CURRENCY_TYPE.ENERGY, useEnergy))
                    {
                        if (!Singleton<GameManager>.instance.inductionPaymentManager.CheckStart(InductionPaymentManager.START_TYPE.DATE_ENERGY))
                            Singleton<GameManager>.instance.PopupManager.ShowMessageByCode("Not_Enough_Move_Shop", new object[] { Util.GetCurrencyName(CURRENCY_TYPE.ENERGY)}, delegate { Util.ShowCurrencyShop(CURRENCY_TYPE.ENERGY); }, null, true);
                    }
                    else
                    {
                        Singleton<GameManager>.instance.NetworkManager.GameStartReq(-GAME_MODE.TOWER, SelectCharacterDataList, SelectChatacterActiveSkillList, SelectChatacterPassiveSkillList, SelectChatacterNormalSkillList, tempCount);
                    }
                }
                else
                {
                    int remainRetryCount = towerDic.ContainsKey(dungeonData.DungeonID) && towerDic[dungeonData.DungeonID].stages.ContainsKey(SelectStage.StageID) ? Singleton<GameManager>.instance.NetdataManager.GetMyVipData().TOH_Re_Enter - towerDic[dungeonData.DungeonID].stages[SelectStage.StageID].charge : Singleton<GameManager>.instance.NetdataManager.GetMyVipData().TOH_Re_Enter;
                    if (remainRetryCount > 0)
                    {
                        int currencyType = TableManager.GetGoodsByCategory(GOODS_CATEGORY.TOWER_RETRY)[0].Currency;
                        int charge = 0;
                        if (towerDic.ContainsKey(dungeonData.DungeonID) && towerDic[dungeonData.DungeonID].stages.ContainsKey(SelectStage.StageID))
                        {
                            charge = towerDic[dungeonData.DungeonID].stages[SelectStage.StageID].charge;
                        }
                        int price = TableManager.GetGoodsByCategory(GOODS_CATEGORY.TOWER_RETRY)[0].Price_Min + TableManager.GetGoodsByCategory(GOODS_CATEGORY.TOWER_RETRY)[0].Price_Min * (TableManager.GetPriceRate(CURRENCY_TYPE.ENERGY, (charge + 1)) / 10000);
                        Singleton<GameManager>.instance.PopupManager.ShowBuyMessageByCode("Tower_Cannot_Enter", currencyType, price, null, delegate
                        {
                            if (!Singleton<GameManager>.instance.NetdataManager.CheckCurrency(currencyType, price))
                            {
                                Singleton<GameManager>.instance.PopupManager.ShowMessageByCode("Not_Enough_Move_Shop", new object[] { Util.GetCurrencyName(currencyType), Util.GetCurrencyName(currencyType) }, delegate { Util.ShowCurrencyShop(currencyType); }, null, true);
                            }
                            else
                            {
                                LD.EFTowerEnterBuy.Req tempReq = new LD.EFTowerEnterBuy.Req();
                                tempReq.stageIdx = Singleton<GameManager>.instance.GamedataManager.GetLastSelectDungeonStageData().StageData.StageID;
                                tempReq.SetCallBack(towerSkipCallBack);
                                Singleton<GameManager>.instance.NetworkManager.Send(NetworkManager.HTTPServerType.ServerType_Game, tempReq, false);
                            }
                        }, null, true);
                    }
                    else
                    {
                        Util.ShowCannotAbleVipButton(VIP_ABLE_BUTTON.TOH_RE_ENTER, new object[] { remainRetryCount });
                    }
                }
            }
        }
    }


    /// <summary>
    /// True when no level warning is needed: the stage has no recommended level, a normal stage's
    /// order is within the cleared stage count, or the tower stage already has a record. Otherwise
    /// the team's truncated average level is compared with Recommlv.
    /// </summary>
    bool IsRocommanLevelCheck()
    {
        RowDataContainer.StageInfo.DataSegment curStageData = Singleton<GameManager>.instance.GamedataManager.GetLastSelectDungeonStageData().StageData;

        if (curStageData.Recommlv == 0)
            return true;

        switch (Singleton<GameManager>.instance.GamedataManager.GetLastSelectDungeonStageData().DungeonData.Type)
        {
            case GAME_MODE.NORMAL:
                if (Singleton<GameManager>.instance.NetdataManager.GetStageByDungeonID(curStageData.DungeonID) != null && Singleton<GameManager>.instance.NetdataManager.GetStageByDungeonID(curStageData.DungeonID).stages.Count >= curStageData.StageOrder)
                    return true;

                break;

            case GAME_MODE.TOWER:
                if (Singleton<GameManager>.instance.NetdataManager.GetTowerStageByStageID(curStageData.DungeonID, curStageData.StageID) != null)
                    return true;
                break;
        }

        int charTotalLevel = 0;
        foreach (LD.Character characterData in SelectCharacterDataList)
            charTotalLevel += characterData.level;

        // Integer average: levels 30, 31 and 32 give 93/3 = 31, below a Recommlv of 32, so the
        // warning shows. CheckStart calls this only after rejecting an empty team, so the division
        // never has zero members.
        if ((charTotalLevel / SelectCharacterDataList.Count) < Singleton<GameManager>.instance.GamedataManager.GetLastSelectDungeonStageData().StageData.Recommlv)
        {
            return false;
        }

        return true;
    }

    /// <summary>
    /// Counts team members per battle position and fails when any position holds more than the
    /// MAX_SAMEPOS parameter. With a limit of 2, three members at position 1 fail.
    /// </summary>
    bool IsCharacterPositionCheck()
    {        
        int maxSamePos = (int)TableManager.GetFixCByParameter("MAX_SAMEPOS").Value;
        Dictionary<int, int> positionCount = new Dictionary<int, int>();
        
        foreach(LD.Character charData in SelectCharacterDataList)
        {
            LDCharacterProperty charProp = new LDCharacterProperty(charData.charGrp, charData.grade);
            if(charProp != null)
            {
                if(!positionCount.ContainsKey(charProp.Position))
                {
                    positionCount.Add(charProp.Position, 1);
                }
                else
                {
                    positionCount[charProp.Position]++;
                }
            }
        }

        foreach(int position in positionCount.Keys)
        {
            if(positionCount[position] > maxSamePos)
                return false;
        }

        return true;
    }

    public void CharacterDetailGo()
    {
        CharacterListPanel.InitIsOnSortList();
        Singleton<GameManager>.instance.UIManager.ShowPanel(UI_PANEL.CHARACTER_LIST_PANEL, null);
    }

    /// <summary>
    /// Applies the bought skip tickets to the stored assets and redraws the costs; the skip itself
    /// is not started here.
    /// </summary>
    void skipCallBack(string data)
    {
        LD.EFSkipTicketBuy.Ack ack = NJson.Decode<LD.EFSkipTicketBuy.Ack>(data);
        foreach (LD.Asset tmpAsset in ack.assets)
        {
            Singleton<GameManager>.instance.NetdataManager.SetAssetInfo(tmpAsset);
        }
        SetEnterLabel();
        buttonTable.repositionNow = true;
    }

    /// <summary>
    /// After an extra tower entry is bought, it stores the returned purchase count, sets this
    /// stage's stored count to 0, and updates assets. It then refreshes the costs and the
    /// remaining-entry label.
    /// </summary>
    void towerSkipCallBack(string data)
    {
        LD.EFTowerEnterBuy.Ack ack = NJson.Decode<LD.EFTowerEnterBuy.Ack>(data);

        Singleton<GameManager>.instance.NetdataManager.SetTodayTowerCharge(Singleton<GameManager>.instance.GamedataManager.GetLastSelectDungeonStageData().StageData.DungeonID, Singleton<GameManager>.instance.GamedataManager.GetLastSelectDungeonStageData().StageData.StageID, ack.charge);
        Singleton<GameManager>.instance.NetdataManager.SetTodayTowerCount(Singleton<GameManager>.instance.GamedataManager.GetLastSelectDungeonStageData().StageData.DungeonID, Singleton<GameManager>.instance.GamedataManager.GetLastSelectDungeonStageData().StageData.StageID, 0);

        Singleton<GameManager>.instance.NetdataManager.SetAssetInfo(ack.assets);
        SetEnterLabel();
        buttonTable.repositionNow = true;

        UpdateTowerInfoGroup();
    }

    /// <summary>
    /// Handles a chosen goods index from the jump panel. A missing row or one outside the
    /// immortal-step category resets the step to 0; otherwise the step becomes the goods ID, and
    /// GameStart sends it with the immortal start.
    /// </summary>
    void ChangeStepValue(object param)
    {
        stepPopupButton.transform.FindChild("CheckMark").gameObject.SetActive(false);
        stepPopupButton.transform.FindChild("currencyIcon").gameObject.SetActive(false);
        stepPopupButton.transform.FindChild("currencyCount").gameObject.SetActive(false);

        if (TableManager.GetGoodsByIndex((int)param) == null || TableManager.GetGoodsByIndex((int)param).Category != GOODS_CATEGORY.IMMORTAL_STEP)
        {
            stepPopupButton.transform.FindChild("Label").GetComponent<UILabel>().text = TableManager.ParseUICode("Immortal_UI_21");
            stepPopupButton.transform.FindChild("CheckMark").gameObject.SetActive(true);
            stepPopupButton.transform.FindChild("currencyIcon").gameObject.SetActive(false);
            stepPopupButton.transform.FindChild("currencyCount").gameObject.SetActive(false);

            changeImmortalJumpStep = 0;
        }
        else
        {
            RowDataContainer.Goods.DataSegment tmpData = TableManager.GetGoodsByIndex((int)param);
            stepPopupButton.transform.FindChild("Label").GetComponent<UILabel>().text = TableManager.ParseUICode("Immortal_UI_34", false).Format(tmpData.ID.ToString());

            stepPopupButton.transform.FindChild("CheckMark").gameObject.SetActive(true);

            changeImmortalJumpStep = (int)tmpData.ID;
        }
    }

    void SetTeamStrength()
    {
        teamStrength.text = TableManager.ParseUICode("Battle_Point_1", false).Format(Util.GetTeamStrength(SelectCharacterDataList, SelectChatacterActiveSkillList).ToString());
    }

    /// <summary>
    /// Refuses to start when the stage cannot be entered, re-entry cannot be bought and re-entry is
    /// not allowed. It then shows the lowest VIP grade that allows immortal re-entry and the points
    /// it needs.
    /// </summary>
    bool CheckImmortalStart()
    {
        RowDataContainer.StageInfo.DataSegment var_the_immortal_SelectStage = Singleton<GameManager>.instance.GamedataManager.GetLastSelectDungeonStageData().StageData;

        if (!Singleton<GameManager>.instance.NetdataManager.IsJoinAbleImmortal(var_the_immortal_SelectStage.StageOrder) && !Singleton<GameManager>.instance.NetdataManager.IsReJoinBuyAbleImmortal(var_the_immortal_SelectStage.StageOrder) && !Singleton<GameManager>.instance.NetdataManager.IsReJoinAbleImmortal(var_the_immortal_SelectStage.StageOrder))
        {
            RowDataContainer.VIP.DataSegment tmpMinData = TableManager.GetMinAbleVipData(VIP_ABLE.IMMORTAL_RE_ENTER);
            Singleton<GameManager>.instance.PopupManager.ShowMessageByCode("Low_VIP_Action", new object[] { Util.GetVipAbleButtonActionString(VIP_ABLE_BUTTON.IMMORTAL_RE_ENTER_COUNT), tmpMinData.VIP_Grade_Name, tmpMinData.VIP_Grade_Name, Singleton<GameManager>.instance.NetdataManager.GetVipNeedPoint(tmpMinData.Grade).ToString() }, null, null, true);
            return false;
        }

        return true;
    }

    /// <summary>
    /// Saves the edited team. The PVP and multi-PVP defence teams go to the server, each with class
    /// ID, active skills (two zero slots when none are set) and verification stats. Every other
    /// mode stores the team and skills locally.
    /// </summary>
    public void SaveSkillInfo()
    {
        if (Singleton<GameManager>.instance.GamedataManager.GetLastSelectDungeonStageData().DungeonData.Type == GAME_MODE.PVP && PVPReadyPanel.selectPVPMember == null)
        {
            LD.EFPvPDefendTeamSet.Req tempReq = new LD.EFPvPDefendTeamSet.Req();
            tempReq.SetCallBack(PvPDefendTeamSetAck); //콜벡
            tempReq.stageIdx = Singleton<GameManager>.instance.GamedataManager.GetLastSelectDungeonStageData().StageData.StageID;

            List<int> saveCharacterGrp = new List<int>();
            foreach (LD.Character charData in SelectCharacterDataList)
            {
                LD.GameStart.Req.Team.Character tmpCharData = new LD.GameStart.Req.Team.Character();

                LDCharacterProperty characterProperty = new LDCharacterProperty(charData.charGrp, charData.grade);

                tmpCharData.charIdx = characterProperty.ClassID;
                saveCharacterGrp.Add(charData.charGrp);

                if (SelectChatacterActiveSkillList.ContainsKey(charData.charGrp))
                {
                    tmpCharData.skills.AddRange(SelectChatacterActiveSkillList[charData.charGrp]);
                }
                else
                {
                    // A character without an active-skill entry still sends two zero skill slots.
                    tmpCharData.skills.AddRange(new long[2]);
                }

                List<long> skillList = new List<long>();
                if (SelectChatacterActiveSkillList.ContainsKey(charData.charGrp))
                {
                    skillList.AddRange(SelectChatacterActiveSkillList[charData.charGrp]);
                }
                else
                {
                    skillList.AddRange(new long[2]);
                }

                var test = CharacterGenerator.GenerateStatInfo(characterProperty, charData);
                tmpCharData.stats.AddRange(Util.GetCharacterVerifyStat(charData, characterProperty, test));

                tempReq.team.slots.Add(tmpCharData);
            }
            Singleton<GameManager>.instance.NetworkManager.Send(NetworkManager.HTTPServerType.ServerType_Game, tempReq, false);
        }
        else if (Singleton<GameManager>.instance.GamedataManager.GetLastSelectDungeonStageData().DungeonData.Type == GAME_MODE.MULTI_PVP && MultiPVPReadyPanel.selectPVPMember == null)
        {
            LD.EFMultiPvPDefendTeamSet.Req tempReq = new LD.EFMultiPvPDefendTeamSet.Req();
            // The multi-PVP defence team is saved for the currently selected team index (1 to 3).
            tempReq.turn = Singleton<GameManager>.instance.GamedataManager.GetSelectMultiPVPTeamIndex();
            tempReq.SetCallBack(MultiPvPDefendTeamSetAck); //콜벡

            List<int> saveCharacterGrp = new List<int>();
            foreach (LD.Character charData in SelectCharacterDataList)
            {
                LD.GameStart.Req.Team.Character tmpCharData = new LD.GameStart.Req.Team.Character();

                LDCharacterProperty characterProperty = new LDCharacterProperty(charData.charGrp, charData.grade);

              
                tmpCharData.charIdx = characterProperty.ClassID;
                saveCharacterGrp.Add(charData.charGrp);

                if (SelectChatacterActiveSkillList.ContainsKey(charData.charGrp))
                {
                    tmpCharData.skills.AddRange(SelectChatacterActiveSkillList[charData.charGrp]);
                }
                else
                {
                    tmpCharData.skills.AddRange(new long[2]);
                }

                List<long> skillList = new List<long>();
                if (SelectChatacterActiveSkillList.ContainsKey(charData.charGrp))
                {
                    skillList.AddRange(SelectChatacterActiveSkillList[charData.charGrp]);
                }
                else
                {
                    skillList.AddRange(new long[2]);
                }

                var tmp = CharacterGenerator.GenerateStatInfo(characterProperty, charData);
                tmpCharData.stats.AddRange(Util.GetCharacterVerifyStat(charData, characterProperty, tmp));

                tempReq.team.slots.Add(tmpCharData);
            }
            Singleton<GameManager>.instance.NetworkManager.Send(NetworkManager.HTTPServerType.ServerType_Game, tempReq, false);
        }
        else
        {
            List<int> saveCharacterGrp = new List<int>();
            foreach (LD.Character charData in SelectCharacterDataList)
            {
                saveCharacterGrp.Add(charData.charGrp);
            }

            Singleton<GameManager>.instance.GamedataManager.SetSelectCharacterSkillList(saveCharacterGrp, SelectChatacterActiveSkillList, SelectChatacterPassiveSkillList, SelectChatacterNormalSkillList);
        
        }


    }

    void PvPDefendTeamSetAck(string data)
    {
        LD.EFPvPDefendTeamSet.Ack ack = NJson.Decode<LD.EFPvPDefendTeamSet.Ack>(data);

        Singleton<GameManager>.instance.NetdataManager.SetPVPTeamInfo(ack.team);
    }

    void MultiPvPDefendTeamSetAck(string data)
    {
        LD.EFMultiPvPDefendTeamSet.Ack ack = NJson.Decode<LD.EFMultiPvPDefendTeamSet.Ack>(data);

        Singleton<GameManager>.instance.NetdataManager.SetMultiPVPTeamInfo(ack.turn, ack.team, ack.teamBP);
    }

    /// <summary>
    /// Stores the added weekly entries, VIP state and assets from the reply. The labels are
    /// refreshed only if the panel still exists, because the reply may arrive after it is
    /// destroyed.
    /// </summary>
    void TicketBuyCallBack(string data)
    {
        LD.EFAncientGameTicketBuy.Ack ack = NJson.Decode<LD.EFAncientGameTicketBuy.Ack>(data);
        Singleton<GameManager>.instance.NetdataManager.SetWeeklyDungeonAddCount(ack.dgIdx, ack.addCount);
        Singleton<GameManager>.instance.NetdataManager.SetVipItem(ack.vip);
        Singleton<GameManager>.instance.NetdataManager.SetAssetInfo(ack.asset);

        if (!bDestroy)
        {
            UpdateTowerInfoGroup();
        }
    }

    /// <summary>
    /// Toggles the auto-play panel: opens it when it is not shown and hides it otherwise.
    /// </summary>
    public void SelectAutoPlay()
    {
        if (Singleton<GameManager>.instance.UIManager.GetPanel(UI_PANEL.AUTO_PLAY_PANEL) == null)
        {
            Singleton<GameManager>.instance.UIManager.ShowPanel(UI_PANEL.AUTO_PLAY_PANEL);
        }
        else
        {
            Singleton<GameManager>.instance.UIManager.HidePanel(UI_PANEL.AUTO_PLAY_PANEL);
        }
    }

    /// <summary>
    /// Moves to the next multi-PVP team, wrapping from 3 to 1. The maps are emptied and the team
    /// reloaded in the same order as Init, because Dictionary.Add would throw on groups left from
    /// the previous team.
    /// </summary>
    public void SelectRightTeam()
    {
        int index = Singleton<GameManager>.instance.GamedataManager.GetSelectMultiPVPTeamIndex();
        index++;
        if (index > 3)
        {
            index = 1;
        }

        Singleton<GameManager>.instance.GamedataManager.SetSelectMultiPVPTeamIndex(index);

        SelectCharacterDataList.Clear();
        SelectChatacterActiveSkillList.Clear();
        SelectChatacterPassiveSkillList.Clear();
        SelectChatacterNormalSkillList.Clear();

        switch (dungeonType)
        {
            case GAME_MODE.IMMORTAL:
            case GAME_MODE.FRIEND_BOSS:
            case GAME_MODE.GUILD_DUNGEON:
                stageData = Singleton<GameManager>.instance.GamedataManager.GetSelectStage(dungeonData.Type);
                clientDataCheck = Util.teamClientDataVaildCheck(stageData.StageID.ToString());
                break;
            case GAME_MODE.MULTI_PVP:
                clientDataCheck = Util.teamClientDataVaildCheck(dungeonData.DungeonID.ToString() + Singleton<GameManager>.instance.GamedataManager.GetSelectMultiPVPTeamIndex().ToString());
                break;
            default:
                clientDataCheck = Util.teamClientDataVaildCheck(dungeonData.DungeonID.ToString());
                break;
        }

        SelectCharacterDataList = GetSelectCharaterTeam(dungeonData);
        SetClientSaveSkillData(SelectCharacterDataList);
        SetSelectCharaterTeam(SelectCharacterDataList);

        UpdateMultiPVPLabel();

        attributeGroup.GetComponent<TeamSet_AttributeGroup>().ReSet();

    }

    /// <summary>
    /// Moves to the previous multi-PVP team, wrapping from 1 to 3, and reloads it exactly as
    /// SelectRightTeam does.
    /// </summary>
    public void SelectLeftTeam()
    {
        int index = Singleton<GameManager>.instance.GamedataManager.GetSelectMultiPVPTeamIndex();
        index--;
        if (index < 1)
        {
            index = 3;
        }

        Singleton<GameManager>.instance.GamedataManager.SetSelectMultiPVPTeamIndex(index);

        SelectCharacterDataList.Clear();
        SelectChatacterActiveSkillList.Clear();
        SelectChatacterPassiveSkillList.Clear();
        SelectChatacterNormalSkillList.Clear();

        switch (dungeonType)
        {
            case GAME_MODE.IMMORTAL:
            case GAME_MODE.FRIEND_BOSS:
            case GAME_MODE.GUILD_DUNGEON:
                stageData = Singleton<GameManager>.instance.GamedataManager.GetSelectStage(dungeonData.Type);
                clientDataCheck = Util.teamClientDataVaildCheck(stageData.StageID.ToString());
                break;
            case GAME_MODE.MULTI_PVP:
                clientDataCheck = Util.teamClientDataVaildCheck(dungeonData.DungeonID.ToString() + Singleton<GameManager>.instance.GamedataManager.GetSelectMultiPVPTeamIndex().ToString());
                break;
            default:
                clientDataCheck = Util.teamClientDataVaildCheck(dungeonData.DungeonID.ToString());
                break;
        }

        SelectCharacterDataList = GetSelectCharaterTeam(dungeonData);

        SetClientSaveSkillData(SelectCharacterDataList);
        SetSelectCharaterTeam(SelectCharacterDataList);

        UpdateMultiPVPLabel();

        attributeGroup.GetComponent<TeamSet_AttributeGroup>().ReSet();
    }

    /// <summary>
    /// Labels the selected team and its two neighbours with their allowed attributes, read from the
    /// TEAMPVP_TEAM&lt;n&gt;_ATTRIBUTE parameters. When the value equals the all-attribute bitmask,
    /// Hall_of_Victory_UI_14 is shown instead of a list.
    /// </summary>
    void UpdateMultiPVPLabel()
    {
        int index = Singleton<GameManager>.instance.GamedataManager.GetSelectMultiPVPTeamIndex();
        CurrentTitleLabel.text = TextInterpretor.LDStringParser.Format(TableManager.ParseUICode("Hall_of_Victory_UI_19", false), index.ToString());
        int attri = (int)TableManager.GetFixCByParameter("TEAMPVP_TEAM" + index.ToString() + "_ATTRIBUTE").Value;
        string attriSt = string.Empty;
        string[] attriNames = Util.GetAttributeStrings(attri);
        // The centre label joins names with "/": ["A", "B", "C"] becomes "A/B/C".
        for (int i = 0; i < attriNames.Length; ++i)
        {
            if (i == attriNames.Length - 1)
            {
                attriSt += attriNames[i];
            }
            else
            {
                attriSt += attriNames[i] + "/";
            }
        }
        CurrentAttributeLabel.text = attri == Util.GetAllAttributeBit() ? TableManager.ParseUICode("Hall_of_Victory_UI_14") : attriSt;

        // The left neighbour wraps: with team 1 selected it shows team 3.
        index = Singleton<GameManager>.instance.GamedataManager.GetSelectMultiPVPTeamIndex() - 1;
        if (index < 1)
        {
            index = 3;
        }

        LeftTitleLabel.text = TextInterpretor.LDStringParser.Format(TableManager.ParseUICode("Hall_of_Victory_UI_19", false), index.ToString());
        attri = (int)TableManager.GetFixCByParameter("TEAMPVP_TEAM" + index.ToString() + "_ATTRIBUTE").Value;
        attriSt = string.Empty;
        attriNames = Util.GetAttributeStrings(attri);
        // The side labels break the line after the first name: ["A", "B", "C"] becomes "A/\nB/C".
        for (int i = 0; i < attriNames.Length; ++i)
        {
            if (i == 0)
            {
                attriSt += attriNames[i] + "/\n";
            }
            else if (i == attriNames.Length - 1)
            {
                attriSt += attriNames[i];
            }
            else
            {
                attriSt += attriNames[i] + "/";
            }
        }
        LeftAttributeLabel.text = attri == Util.GetAllAttributeBit() ? TableManager.ParseUICode("Hall_of_Victory_UI_14") : attriSt;

        // The right neighbour wraps: with team 3 selected it shows team 1.
        index = Singleton<GameManager>.instance.GamedataManager.GetSelectMultiPVPTeamIndex() + 1;
        if (index > 3)
        {
            index = 1;
        }
        RightTitleLabel.text = TextInterpretor.LDStringParser.Format(TableManager.ParseUICode("Hall_of_Victory_UI_19", false), index.ToString());
        attri = (int)TableManager.GetFixCByParameter("TEAMPVP_TEAM" + index.ToString() + "_ATTRIBUTE").Value;
        attriSt = string.Empty;
        attriNames = Util.GetAttributeStrings(attri);
        for (int i = 0; i < attriNames.Length; ++i)
        {
            if (i == 0)
            {
                attriSt += attriNames[i] + "/\n";
            }
            else if (i == attriNames.Length - 1)
            {
                attriSt += attriNames[i];
            }
            else
            {
                attriSt += attriNames[i] + "/";
            }
        }
        RightAttributeLabel.text = attri == Util.GetAllAttributeBit() ? TableManager.ParseUICode("Hall_of_Victory_UI_14") : attriSt;
    }
}
