/*
 * Starts an immortal mode link without calling the base LinkStart. It shows the boss info,
 * announces either the next battle or the boss's arrival, opens both blocks, initialises the link
 * team and sends each monster toward the goal point offset by its DefaultPosition.
 * SetLinkStartTime resets play time to 0, so timing restarts with each link.
 */
using UnityEngine;

public class ImmortalLinkGroup : LinkGroup
{
    public override void LinkStart(TeamController OtherTeamController)
    {
        UITransitionor.ShowBossInfoGroup(BossPlayerController);

        if( BossPlayerController == null )
        {
            UITransitionor.ShowInGameMainMessage(BaseGamePanel.MESSAGE.BATTLE_NEXT, 1.5f);
        }
        else
        {
            UITransitionor.ShowBossAppear();
        }

        bStart = true;
        StartBlock.enabled = false;
        EndBlock.enabled = false;
        LinkTeam.bStartLink = true;
        LinkTeam.Init();

        Vector3 goalPosition = transform.position;
        goalPosition.z += (collider as BoxCollider).size.z/2f;

        for( int i = 0; i < LinkTeam.PlayerList.Count; i++ )
            LinkTeam.PlayerList[i].StageMove(goalPosition - LinkTeam.PlayerList[i].DefaultPosition, null);
    }


    public override void SetLinkStartTime()
    {
        bStarted = true;
        Singleton<GameManager>.instance.GamedataManager.SetPlayTime(0.0f);

        StartTime = Singleton<GameManager>.instance.GamedataManager.GetPlayTime();
    }
}
