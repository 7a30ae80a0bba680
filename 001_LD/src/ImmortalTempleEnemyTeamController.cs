/*
 * Enemy side of the immortal temple battle. Once its players have all entered the link, both teams
 * go idle, enemy attacks and skill timers are staggered at random, and the game's
 * ImmortalBattleStart is called.
 */
using UnityEngine;

/// <summary>
/// 전장의 팀의 정보를 관리하는 역활을 수행
/// </summary>
public class ImmortalTempleEnemyTeamController : TeamController
{
	public ImmortalTempleEnemyTeamController()
		: base()
	{
	}
	
	public override void AllPlayerEnteredLink()
    {
		OtherTeam = (Singleton<GameManager>.instance.AppStateManager.GetAppStateBase() as APP_STATE_GAME).GB.teamController;
		for (int j = 0; j < OtherTeam.PlayerList.Count; ++j)
		{
			OtherTeam.PlayerList[j].Idle();
		}

        for (int i = 0; i < PlayerList.Count; ++i)
        {
            PlayerList[i].Idle();
			// Sets the next attack time between now and one cooldown ahead, so a cooldown of 2
			// gives a time in [now, now + 2], and enemies do not all strike on the same frame.
			PlayerList[i].GetLDPawnStat().LastAttackTime = Time.time + Random.Range(0, PlayerList[i].GetLDPawnStat().GetAttackCoolDown());
			// The first auto-skill delay is drawn between the MONSTER_AUTO_MIN_DELAY and
			// MONSTER_AUTO_MAX_DELAY table values.
			PlayerList[i].fRemainSkillActivityTime = Random.Range(TableManager.GetFixCByParameter("MONSTER_AUTO_MIN_DELAY").Value, TableManager.GetFixCByParameter("MONSTER_AUTO_MAX_DELAY").Value);
		}
		(((Singleton<GameManager>.instance.AppStateManager.GetAppStateBase()) as APP_STATE_GAME).GB as ImmortalTempleGame).ImmortalBattleStart();
	}
}
