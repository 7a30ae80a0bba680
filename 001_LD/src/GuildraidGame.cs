/*
 * Runs a guild raid as two boss phases. The single boss of UseLinkList[0] fights first, and the
 * boss of UseLinkList[1] stays hidden until a phase direction swaps them. DelayStart records each
 * character's HP, waits, then pauses regen through a stage quest check before the entry direction
 * plays. StageDirection makes the phase-one boss immortal and puts it in the Direction state;
 * OnDirectionWasFinished lifts that and either starts the game or hands over to phase two,
 * carrying the boss HP through the clan monster health. Update drives the timer that triggers the
 * phase switch and the time-over, and SetGameData saves results once.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using LD;

public class GuildraidGame : GameBase
{
    public enum DirectionType
    {
        Direct_Entry = 0,
        Direct_Phase,
        Direct_None,
    }

    /// <summary>
    /// True from StageDirection until OnDirectionWasFinished; GetDirectionStatus reports it.
    /// </summary>
    protected bool bIsDirection;
    /// <summary>
    /// Starts as Direct_Entry (value 0); it picks the time-limit factor in Update and the branch
    /// taken in OnDirectionWasFinished.
    /// </summary>
    protected DirectionType enLatestDirection;
    /// <summary>
    /// Set after the first SetGameData, so later calls write nothing.
    /// </summary>
    private bool bSaveData;

    public bool GetDirectionStatus()
    {
        return bIsDirection;
    }

    // Game Start
    public override IEnumerator DelayStart(float fTime)
    {
        // HP is truncated to int when it is recorded.
        foreach(var playData in teamController.PlayerList)
            Singleton<GameManager>.instance.GamedataManager.SetCharacterHealth(playData.GetLDPawnStat().GroupIdx, (int)playData.GetLDPawnStat().HP, playData);

        yield return new WaitForSeconds( fTime );

        teamController.SetRegenPause( true );

        // The callback ignores its arguments: once the check for this stage (with 0, 0) answers,
        // regen resumes and the entry direction plays.
        Singleton<GameManager>.instance.QuestManager.CheckQuest(QuestManager.QuestCheckType.CHECK_STAGE, (bool obj, int QuestId, int LastStep) =>
        {
            teamController.SetRegenPause( false );
            StageDirection(DirectionType.Direct_Entry);
        }, Singleton<GameManager>.instance.GamedataManager.GetLastSelectDungeonStageData().StageData.StageID, 0, 0);
    }

    /// <summary>
    /// 스테이지 연출
    /// </summary>
    public virtual void StageDirection(DirectionType enDirectionType)
    {
        bIsDirection = true;
        LDPlayerController kDirectionionPlayer = GetBossDragonPlayer(0);
        if(null != kDirectionionPlayer)
        {
            if(enDirectionType == DirectionType.Direct_Entry)
            {   
                // On entry the phase-two boss pawn is hidden; it is shown again when the phase
                // direction finishes.
                GetBossDragonPlayer(1).GetPossessePawn().gameObject.SetActive(false);
            }

            kDirectionionPlayer.affectorController.RemoveAffector(AffectorController.NegativeBuff);
            // Negative buffs are stripped and IMMORTAL is applied so the boss cannot be killed
            // while the direction plays; OnDirectionWasFinished removes the condition.
            kDirectionionPlayer.GetLDPawnStat().ApplyCondition(TypeConverter.TYPE.IMMORTAL);
            kDirectionionPlayer.SetControlState(EnumUtility.GetEnumNameByType<LDPlayerStateCollection>(LDPlayerStateCollection.LDControlState_Direction), true);
        }

        enLatestDirection = enDirectionType;
    }

    /// <summary>
    /// Returns the first player of the team of the link at iPhaseIndex, so that link must hold at
    /// least one player.
    /// </summary>
    public LDPlayerController GetBossDragonPlayer(int iPhaseIndex)
    {
        return UseLinkList[iPhaseIndex].LinkTeam.PlayerList[0];
    }

    public override void ClearGame()
    {
        base.ClearGame();
        SetGameData();
    }

    public override void SetGameData()
    {
        // Later calls return at once, so HP and boss stats are written only once per game.
        if(bSaveData == true) return;

        foreach( var playData in teamController.PlayerList )
            Singleton<GameManager>.instance.GamedataManager.SetCharacterHealth(playData.GetLDPawnStat().GroupIdx, (int)playData.GetLDPawnStat().HP, playData);

        // Dead characters are saved with 0 HP.
        foreach(var playData in teamController.DiePlayerList)
            Singleton<GameManager>.instance.GamedataManager.SetCharacterHealth(playData.GetLDPawnStat().GroupIdx, 0, playData);

        // Clamps the link index to the last one: with two links and CurrentLink 2, Min(1, 2) picks
        // link 1; with CurrentLink 0 it picks link 0.
        int BossPhase = Mathf.Min(UseLinkList.Count - 1, CurrentLink);
        if(UseLinkList[BossPhase].LinkTeam.PlayerList.Count > 0)
        {
            List<int> ListBossStat = new List<int>();
            // Boss stats are saved as ints in the order attack damage, then defence.
            ListBossStat.Add((int)UseLinkList[BossPhase].LinkTeam.PlayerList[0].GetLDPawnStat().GetBasicAttackDamage());
            ListBossStat.Add((int)UseLinkList[BossPhase].LinkTeam.PlayerList[0].GetLDPawnStat().GetBasicDefence());
            Singleton<GameManager>.instance.GamedataManager.SetBossStat(ListBossStat.ToArray());
        }

        bSaveData = true;
    }

    /// <summary>
    /// 스테이지 연출
    /// </summary>
    public virtual void OnDirectionWasFinished ()
    {
        bIsDirection = false;
        // Immortality is lifted before branching, so both branches run with the condition removed.
        LDPawn kBoss = GetBossDragonPlayer(0).GetLDPawn();
        kBoss.kLDPlayerController.GetLDPawnStat().RemoveCondition(TypeConverter.TYPE.IMMORTAL);

        if( enLatestDirection == DirectionType.Direct_Entry)
        {
            GameStart();

            LDPlayerController kDirectionionPlayer = GetBossDragonPlayer(0);
            if(null != kDirectionionPlayer)
            {
                LDPawn kPawn = kDirectionionPlayer.GetLDPawn();
                if(null != kPawn)
                    kPawn.ReplaceOverrideClip(LDControlState.AnimationState.State_Direction, 1);
            }
        }
        else
        {
            // Phase branch: the phase-one boss's remaining HP goes into the clan monster health,
            // which GuildraidLinkGroup.LinkStart later gives to each monster of its team, so phase
            // two continues from the same HP.
            Singleton<GameManager>.instance.GamedataManager.GetClanMonsterData().health = (long)kBoss.kLDPlayerController.GetLDPawnStat().HP;
            
            UITransitionor.SetDirectionUI(true);
            GetBossDragonPlayer(1).GetPossessePawn().gameObject.SetActive(true);
            // The phase-one pawn is destroyed and its controller is removed from link 0's list
            // before that link's team is told all have died.
            GameObject.Destroy(kBoss.gameObject);
            UseLinkList[0].LinkTeam.PlayerList.Remove( UseLinkList[0].LinkTeam.PlayerList[0] );
            UseLinkList[0].TeamAllDie();
        }
    }

    public override void Update()
    {
        if( isGameClear == false )
        {
            // Time only accumulates while a live link is current, so it stops whenever
            // CurrentLinkGroup is null.
            if(teamController.CurrentLinkGroup != null && teamController.CurrentLinkGroup.IsLinkLive())
                Singleton<GameManager>.instance.GamedataManager.AddPlayTime(Time.deltaTime);

            if(Singleton<GameManager>.instance.GamedataManager.IsUseAbleTimeOver())
            {
                // Before the phase switch the limit is half of TimeLimit, and after it the full
                // TimeLimit; with TimeLimit 300, the phase direction starts once play time passes
                // 150 and TimeOver fires once it passes 300.
                if(Singleton<GameManager>.instance.GamedataManager.GetPlayTime() > Singleton<GameManager>.instance.GamedataManager.GetLastSelectDungeonStageData().DungeonData.TimeLimit * (enLatestDirection == DirectionType.Direct_Phase ? 1f : 0.5f))
                {
                    if( enLatestDirection == DirectionType.Direct_Entry )
                    {
                        UITransitionor.SetDirectionUI(false);
                        
                        if( teamController.CurrentLinkGroup != null )
                        { 
                            // Detaches both sides from the link, resets the targets and states of
                            // the enemy team and then of the players, and strips negative buffs
                            // from the players only, so the fight stops for the direction.
                            teamController.CurrentLinkGroup.LinkTeam.CurrentLinkGroup = null;

                            for( int i = 0; i < teamController.CurrentLinkGroup.LinkTeam.PlayerList.Count; i++ )
                            {
                                teamController.CurrentLinkGroup.LinkTeam.PlayerList[i].SetTarget( null );
                                teamController.CurrentLinkGroup.LinkTeam.PlayerList[i].OnInitDefaultState();
                            }

                            teamController.CurrentLinkGroup = null;
                            for( int i = 0; i < teamController.PlayerList.Count; i++ )
                            {
                                teamController.PlayerList[i].SetTarget( null );
                                teamController.PlayerList[i].OnInitDefaultState();
                                teamController.PlayerList[i].affectorController.RemoveAffector(AffectorController.NegativeBuff);
                            }
                        }

                        StageDirection(DirectionType.Direct_Phase);
                    }
                    else TimeOver();
                }
            }
        }

        // Teams keep updating after clear; each link team's OnUpdate returns early until its
        // bStartLink is set.
        teamController.OnUpdate();

        for(int i = 0; i < UseLinkList.Count; i++)
            UseLinkList[i].LinkTeam.OnUpdate();
    }

    public override void UpdateCamera(Transform[] arrGroup, LDPlayerController bossPlayer)
    {
        UITransitionor.ShowBossInfoGroup(null);
        UITransitionor.ShowInGameMainMessage(BaseGamePanel.MESSAGE.BATTLE_START, 0.0f);
        List<Transform> kGroup = new List<Transform>();

        foreach(Transform kTrans in arrGroup)
            kGroup.Add(kTrans);

        foreach(LDPlayerController player in teamController.PlayerList)
            if(null != player.GetPawnTransform())
                kGroup.Add(player.GetPawnTransform());

        // The third argument is true for every link after the first.
        CameraController.SetBattleCam(kGroup.ToArray(), CurrentLink, CurrentLink != 0);
    }

    public override void LinkClear()
    {
        // Any dead player in link 0's team means the boss fell, so clan monster health is zeroed
        // and the game is cleared. Otherwise the stage quest check for this link runs with regen
        // paused, then the team clears the link (flagged as last once CurrentLink reaches the link
        // count) and NextLink follows.
        if(UseLinkList[0].LinkTeam.DiePlayerList.Count > 0)
        {
            Singleton<GameManager>.instance.GamedataManager.GetClanMonsterData().health = 0;
            ClearGame();
        }
        else
        {
            teamController.SetRegenPause(true);

            Singleton<GameManager>.instance.QuestManager.CheckQuest(QuestManager.QuestCheckType.CHECK_STAGE, (bool bRefresh, int QuestId, int LastStep) =>
            {
                teamController.SetRegenPause(false);

                if(UseLinkList.Count >CurrentLink)
                    UITransitionor.ShowBossInfoGroup(null);

                teamController.LinkClear((UseLinkList.Count <= CurrentLink));

                NextLink();
            },
            Singleton<GameManager>.instance.GamedataManager.GetLastSelectDungeonStageData().StageData.StageID, CurrentLink, 1);
        }
        
    }
}
