/*
 * Runs the intro tutorial battle. GameInit builds the player team from the intro character table.
 * Start then defers GameStart and the first dialogue check through a coroutine. Each cleared link
 * either waits on a dialogue or moves on through NextLink. After the last link, ClearGame fades to
 * black, removes the pawns and links, hides the game panel and plays the intro movie, whose finish
 * callback shows the intro end panel. teamController and UseLinkList are the shared state that
 * Update, GameStart and ClearGame all walk.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using LD;

public class IntroGameNew : GameBase
{
    public GameObject introMoviePlayer;
    /// <summary>
    /// Holds NextLink while a link-clear dialogue is open, or null when the cleared link had none;
    /// here only LinkClear sets it.
    /// </summary>
    public Action endIntroDialougeAction;
    

    #region 인트로 게임
    public override void Start()
    {
        EventListener.RegistEvent(new EventListener.OneParameterFunc(GetRemainHpByPlayerList));

        GameInit();
        ClearBundle();
        
        // GameInit runs synchronously, so the team exists before DelayStart calls GameStart; the
        // coroutine is started by name, so renaming DelayStart breaks it without a compile error.
        StartCoroutine("DelayStart");


    }

    public override void GameStart()
    {
        teamController.bStartLink = true;
        teamController.Init();
        // Runs after Init so every player already in PlayerList gets auto skill turned on.
        UpdateAutoSkill();
        
        // NextLink runs before the pawns and links are activated; with CurrentLink below
        // UseLinkList.Count it schedules DelayLinkStart, otherwise it goes straight to ClearGame.
        NextLink();
        foreach (LDPlayerController pc in teamController.PlayerList)
        {
            pc.GetPossessePawn().gameObject.SetActive(true);
        }
        foreach (LinkGroup lg in UseLinkList )
        {
            lg.gameObject.SetActive(true);
        }
    }

    private IEnumerator DelayStart()
    {
        // A zero-second wait still suspends the coroutine, so GameStart and the LinkEvent 0
        // dialogue check run after Start has returned.
        yield return new WaitForSeconds(0f);
        GameStart();
        CheckIntroDialogue();
    }

    public override void GameInit()
    {
        InitLink();//먼저 맵에

        //정렬용
        List<int> ChaNumSortKeyList = new List<int>();//정렬된 키
        Dictionary<int, List<LDCharacterProperty>> ChaNumSortDic = new Dictionary<int, List<LDCharacterProperty>>();//DB에 입력된 값 테이블
        foreach (RowDataContainer.Tutorial_Intro_ChaData.DataSegment datum in TableManager.GetTutorialIntroChaDatasArray())
        {
            LDCharacterProperty chaInfo = new LDCharacterProperty(datum.classid);

            if (ChaNumSortDic.ContainsKey(chaInfo.Position) == false)
            {
                ChaNumSortDic.Add(chaInfo.Position, new List<LDCharacterProperty>());

                bool NextCheck = false;
                // Each new Position is inserted before the first smaller key, which keeps the key
                // list descending and free of duplicates: positions arriving as 1, 3, 2 give [1],
                // then [3, 1], then [3, 2, 1].
                for (int i = 0; i < ChaNumSortKeyList.Count; i++)
                {
                    if (ChaNumSortKeyList[i] < chaInfo.Position)
                    {
                        ChaNumSortKeyList.Insert(i, chaInfo.Position);
                        NextCheck = true;
                        break;
                    }
                }

                if (!NextCheck) ChaNumSortKeyList.Add(chaInfo.Position);
            }

            ChaNumSortDic[chaInfo.Position].Add(chaInfo);
        }


        // Without a StartLink1 child, the first child of StartLink is used and a crash log is
        // written; the name check after the loop then picks the second camera start.
        Transform StartPosTransform = StartLink.transform.FindChild("StartLink1");
        if (StartPosTransform == null)
        {
            StartPosTransform = StartLink.transform.GetChild(0);
            Util.AddCrashLog("IntroGame.cs StartLine Find Fail : " + UseLinkList[0].gameObject.name);
            UnityEngine.Debug.LogWarning("StartLine Find Fail : " + UseLinkList[0].gameObject.name);
        }

        //테이블 생성 시작 //맨 앞부터 1개씩
        for (int sortLoop = 0; sortLoop < ChaNumSortKeyList.Count; sortLoop++)
        {
            int TableSortKey = ChaNumSortKeyList[sortLoop];//테이블 상의 정렬키 
            int CreatePosSortKey = 0;//실제 생성되는 표시되는 키

            // Both branches of each case give the same number, so the first three sorted groups
            // land on display slots 3, 2 and 1 whatever their table key; from the fourth group on,
            // the table key is used. Keys [5, 4] give slots 3 and 2.
            switch (sortLoop)
            {
                case 0: //첫번째
                    if (ChaNumSortKeyList[sortLoop] != 3) //3,2,1
                        CreatePosSortKey = 3;
                    else
                        CreatePosSortKey = ChaNumSortKeyList[sortLoop];
                    break;
                case 1: 
                    if (ChaNumSortKeyList[sortLoop] != 2) //3,2,1
                        CreatePosSortKey = 2;
                    else
                        CreatePosSortKey = ChaNumSortKeyList[sortLoop];
                    break;
                case 2: 
                    if (ChaNumSortKeyList[sortLoop] != 1) //3,2,1
                        CreatePosSortKey = 1;
                    else
                        CreatePosSortKey = ChaNumSortKeyList[sortLoop];
                    break;
                default:
                    CreatePosSortKey = ChaNumSortKeyList[sortLoop];
                    break;
            }

            //고유 속성별 2중 루프 시작
            for (int PositionNum = 0; PositionNum < ChaNumSortDic[TableSortKey].Count; PositionNum++)
            {
                RowDataContainer.Tutorial_Intro_ChaData.DataSegment datum = TableManager.GetTutorialIntroChaDataByClassID(ChaNumSortDic[TableSortKey][PositionNum].ClassID);

                
                //사용하는 캐릭터 스펙
                Character kchar = new Character();
                kchar.charGrp = ChaNumSortDic[TableSortKey][PositionNum].Evolution_Group_Index;
                kchar.grade = ChaNumSortDic[TableSortKey][PositionNum].Evolution_Grade;
                kchar.level = datum.level;

                int PartsLevel = 0;
                //아이템
                for (int i = 1; i < 7; i++)
                {
                    var equip = new Character.Equip();
                    equip.grade = datum.PartsLevel;
                    if(PartsLevel < equip.grade)
                    {
                        PartsLevel = equip.grade;
                    }
                    equip.level = datum.PartsEnchant;
                    kchar.items.Add(i.ToString(), equip);
                }

                kchar.itemAdvance = PartsLevel;

                // ClearGame removes this registration later with ClearCharacter.
                Singleton<GameManager>.instance.NetdataManager.SetCharacter(kchar);

                //캐릭터 생성 시작
                GameObject objch = CharacterGenerator.GenerateCharacter(ChaNumSortDic[TableSortKey][PositionNum], null);
                // The agent stays off while the pawn is moved and possessed, and is enabled again
                // at the end of this iteration.
                objch.GetComponent<NavMeshAgent>().enabled = false;

                // The offset depends on the display slot, the index within the group and the group
                // size; it is also stored as DefaultPosition.
                Vector3 PlayerStartPos = GetPosition(CreatePosSortKey, PositionNum, ChaNumSortDic[TableSortKey].Count);
                Vector3 StartPos = StartPosTransform.transform.position;
                objch.transform.position = StartPos + PlayerStartPos;

                // PC로 만든다
                LDPlayerController pc = null;
                pc = new LDPlayerController();
                pc.skillController = new LDSkillController();
                pc.skillController.Initialize(pc);
                pc.affectorController = new LDAffectorsController();
                pc.affectorController.Initialize(pc);
                pc.SetLDPawnStat(CharacterGenerator.GenerateStatInfo(ChaNumSortDic[TableSortKey][PositionNum], kchar));
                // SkillSlot counts only registered skills, so slots stay contiguous: with Skill2
                // at 0 and Skill3 set, Skill3 takes slot 1.
                int SkillSlot = 0;
                //기본공격 슬롯 생성


                {
                    long SkillClassId = datum.Skill1;
                    int SkillLevel = datum.SkillLevel1;

                    LDSkillProperty skillProperty = new LDSkillProperty(SkillClassId, SkillLevel);

                    LDUsableSlotAgent usableSkillEntity = pc.skillController.RegisterEntity(SkillSlot, System.Type.GetType(Util.GetTypeName(skillProperty.TypeClassName)), typeof(LDUsableSlotAgent)) as LDUsableSlotAgent;
                    // Skill1 is the normal attack by default; a later skill of type
                    // SKILL_NORMALATTACK moves the index to its own slot.
                    pc.NormalAttackSlotIndex = SkillSlot;
                    usableSkillEntity.SetProperty(skillProperty);
                    SkillSlot++;
                }
                 


                //첫번째스킬 유무
                if (datum.Skill2 != 0)
                {
                    {
                        LDSkillProperty skillProperty = new LDSkillProperty(datum.Skill2, datum.SkillLevel2);

                        LDUsableSlotAgent usableSkillEntity = pc.skillController.RegisterEntity(SkillSlot, System.Type.GetType(Util.GetTypeName(skillProperty.TypeClassName)), typeof(LDUsableSlotAgent)) as LDUsableSlotAgent;
                        if (skillProperty.SkillType == SKILL_TYPE.SKILL_NORMALATTACK) pc.NormalAttackSlotIndex = SkillSlot;
                        usableSkillEntity.SetProperty(skillProperty);
                        SkillSlot++;
                    }
                }

                //두번째스킬 유무
                if (datum.Skill3 != 0)
                {
                    {
                        LDSkillProperty skillProperty = new LDSkillProperty(datum.Skill3, datum.SkillLevel3);

                        LDUsableSlotAgent usableSkillEntity = pc.skillController.RegisterEntity(SkillSlot, System.Type.GetType(Util.GetTypeName(skillProperty.TypeClassName)), typeof(LDUsableSlotAgent)) as LDUsableSlotAgent;
                        if (skillProperty.SkillType == SKILL_TYPE.SKILL_NORMALATTACK) pc.NormalAttackSlotIndex = SkillSlot;
                        usableSkillEntity.SetProperty(skillProperty);
                        SkillSlot++;
                    }
                }

                //오라 생성
                Dictionary<long, int>.Enumerator enumerator = datum.Aura.GetEnumerator();
                for (int i = 0; i < datum.Aura.Count; i++)
                {
                    enumerator.MoveNext();
                    AuraGenerator.GenerateAura(enumerator.Current.Key, enumerator.Current.Value, pc);
                }

                pc.DefaultPosition = PlayerStartPos;
                teamController.PlayerList.Add(pc);

                pc.OnInitialize();
                //룸 POSSESS
                pc.OnPossess(objch.GetComponent<Pawn>());
                pc.GetLDPawn().kLocaleChunk.TextureCache();
                objch.GetComponent<NavMeshAgent>().enabled = true;
            }//Char Gen End
        }//Char Lv Gen End

        teamController.OnTeamAllDie = OnAllTeamDie;
        // The first character added becomes the camera target, so the table must yield at least
        // one character.
        CameraController.Target = teamController.PlayerList[0].GetPawnTransform();

        if (StartPosTransform.name == "StartLink1")
        {
            CameraController.SetStartCamPos1(CameraController.Target);
        }
        else
        {
            CameraController.SetStartCamPos2(CameraController.Target);
        }



        isGameClear = false;
    }



    public override void Update()
    {
        teamController.OnUpdate();
        for (int i = 0; i < UseLinkList.Count; i++)
        {
            UseLinkList[i].LinkTeam.OnUpdate();
        }
    }

    public override void ClearGame()
    {
        //모든 플레이어 Pause
        if (!isGameClear)
        {
            isGameClear = true;
            teamController.ClearGame();
        }

        Singleton<GameManager>.instance.NetdataManager.ClearCharacter();


        BaseGamePanel bp = Singleton<GameManager>.instance.UIManager.GetPanel(UI_PANEL.BASE_GAME_PANEL).GetComponent<BaseGamePanel>();
        IntroInGameUI inGameUI = bp.baseInGameUI as IntroInGameUI;

        // After a 1.5 second fade to black, the callback hides the pawns and link groups, empties
        // PlayerList, hides the game panel and starts the movie; SetOffAll runs at once, before
        // the fade ends.
        TweenAlpha TA = inGameUI.FadeInOut(Color.black, 1.5f);
        TA.onFinished.Add(new EventDelegate(() =>
        {
            // Remove All
            foreach (LDPlayerController pc in teamController.PlayerList)
            {
                pc.GetPossessePawn().gameObject.SetActive(false);
            }
            teamController.PlayerList.Clear();
            foreach (LinkGroup lg in UseLinkList)
            {
                lg.gameObject.SetActive(false);
            }

            Singleton<GameManager>.instance.UIManager.HidePanel(UI_PANEL.BASE_GAME_PANEL);
            PlayIntroMovies();
        }));
        inGameUI.SetOffAll();
        return;
    }


    public void PlayIntroMovies()
    {
        // Without introMoviePlayer nothing happens; without a MobileMoviePlayer component the
        // object is shown but no finish callback is hooked.
        if (introMoviePlayer != null)
        {
            introMoviePlayer.SetActive(true);
            MobileMoviePlayer mmPlayer = introMoviePlayer.GetComponent<MobileMoviePlayer>();

            if (mmPlayer != null)
            {
                mmPlayer.kCallback_Finished = OnEvent_LoadFinished;
            }
        }
    }
    /// <summary>
    /// Assigned to kCallback_Finished in PlayIntroMovies.
    /// </summary>
    public void OnEvent_LoadFinished(MoviePlayer kInstigator)
    {
        Singleton<GameManager>.instance.UIManager.ShowPanel(UI_PANEL.INTRO_END_PANEL, null);
        introMoviePlayer.SetActive(false);
        
    }

    public override void UpdateAutoSkill()
    {
        // Covers only players already in PlayerList, and does nothing when teamController is null.
        if (teamController != null)
        {

            for (int i = 0; i < teamController.PlayerList.Count; i++)
            {
                teamController.PlayerList[i].bUseAutoSkill = true;
            }
        }
    }
    #endregion




    public override void LinkClear()
    {
        teamController.SetRegenPause(true);
        // On LinkEvent 1 rows for the current link, NextLink is stored instead of called, so regen
        // stays paused and progress waits for the dialogue.
        bool isHasEvent = CheckIntroDialogue(1);
        if (isHasEvent)
        {
            endIntroDialougeAction = NextLink;
        }
        else
        {
            endIntroDialougeAction = null;
            NextLink();
        }
    }


    public override void NextLink()
    {
        teamController.SetRegenPause(false);
        // The flag marks the last link: with 3 links and CurrentLink 3 it is true and ClearGame
        // follows; with CurrentLink 2 the next link starts.
        teamController.LinkClear(UseLinkList.Count <= CurrentLink);
        if (UseLinkList.Count <= CurrentLink)
        {
            ClearGame();
        }
        else
        {
            StartCoroutine(DelayLinkStart(0f));
        }
    }

    public bool CheckIntroDialogue( int LinkEvent = 0 )
    {
        List<RowDataContainer.Introtex.DataSegment> DialogData = new List<RowDataContainer.Introtex.DataSegment>();
        RowDataContainer.Introtex Table =  Singleton<GameManager>.instance.LDRepository.kRepository.GetSheetData(RowDataContainer.Repository.TableType.Table_Intro, "Introtex") as RowDataContainer.Introtex;
        foreach (RowDataContainer.Introtex.DataSegment datum in Table.GetDataUnitsToArray())
        {
            // Matches "CurrentLink-LinkEvent": CurrentLink 2 with LinkEvent 1 selects rows whose
            // DirectionLink is "2-1", all passed to the dialogue panel in table order.
            if(datum.DirectionLink == CurrentLink.ToString() + "-" + LinkEvent.ToString())
            {
                DialogData.Add(datum);
            }
        }

        if (DialogData.Count > 0)
        {
            Singleton<GameManager>.instance.UIManager.ShowPanel(UI_PANEL.DIALOGUE_PANEL, DialogData);
            return true;
        }

        return false;

    }


    public override void OnDestroy()
    {
        base.OnDestroy();

        // Selection data is cleared only while the GameManager singleton still exists with a
        // GamedataManager.
        if (Singleton<GameManager>.HasReferences() && Singleton<GameManager>.instance.GamedataManager != null)
        {
            Singleton<GameManager>.instance.GamedataManager.ClearSelectDungeonData();
            Singleton<GameManager>.instance.GamedataManager.ClearSelectStageData();
        }
    }
}
