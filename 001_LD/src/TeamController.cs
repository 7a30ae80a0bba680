/*
 * Manages one side's controllers within a link through five lists: living players, spirits,
 * spawned pawns, dead players and dead spawned pawns. A link begins when LinkEnter has counted as
 * many arrivals as there are living players. After a short delay, DelayEnterLink pauses regen
 * around a stage quest check, binds OtherTeam to the link's team and calls AllPlayerEnteredLink,
 * which starts the link, sets players to Idle and fires OnLinkStart. DiePlayer moves players to
 * the dead list and, once none are left alive, kills spawned pawns and fires OnTeamAllDie.
 * LinkClear resets the entry state, clears crowd control and kills spawned pawns; OnUpdate drives
 * every list once bStartLink is set.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Player, Monster 등을 관리한다. 단, 한 Link 안에서 관리한다. ( Team -> Link )
/// </summary>
[System.Serializable]
public class TeamController : MonoBehaviour
{
    /// <summary>
    /// Signature of OnPlayerDie: the dying controller, the killer's group index and the killer's
    /// skill id.
    /// </summary>
    public delegate void _OnPlayerDie(LDPlayerController diePlayer, int killerGroupIdx, long killerSkill);
    
    public  SkillController         skillController;
    public  LDCameraController      kCameraController;
    //---------------------------------------------------------
    // 상대 팀 변수
    //---------------------------------------------------------
    public  TeamController          OtherTeam;
    //---------------------------------------------------------
    // Player, Monster List
    //---------------------------------------------------------
    public System.Action            OnTeamAllDie;
    /// <summary>
    /// Raised by DiePlayer before the player moves to DiePlayerList; DiedPlayer does not raise it.
    /// </summary>
    public _OnPlayerDie             OnPlayerDie;
    public System.Action            OnLinkStart;
    public System.Action            OnLinkClear;
    //---------------------------------------------------------
    // Team Number
    //---------------------------------------------------------
    public int                      TeamNumber;
    //---------------------------------------------------------
    // Link가 시작됐는지 확인하는 변수
    //---------------------------------------------------------
    public bool                     bStartLink;
    /// <summary>
    /// Set by ClearGame; nothing in this class clears it.
    /// </summary>
    [HideInInspector]public bool    bGameEnd;
    //---------------------------------------------------------
    // Enter
    //---------------------------------------------------------
    protected int EnterCount;
    //---------------------------------------------------------
    // Current Link Group
    //---------------------------------------------------------
    public  LinkGroup               CurrentLinkGroup;

    public List<LDPlayerController> PlayerList      = new List<LDPlayerController>();
    public List<LDPlayerController> SpiritList      = new List<LDPlayerController>();
    /// <summary>
    /// Pawns summoned into the team; they are killed by force when the link clears or when the team
    /// is wiped out.
    /// </summary>
    public List<LDPlayerController> SpawnedList     = new List<LDPlayerController>();
    public List<LDPlayerController> DiePlayerList   = new List<LDPlayerController>(); // Whole Die
    //---------------------------------------------------------
    // 이미 자신 LinkGroup에서 죽은 Player List ( 스킬에 의해 부활된 경우 처리 안됨 ) 클리어 처리 안됨
    //---------------------------------------------------------
    public List<LDPlayerController> DieSpawnedPlayerList = new List<LDPlayerController>();

    /// <summary>
    /// 초기화
    /// </summary>
    public virtual void Init()
    {
        // Players get the team number, Init and AddSkillDone, while spirits get only the first
        // two. DiePlayerList, SpawnedList and EnterCount are then reset, but DieSpawnedPlayerList
        // is left as it is.
        foreach(LDPlayerController kPlayer in PlayerList)
        {
            kPlayer.GetLDPawnStat().TeamNumber = TeamNumber;
            kPlayer.Init(this);
            kPlayer.skillController.AddSkillDone();
        }

        foreach(LDPlayerController kSpirit in SpiritList)
        {
            kSpirit.GetLDPawnStat().TeamNumber = TeamNumber;
            kSpirit.Init(this);

        }

        DiePlayerList.Clear();
        SpawnedList.Clear();
        EnterCount = 0;
    }

    /// <summary>
    /// 공격대상 찾기
    /// </summary>
    public virtual LDPlayerController[] FindTarget(LDPlayerController Seeker, TargetBase TargetType)
    {
        // OtherTeam is only assigned in DelayEnterLink's callback, so before a link has started
        // the target type receives whatever OtherTeam held earlier.
        return TargetType.FindTarget(Seeker, this, OtherTeam);
    }

    /// <summary>
    /// Player List를 Array로 리턴
    /// </summary>
    public virtual LDPlayerController[] GetPlayerList()
    {
        // Returns a copy, so callers cannot change PlayerList through it.
        return PlayerList.ToArray();
    }

    /// <summary>
    /// Returns the first living player with the group index, or null; GetDiePlayer does the same
    /// over the dead list.
    /// </summary>
    public LDPlayerController GetPlayer(int groupIdx)
    {
        foreach(LDPlayerController kPlayer in PlayerList)
            if(kPlayer.GetLDPawnStat().GroupIdx == groupIdx)
                return kPlayer;

        return null;
    }

    public LDPlayerController GetDiePlayer(int groupIdx)
    {
        foreach(LDPlayerController kPlayer in DiePlayerList)
            if(kPlayer.GetLDPawnStat().GroupIdx == groupIdx)
                return kPlayer;

        return null;
    }

    /// <summary>
    /// 플레이어 죽기
    /// </summary>
    public virtual void DiePlayer(LDPlayerController player, int KillerGroupIdx, long KillerSkillId)
    {
        // Only a listed living player raises OnPlayerDie and counts toward a wipe. A spawned pawn
        // moves to DieSpawnedPlayerList with no event, and any other controller, including one
        // already dead, is ignored.
        if(PlayerList.Contains(player))
        {
            if(OnPlayerDie != null)
                OnPlayerDie(player, KillerGroupIdx, KillerSkillId);

            DiePlayerList.Add(player);
            PlayerList.Remove(player);
            AdjustCameraTarget( player.GetLDPawn().gameObject );
            //---------------------------------------------------------
            // 현재 Link의 플레이어가 모두 죽었을 때
            //---------------------------------------------------------
            if ( PlayerList.Count <= 0 )
            {
                //---------------------------------------------------------
                // 현재 Link의 플레이어가 소환한 Pawn들 죽이기
                // 하지만.. 스킬(네크로맨시..)에 의해 부활 될 수 있다.
                // 그런 경우에는 TeamController에 DiedPlayer 를 통해 처리될 수 있다.
                //---------------------------------------------------------
                List<LDPlayerController> CopyList = new List<LDPlayerController>( SpawnedList.ToArray() );
                // Loops over a copy so that SpawnedList may change while PlayDie runs; HP is set
                // to 0 and both callbacks are dropped right before each forced PlayDie(0, 0).
                for ( int i = 0; i < CopyList.Count; i++ )
                {
                    CopyList[i].GetLDPawnStat().HP = 0; // PlayDie 직전에만 설정해야 OnPlayDie까지 확인됨
                    CopyList[i].OnPlayDie = null;
                    CopyList[i].OnDieCheck = null;
                    CopyList[i].PlayDie(0, 0); // 강제로 호출
                }

                // Fires after the spawned pawns are killed.
                if ( OnTeamAllDie != null )
                    OnTeamAllDie();

            }
        }
        else if( SpawnedList.Contains( player ) )
        {
            //---------------------------------------------------------
            // 소환된 몬스터가 죽었을 때
            //---------------------------------------------------------
            SpawnedList.Remove( player );
            DieSpawnedPlayerList.Add( player );
        }

    }

    /// <summary>
    /// 플레이어 죽기
    /// </summary>
    public virtual void DiedPlayer(LDPlayerController player)
    {
        // Unlike DiePlayer, this adds the player without checking membership, raises no event and
        // never checks for a wipe.
        DiePlayerList.Add(player);
        PlayerList.Remove(player);
        AdjustCameraTarget(player.GetLDPawn().gameObject);
    }

    public virtual void AdjustCameraTarget( GameObject kTestTarget )
    {
        // Finds the camera controller on first need and keeps it: the first Camera that has an
        // LDCameraController.
        if(null == kCameraController)
        {
            Camera[] aCamera = GameObject.FindObjectsOfType<Camera>();
            if(aCamera != null)
            {
                foreach(var camera in aCamera)
                {
                    kCameraController = camera.GetComponent<LDCameraController>();
                    if(kCameraController != null) break;
                }
            }
        }
		// Acts only when the camera follows the pawn being removed: it moves to the first
		// remaining player, or to the DEFAULT view when none remain.
		if(kCameraController.Target != null && kCameraController.Target.gameObject == kTestTarget)
		{
            if ( PlayerList.Count > 0 )
                  kCameraController.ChangeTarget( PlayerList[0].GetPawnTransform() );
            else  kCameraController.ChangeStateLD( LDCameraController.CameraType.DEFAULT );
        }
	}

    /// <summary>
    /// Controller에 의해 Link Point 도달 시 호출됨음
    /// </summary>
    public virtual void LinkEnter( LDPlayerController EnterPlayer, LinkGroup CurLink )
    {
        // Each arrival counts once against the current number of living players; with three alive,
        // the third call starts the link. CurrentLinkGroup is replaced on every call.
        EnterCount++;
        CurrentLinkGroup = CurLink;

        if ( EnterCount >= PlayerList.Count )
        {
            if ( CurrentLinkGroup != null )
                CurrentLinkGroup.UpdateCamera(this);

            // The wait is 0.35 s in MULTI_PVP mode and 0.5 s otherwise, including PVP.
            if( Util.IsPVPGame() == true )
            {
                StartCoroutine(DelayEnterLink(0.5f));
            }
            else
            {
                if( Singleton<GameManager>.instance.GamedataManager.GetDungeonMode() == GAME_MODE.MULTI_PVP)
                {
                    StartCoroutine( DelayEnterLink(0.35f) );
                }
                else
                {
                    StartCoroutine( DelayEnterLink(0.5f) );
                }
            }
        }
    }

    public IEnumerator DelayEnterLink(float fTime)
    {
        yield return new WaitForSeconds(fTime);

        // Without a link group, the quest check is skipped and AllPlayerEnteredLink runs at once.
        if ( CurrentLinkGroup != null )
        {
            SetRegenPause(true);

            Singleton<GameManager>.instance.QuestManager.CheckQuest(QuestManager.QuestCheckType.CHECK_STAGE, (bool bRefresh, int QuestId, int LastStep) =>
            {
                // OtherTeam is bound to the link's team only after the quest check answers, with
                // regen paused until then; the ingame tutorial check for this link number follows.
                OtherTeam = CurrentLinkGroup.LinkTeam;

                SetRegenPause(false);
                
                AllPlayerEnteredLink();

                Singleton<GameManager>.instance.TutorialManager.CheckTutorial(TutorialCheckType.CHECK_INGAME, Singleton<GameManager>.instance.GamedataManager.GetLastSelectDungeonStageData().StageData.StageID, CurrentLinkGroup.CurrentGameLinkNo, 0);
            }, 
            Singleton<GameManager>.instance.GamedataManager.GetLastSelectDungeonStageData().StageData.StageID, CurrentLinkGroup.CurrentGameLinkNo, 0);


            // The prologue's game (IntroGameNew) shows the dialogue of the link entered.
            if (Singleton<GameManager>.instance.GamedataManager.GetDungeonMode() == GAME_MODE.TUTORIAL)
            {
                ((Singleton<GameManager>.instance.AppStateManager.GetAppStateBase() as APP_STATE_GAME).GB as IntroGameNew).CheckIntroDialogue(0);
            }
        }
        else AllPlayerEnteredLink();
    }

    public virtual void AllPlayerEnteredLink()
    {
        // The link is started before players are reset to Idle with no remaining skill activity
        // time, and OnLinkStart fires last.
        if ( CurrentLinkGroup != null )
            CurrentLinkGroup.LinkStart(this);

        for( int i = 0; i < PlayerList.Count; i++ )
        {
            PlayerList[i].fRemainSkillActivityTime = 0.0f;
            PlayerList[i].SetControlState(EnumUtility.GetEnumNameByType<LDPlayerStateCollection>(LDPlayerStateCollection.LDControlState_Idle), true);
        }

        if(OnLinkStart != null)
            OnLinkStart();

        // Dead spawned pawns from the previous link are dropped when a new link starts.
        DieSpawnedPlayerList.Clear();
    }

    public void DebuffClear()
    {
        for(int i = 0; i < PlayerList.Count; i++)
        {
            // Besides the negative-buff group, stat buffs whose Parameter is STUN, STONE, SHOCK,
            // FREEZE or STOP are removed one by one. Each player is then reset to its default
            // state.
            PlayerList[i].affectorController.RemoveAffector(AffectorController.NegativeBuff);

            AffectorSet[] kAffectorSets = PlayerList[i].affectorController.GetAffectorSetsToArray();
            if(kAffectorSets != null)
            {
                foreach(var affectorSet in kAffectorSets)
                {
                    Affector[] kAffetors = affectorSet.GetAffectorsToArray();
                    if(kAffetors == null)
                        continue;

                    foreach(var affector in kAffetors)
                    {
                        if(!(affector is LDAffector_StatBuff))
                            continue;


                        LDBuffProperty kCurEffect = (affector as LDAffector_StatBuff).kProperty;
                        if(kCurEffect == null)
                            continue;

                        if(kCurEffect.Parameter == "STUN" || kCurEffect.Parameter == "STONE" || kCurEffect.Parameter == "SHOCK" || kCurEffect.Parameter == "FREEZE" || kCurEffect.Parameter == "STOP")
                        {
                            PlayerList[i].affectorController.RemoveAffector(affector);
                        }
                    }
                }
            }
            PlayerList[i].OnInitDefaultState();
        }
    }

    /// <summary>
    /// 현재 Game의 Link를 Clear
    /// </summary>
    public void LinkClear(bool bLastLink = false)
    {
        // EnterCount and CurrentLinkGroup are reset so the next LinkEnter starts counting afresh.
        EnterCount = 0;
        CurrentLinkGroup = null;

        DebuffClear();

        // Spawned pawns are killed the same way as on a team wipe.
        List<LDPlayerController> CopyList = new List<LDPlayerController>( SpawnedList.ToArray() );
        for ( int i = 0; i < CopyList.Count; i++ )
        {
            CopyList[i].GetLDPawnStat().HP = 0; // PlayDie 직전에만 설정해야 OnPlayDie까지 확인됨
            CopyList[i].OnPlayDie = null;
            CopyList[i].OnDieCheck = null;
            CopyList[i].PlayDie(0, 0); // 강제로 호출
        }

        // OnLinkClear is skipped for the last link.
        if ( OnLinkClear != null && bLastLink == false)
            OnLinkClear();
    }

    /// <summary>
    /// 게임 클리어 처리
    /// </summary>
    public void ClearGame()
    {
        // Only living players get regen paused; spirits and spawned pawns keep regenerating,
        // unlike with SetRegenPause.
        bGameEnd = true;
        for( int i = 0; i < PlayerList.Count; i++ )
            PlayerList[i].SetRegenPause(true);
    }

    /// <summary>
    /// Hp, Mp 회복 Pause
    /// </summary>
    public void SetRegenPause(bool bPause)
    {
        for( int i = 0; i < PlayerList.Count; i++ )
            PlayerList[i].SetRegenPause(bPause);

        for(int i = 0; i < SpiritList.Count; i++)
            SpiritList[i].SetRegenPause(bPause);

        for( int i = 0; i < SpawnedList.Count; i++ )
            SpawnedList[i].SetRegenPause(bPause);
    }

    void Start()
    {
    
    }


    /// <summary>
    /// Update
    /// </summary>
    public virtual void OnUpdate()
    {
        // Nothing updates until bStartLink is set, which link groups such as ImmortalLinkGroup do
        // in LinkStart.
        if ( !bStartLink ) return;

        for( int i = 0; i < PlayerList.Count; i++ )
            PlayerList[i].OnUpdate();

        for(int i = 0; i < SpiritList.Count; i++)
            SpiritList[i].OnUpdate();

        for(int i = 0; i < SpawnedList.Count; i++)
            SpawnedList[i].OnUpdate();

        // Dead players keep updating while their pawn exists.
        for(int i = 0; i < DiePlayerList.Count; i++)
        {
            if(null != DiePlayerList[i].GetLDPawn())
                DiePlayerList[i].OnUpdate();
        }

        for(int i = 0; i < DieSpawnedPlayerList.Count; i++)
        {
            if(null != DieSpawnedPlayerList[i].GetLDPawn())
            {
                DieSpawnedPlayerList[i].OnUpdate();
            }
            else
            {
                // Entries whose pawn is gone are dropped; i is stepped back so the entry that
                // shifts into the slot is not skipped.
                DieSpawnedPlayerList.RemoveAt(i);
                i--;
            }
        }
        
        // The shared skill controller ticks after all the controllers.
        if(skillController != null)
            skillController.Update();
    }
}
