/*
 * Runs a staged battle in which the player team moves through an ordered series of link zones, one
 * zone at a time. Start builds the team (GameInit, which first calls InitLink to order the zones
 * from the stage table), then waits for a quest check before GameStart opens the first zone. When
 * a zone is cleared, its callback reaches LinkClear, which runs another quest check and then
 * NextLink. NextLink either opens the next zone through the DelayLinkStart coroutine or ends the
 * game with victory. Victory, a full team wipe and time-over all end in ClearGame, which the
 * isGameClear flag guards until ContinueGame rebuilds the team. CurrentLink, UseLinkList and
 * teamController are the state these methods share.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using LitJson;

public class GameBase : MonoBehaviour
{
    /// <summary>
    /// Every LinkGroup in LinkList, keyed by its scene object name. InitLink fills it with
    /// Dictionary.Add, so two links with the same name would throw there.
    /// </summary>
    protected Dictionary<string, LinkGroup> LinkDic = new Dictionary<string, LinkGroup>();
    /// <summary>
    /// The links this stage uses, in play order (ascending LinkID from the stage table). The index
    /// into this list is the zone's order, and each link's CurrentGameLinkNo is that index plus
    /// one.
    /// </summary>
    protected List<LinkGroup> UseLinkList = new List<LinkGroup>();
    /// <summary>
    /// All link objects in the scene. Only those named by the stage's link rows end up in
    /// UseLinkList.
    /// </summary>
    public List<LinkGroup> LinkList;
    public TeamController teamController;
    /// <summary>
    /// Its children are the candidate start points. GameInit and GameStart pick a child by the name
    /// TableManager returns for the stage resource and the first used link.
    /// </summary>
    public Transform StartLink;
    public LDCameraController CameraController;

    /// 현재 연을 진행하고 있는지 아닌지 확인하기 위해 1증가시켜서 확인합니다(1부터 시작하고 0이하일 경우 연 진행 X)
    protected int CurrentLink = 0;
    /// <summary>
    /// Set by ClearGame and cleared by GameInit and ContinueGame. While it is true, Update stops
    /// counting play time and checking time-over, and ClearGame does nothing.
    /// </summary>
    protected bool isGameClear = false;
    /// <summary>
    /// Set only by LinkLift, and nothing in this class clears it. Others read it through
    /// IsLinkLift.
    /// </summary>
    private bool bLinkLift = false;
    /// <summary>
    /// Makes SetGameData write its health records only once.
    /// </summary>
    private bool bSaveData = false;

    /// <summary>
    /// GameInit must come before DelayStart, because DelayStart reads the PlayerList that GameInit
    /// fills. The event registered here is removed in OnDestroy.
    /// </summary>
    public virtual void Start()
    {
        GameInit();

        // Runs only after GameInit has already generated the characters from these bundles.
        ClearBundle();

        StartCoroutine(DelayStart(0f));

        EventListener.RegistEvent(GetRemainHpByPlayerList);
    }

    /// <summary>
    /// Unloads the character and scene bundle lists that GamedataManager returns, through
    /// BundleManager.
    /// </summary>
    public virtual void ClearBundle()
    {
        Singleton<BundleManager>.instance.UnloadBundlesToArray(Singleton<GameManager>.instance.GamedataManager.GetCharacterBundleArray(), false, true);
        Singleton<BundleManager>.instance.UnloadBundlesToArray(Singleton<GameManager>.instance.GamedataManager.GetSceneBundleArray(), false, true);
    }

    /// <summary>
    /// Waits fTime seconds, then starts the camera's first follow move.
    /// </summary>
    private IEnumerator DelayStartCamera(float fTime)
    {
        yield return new WaitForSeconds(fTime);

        CameraController.SetFirstMoveFollowCam();
    }

    /// <summary>
    /// Records each player's starting HP with GamedataManager, waits, and then holds health regen
    /// paused while the stage quest check runs. The game only starts if QuestManager invokes the
    /// callback.
    /// </summary>
    public virtual IEnumerator DelayStart(float fTime)
    {
		foreach (LDPlayerController playData in teamController.PlayerList) {
			Singleton<GameManager>.instance.GamedataManager.SetFriendBossCharacterHealth (playData.GetLDPawnStat ().GroupIdx, (int)playData.GetLDPawnStat ().HP, playData);
		}

        yield return new WaitForSeconds(fTime);

        teamController.SetRegenPause(true);
        // The callback ignores its three arguments. It resumes regen and starts the game, and the
        // stage ID plus 0 are passed as the check's parameters.
        Singleton<GameManager>.instance.QuestManager.CheckQuest(QuestManager.QuestCheckType.CHECK_STAGE, delegate (bool obj, int QuestId, int LastStep)
        {
            teamController.SetRegenPause(false);
            GameStart();
        }, Singleton<GameManager>.instance.GamedataManager.GetLastSelectDungeonStageData().StageData.StageID, 0);
    }

    public virtual void OnDestroy()
    {
        EventListener.RemoveEvent(GetRemainHpByPlayerList);
    }

    /// <summary>
    /// Opens the battle: sizes the minimap to the number of used links, sets the camera start
    /// direction, initializes the team and calls NextLink. NextLink opens link 0, because
    /// CurrentLink is still 0 here.
    /// </summary>
    public virtual void GameStart()
    {
        UITransitionor.SetMiniMap(UseLinkList.Count);

        // Looks up the same start child as GameInit. It indexes UseLinkList[0], so the stage must
        // have at least one used link.
        Transform tr = StartLink.transform.FindChild(TableManager.GetStartLinkName(Singleton<GameManager>.instance.GamedataManager.GetLastSelectDungeonStageData().StageData.Stage_Resource, UseLinkList[0].gameObject.name));
        #region 카메라 예외처리
        // If the lookup fails, no direction is set here, even though GameInit fell back to the
        // first child in that case.
        if (tr != null)
        {
            if (tr.name == "StartLink1")
            {
                CameraController.SetStartDirection1();
            }
            else
            {
                CameraController.SetStartDirection2();
            }
        }
        #endregion
        teamController.bStartLink = true;
		teamController.Init();     
        // Applied after teamController.Init, so every player in PlayerList gets the current
        // auto-skill setting.
        UpdateAutoSkill();
        NextLink();

        UITransitionor.ShowCharAuraDirection();
    }

    /// <summary>
    /// Builds the player team at the start point from the selected characters. Characters are
    /// grouped by Position, and each group forms a row whose depth comes from its rank among the
    /// positions. Ends by pointing the camera at the first player and resetting isGameClear.
    /// </summary>
    public virtual void GameInit()
    {
        InitLink();

        // Distinct positions kept in descending order by insertion. Example: positions arriving as
        // 1, 3, 2 give [1], then [3, 1] (1 < 3, inserted at 0), then [3, 2, 1] (2 is inserted
        // before 1). A position already in dicCharData skips this step.
        List<int> checkList = new List<int>();
        Dictionary<int, List<LDCharacterProperty>> dicCharData = new Dictionary<int, List<LDCharacterProperty>>();

        foreach (int groupIdx in Singleton<GameManager>.instance.GamedataManager.GetSelectCharacterList())
        {
            LD.Character groupData = Singleton<GameManager>.instance.NetdataManager.GetCharacter(groupIdx);

            // 팀 생성
            LDCharacterProperty chProperty = new LDCharacterProperty(groupIdx, groupData.grade);

            if (!dicCharData.ContainsKey(chProperty.Position))
            {
                dicCharData.Add(chProperty.Position, new List<LDCharacterProperty>());

                bool bAdd = false;
                for (int i = 0; i < checkList.Count; i++)
                {
                    if (checkList[i] < chProperty.Position)
                    {
                        checkList.Insert(i, chProperty.Position);
                        bAdd = true;
                        break;
                    }
                }
                if (!bAdd)
                {
                    checkList.Add(chProperty.Position);
                }
            }

            dicCharData[chProperty.Position].Add(chProperty);
        }

        // If no child has the table name, the first child of StartLink is used and the failure is
        // logged, so the team still has a start point.
        Transform tr = StartLink.transform.FindChild(TableManager.GetStartLinkName(Singleton<GameManager>.instance.GamedataManager.GetLastSelectDungeonStageData().StageData.Stage_Resource, UseLinkList[0].gameObject.name));
        #region 예외처리
        if (tr == null)
        {
            tr = StartLink.transform.GetChild(0);
            Util.AddCrashLog("GameBase.cs StartLine Find Fail : " + UseLinkList[0].gameObject.name);
            Debug.LogWarning("StartLine Find Fail : " + UseLinkList[0].gameObject.name);
        }
        #endregion
        for (int s = 0; s < checkList.Count; s++)
        {
            int idx = checkList[s];
            int gIdx = 0;
            // The row depth follows the rank s, not the position value. Both branches of cases 0,
            // 1 and 2 give 3, 2 and 1, and only the fourth and later ranks use their own position.
            // Example: positions [5, 1] get depths 3 and 2, which GetPosition turns into z offsets
            // of 6 and 4.
            switch (s)
            {
                case 0:
                    if (checkList[s] != 3)
                        gIdx = 3;
                    else
                        gIdx = checkList[s];
                    break;
                case 1:
                    if (checkList[s] != 2)
                        gIdx = 2;
                    else
                        gIdx = checkList[s];
                    break;
                case 2:
                    if (checkList[s] != 1)
                        gIdx = 1;
                    else
                        gIdx = checkList[s];
                    break;
                default:
                    gIdx = checkList[s];
                    break;
            }
            for (int i = 0; i < dicCharData[idx].Count; i++)
            {
                LD.Character characterData = Singleton<GameManager>.instance.NetdataManager.GetCharacter(dicCharData[idx][i].Evolution_Group_Index);

                GameObject obj = CharacterGenerator.GenerateCharacter(dicCharData[idx][i], characterData.spirit);
                // The agent stays disabled while the object is moved directly and possessed, and
                // is re-enabled at the end of this iteration.
                obj.GetComponent<UnityEngine.NavMeshAgent>().enabled = false;

                // The offset from the start point for the i-th member of this row. It is also
                // stored as DefaultPosition, and DelayLinkStart adds it to each link's entry
                // point.
                Vector3 position = GetPosition(gIdx, i, dicCharData[idx].Count);

				Vector3 pos = tr.transform.position;
				
				obj.transform.position = pos + position;

                LDPlayerController pController = null;
                pController = new LDPlayerController();
                // The skill and affector controllers are attached and initialized with the
                // controller before the stats and skills are added.
                pController.skillController = new LDSkillController();
                pController.skillController.Initialize(pController);

                pController.affectorController = new LDAffectorsController();
                pController.affectorController.Initialize(pController);

                pController.SetLDPawnStat(CharacterGenerator.GenerateStatInfo(dicCharData[idx][i], characterData));

                //스킬 만들기
                int iSlotIndex = 0;
                long normalIndex = Singleton<GameManager>.instance.GamedataManager.GetSelectCharacterNormalSkill(dicCharData[idx][i].Evolution_Group_Index);
                int iNormalSkillLevel = Singleton<GameManager>.instance.NetdataManager.GetMyCharacterSkillLevel(dicCharData[idx][i].Evolution_Group_Index, normalIndex);
                LDSkillProperty skillProperty = new LDSkillProperty(normalIndex, iNormalSkillLevel);
                // The slot class is resolved by name from the skill's TypeClassName.
                // RegisterEntity creates it at the given slot index.
                LDUsableSlotAgent slotNormal = pController.skillController.RegisterEntity(iSlotIndex, System.Type.GetType(Util.GetTypeName(skillProperty.TypeClassName)), typeof(LDUsableSlotAgent)) as LDUsableSlotAgent;
                pController.NormalAttackSlotIndex = iSlotIndex;
                slotNormal.SetProperty(skillProperty);
                ++iSlotIndex;

                foreach (long activeIndex in Singleton<GameManager>.instance.GamedataManager.GetSelectCharacterActiveSkillList(dicCharData[idx][i].Evolution_Group_Index))
                {
                    // An empty (0) active skill ID is skipped without using up a slot index.
                    if (activeIndex == 0)
                        continue;
                    int iActiveSkillLevel = Singleton<GameManager>.instance.NetdataManager.GetMyCharacterSkillLevel(dicCharData[idx][i].Evolution_Group_Index, activeIndex);
                    skillProperty = new LDSkillProperty(activeIndex, iActiveSkillLevel);
                    LDUsableSlotAgent Slot = pController.skillController.RegisterEntity(iSlotIndex, System.Type.GetType(Util.GetTypeName(skillProperty.TypeClassName)), typeof(LDUsableSlotAgent)) as LDUsableSlotAgent;

                    // An active skill of normal-attack type takes over NormalAttackSlotIndex. If
                    // several do, the last one wins.
                    if (skillProperty.SkillType == SKILL_TYPE.SKILL_NORMALATTACK)
                        pController.NormalAttackSlotIndex = iSlotIndex;

                    Slot.SetProperty(skillProperty);

                    ++iSlotIndex;
                }

                //오오라 스킬 세팅
                foreach (long auraIDX in Singleton<GameManager>.instance.GamedataManager.GetSelectCharacterPassiveSkill(dicCharData[idx][i].Evolution_Group_Index))
                {
                    if (auraIDX != 0)
                    {
                        int MyAuraSkillLevel = Singleton<GameManager>.instance.NetdataManager.GetMyCharacterAuraLevel(dicCharData[idx][i].Evolution_Group_Index, auraIDX);
                        AuraGenerator.GenerateAura(auraIDX, MyAuraSkillLevel, pController);
                    }
                }

                //영혼석 오라
                if (characterData.spirit != null && characterData.spirit.idx != 0)
                {
                    LDSpiritProperty property = new LDSpiritProperty(characterData.spirit.idx, characterData.spirit.level);
                    if (property.Aura_Level != 0)
                    {
                        AuraGenerator.GenerateAura(property.Skill_Aura_ID, property.Aura_Level, pController);
                    }
                }

                pController.DefaultPosition = position;
                // PlayerList order is rows in descending position, then each row in selection
                // order. PlayerList[0] becomes the camera target below.
                teamController.PlayerList.Add(pController);

                pController.OnInitialize();
                pController.OnPossess(obj.GetComponent<Pawn>());

                pController.GetLDPawn().kLocaleChunk.TextureCache();

				obj.GetComponent<UnityEngine.NavMeshAgent>().enabled = true;
            }
        }
        // A team wipe is routed to OnAllTeamDie.
        teamController.OnTeamAllDie = OnAllTeamDie;
        // Needs at least one selected character, because it reads PlayerList[0].
        CameraController.Target = teamController.PlayerList[0].GetPawnTransform();
		// The name of the start child, including the fallback child, picks which starting camera
		// position is used.
		if (tr.name == "StartLink1") {
			CameraController.SetStartCamPos1 (CameraController.Target);
		} else {
			CameraController.SetStartCamPos2 (CameraController.Target);
		}

        isGameClear = false;
    }

    /// <summary>
    /// Wires every scene link to this class, then builds UseLinkList from the stage's link rows.
    /// Each link's collider stays off until DelayLinkStart opens that link.
    /// </summary>
    public virtual void InitLink()
    {
        for (int i = 0; i < LinkList.Count; i++)
        {
            LinkList[i].collider.enabled = false;
            LinkList[i].OnLinkClear = LinkClear;
            LinkList[i].OnUpdateCamera = UpdateCamera;
            LinkDic.Add(LinkList[i].gameObject.name, LinkList[i]);
        }
        RowDataContainer.LinkInfo.DataSegment[] infoArray = TableManager.GetLinkInfosByStageID(Singleton<GameManager>.instance.GamedataManager.GetLastSelectDungeonStageData().StageData.StageID);

        // All rows grouped by LinkPosition, which is the name of the link object they belong to.
        Dictionary<string, List<RowDataContainer.LinkInfo.DataSegment>> dicLinkCharacter = new Dictionary<string, List<RowDataContainer.LinkInfo.DataSegment>>();
        List<RowDataContainer.LinkInfo.DataSegment> linkList = new List<RowDataContainer.LinkInfo.DataSegment>();
        for (int i = 0; i < infoArray.Length; i++)
        {
            if (!dicLinkCharacter.ContainsKey(infoArray[i].LinkPosition))
            {
                dicLinkCharacter.Add(infoArray[i].LinkPosition, new List<RowDataContainer.LinkInfo.DataSegment>());
                bool bAdd = false;
                // Only the first row seen for each LinkPosition enters linkList. It is inserted
                // before the first entry with a larger LinkID, so equal IDs keep their arrival
                // order. Example: rows (A, 2), (B, 1), (A, 2) give [A], then [B, A]; the second A
                // row only joins A's group.
                for (int j = 0; j < linkList.Count; j++)
                {
                    if (linkList[j].LinkID > infoArray[i].LinkID)
                    {
                        bAdd = true;
                        linkList.Insert(j, infoArray[i]);
                        break;
                    }
                }

                if (!bAdd)
                {
                    linkList.Add(infoArray[i]);
                }
            }
            dicLinkCharacter [infoArray [i].LinkPosition].Add (infoArray [i]);
        }

        for (int i = 0; i < linkList.Count; i++)
        {
            // A LinkPosition with no matching scene object is skipped, so UseLinkList can be
            // shorter than linkList.
            if (LinkDic.ContainsKey(linkList[i].LinkPosition))
            {
                UseLinkList.Add(LinkDic[linkList[i].LinkPosition]);
                LinkDic[linkList[i].LinkPosition].CurrentGameLinkNo = UseLinkList.Count;
            }
        }

        // Each link in the scene that appears in the table gets every row listed under its name.
        foreach (string LocationKemy in dicLinkCharacter.Keys)
        {
            if (LinkDic.ContainsKey(LocationKemy))
            {
			LinkDic[LocationKemy].SetPlayerList(dicLinkCharacter[LocationKemy].ToArray());
            }
        }
    }

    /// <summary>
    /// Runs when the current link reports it is cleared. Regen stays paused during the quest check.
    /// The callback then finishes the link, opens the next one and runs the in-game tutorial check.
    /// </summary>
    public virtual void LinkClear()
    {
        teamController.SetRegenPause(true);
        Singleton<GameManager>.instance.QuestManager.CheckQuest(QuestManager.QuestCheckType.CHECK_STAGE, delegate (bool bRefresh, int QuestId, int LastStep)
        {
            teamController.SetRegenPause(false);
            // CurrentLink already counts the cleared link, so this is true for the last one.
            // Example: with 3 links, clearing the third gives 3 <= 3.
            teamController.LinkClear(UseLinkList.Count <= CurrentLink);
            NextLink();
            Singleton<GameManager>.instance.TutorialManager.CheckTutorial(TutorialCheckType.CHECK_INGAME, Singleton<GameManager>.instance.GamedataManager.GetLastSelectDungeonStageData().StageData.StageID, CurrentLink, 1);
        }, Singleton<GameManager>.instance.GamedataManager.GetLastSelectDungeonStageData().StageData.StageID, CurrentLink, 1);
    }

    /// <summary>
    /// CurrentLink counts the links already started. Once it reaches UseLinkList.Count, victory
    /// ends the game. Otherwise the link at index CurrentLink is opened.
    /// </summary>
    public virtual void NextLink()
    {
        if (UseLinkList.Count <= CurrentLink)
        {
            UITransitionor.ShowInGameMainMessage(BaseGamePanel.MESSAGE.BATTLE_VICTORY);
            ClearGame();
        }
        else
        {
            if (CurrentLink == 0)
            {
                StartCoroutine(DelayLinkStart(0f));
            }
            else
            {
                StartCoroutine(DelayLinkStart(0f));
            }
        }
    }

    /// <summary>
    /// Opens the link at index CurrentLink once the whole team is ready. It enables the link's
    /// trigger, shows its team and sends every player to the entry point plus their
    /// DefaultPosition.
    /// </summary>
    public virtual IEnumerator DelayLinkStart(float fTime)
    {
		yield return new WaitForSeconds (fTime);
		// 캐릭터들의 상태가 Idle 이나 Ready 가 될때까지 기다린다.
		bool bAllReady = false;
		// Checked again every frame until every player is Idle or Ready. A snapshot of PlayerList
		// is iterated, and an empty list passes at once.
		while( ! bAllReady) {
			bAllReady = true;
			foreach( LDPlayerController kController in teamController.PlayerList.ToArray()) {
				if( ! (kController.GetCurrentState() is LDControlState_Idle) &&
				kController.GetCurrentState() is LDControlState_Ready == false) {
					bAllReady = false;
				}
			}

			if( bAllReady == false) {
				yield return null;
			}
		}

        // 링크 박스 활성화
        UseLinkList[CurrentLink].GetComponent<Collider>().enabled = true;

        Vector3 LinkPosition = UseLinkList[CurrentLink].transform.position;
        for (int i = 0; i < UseLinkList[CurrentLink].LinkTeam.PlayerList.Count; i++)
        {
            UseLinkList[CurrentLink].LinkTeam.PlayerList[i].GetLDPawn().gameObject.SetActive(true);
        }
        // Moves the entry point back from the link's center to its near face along z, which
        // requires a BoxCollider. Example: a link at z 50 with depth 10 gives z 45, and a
        // DefaultPosition z of 6 sends that player to 51.
        LinkPosition.z -= (UseLinkList[CurrentLink].GetComponent<Collider>() as BoxCollider).size.z / 2;
        foreach (LDPlayerController kController in teamController.PlayerList.ToArray())
        {
            kController.StageMove(LinkPosition + kController.DefaultPosition, UseLinkList[CurrentLink]);
        }

        // Only from the second link on. The camera for the first link was set up by GameInit and
        // GameStart.
        if (0 < CurrentLink)
        {
            CameraController.ChangeStateLD(LDCameraController.CameraType.DEFAULT);
            StartCoroutine(DelayLinkEndCamera(0f));
        }
        // Incremented after setup, so while link k (0-based) is in play CurrentLink is k + 1. The
        // minimap gets that 1-based number.
        ++CurrentLink;
        UITransitionor.MoveMiniMap(CurrentLink);
    }

    /// <summary>
    /// After the wait, points the camera at the first player and calls SetFollowCam. It reaches the
    /// camera controller through the current app state's APP_STATE_GAME component.
    /// </summary>
    IEnumerator DelayLinkEndCamera(float fTime)
    {
        yield return new WaitForSeconds(fTime);

        CameraController.Target = teamController.PlayerList[0].GetPawnTransform();
        Singleton<GameManager>.instance.AppStateManager.GetAppStateBase().GetComponent<APP_STATE_GAME>().GB.CameraController.SetFollowCam(null);
    }

    public bool IsGameClear()
    {
        return isGameClear;
    }

    /// <summary>
    /// Shows the failure message and ends the game through the same ClearGame path as victory.
    /// </summary>
    public virtual void OnAllTeamDie()
    {
        UITransitionor.ShowInGameMainMessage(BaseGamePanel.MESSAGE.BATTLE_FAIL);
        ClearGame();
    }

    /// <summary>
    /// Revives the whole team at the link in progress, which is UseLinkList[CurrentLink - 1], so at
    /// least one link must have started. It rebuilds each character the same way GameInit does and
    /// adds a revival effect. It then re-initializes the team, re-enters the link for each player
    /// and resets isGameClear.
    /// </summary>
    public virtual void ContinueGame()
    {
        // Lets GamedataManager record the continue and resets the skill UI before the new
        // controllers are created.
        Singleton<GameManager>.instance.GamedataManager.PlayContinue();
        UITransitionor.InitSkillGroupUI();

        List<int> checkList = new List<int>();
        Dictionary<int, List<LDCharacterProperty>> dicCharData = new Dictionary<int, List<LDCharacterProperty>>();

        foreach (int groupIdx in Singleton<GameManager>.instance.GamedataManager.GetSelectCharacterList())
        {
            LD.Character groupData = Singleton<GameManager>.instance.NetdataManager.GetCharacter(groupIdx);

            // 팀 생성
            LDCharacterProperty chProperty = new LDCharacterProperty(groupIdx, groupData.grade);

            if (!dicCharData.ContainsKey(chProperty.Position))
            {
                dicCharData.Add(chProperty.Position, new List<LDCharacterProperty>());

                bool bAdd = false;
                for (int i = 0; i < checkList.Count; i++)
                {
                    if (checkList[i] < chProperty.Position)
                    {
                        checkList.Insert(i, chProperty.Position);
                        bAdd = true;
                        break;
                    }
                }
                if (!bAdd)
                {
                    checkList.Add(chProperty.Position);
                }
            }

            dicCharData[chProperty.Position].Add(chProperty);
        }

        for (int s = 0; s < checkList.Count; s++)
        {
            int idx = checkList[s];
            int gIdx = 0;
            switch (s)
            {
                case 0:
                    if (checkList[s] != 3)
                        gIdx = 3;
                    else
                        gIdx = checkList[s];
                    break;
                case 1:
                    if (checkList[s] != 2)
                        gIdx = 2;
                    else
                        gIdx = checkList[s];
                    break;
                case 2:
                    if (checkList[s] != 1)
                        gIdx = 1;
                    else
                        gIdx = checkList[s];
                    break;
                default:
                    gIdx = checkList[s];
                    break;
            }
            for (int i = 0; i < dicCharData[idx].Count; i++)
            {
                LD.Character characterData = Singleton<GameManager>.instance.NetdataManager.GetCharacter(dicCharData[idx][i].Evolution_Group_Index);

                GameObject obj = CharacterGenerator.GenerateCharacter(dicCharData[idx][i], characterData.spirit);

                // 부활 이펙트 넣기
                GameObject revivalEffect = LDResourceManager.LoadBundlePrefabUsingPool("Effects/Sharing/eff_revival");
                if (revivalEffect != null)
                {
                    revivalEffect.transform.parent = obj.transform;
                    revivalEffect.transform.localPosition = Vector3.zero;
                    revivalEffect.transform.localRotation = Quaternion.identity;
                    revivalEffect.transform.localScale = Vector3.one;
                }

                obj.GetComponent<UnityEngine.NavMeshAgent>().enabled = false;

                Vector3 position = GetPosition(gIdx, i, dicCharData[idx].Count);
                // The character is placed relative to the link in progress, moved back along z by
                // half a link box depth, plus the row offset.
                Vector3 pos = UseLinkList[CurrentLink - 1].transform.position;
                pos.z -= (UseLinkList[0].GetComponent<Collider>() as BoxCollider).size.z / 2;
                obj.transform.position = pos + position;

                LDPlayerController pController = null;
                pController = new LDPlayerController();
                pController.skillController = new LDSkillController();
                pController.skillController.Initialize(pController);

                pController.affectorController = new LDAffectorsController();
                pController.affectorController.Initialize(pController);

                pController.SetLDPawnStat(CharacterGenerator.GenerateStatInfo(dicCharData[idx][i], characterData));

                //스킬 만들기
                int iSlotIndex = 0;
                long normalIndex = Singleton<GameManager>.instance.GamedataManager.GetSelectCharacterNormalSkill(dicCharData[idx][i].Evolution_Group_Index);
                int iNormalSkillLevel = Singleton<GameManager>.instance.NetdataManager.GetMyCharacterSkillLevel(dicCharData[idx][i].Evolution_Group_Index, normalIndex);
                LDSkillProperty skillProperty = new LDSkillProperty(normalIndex, iNormalSkillLevel);
                LDUsableSlotAgent slotNormal = pController.skillController.RegisterEntity(iSlotIndex, System.Type.GetType(Util.GetTypeName(skillProperty.TypeClassName)), typeof(LDUsableSlotAgent)) as LDUsableSlotAgent;
                pController.NormalAttackSlotIndex = iSlotIndex;
                slotNormal.SetProperty(skillProperty);
                ++iSlotIndex;

                foreach (long activeIndex in Singleton<GameManager>.instance.GamedataManager.GetSelectCharacterActiveSkillList(dicCharData[idx][i].Evolution_Group_Index))
                {
                    if (activeIndex == 0)
                        continue;
                    int iActiveSkillLevel = Singleton<GameManager>.instance.NetdataManager.GetMyCharacterSkillLevel(dicCharData[idx][i].Evolution_Group_Index, activeIndex);
                    skillProperty = new LDSkillProperty(activeIndex, iActiveSkillLevel);
                    LDUsableSlotAgent Slot = pController.skillController.RegisterEntity(iSlotIndex, System.Type.GetType(Util.GetTypeName(skillProperty.TypeClassName)), typeof(LDUsableSlotAgent)) as LDUsableSlotAgent;

                    if (skillProperty.SkillType == SKILL_TYPE.SKILL_NORMALATTACK)
                        pController.NormalAttackSlotIndex = iSlotIndex;

                    Slot.SetProperty(skillProperty);

                    ++iSlotIndex;
                }

                //오오라 스킬 세팅
                foreach (long auraIDX in Singleton<GameManager>.instance.GamedataManager.GetSelectCharacterPassiveSkill(dicCharData[idx][i].Evolution_Group_Index))
                {
                    if (auraIDX != 0)
                    {
                        int MyAuraSkillLevel = Singleton<GameManager>.instance.NetdataManager.GetMyCharacterAuraLevel(dicCharData[idx][i].Evolution_Group_Index, auraIDX);
                        AuraGenerator.GenerateAura(auraIDX, MyAuraSkillLevel, pController);
                    }
                }

                teamController.PlayerList.Add(pController);

                pController.DefaultPosition = position;

                pController.OnInitialize();
                pController.OnPossess(obj.GetComponent<Pawn>());
				obj.GetComponent<UnityEngine.NavMeshAgent>().enabled = true;
            }
        }
        teamController.OnTeamAllDie = OnAllTeamDie;

        // Runs only after all revived players are in PlayerList.
        teamController.Init();

        UpdateAutoSkill();

        // 스킬 초기화
        foreach (LDPlayerController controller in teamController.PlayerList.ToArray())
        {
            // Runs after teamController.Init, once for each revived player.
            controller.LinkEnter();
        }

        isGameClear = false;

        // Uses CurrentLink - 1, the link in progress.
        UseLinkList[CurrentLink - 1].RestorePlayerPosition();
    }

    /// <summary>
    /// Ends the game once. It closes an open pause panel, sets isGameClear, ends the team's play
    /// and schedules the end request one second later. It also clears the team of the most recently
    /// started link.
    /// </summary>
    public virtual void ClearGame()
    {
        if (!isGameClear)
        {
            if (Singleton<GameManager>.instance.UIManager.GetPanel(UI_PANEL.PAUSE_PANEL) != null)
            {
                Singleton<GameManager>.instance.UIManager.GetPanel(UI_PANEL.PAUSE_PANEL).GetComponent<PausePanel>().OnEscape();
            }
            isGameClear = true;
            teamController.ClearGame();
            StartCoroutine(DelayClearGame(1f));

            if (UseLinkList.Count > CurrentLink - 1 && UseLinkList[CurrentLink - 1] != null && UseLinkList[CurrentLink - 1].LinkTeam != null)
            {
                UseLinkList[CurrentLink - 1].LinkTeam.LinkClear(false);
            }
        }
    }

    /// <summary>
    /// Sends the game-end request after the delay.
    /// </summary>
    public IEnumerator DelayClearGame(float fTime)
    {
        yield return new WaitForSeconds(fTime);

        Singleton<GameManager>.instance.NetworkManager.GameEndReq(1);
    }

    /// <summary>
    /// While the game runs, play time is added only on frames where the current link group is live.
    /// Time-over is checked only when the mode uses a time limit. The team and the team of every
    /// used link are updated every frame, even after the game is cleared.
    /// </summary>
    public virtual void Update()
    {
        if (!isGameClear)
        {
            if (teamController.CurrentLinkGroup != null && teamController.CurrentLinkGroup.IsLinkLive())
            {
                Singleton<GameManager>.instance.GamedataManager.AddPlayTime(Time.deltaTime);
            }

            if (Singleton<GameManager>.instance.GamedataManager.IsUseAbleTimeOver())
            {
                if (Singleton<GameManager>.instance.GamedataManager.GetLeftPlayTimeSecond() <= 0f)
                {
                    // TimeOver ends in ClearGame, which sets isGameClear, so this fires only once.
                    TimeOver();
                }
            }
        }

        teamController.OnUpdate();

        for (int i = 0; i < UseLinkList.Count; i++)
        {
            UseLinkList[i].LinkTeam.OnUpdate();
        }
    }

    /// <summary>
    /// LinkLift must run before ClearGame. LinkLift calls StopAllCoroutines, which would otherwise
    /// cancel the DelayClearGame that ClearGame starts.
    /// </summary>
    public virtual void TimeOver()
    {
        LinkLift();

        UITransitionor.ShowInGameMainMessage(BaseGamePanel.MESSAGE.BATTLE_TIME_OVER);
        ClearGame();
    }

    public bool IsLinkLift()
    {
        return bLinkLift;
    }

    /// <summary>
    /// Freezes the battle. It stops every coroutine on this object, including pending link starts.
    /// It also detaches the current link's team and resets every pawn on both sides: affectors are
    /// destroyed, targets cleared and the default state restored. Spirits only lose their
    /// affectors.
    /// </summary>
    public virtual void LinkLift()
    {
        bLinkLift = true;

        StopAllCoroutines();

        if (teamController.CurrentLinkGroup != null)
        {
            // The link's team loses its link reference before its members are reset, and the
            // player team loses it once they are done.
            teamController.CurrentLinkGroup.LinkTeam.CurrentLinkGroup = null;

            for (int i = 0; i < teamController.CurrentLinkGroup.LinkTeam.PlayerList.Count; ++i)
            {
                teamController.CurrentLinkGroup.LinkTeam.PlayerList[i].affectorController.OnDestroy();
                teamController.CurrentLinkGroup.LinkTeam.PlayerList[i].SetTarget(null);
                teamController.CurrentLinkGroup.LinkTeam.PlayerList[i].OnInitDefaultState();
            }

            for (int i = 0; i < teamController.CurrentLinkGroup.LinkTeam.SpawnedList.Count; ++i)
            {
                teamController.CurrentLinkGroup.LinkTeam.SpawnedList[i].affectorController.OnDestroy();
                teamController.CurrentLinkGroup.LinkTeam.SpawnedList[i].SetTarget(null);
                teamController.CurrentLinkGroup.LinkTeam.SpawnedList[i].OnInitDefaultState();
            }
            for (int i = 0; i < teamController.CurrentLinkGroup.LinkTeam.SpiritList.Count; ++i)
            {
                teamController.CurrentLinkGroup.LinkTeam.SpiritList[i].affectorController.OnDestroy();
            }
            teamController.CurrentLinkGroup = null;
        }

        for (int i = 0; i < teamController.PlayerList.Count; ++i)
        {
            teamController.PlayerList[i].affectorController.OnDestroy();
            teamController.PlayerList[i].SetTarget(null);
            teamController.PlayerList[i].OnInitDefaultState();
        }

        for (int i = 0; i < teamController.SpawnedList.Count; ++i)
        {
            teamController.SpawnedList[i].affectorController.OnDestroy();
            teamController.SpawnedList[i].SetTarget(null);
            teamController.SpawnedList[i].OnInitDefaultState();
        }

        for (int i = 0; i < teamController.SpiritList.Count; ++i)
        {
            teamController.SpiritList[i].affectorController.OnDestroy();
        }
    }

    /// <summary>
    /// Copies the global auto-skill setting to every player. It does nothing if no team controller
    /// is assigned.
    /// </summary>
    public virtual void UpdateAutoSkill()
    {
        if (teamController != null)
        {
            for (int i = 0; i < teamController.PlayerList.Count; ++i)
            {
                teamController.PlayerList[i].bUseAutoSkill = Singleton<GameManager>.instance.GamedataManager.IsSkillAutoActive();
            }
        }
    }

    /// <summary>
    /// Gives the offset of member Count in a row of TotalCount members, with row depth z = LinkNo *
    /// 2. For an even total, odd indices go left and even indices go right by Count/3 + 1 (integer
    /// division). Example with 4 members: +1, -1, +1, -2. For an odd total, members step 2 apart
    /// through the center. Example with 3 members: 2, 0, -2.
    /// </summary>
    public Vector3 GetPosition(int LinkNo, int Count, int TotalCount)
    {
        float fX = 0f;
        if (TotalCount % 2 == 0)
        {
            if (Count % 2 == 1)
            {
                fX -= (Count / 3) + 1;
            }
            else
            {
                fX += (Count / 3) + 1;
            }
        }
        else
        {
            fX -= 2 * (Count - (TotalCount / 2));
        }

		return Variable.GetVector3(fX, 0f, LinkNo * 2);
    }

    /// <summary>
    /// Called by a link when its battle begins. It shows the boss intro or the battle start
    /// message. It then frames the camera on the enemy transforms plus every player pawn transform
    /// that is present and not already in the list.
    /// </summary>
    public virtual void UpdateCamera(Transform[] arrGroup, LDPlayerController bossPlayer)
    {
        UITransitionor.ShowBossInfoGroup(null);
        if (bossPlayer != null)
        {
            UITransitionor.ShowBossAppear();
        }
        else
            UITransitionor.ShowInGameMainMessage(BaseGamePanel.MESSAGE.BATTLE_START);
        List<Transform> list = new List<Transform>();

        foreach (Transform enemy in arrGroup)
        {
            list.Add(enemy);
        }

        foreach (LDPlayerController myPawn in teamController.PlayerList)
        {
            if (myPawn.GetPawnTransform() != null && !list.Contains(myPawn.GetPawnTransform()))
            {
                list.Add(myPawn.GetPawnTransform());
            }
        }

        // The last argument is false only for the first link.
        CameraController.SetBattleCam(list.ToArray(), CurrentLink, !(CurrentLink == 1));
    }

    /// <summary>
    /// Event handler that fills the caller's list with end-of-game data. For each selected
    /// character, it finds the matching player by GroupIdx and records HP, use counts keyed by
    /// skill ID and the verify stats. If no controller in PlayerList matches, a default entry is
    /// still added for that character.
    /// </summary>
    public void GetRemainHpByPlayerList(object param)
    {
        List<LD.GameEnd.Req.Character> result = param as List<LD.GameEnd.Req.Character>;
        // Clears the list first, so its old contents never carry over.
        result.Clear();

        foreach (LD.Character characterData in Singleton<GameManager>.instance.GamedataManager.GetSelectLDCharacterDATAList())
        {
            LD.GameEnd.Req.Character tempChar = new LD.GameEnd.Req.Character();

            for (int i = 0; i < teamController.PlayerList.Count; i++)
            {
                if (teamController.PlayerList[i].GetLDPawnStat().GroupIdx == characterData.charGrp)
                {
                    tempChar.charIdx = characterData.charGrp;
                    tempChar.hp = (int)teamController.PlayerList[i].GetLDPawnStat().HP;

                    foreach (UsableSlotAgent slot in teamController.PlayerList[i].skillController.GetUsableAgentsToArray())
                    {
                        LDUsableSlotAgent agent = slot as LDUsableSlotAgent;
                        if ( agent != null)
                        {
                            tempChar.skills.Add(agent.kLDProperty.SkillID.ToString(), agent.GetSkillUseCount());
                        }
                    }

                    LDCharacterProperty chProperty = new LDCharacterProperty(characterData.charGrp, characterData.grade);

                    tempChar.stats.AddRange(Util.GetCharacterVerifyStat(characterData, chProperty, teamController.PlayerList[i].GetLDPawnStat()));
                    break;
                }
            }
            result.Add(tempChar);
        }
    }

    /// <summary>
    /// Returns 0 in TUTORIAL mode. Otherwise it returns a base of 1 second, plus 1 for each spirit
    /// with any AURA_PASSIVE affector (at most once per spirit), plus 1 once if any player has one.
    /// Example: two spirits with auras and one aura player give 1 + 2 + 1 = 4.
    /// </summary>
    private float GetAuraDirectionTime()
    {
        //PVP 모드일경우 방향표시 X
        if (Singleton<GameManager>.instance.GamedataManager.GetDungeonMode() == GAME_MODE.TUTORIAL)
        {
            return 0f;
        }

        //기본 시간 1초
        float resultTime = 1f;

        //소환 오라 체크
        foreach(LDPlayerController spiritControl in teamController.SpiritList)
        {
            foreach(AffectorSet affectorSet in spiritControl.affectorController.GetAffectorSetsToArray())
            {
                bool skipControl = false;
                Affector[] copyArray = affectorSet.GetAffectorsToArray();
                for (int i = 0; i < copyArray.Length; ++i)
                {
					if (copyArray[i] is AURA_PASSIVE)
                    {
                        resultTime += 1f;
                        skipControl = true;
                        break;
                    }
                }

                if (skipControl)
                    break;
            }
        }
        
        //오라 체크
        foreach(LDPlayerController player in teamController.PlayerList)
        {
            foreach(AffectorSet affectorSet in player.affectorController.GetAffectorSetsToArray())
            {
                Affector[] copyArray = affectorSet.GetAffectorsToArray();
                for (int i = 0; i < copyArray.Length; ++i)
                {
					if (copyArray[i] is AURA_PASSIVE)
                    {
						return resultTime += 1f;
                    }
                }
            }
        }

        return resultTime;
    }

    /// <summary>
    /// Stores health once: the current HP for living players and 0 for every player in
    /// DiePlayerList.
    /// </summary>
    public virtual void SetGameData()
    {
        if (bSaveData)
        {
            return;
        }

        foreach (LDPlayerController playData in teamController.PlayerList)
        {
            Singleton<GameManager>.instance.GamedataManager.SetFriendBossCharacterHealth(playData.GetLDPawnStat().GroupIdx, (int)playData.GetLDPawnStat().HP, playData);
        }

        foreach (LDPlayerController playData in teamController.DiePlayerList)
        {
            Singleton<GameManager>.instance.GamedataManager.SetFriendBossCharacterHealth(playData.GetLDPawnStat().GroupIdx, 0, playData);
        }

        bSaveData = true;
    }
}
