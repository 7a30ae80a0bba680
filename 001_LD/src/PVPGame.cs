/*
 * Runs a PVP match through a single link named Link1. InitLink registers every link by GameObject
 * name, wires its clear and camera callbacks, and fills Link1 with opponents chosen by dungeon
 * mode. GameInit scales the player's team by the same table constants that LinkGroup applies to
 * PVP opponents. GameStart then shows the opening message, sizes the minimap and picks a camera
 * direction. It starts the team and enables auto skills before NextLink begins play.
 */
using UnityEngine;

public class PVPGame : GameBase {

	public override void GameStart()
	{
		if (Singleton<GameManager>.instance.GamedataManager.GetDungeonMode() == GAME_MODE.MULTI_PVP) {
			UITransitionor.ShowInGameMainMessage (BaseGamePanel.MESSAGE.BATTLE_TEAMSTART);
		} else {
			UITransitionor.ShowInGameMainMessage (BaseGamePanel.MESSAGE.BATTLE_START);
		}

		UITransitionor.SetMiniMap(UseLinkList.Count);
		// Looks up the start link child whose name the table derives from the stage resource and
		// the first used link's name.
		Transform searchChild = StartLink.transform.FindChild(TableManager.GetStartLinkName(Singleton<GameManager>.instance.GamedataManager.GetLastSelectDungeonStageData().StageData.Stage_Resource, UseLinkList[0].gameObject.name));
		if(searchChild != null)
		{
			// Only a child named "StartLink1" selects direction 1; any other found name selects
			// direction 2, and no match leaves the camera unchanged.
			if(searchChild.name == "StartLink1")
				CameraController.SetStartDirection1();
			else
				CameraController.SetStartDirection2();
		}
		// The team is flagged and initialized before UpdateAutoSkill and NextLink run.
		teamController.bStartLink = true;
		teamController.Init();
		UpdateAutoSkill();
		NextLink();
		UITransitionor.ShowCharAuraDirection();
	}
	public override void GameInit()
	{
		base.GameInit();

		// Team PVP and other modes use separate multiplier sets; each stat is multiplied by its
		// constant and written back with ApplyData.
		for(int i=0; i<teamController.PlayerList.Count; ++i)
		{
			if (Singleton<GameManager>.instance.GamedataManager.GetDungeonMode() == GAME_MODE.MULTI_PVP)
			{
				teamController.PlayerList[i].GetLDPawnStat().ApplyData(TypeConverter.TYPE.HP, teamController.PlayerList[i].GetLDPawnStat().GetMaxHP() * TableManager.GetFixCByParameter("TEAMPVP_HP_CONSTANT").Value, false);
				teamController.PlayerList[i].GetLDPawnStat().ApplyData(TypeConverter.TYPE.ATK, teamController.PlayerList[i].GetLDPawnStat().GetAttackDamage() * TableManager.GetFixCByParameter("TEAMPVP_ATK_CONSTANT").Value, false);
				teamController.PlayerList[i].GetLDPawnStat().ApplyData(TypeConverter.TYPE.DEF, teamController.PlayerList[i].GetLDPawnStat().GetDefence() * TableManager.GetFixCByParameter("TEAMPVP_DEF_CONSTANT").Value, false);
			}
			else
			{
				teamController.PlayerList[i].GetLDPawnStat().ApplyData(TypeConverter.TYPE.HP, teamController.PlayerList[i].GetLDPawnStat().GetMaxHP() * TableManager.GetFixCByParameter("PVP_HP_CONSTANT").Value, false);
				teamController.PlayerList[i].GetLDPawnStat().ApplyData(TypeConverter.TYPE.ATK, teamController.PlayerList[i].GetLDPawnStat().GetAttackDamage() * TableManager.GetFixCByParameter("PVP_ATK_CONSTANT").Value, false);
				teamController.PlayerList[i].GetLDPawnStat().ApplyData(TypeConverter.TYPE.DEF, teamController.PlayerList[i].GetLDPawnStat().GetDefence() * TableManager.GetFixCByParameter("PVP_DEF_CONSTANT").Value, false);
			}

			teamController.PlayerList[i].SetPlayerInfoUI(UI_OBJECT.PLAYER_INFO_UI);
		}
	}
	/// <summary>
	/// Disables every link's collider and wires its callbacks. Dictionary.Add throws if two links
	/// share a GameObject name, and a missing "Link1" makes the lookups below throw.
	/// </summary>
	public override void InitLink()
	{
		for(int i=0; i<LinkList.Count; ++i)
		{
			LinkList[i].collider.enabled = false;
			LinkList[i].OnLinkClear = (LinkClear);
			LinkList[i].OnUpdateCamera = UpdateCamera;
			LinkDic.Add(LinkList[i].gameObject.name, LinkList[i]);
		}

		UseLinkList.Add(LinkDic["Link1"]);
		LinkDic["Link1"].CurrentGameLinkNo = 0;
		// Both PVP modes read the versus record and Spirit Sanctum reads the opponent teams; any
		// other mode leaves Link1 without opponents.
		if (Singleton<GameManager>.instance.GamedataManager.GetDungeonMode() == GAME_MODE.PVP ||
		    Singleton<GameManager>.instance.GamedataManager.GetDungeonMode() == GAME_MODE.MULTI_PVP)
		{
			LinkDic["Link1"].SetPlayerList(Singleton<GameManager>.instance.GamedataManager.GetPvpVersusData());
		}
		else if (Singleton<GameManager>.instance.GamedataManager.GetDungeonMode() == GAME_MODE.SPIRIT_SANCTUM)
		{
			LinkDic["Link1"].SetPlayerList(Singleton<GameManager>.instance.GamedataManager.GetSpiritSanctumLickAck().opponent.teams);
		}
	}

	/// <summary>
	/// Enables auto skills for every player on the team; a null teamController does nothing.
	/// </summary>
	public override void UpdateAutoSkill()
	{
		if(teamController != null)
		{
			for(int n=0; n<teamController.PlayerList.Count; ++n)
			{
				teamController.PlayerList[n].bUseAutoSkill = true;
			}
		}
	}
}
