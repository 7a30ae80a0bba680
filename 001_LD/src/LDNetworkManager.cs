/*
 * Handles the game's HTTP exchanges with the game server. For each dungeon mode it builds the
 * start and end requests, decodes the matching JSON replies and copies the results into the shared
 * NetdataManager and GamedataManager state, both reached through Singleton<GameManager>. A play
 * session runs GameStartReq, then ReceiveGameStart, which stores the game key and reserves the
 * loading scene, then GameEndReq when the battle finishes, then ReceiveGameEnd or a mode-specific
 * receiver that applies rewards and picks where the lobby reopens. These steps are tied together
 * by the mode saved through SetDungeonMode and by the game-end state, which is reset to 0 at start
 * and checked before ending. Other members pair a request with a callback for daily tower and
 * story dungeon refreshes, immortal links and retries, character lists, shop and in-app purchases,
 * friend and clan data, and the weekly gacha box.
 */
using System;
using System.Collections.Generic;

using UnityEngine;

using LD;
using RowDataContainer;

using LitJson;

/// <summary>
/// Every exchange is split into a sender and a receiver. The sender fills a request, attaches a
/// callback method of this class with SetCallBack, and posts it with the inherited Send. The
/// callback later gets the raw reply string and decodes it with NJson.Decode into the Ack type that
/// matches the request.
/// </summary>
public class LDNetworkManager : NetworkManager
{
	/// <summary>
	/// Holds the caller's handler while an immortal link request is pending. ImmortalLinkStart sets
	/// it, and ImmortalLinkRecieve invokes it once with whether the link ended, then clears it. A
	/// second ImmortalLinkStart before the reply arrives replaces the earlier handler.
	/// </summary>
	private System.Action<bool> LinkDataRecieve;

	/// <summary>
	/// Goes false while a tower info refresh started by TowerJoinDateUpdate is in flight. While it
	/// is false, repeated checks neither resend that refresh nor show the refresh popup in
	/// CheckResetDate. TowerJoinDateUpdateCallback sets it back to true.
	/// </summary>
	private bool bReceiveData = true;

	/// <summary>
	/// In-flight guard for the story dungeon info refresh, kept apart from the tower guard. It is
	/// cleared when the request is sent and restored by STDungeonInfoCallback.
	/// </summary>
	private bool bReceiveSTDungeonData = true;

	#region - 게임 시작 - /////////////////////////////////////////////////
	/// <summary>
	/// Builds and sends the start or skip request for dungeonMode. The mode is chosen first, shared
	/// fields and the callback are filled by ProcessBaseGameStartReq, and mode-specific fields are
	/// set last, just before Send. For NORMAL_SKIP, TOWER_SKIP and IMMORTAL, ReqParams[0] must hold
	/// a boxed int (run count or start index), or the casts throw InvalidCastException.
	/// </summary>
	public void GameStartReq(int dungeonMode, List <Character> selectCharList, Dictionary<int, List<long>> activeSkillDic, Dictionary<int, List<long>> passiveSkillDic, Dictionary<int, long> normalSkillDic, params object [] ReqParams)
	{
		// The reply carries no mode, so ReceiveGameStart and GameEndReq read this value back
		// through GetDungeonMode.
		Singleton<GameManager>.instance.GamedataManager.SetDungeonMode(dungeonMode);
		// Resetting the end state to 0 re-arms GameEndReq, which returns at once while the stored
		// end state is nonzero.
		Singleton<GameManager>.instance.NetdataManager.SetGameEndState(0);

		// The stage picked earlier on the selection screens. Its IDs feed the last-entered
		// bookkeeping in the branches below.
		StageInfo.DataSegment stageData = Singleton<GameManager>.instance.GamedataManager.GetLastSelectDungeonStageData().StageData;

        LD.GameStart.Req req = null;

        // Each mode gets its own request subclass. The `as` casts in the branches below rely on
        // this mapping, since each branch casts req to the subclass created here for that mode.
        switch (dungeonMode)
		{
			case GAME_MODE.NORMAL: 
				req = new LD.EFDungeonGameStart.Req();
                break;
			case GAME_MODE.TOWER: 
				req = new LD.EFTowerGameStart.Req();
                break;
			case GAME_MODE.NORMAL_SKIP:
				req = new LD.EFDungeonGameSkip.Req();
                break;
			case GAME_MODE.TOWER_SKIP:
				req = new LD.EFTowerGameSkip.Req();
				break;
            case GAME_MODE.IMMORTAL:
				req = new LD.EFImmortalGameStart.Req();
				break;
            case GAME_MODE.GUILD_DUNGEON:
				req = new LD.EFClanDungeonStart.Req();
				break;
            case GAME_MODE.GUILD_DUNGEON_SKIP:
				req = new LD.EFClanDungeonSkip.Req();
				break;
            case GAME_MODE.PVP:
				req = new LD.EFPvPGameStart.Req();
				break;
			case GAME_MODE.SPIRIT_SANCTUM:
				req = new LD.EFSanctumStart.Req();
				break;
			case GAME_MODE.WEEKLY:
				req = new LD.EFAncientGameStart.Req();
				break;
            case GAME_MODE.WEEKLY_SKIP:
				req = new LD.EFAncientGameSkip.Req();
				break;
            case GAME_MODE.FRIEND_BOSS:
                req = new LD.EFFriendBossStart.Req();
                break;
            case GAME_MODE.ST_DUNGEON:
				req = new LD.EFSTDungeonGameStart.Req();
				break;
            case GAME_MODE.ST_DUNGEON_SKIP:
				req = new LD.EFSTDungeonGameSkip.Req();
				break;
			case GAME_MODE.MULTI_PVP:
				req = new LD.EFMultiPvPGameStart.Req();
				break;
        }

		// Fills stage index, team slots, loading and callback for every mode. It runs before the
		// mode branches because the MULTI_PVP branch then drops the single team filled here.
		ProcessBaseGameStartReq(req, selectCharList, activeSkillDic, passiveSkillDic, normalSkillDic);

		if ((dungeonMode == GAME_MODE.NORMAL))
		{
			// Records the entered normal stage ID. Only normal dungeon starts send playCount,
			// taken from the auto play setting.
			Singleton<GameManager>.instance.GamedataManager.SetLastEnterNormalStageID(stageData.StageID.ToString());
			(req as LD.EFDungeonGameStart.Req).playCount = Singleton<GameManager>.instance.GamedataManager.GetAutoPlayCount();
		}
		else if ((dungeonMode == GAME_MODE.TOWER))
		{
			// Tower entries record both the dungeon ID and the stage ID.
			Singleton<GameManager>.instance.GamedataManager.SetLastEnterTowerStageID(stageData.DungeonID.ToString(), stageData.StageID.ToString());
		}
		else if ((dungeonMode == GAME_MODE.NORMAL_SKIP))
		{
			// Normal skips record the stage like normal starts, and also send the skip count from
			// ReqParams[0].
			Singleton<GameManager>.instance.GamedataManager.SetLastEnterNormalStageID(stageData.StageID.ToString());
			(req as LD.EFDungeonGameSkip.Req).count = (int)ReqParams[0];
		}
		else if ((dungeonMode == GAME_MODE.TOWER_SKIP))
		{
			(req as LD.EFTowerGameSkip.Req).count = (int)ReqParams[0];
		}
		else if ((dungeonMode == GAME_MODE.IMMORTAL))
		{
			(req as LD.EFImmortalGameStart.Req).startIdx = (int)ReqParams[0];

            // Immortal entry chooses between resume and retry. Resume is set when this index has a
            // record joined on or after the current reset date whose state is START or
            // FIRST_LINK_CLEAR. Failing that, retry is set only if the record's attribute can be
            // rejoined; with no record, neither flag is touched here.
            LD.Account.Immortal immortal = Singleton<GameManager>.instance.NetdataManager.GetImmortalInfo((int)ReqParams[0]);
			if (immortal != null && Singleton<GameManager>.instance.NetdataManager.GetResetDate() <= immortal.joinDate && (immortal.state == IMMORTAL_STATE.START || immortal.state == IMMORTAL_STATE.FIRST_LINK_CLEAR))
			{   // 계속하기
				(req as LD.EFImmortalGameStart.Req).resume = 1;
            }
			else if (immortal != null && Singleton<GameManager>.instance.NetdataManager.IsReJoinAbleImmortal(immortal.attribute))
			{
				(req as LD.EFImmortalGameStart.Req).retry = 1;
			}
		}
		else if ((dungeonMode == GAME_MODE.GUILD_DUNGEON))
		{
			(req as LD.EFClanDungeonStart.Req).clanGid = Singleton<GameManager>.instance.NetdataManager.GetJoinClan().gid;
		}
		else if ((dungeonMode == GAME_MODE.GUILD_DUNGEON_SKIP))
		{
			(req as LD.EFClanDungeonSkip.Req).clanGid = Singleton<GameManager>.instance.NetdataManager.GetJoinClan().gid;
		}
		else if ((dungeonMode == GAME_MODE.PVP))
		{
            // Energy is used once the free PvP tickets reach 0. For example, 2 tickets left sends
            // PVP_TICKET and 0 sends ENERGY. The opponent uid comes from the static selection kept
            // by the ready panel.
            if(Singleton<GameManager>.instance.NetdataManager.GetPvP().ticket == 0)
            {
                (req as LD.EFPvPGameStart.Req).currency = CURRENCY_TYPE.ENERGY;
            }
            else
            {
                (req as LD.EFPvPGameStart.Req).currency = CURRENCY_TYPE.PVP_TICKET;
            }

            (req as LD.EFPvPGameStart.Req).opponent = PVPReadyPanel.selectPVPMember.uid;
		}
        else if((dungeonMode == GAME_MODE.MULTI_PVP))
        {
			// Same ticket-or-energy choice for multi PvP, using the multi PvP ticket count and
			// currency.
			if (Singleton<GameManager>.instance.NetdataManager.GetMultiPvP().ticket == 0)
			{
				(req as LD.EFMultiPvPGameStart.Req).currency = CURRENCY_TYPE.ENERGY;
			}
			else
			{
				(req as LD.EFMultiPvPGameStart.Req).currency = CURRENCY_TYPE.MULTI_PVP_TICKET;
			}

			(req as LD.EFMultiPvPGameStart.Req).opponent = MultiPVPReadyPanel.selectPVPMember.uid;

			// Multi PvP sends three numbered teams in teams, so the single team filled by
			// ProcessBaseGameStartReq is set to null.
			req.team = null;

			// Teams are numbered 1 to 3. Each team's saved list is read under the dungeon ID
			// string followed by the team number; dungeon 12 gives keys "121", "122" and "123".
			// The number alone is the team's key in teams.
			for (int idx = 0; idx < 3; ++idx)
			{
                LD.GameStart.Req.Team pvpTeam = new LD.GameStart.Req.Team();

				// GetSelectDungeonData(dungeonMode) supplies the dungeon ID here, not the last
				// selected stage data used elsewhere in this method.
				string [] strDatas = Singleton<GameManager>.instance.GamedataManager.GetSaveCharacterListPlayerPrefData(Singleton<GameManager>.instance.GamedataManager.GetSelectDungeonData(dungeonMode).DungeonID.ToString() + (idx + 1).ToString());

				foreach (string data in strDatas)
                {
                    // Saved entries are character group IDs stored as text. int.Parse throws
                    // FormatException on a non-numeric entry.
                    Character character = Singleton<GameManager>.instance.NetdataManager.GetCharacter(int.Parse(data));

                    // 현재 파티에 캐릭터가 잘못 들어가 있을 경우를 대비해 null 체크
                    if(character != null)
                    {
                        LD.GameStart.Req.Team.Character pvpChar = new LD.GameStart.Req.Team.Character();
                        LDCharacterProperty property = new LDCharacterProperty(character.charGrp, character.grade);
                        // Slots carry the class ID derived from group and grade, not the group ID
                        // itself.
                        pvpChar.charIdx = property.ClassID;

                        if (activeSkillDic.ContainsKey(character.charGrp))
                        {
                            // Active skills chosen for this group are copied into the slot as they
                            // are.
                            pvpChar.skills.AddRange(activeSkillDic[character.charGrp]);
                        }
                        else
                        {
                            // A character with no chosen active skills still sends two skill
                            // entries, both 0.
                            pvpChar.skills.AddRange(new long[2]);
                        }

                        // Stats are generated on the client and sent as the verify stat list, the
                        // same way as the single team in ProcessBaseGameStartReq.
                        LDPawnStatInfo statInfo = CharacterGenerator.GenerateStatInfo(property, character);

                        pvpChar.stats.AddRange(Util.GetCharacterVerifyStat(character, property, statInfo));

                        pvpTeam.slots.Add(pvpChar);
                    }
                }

				(req as LD.EFMultiPvPGameStart.Req).teams.Add((idx + 1).ToString(), pvpTeam);
			}
		}
        else if ((dungeonMode == GAME_MODE.SPIRIT_SANCTUM))
		{
            (req as LD.EFSanctumStart.Req).opUid = Singleton<GameManager>.instance.GamedataManager.GetSpiritSanctumLickAck().opponent.uid;
		}
        else if ((dungeonMode == GAME_MODE.WEEKLY))
		{
            // Weekly entry uses an extra ticket when this dungeon's add count is positive. Add
            // count 1 sets ticket to 1; add count 0 leaves it unset.
            if (Singleton<GameManager>.instance.NetdataManager.GetWeeklyDungeonAddCount(Singleton<GameManager>.instance.GamedataManager.GetLastSelectDungeonStageData().DungeonData.DungeonID) > 0)
            {   // 추가
				(req as LD.EFAncientGameStart.Req).ticket = 1;
			}
		}
        else if((dungeonMode == GAME_MODE.WEEKLY_SKIP))
		{
            // Same add-count test for weekly skips.
            if (Singleton<GameManager>.instance.NetdataManager.GetWeeklyDungeonAddCount(Singleton<GameManager>.instance.GamedataManager.GetLastSelectDungeonStageData().DungeonData.DungeonID) > 0)
            {   // 추가
				(req as LD.EFAncientGameSkip.Req).ticket = 1;
			}
        }
		else if (dungeonMode == GAME_MODE.FRIEND_BOSS)
		{
            // Friend boss entry sends the boss owner's uid. retry is 1 when the account UID, as a
            // string, is already a key in the boss's joins, and 0 otherwise. With no selected
            // data, both fields are left unset.
            var info = Singleton<GameManager>.instance.NetdataManager.GetSelectedFriendDungeonData();

			if(info != null)
			{
                (req as LD.EFFriendBossStart.Req).uid = info.owner.uid;
                (req as LD.EFFriendBossStart.Req).retry = info.joins.ContainsKey(Singleton<GameManager>.instance.NetdataManager.GetAccountUID().ToString()) ? 1 : 0;
			}
		}

		// The reply arrives at ReceiveGameStart, the callback attached in ProcessBaseGameStartReq.
		Send(HTTPServerType.ServerType_Game, req, true);
	}

	/// <summary>
	/// Fills the fields every start request shares and saves the chosen team locally. A null
	/// selectCharList leaves the team empty. The local save of team and skills runs only when the
	/// list and all three skill dictionaries are non-null.
	/// </summary>
	void ProcessBaseGameStartReq(LD.GameStart.Req req, List<Character> selectCharList, Dictionary<int, List<long>> activeSkillDic, Dictionary<int, List<long>> passiveSkillDic, Dictionary<int, long> normalSkillDic)
	{
		// Dungeon and stage come from the same last-selected data that GameStartReq read.
		DungeonInfo.DataSegment selectDungeonData = Singleton<GameManager>.instance.GamedataManager.GetLastSelectDungeonStageData().DungeonData;
		StageInfo.DataSegment stageData = Singleton<GameManager>.instance.GamedataManager.GetLastSelectDungeonStageData().StageData;

		Singleton<GameManager>.instance.GamedataManager.SetFirstClearStageReward(stageData.StageID);

		// Every start request carries the stage ID.
		req.stageIdx = stageData.StageID;

		List<int> playerCharList = new List<int>();
		if (selectCharList != null)
		{
			foreach (Character ldChar in selectCharList)
			{
				LD.GameStart.Req.Team.Character pvpChar = new LD.GameStart.Req.Team.Character();
				LDCharacterProperty property = new LDCharacterProperty(ldChar.charGrp, ldChar.grade);
				pvpChar.charIdx = property.ClassID;
				// Group IDs are collected beside the slots for the local save below.
				playerCharList.Add(ldChar.charGrp);

				// An absent group gets two zero skill entries, the same default as the multi PvP
				// teams.
				if (activeSkillDic.ContainsKey(ldChar.charGrp))
				{
					pvpChar.skills.AddRange(activeSkillDic[ldChar.charGrp]);
				}
				else
				{
					pvpChar.skills.AddRange(new long [2]);
				}

				// Stat info is generated from the character's property and sent as its verify stat
				// list.
				LDPawnStatInfo statInfo = CharacterGenerator.GenerateStatInfo(property, ldChar);

				pvpChar.stats.AddRange(Util.GetCharacterVerifyStat(ldChar, property, statInfo));

				req.team.slots.Add(pvpChar);
			}
		}

		if (selectCharList != null && activeSkillDic != null && passiveSkillDic != null && normalSkillDic != null)
		{
			// Only the outer dictionaries are copied; the skill lists inside them are still shared
			// with the caller's dictionaries.
			Dictionary<int, List<long>> forSaveActiveSkillDic = new Dictionary<int, List<long>>(activeSkillDic);
			Dictionary<int, List<long>> forSavePassiveSkillDic = new Dictionary<int, List<long>>(passiveSkillDic);
			Dictionary<int, long> forSaveNormalSkillDic = new Dictionary<int, long>(normalSkillDic);

			// Immortal, friend boss and guild dungeon teams are saved under the stage ID, and
			// every other dungeon type under the dungeon ID. Reads of the saved team must use the
			// same key.
			switch(selectDungeonData.Type)
			{
				case GAME_MODE.IMMORTAL:
                case GAME_MODE.FRIEND_BOSS:
                case GAME_MODE.GUILD_DUNGEON:
                    {
						Singleton<GameManager>.instance.GamedataManager.SetSelectCharacterList(playerCharList.ToArray(), stageData.StageID.ToString());
						break;
                    }
				default:
                    {
						Singleton<GameManager>.instance.GamedataManager.SetSelectCharacterList(playerCharList.ToArray(), stageData.DungeonID.ToString());
						break;
                    }
            }

			// Active, passive and normal skill selections are stored for the same group list.
			Singleton<GameManager>.instance.GamedataManager.SetSelectCharacterSkillList(playerCharList, forSaveActiveSkillDic, forSavePassiveSkillDic, forSaveNormalSkillDic);
		}

		// Attaching the callback here sends every mode's reply to ReceiveGameStart.
		req.SetLoading(4);
		req.SetCallBack(ReceiveGameStart);
	}

	/// <summary>
	/// Receives every start or skip reply. It reads the mode saved by GameStartReq and trims the
	/// lobby page stack when still in the lobby, then decodes the reply into the type for that mode
	/// and applies it. Skip modes end by showing a result panel and returning. All other modes
	/// reserve game loading with the stage resource and switch to the GameLoading scene.
	/// </summary>
	void ReceiveGameStart(string data)
	{
		// The mode comes from GamedataManager because the reply does not carry it.
		int dungeonMode = Singleton<GameManager>.instance.GamedataManager.GetDungeonMode();
        StageInfo.DataSegment stageData = Singleton<GameManager>.instance.GamedataManager.GetLastSelectDungeonStageData().StageData;

		// Auto skill starts on, and the normal and tower branches below switch it off where auto
		// battle is not yet unlocked.
		Singleton<GameManager>.instance.GamedataManager.SetUseSkillAuto(true);

        // Trimming only happens when the start came from the lobby state. Each mode pops the pages
        // pushed on the way to the entry screen, or, when too few are stacked, resets the stack to
        // MAIN_PANEL alone.
        if (Singleton<GameManager>.instance.AppStateManager.GetAppState() == AppStateManager.APP_STATE.APP_STATE_LOBBY)
        {
			switch (dungeonMode)
			{
				case GAME_MODE.NORMAL_SKIP:
                    {
                        // A normal skip that returned material data with a nonzero item ID removes
                        // the stage map from the page stack.
                        if (Singleton<GameManager>.instance.GamedataManager.GetGameData().materialData != null && Singleton<GameManager>.instance.GamedataManager.GetGameData().materialData.itemListData.ID != 0)
                        {
                            Singleton<GameManager>.instance.UIManager.RemovePagePanelStack(UI_PANEL.STAGE_MAP_PANEL);
                        }
                        break;
                    }
                // These skip modes leave the page stack untouched.
                case GAME_MODE.TOWER_SKIP:
                case GAME_MODE.WEEKLY_SKIP:
                case GAME_MODE.ST_DUNGEON_SKIP:
                case GAME_MODE.GUILD_DUNGEON_SKIP:
                    {
                        break;
                    }
                case GAME_MODE.PVP:
                    {
						// With more than three pages the top three are popped, so 5 pages leave 2.
						// With three or fewer, the stack is cleared and only MAIN_PANEL is pushed.
						if (Singleton<GameManager>.instance.UIManager.pagePanelStack.Count > 3)
						{
							Singleton<GameManager>.instance.UIManager.pagePanelStack.Pop();
							Singleton<GameManager>.instance.UIManager.pagePanelStack.Pop();
							Singleton<GameManager>.instance.UIManager.pagePanelStack.Pop();
						}
						else
						{
							Singleton<GameManager>.instance.UIManager.pagePanelStack.Clear();

							PANEL_INFO panelInfo = new PANEL_INFO();
							panelInfo.panel = UI_PANEL.MAIN_PANEL;
							Singleton<GameManager>.instance.UIManager.pagePanelStack.Push(panelInfo);
						}
                        break;
                    }
				case GAME_MODE.MULTI_PVP:
					{
						// Multi PvP uses the same threshold of three as single PvP.
						if (Singleton<GameManager>.instance.UIManager.pagePanelStack.Count > 3)
						{
							Singleton<GameManager>.instance.UIManager.pagePanelStack.Pop();
							Singleton<GameManager>.instance.UIManager.pagePanelStack.Pop();
							Singleton<GameManager>.instance.UIManager.pagePanelStack.Pop();
						}
						else
						{
							Singleton<GameManager>.instance.UIManager.pagePanelStack.Clear();

							PANEL_INFO panelInfo = new PANEL_INFO();
							panelInfo.panel = UI_PANEL.MAIN_PANEL;
							Singleton<GameManager>.instance.UIManager.pagePanelStack.Push(panelInfo);
						}
						break;
					}
				case GAME_MODE.IMMORTAL:
					{
                        // The immortal record is looked up by the stage order of the selected
                        // stage.
                        LD.Account.Immortal immortal = Singleton<GameManager>.instance.NetdataManager.GetImmortalInfo(stageData.StageOrder);

                        // This test is the negation of the resume test in GameStartReq. A fresh
                        // entry pops two pages and a resume pops one.
                        if (immortal == null || Singleton<GameManager>.instance.NetdataManager.GetResetDate() > immortal.joinDate || (immortal.state != IMMORTAL_STATE.START && immortal.state != IMMORTAL_STATE.FIRST_LINK_CLEAR))
                        {
                            Singleton<GameManager>.instance.UIManager.pagePanelStack.Pop();
                            Singleton<GameManager>.instance.UIManager.pagePanelStack.Pop();
                        }
                        else
                        {
                            Singleton<GameManager>.instance.UIManager.pagePanelStack.Pop();
                        }
						break;
					}
				case GAME_MODE.SPIRIT_SANCTUM:
					{
						// Spirit sanctum uses the same threshold of three.
						if (Singleton<GameManager>.instance.UIManager.pagePanelStack.Count > 3)
						{
							Singleton<GameManager>.instance.UIManager.pagePanelStack.Pop();
							Singleton<GameManager>.instance.UIManager.pagePanelStack.Pop();
							Singleton<GameManager>.instance.UIManager.pagePanelStack.Pop();
						}
						else
						{
							Singleton<GameManager>.instance.UIManager.pagePanelStack.Clear();

							PANEL_INFO panelInfo = new PANEL_INFO();
							panelInfo.panel = UI_PANEL.MAIN_PANEL;
							Singleton<GameManager>.instance.UIManager.pagePanelStack.Push(panelInfo);
						}
						break;
					}
                default:
                    {
						// Remaining modes use a threshold of two: more than two pages pops two,
						// otherwise the stack becomes MAIN_PANEL alone.
						if (Singleton<GameManager>.instance.UIManager.pagePanelStack.Count > 2)
						{
							Singleton<GameManager>.instance.UIManager.pagePanelStack.Pop();
							Singleton<GameManager>.instance.UIManager.pagePanelStack.Pop();
						}
						else
						{
							Singleton<GameManager>.instance.UIManager.pagePanelStack.Clear();

							PANEL_INFO panelInfo = new PANEL_INFO();
							panelInfo.panel = UI_PANEL.MAIN_PANEL;
							Singleton<GameManager>.instance.UIManager.pagePanelStack.Push(panelInfo);
						}
						break;
                    }
			}
        }

        // Modes with their own ack processor leave this null, which skips the shared handling
        // after the chain.
        LD.GameStart.Ack ack = null;

        if (dungeonMode == GAME_MODE.NORMAL)
		{
            // Normal starts decode into the shared-format ack, which the block after the chain
            // finishes.
            ack = NJson.Decode<LD.EFDungeonGameStart.Ack>(data);

            // Star record for the selected normal stage, looked up by dungeon ID and stage order.
            // It may be null if the stage has never been cleared.
            LD.Dungeon.Stage normalData = Singleton<GameManager>.instance.NetdataManager.GetStageByDungeonID(Singleton<GameManager>.instance.GamedataManager.GetLastSelectDungeonStageData().StageData.DungeonID, Singleton<GameManager>.instance.GamedataManager.GetLastSelectDungeonStageData().StageData.StageOrder);

            // Auto skill is turned off in three cases. The current quest index is nonzero and at
            // most AUTOBATTLE_OPEN_EPISODE; or there is no current quest and the last quest index
            // is at most that value; or the VIP tier has Auto_Battle 0 and the stage has no record
            // or under three stars. For example, Auto_Battle 0 with 2 stars turns it off even
            // after the episode has opened.
            if ((Singleton<GameManager>.instance.NetdataManager.GetQuest() != null && Singleton<GameManager>.instance.NetdataManager.GetQuest().idx != 0 && Singleton<GameManager>.instance.NetdataManager.GetQuest().idx <= TableManager.GetFixCByParameter("AUTOBATTLE_OPEN_EPISODE").Value) ||
                ((Singleton<GameManager>.instance.NetdataManager.GetQuest() == null || Singleton<GameManager>.instance.NetdataManager.GetQuest().idx == 0) && Singleton<GameManager>.instance.NetdataManager.GetLastQuestIndex() <= TableManager.GetFixCByParameter("AUTOBATTLE_OPEN_EPISODE").Value) ||
                (Singleton<GameManager>.instance.NetdataManager.GetMyVipData().Auto_Battle == 0 && (normalData == null || normalData.stars < 3)))
            {
                Singleton<GameManager>.instance.GamedataManager.SetUseSkillAuto(false);
            }
        }
        else if (dungeonMode == GAME_MODE.TOWER)
		{
            ack = NJson.Decode<LD.EFTowerGameStart.Ack>(data);

            // Tower applies the same three-part test, using the tower stage record looked up by
            // dungeon and stage ID.
            LD.Tower.Stage towerData = Singleton<GameManager>.instance.NetdataManager.GetTowerStageByStageID(Singleton<GameManager>.instance.GamedataManager.GetLastSelectDungeonStageData().StageData.DungeonID, Singleton<GameManager>.instance.GamedataManager.GetLastSelectDungeonStageData().StageData.StageID);

			if ((Singleton<GameManager>.instance.NetdataManager.GetQuest() != null && Singleton<GameManager>.instance.NetdataManager.GetQuest().idx != 0 && Singleton<GameManager>.instance.NetdataManager.GetQuest().idx <= TableManager.GetFixCByParameter("AUTOBATTLE_OPEN_EPISODE").Value) ||
				((Singleton<GameManager>.instance.NetdataManager.GetQuest() == null || Singleton<GameManager>.instance.NetdataManager.GetQuest().idx == 0) && Singleton<GameManager>.instance.NetdataManager.GetLastQuestIndex() <= TableManager.GetFixCByParameter("AUTOBATTLE_OPEN_EPISODE").Value) ||
				(Singleton<GameManager>.instance.NetdataManager.GetMyVipData().Auto_Battle == 0 && (towerData == null || towerData.stars < 3)))
			{
				Singleton<GameManager>.instance.GamedataManager.SetUseSkillAuto(false);
			}
		}
		else if (dungeonMode == GAME_MODE.WEEKLY)
		{
            ack = NJson.Decode<LD.EFAncientGameStart.Ack>(data);

			long dungeonID = Singleton<GameManager>.instance.GamedataManager.GetLastSelectDungeonStageData().DungeonData.DungeonID;
			// Weekly starts store this dungeon's reset date from the reply. Energy is set here and
			// again in ProcessBaseGameStartAck below.
			Singleton<GameManager>.instance.NetdataManager.SetWeeklyDungeonResetDate(dungeonID, (ack as LD.EFAncientGameStart.Ack).resetDate);

			Singleton<GameManager>.instance.NetdataManager.SetEnergy(ack.energy);
        }
		else if (dungeonMode == GAME_MODE.NORMAL_SKIP)
		{
            // Skip replies are decoded here and handled by the skip branches after the chain.
            ack = NJson.Decode<LD.EFDungeonGameSkip.Ack>(data);
		}
		else if (dungeonMode == GAME_MODE.TOWER_SKIP)
		{
            ack = NJson.Decode<LD.EFTowerGameSkip.Ack>(data);
		}
		else if (dungeonMode == GAME_MODE.WEEKLY_SKIP)
		{
            ack = NJson.Decode<LD.EFAncientGameSkip.Ack>(data);
		}
        else if (dungeonMode == GAME_MODE.ST_DUNGEON_SKIP)
		{
			ack = NJson.Decode<LD.EFSTDungeonGameSkip.Ack>(data);
		}
		else if (dungeonMode == GAME_MODE.GUILD_DUNGEON_SKIP)
		{
			ack = NJson.Decode<LD.EFClanDungeonSkip.Ack>(data);
		}
		else if (dungeonMode == GAME_MODE.GUILD_DUNGEON)
		{
            // Guild dungeon has its own ack type. ack stays null, so the shared start processing
            // is skipped and the clan overload of ProcessBaseGameStartAck runs instead.
            var startAck = NJson.Decode<LD.EFClanDungeonStart.Ack>(data);

            // Boss index, gid, health and buffs are stored before the game key and join count.
            Singleton<GameManager>.instance.GamedataManager.SetClanMonsterData(startAck.boss.idx, startAck.boss.gid, startAck.boss.health, startAck.buffs);

			if (!ProcessBaseGameStartAck(startAck))
			{   // API 구조 미스일 경우(NetworkManager, NoTickNetworkManager)에서 Reserve 를 처리하기 때문에 바로 리턴
				return;
            }

            // Seeds the clan end info with one entry per selected character group. GameEndReq
            // later sends this list as the guild end request's characters.
            var playerChars = Singleton<GameManager>.instance.GamedataManager.GetSelectLDCharacterDATAList();

			foreach(var it in playerChars)
			{
				var info = new LD.EFClanDungeonEnd.Req.Character();

				info.charIdx = it.charGrp;
                Singleton<GameManager>.instance.GamedataManager.GetClanEndInfo().characters.Add(info);
			}
		}
        else if (dungeonMode == GAME_MODE.IMMORTAL)
		{
            // Immortal starts rebuild the team from the reply in ProcessImmortalGameStartAck.
            var startAck = NJson.Decode<LD.EFImmortalGameStart.Ack>(data);

            if (!ProcessImmortalGameStartAck(startAck))
            {   // API 구조 미스일 경우(NetworkManager, NoTickNetworkManager)에서 Reserve 를 처리하기 때문에 바로 리턴
                return;
            }
        }
		else if (dungeonMode == GAME_MODE.PVP)
		{
            // PvP and multi PvP starts store tickets, assets and opponent through their own
            // processors.
            var startAck = NJson.Decode<LD.EFPvPGameStart.Ack>(data);

            if (!ProcessPVPGameStartAck(startAck))
            {   // API 구조 미스일 경우(NetworkManager, NoTickNetworkManager)에서 Reserve 를 처리하기 때문에 바로 리턴
                return;
            }
		}
        else if ((dungeonMode == GAME_MODE.MULTI_PVP))
		{
            var startAck = NJson.Decode<LD.EFMultiPvPGameStart.Ack>(data);

            if (!ProcessMultiPVPGameStartAck(startAck))
            {   // API 구조 미스일 경우(NetworkManager, NoTickNetworkManager)에서 Reserve 를 처리하기 때문에 바로 리턴
                return;
            }
		}
        else if ((dungeonMode == GAME_MODE.SPIRIT_SANCTUM))
        {
            // Sanctum starts register monsters and the sanctum opponent.
            var startAck = NJson.Decode<LD.EFSanctumStart.Ack>(data);

            if (!SanctumGameStartAck(startAck))
            {   // API 구조 미스일 경우(NetworkManager, NoTickNetworkManager)에서 Reserve 를 처리하기 때문에 바로 리턴
                return;
            }
		}
        else if(dungeonMode == GAME_MODE.FRIEND_BOSS)
        {
            // Friend boss start fails only on a null reply, which stops here before any scene
            // change.
            var startAck = NJson.Decode<LD.EFFriendBossStart.Ack>(data);

            if(!ProcessFriendBossGameStartAck(startAck))
            {// API 구조 미스일 경우(NetworkManager, NoTickNetworkManager)에서 Reserve 를 처리하기 때문에 바로 리턴
                return;
            }
        }
        else if(dungeonMode == GAME_MODE.ST_DUNGEON)
        {
            // Story dungeon starts reuse the shared processing and then set energy.
            var startAck = NJson.Decode<LD.EFSTDungeonGameStart.Ack>(data);

            if (!ProcessHeroesBattleGameStartAck(startAck))
            {// API 구조 미스일 경우(NetworkManager, NoTickNetworkManager)에서 Reserve 를 처리하기 때문에 바로 리턴
                return;
            }
        }

		// Shared handling for replies that derive from LD.GameStart.Ack. The skip branches below
		// each return before the scene change.
		if (ack != null)
		{
			ProcessBaseGameStartAck(ack);

			if(dungeonMode == GAME_MODE.NORMAL_SKIP)
			{
                // Each skip mode applies energy, assets, rewards and character growth through
                // ProcessBaseGameSkipAck, then shows its result and returns without loading the
                // game scene.
                LD.EFDungeonGameSkip.Ack normalAck = (ack as LD.EFDungeonGameSkip.Ack);

				ProcessBaseGameSkipAck(normalAck);

                // Rewards go to SetGameRewardInfo a second time only when the game data holds no
                // material data.
                if(normalAck.rewards != null && Singleton<GameManager>.instance.GamedataManager.GetGameData().materialData == null)
				{
					for (int i = 0; i < normalAck.rewards.Count; ++i)
					{
						Singleton<GameManager>.instance.NetdataManager.SetGameRewardInfo(normalAck.rewards[i], 0, 0, 0, 0);
					}
				}

				// One reward opens the single-result panel; more than one opens the list panel.
				if(normalAck.rewards.Count == 1)
				{
					Singleton<GameManager>.instance.UIManager.ShowPanel(UI_PANEL.SKIP_RESULT_ONE_PANEL, normalAck);
				}
				else
				{
					Singleton<GameManager>.instance.UIManager.ShowPanel(UI_PANEL.SKIP_RESULT_PANEL, normalAck);
				}
				return;
			}
			else if(dungeonMode == GAME_MODE.TOWER_SKIP)
			{
                LD.EFTowerGameSkip.Ack towerAck = (ack as LD.EFTowerGameSkip.Ack);

				ProcessBaseGameSkipAck(towerAck);

                if(towerAck.rewards != null)
				{
					for (int i = 0; i < towerAck.rewards.Count; ++i)
					{
						Singleton<GameManager>.instance.NetdataManager.SetGameRewardInfo(towerAck.rewards[i], 0, 0, 0, 0);
					}
				}

				if(towerAck.rewards.Count == 1)
				{
					Singleton<GameManager>.instance.UIManager.ShowPanel(UI_PANEL.SKIP_RESULT_ONE_PANEL, towerAck);
				}
				else
				{
					Singleton<GameManager>.instance.UIManager.ShowPanel(UI_PANEL.SKIP_RESULT_PANEL, towerAck);
				}

				// Keeps the tower's current clear index, takes count and charge from the reply,
				// then signals the tower UI to refresh.
				Singleton<GameManager>.instance.NetdataManager.SetTowerByClearIdx_Count_Charge(stageData.DungeonID, Singleton<GameManager>.instance.NetdataManager.GetTowerByDungeonID(stageData.DungeonID).clearIdx, towerAck.count,towerAck.charge, 3);
				EventListener.TriggerEvent("UpdateTowerInfoGroup");
				EventListener.TriggerEvent("SetEnterLabel");
				return;
			}
			else if(dungeonMode == GAME_MODE.WEEKLY_SKIP)
			{
                LD.EFAncientGameSkip.Ack ancientAck = (ack as LD.EFAncientGameSkip.Ack);

				ProcessBaseGameSkipAck(ancientAck);

				if (ancientAck.rewards != null && Singleton<GameManager>.instance.GamedataManager.GetGameData().materialData == null)
				{
					for (int i = 0; i < ancientAck.rewards.Count; ++i)
						Singleton<GameManager>.instance.NetdataManager.SetGameRewardInfo(ancientAck.rewards[i], 0, 0, 0, 0);
				}

				// Weekly skips open a result panel only when there is exactly one reward.
				if (ancientAck.rewards.Count == 1)
				{
					Singleton<GameManager>.instance.UIManager.ShowPanel(UI_PANEL.SKIP_RESULT_ONE_PANEL, ancientAck);
				}

				// The reply's join and add counts replace this dungeon's local weekly counters.
				Singleton<GameManager>.instance.NetdataManager.SetWeeklyDungeonJoinCount(stageData.DungeonID, ancientAck.joinCount);
				Singleton<GameManager>.instance.NetdataManager.SetWeeklyDungeonAddCount(stageData.DungeonID, ancientAck.addCount);

				EventListener.TriggerEvent("UpdateTowerInfoGroup");
				EventListener.TriggerEvent("SetEnterLabel");
				return;
			}
            else if(dungeonMode == GAME_MODE.ST_DUNGEON_SKIP)
            {
				LD.EFSTDungeonGameSkip.Ack stAck = (ack as LD.EFSTDungeonGameSkip.Ack);

				ProcessBaseGameSkipAck(stAck);

				if (stAck.rewards != null && Singleton<GameManager>.instance.GamedataManager.GetGameData().materialData == null)
				{
					for (int i = 0; i < stAck.rewards.Count; ++i)
						Singleton<GameManager>.instance.NetdataManager.SetGameRewardInfo(stAck.rewards[i], 0, 0, 0, 0);
				}

				// Story dungeon skips likewise show a panel only for a single reward.
				if (stAck.rewards.Count == 1)
				{
					Singleton<GameManager>.instance.UIManager.ShowPanel(UI_PANEL.SKIP_RESULT_ONE_PANEL, stAck);
				}

				// The account's story dungeon count is overwritten with the reply's count.
				Singleton<GameManager>.instance.NetdataManager.GetAccount().stDungeons.count = stAck.count;
				return;
			}
			else if(dungeonMode == GAME_MODE.GUILD_DUNGEON_SKIP)
			{
                LD.EFClanDungeonSkip.Ack skipAck = (ack as LD.EFClanDungeonSkip.Ack);

                ProcessBaseGameSkipAck(skipAck);

				// Guild skips report one play in addition to the report made in
				// ProcessBaseGameSkipAck.
				GameServiceManager.UpdateGameData(Singleton<GameManager>.instance.GamedataManager.GetLastSelectDungeonStageData().StageData.StageID, Singleton<GameManager>.instance.GamedataManager.GetLastSelectDungeonStageData().DungeonData.Type, 1);

                // The join number for the stage and the boss health from the reply replace the
                // local clan values.
                Singleton<GameManager>.instance.NetdataManager.SetJoinClanJoinNum(Singleton<GameManager>.instance.GamedataManager.GetLastSelectDungeonStageData().StageData.StageID, skipAck.joinNum);

                var detailInfo = Singleton<GameManager>.instance.GamedataManager.GetClanDetailInfo();

                detailInfo.health = skipAck.health;

                var panel = Singleton<GameManager>.instance.UIManager.GetPanel(UI_PANEL.STAGE_ENTER_TEAM_SET_PANEL);

				// An open team set panel refreshes its entry label and boss info before the result
				// panel opens.
				if(panel != null)
				{
                    panel.GetComponent<EnterTeamPanel>().SetEnterLabel();
                    panel.GetComponent<EnterTeamPanel>().attributeGroup.GetComponent<TeamSet_AttributeGroup>().SetBossInfo();
                }

				Singleton<GameManager>.instance.UIManager.ShowPanel(UI_PANEL.RESULT_PANEL, new object[] { dungeonMode, skipAck });
				return;
			}
		}

		// Reached by each non-skip mode whose processing succeeded. It reserves loading of the
		// stage resource with BASE_GAME_PANEL, then loads the GameLoading scene.
		Singleton<GameManager>.instance.AppStateManager.SetReserve(AppStateManager.APP_STATE.APP_STATE_GAMELOADING, stageData.Stage_Resource, UI_PANEL.BASE_GAME_PANEL, GameLoadingPanel.LoadType.TYPE_GAME);
		Singleton<GameManager>.instance.SceneManager.LoadLevel("GameLoading");
	} // ReceiveGameStart(string data)

	/// <summary>
	/// Shared start processing. It stores the game key, updates account exp only when the reply's
	/// value is nonzero, marks the game ready, registers each monster by index and gid, and sets
	/// energy. It returns true once these steps are done.
	/// </summary>
	bool ProcessBaseGameStartAck(LD.GameStart.Ack ack)
	{
		Singleton<GameManager>.instance.GamedataManager.SetGameKey(ack.gameKey);

		if (ack.accountExp != 0)
		{
			Singleton<GameManager>.instance.NetdataManager.SetAccTotalExp(ack.accountExp);
		}

		Singleton<GameManager>.instance.GamedataManager.GameReady();

		for (int i = 0; i < ack.monsters.Count; ++i)
		{
			Singleton<GameManager>.instance.GamedataManager.AddMonsterInfo(ack.monsters[i].idx, ack.monsters[i].gid);
		}

		Singleton<GameManager>.instance.NetdataManager.SetEnergy(ack.energy);

		return true;
	}

	/// <summary>
	/// Clan variant of the start processing: game key, join count for the selected stage, then
	/// GameReady. No monsters, exp or energy are taken from this reply.
	/// </summary>
	bool ProcessBaseGameStartAck(LD.EFClanDungeonStart.Ack ack)
	{
		Singleton<GameManager>.instance.GamedataManager.SetGameKey(ack.gameKey);

        Singleton<GameManager>.instance.NetdataManager.SetJoinClanJoinNum(Singleton<GameManager>.instance.GamedataManager.GetLastSelectDungeonStageData().StageData.StageID, ack.joinNum);

		Singleton<GameManager>.instance.GamedataManager.GameReady();

		return true;
	}

	/// <summary>
	/// Immortal start processing. It restores game key, energy, lap time, attribute index, exp and
	/// assets. It then rebuilds the team and all skill selections from the reply's slots instead of
	/// the local selection.
	/// </summary>
	bool ProcessImmortalGameStartAck(LD.EFImmortalGameStart.Ack ack)
	{
		Singleton<GameManager>.instance.GamedataManager.SetGameKey(ack.gameKey);
		Singleton<GameManager>.instance.GamedataManager.GameReady();

		Singleton<GameManager>.instance.NetdataManager.SetEnergy(ack.energy);

		Singleton<GameManager>.instance.GamedataManager.SetTotalPlayTime(ack.lapTime);
		Singleton<GameManager>.instance.GamedataManager.SetImmortalAttributeIndex(ack.attribute);

		if (ack.accountExp != 0)
		{
			Singleton<GameManager>.instance.NetdataManager.SetAccTotalExp(ack.accountExp);
		}

		// currency
		Singleton<GameManager>.instance.NetdataManager.SetAssetInfo(ack.asset, true);

		// skill data
		List<int> playerCharList = new List<int>();
		// Skill maps are keyed by group ID. Add throws ArgumentException if the reply repeats a
		// group in its slots.
		Dictionary<int, List<long>> _activeSkillDic = new Dictionary<int, List<long>>();
		Dictionary<int, List<long>> _passiveSkillDic = new Dictionary<int, List<long>>();
		Dictionary<int, long> _normalSkillDic = new Dictionary<int, long>();

		Singleton<GameManager>.instance.GamedataManager.SetImmortalCharInfos(ack.slots.ToArray());

		for (int i = 0; i < ack.slots.Count; ++i)
		{
			playerCharList.Add(ack.slots[i].charGrp);

			// Active skills come straight from the slot. Passive skills start empty and collect
			// every Aura skill at or below the character's grade.
			_activeSkillDic.Add(ack.slots[i].charGrp, ack.slots[i].skills);
			_passiveSkillDic.Add(ack.slots[i].charGrp, new List<long>());

			// Each slot's group must exist in the local character list, since the grade and active
			// skill levels are read from it.
			Character target = Singleton<GameManager>.instance.NetdataManager.GetCharacter(ack.slots[i].charGrp);
			Char_Skill.DataSegment[] allSkilData = TableManager.GetCharSkillsByBelowGrade(target.charGrp, target.grade);

			for (int j = 0; j < allSkilData.Length; ++j)
			{
				if (allSkilData[j].SkillType == LD.Protocol.Enum.CharSkillTypeInt.Skill)
				{
					// Skill level is the character's active level for that skill index when
					// present, and 1 otherwise.
					LDSkillProperty property = new LDSkillProperty(allSkilData[j].skill_index, target.active.ContainsKey(allSkilData[j].skill_index.ToString()) ? target.active[allSkilData[j].skill_index.ToString()].level : 1);

					if (property.SkillType == SKILL_TYPE.SKILL_NORMALATTACK)
					{
						// The first normal attack found is stored. A later one replaces it only
						// while the stored ID is nonzero.
						if(!_normalSkillDic.ContainsKey(target.charGrp))
						{
							_normalSkillDic.Add(target.charGrp, property.SkillID);
						}
						else if(_normalSkillDic.ContainsKey(target.charGrp) && property.SkillType == SKILL_TYPE.SKILL_NORMALATTACK && _normalSkillDic[target.charGrp] != 0)
						{
							_normalSkillDic[target.charGrp] = property.SkillID;
						}
					}
				}
				else if (allSkilData[j].SkillType == LD.Protocol.Enum.CharSkillTypeInt.Aura)
				{
					_passiveSkillDic[ack.slots[i].charGrp].Add(allSkilData[j].skill_index);
				}
			}
		}

		// The rebuilt selection is saved under the dungeon ID.
		Singleton<GameManager>.instance.GamedataManager.SetSelectCharacterList(playerCharList.ToArray(), Singleton<GameManager>.instance.GamedataManager.GetLastSelectDungeonStageData().StageData.DungeonID.ToString());
		Singleton<GameManager>.instance.GamedataManager.SetSelectCharacterSkillList(playerCharList, _activeSkillDic, _passiveSkillDic, _normalSkillDic);

		StageInfo.DataSegment stageData = Singleton<GameManager>.instance.GamedataManager.GetLastSelectDungeonStageData().StageData;

		// Join date is stored by stage order, the same index ReceiveGameStart uses with
		// GetImmortalInfo.
		Singleton<GameManager>.instance.NetdataManager.SetImmortalJoinDate(stageData.StageOrder, ack.joinDate);

		return true;
	}

	/// <summary>
	/// Receives an immortal skip reply. It applies energy and rewards, shows the single-result
	/// panel, then sets the record for the selected stage order to state 3.
	/// </summary>
	public void ImmortalGameSkipCallback(string data)
	{
        LD.EFImmortalGameSkip.Ack ack = NJson.Decode<LD.EFImmortalGameSkip.Ack>(data);

		Singleton<GameManager>.instance.NetdataManager.SetEnergy(ack.energy);
		Singleton<GameManager>.instance.NetdataManager.SetGameRewardInfo(ack.rewards, 0, 0, 0, 0);

		Singleton<GameManager>.instance.UIManager.ShowPanel(UI_PANEL.SKIP_RESULT_ONE_PANEL, ack);

		StageInfo.DataSegment stageData = Singleton<GameManager>.instance.GamedataManager.GetLastSelectDungeonStageData().StageData;

		Singleton<GameManager>.instance.NetdataManager.GetImmortalInfo(stageData.StageOrder).state = 3;
	}

	/// <summary>
	/// Receives a sanctum skip reply. It applies assets, refreshes the sanctum link data and shows
	/// the victory panel. The panel's continuation opens the sanctum map and pops three pages when
	/// more than three are stacked.
	/// </summary>
	public void SanctumGameSkipCallback(string data)
	{
		LD.EFSanctumSkip.Ack ack = NJson.Decode<LD.EFSanctumSkip.Ack>(data);
		Singleton<GameManager>.instance.NetdataManager.SetAssetInfo(ack.asset, true);

		Singleton<GameManager>.instance.GamedataManager.SpiritSanctumLickAckRefresh();

		Singleton<GameManager>.instance.UIManager.ShowPanel(UI_PANEL.SKIP_VICTORY_PANEL, new Action(() =>
		{
			Singleton<GameManager>.instance.UIManager.ShowPanel(UI_PANEL.SPIRIT_SANCTUM_MAP_PANEL, null);

			if (Singleton<GameManager>.instance.UIManager.pagePanelStack.Count > 3)
			{
				Singleton<GameManager>.instance.UIManager.pagePanelStack.Pop();
				Singleton<GameManager>.instance.UIManager.pagePanelStack.Pop();
				Singleton<GameManager>.instance.UIManager.pagePanelStack.Pop();
			}
		}));
	}

	/// <summary>
	/// Multi PvP start processing: game key, GameReady, assets, remaining ticket, VIP item and
	/// opponent. The team index is set to 1 for the first round, and the cached battle list is set
	/// to null.
	/// </summary>
	bool ProcessMultiPVPGameStartAck(LD.EFMultiPvPGameStart.Ack ack)
    {
        Singleton<GameManager>.instance.GamedataManager.SetGameKey(ack.gameKey);
        Singleton<GameManager>.instance.GamedataManager.GameReady();

        // currency
        Singleton<GameManager>.instance.NetdataManager.SetAssetInfo(ack.asset, true);
		Singleton<GameManager>.instance.NetdataManager.GetMultiPvP().ticket = ack.ticket;
        Singleton<GameManager>.instance.NetdataManager.SetVipItem(ack.vip);

		Singleton<GameManager>.instance.GamedataManager.SetPvpVersusData(ack.opponent);

		Singleton<GameManager>.instance.GamedataManager.SetSelectMultiPVPTeamIndex(1);
		MultiPVPBattleListPanel.MultiPVPData = null;

		return true;
    }

	/// <summary>
	/// Single PvP start processing, the same as multi PvP minus the team index. The cached battle
	/// list is set to null.
	/// </summary>
	bool ProcessPVPGameStartAck(LD.EFPvPGameStart.Ack ack)
	{
		Singleton<GameManager>.instance.GamedataManager.SetGameKey(ack.gameKey);
		Singleton<GameManager>.instance.GamedataManager.GameReady();

		// currency
		Singleton<GameManager>.instance.NetdataManager.SetAssetInfo(ack.asset, true);
		Singleton<GameManager>.instance.NetdataManager.GetPvP().ticket = ack.ticket;
        Singleton<GameManager>.instance.NetdataManager.SetVipItem(ack.vip);

		Singleton<GameManager>.instance.GamedataManager.SetPvpVersusData(ack.opponent);

		PVPBattleListPanel.pvpBattleList = null;

        return true;
	}

	/// <summary>
	/// Sanctum start processing follows the shared start steps, but stores the sanctum opponent in
	/// place of energy.
	/// </summary>
	bool SanctumGameStartAck(LD.EFSanctumStart.Ack ack)
	{
		Singleton<GameManager>.instance.GamedataManager.SetGameKey(ack.gameKey);

		if (ack.accountExp != 0)
		{
			Singleton<GameManager>.instance.NetdataManager.SetAccTotalExp(ack.accountExp);
		}

		Singleton<GameManager>.instance.GamedataManager.GameReady();

		for (int i = 0; i < ack.monsters.Count; ++i)
		{
			Singleton<GameManager>.instance.GamedataManager.AddMonsterInfo(ack.monsters[i].idx, ack.monsters[i].gid);
		}

		Singleton<GameManager>.instance.GamedataManager.SetSpiritSanctumOpponent(ack.opponent);

		return true;
	}

	/// <summary>
	/// Friend boss start processing. It returns false on a null reply. Otherwise it stores the key,
	/// exp when nonzero, boss data and energy, then applies each cost entry's currency, remain and
	/// value.
	/// </summary>
	bool ProcessFriendBossGameStartAck(LD.EFFriendBossStart.Ack ack)
	{
		if (ack == null)
			return false;

		Singleton<GameManager>.instance.GamedataManager.SetGameKey(ack.gameKey);
		Singleton<GameManager>.instance.GamedataManager.GameReady();

		if (ack.accountExp != 0)
		{
			Singleton<GameManager>.instance.NetdataManager.SetAccTotalExp(ack.accountExp);
		}

		Singleton<GameManager>.instance.GamedataManager.SetFriendMonsterData(ack.boss.idx, ack.boss.gid, ack.boss.health, ack.buffs);

		Singleton<GameManager>.instance.NetdataManager.SetEnergy(ack.energy);
        if(ack.cost != null)
        {
            Asset[] assets = ack.cost.ToArray();
            for(int i = 0; i < assets.Length; ++i)
            {
				Singleton<GameManager>.instance.NetdataManager.SetCurrency(assets[i].currency, assets[i].remain, assets[i].value);
			}
		}

		return true;
	}

	/// <summary>
	/// Story dungeon start processing: the shared start steps plus energy. A null reply returns
	/// false before anything is stored.
	/// </summary>
	bool ProcessHeroesBattleGameStartAck(LD.EFSTDungeonGameStart.Ack ack)
    {
		if (ack == null)
			return false;

		if (!ProcessBaseGameStartAck(ack))
			return false;

		Singleton<GameManager>.instance.NetdataManager.SetEnergy(ack.energy);

		return true;
    }

	/// <summary>
	/// Shared skip processing. It reports the stage with the reward count, then applies energy,
	/// assets, each reward, and each reply character's exp and level, firing UpdateCharInfo per
	/// character. It then stores the selected team with its active skills as the account's last
	/// team.
	/// </summary>
	void ProcessBaseGameSkipAck(LD.EFGameSkip.Ack ack)
	{
		GameServiceManager.UpdateGameData(Singleton<GameManager>.instance.GamedataManager.GetLastSelectDungeonStageData().StageData.StageID, Singleton<GameManager>.instance.GamedataManager.GetLastSelectDungeonStageData().DungeonData.Type, ack.rewards.Count);

        Singleton<GameManager>.instance.NetdataManager.SetEnergy(ack.energy);

		// currency
		Singleton<GameManager>.instance.NetdataManager.SetAssetInfo(ack.asset, true);

		for (int i = 0; i < ack.rewards.Count; ++i)
		{
			Singleton<GameManager>.instance.NetdataManager.SetGameRewardInfo(ack.rewards[i], 0, 0, 0, 0);
		}

		foreach (LD.GameEnd.Ack.Character ch in ack.characters)
		{
			// Every character in the reply must exist locally, because GetCharacter is
			// dereferenced directly.
			Singleton<GameManager>.instance.NetdataManager.GetCharacter(ch.charGrp).exp = ch.exp;
			Singleton<GameManager>.instance.NetdataManager.GetCharacter(ch.charGrp).level = ch.level;
			EventListener.TriggerEvent("UpdateCharInfo", ch.charGrp);
		}

		// 마지막 팀 정보 저장
		List<LD.Account.Team.Character> lastTeam = new List<LD.Account.Team.Character>();
		{
			// Last-team entries follow the order of the saved selection list.
			var charList = Singleton<GameManager>.instance.GamedataManager.GetSelectCharacterList();

			for(int i = 0; i < charList.Length; ++i)
			{
				var character = new LD.Account.Team.Character();

				character.charGrp = charList[i];
				character.skills.AddRange(Singleton<GameManager>.instance.GamedataManager.GetSelectCharacterActiveSkillList(charList[i]));

				lastTeam.Add(character);
			}
		}
		Singleton<GameManager>.instance.NetdataManager.SetAccLastTeamCharGroupArray(lastTeam.ToArray());
    }

	/// <summary>
	/// Sends the immortal link request with the current attribute index, game key, the given slots
	/// (none when CharacterInfos is null) and every recorded death. The handler waits in
	/// LinkDataRecieve until ImmortalLinkRecieve runs.
	/// </summary>
	public void ImmortalLinkStart(LD.EFImmortalLinkStart.Req.Character[] CharacterInfos, Action<bool> OnLinkDataRecieve = null)
	{
		LinkDataRecieve = OnLinkDataRecieve;
		LD.EFImmortalLinkStart.Req _req = new LD.EFImmortalLinkStart.Req();
		_req.attribute	= Singleton<GameManager>.instance.GamedataManager.GetImmortalAttributeIndex();
		_req.gameKey	= Singleton<GameManager>.instance.GamedataManager.GetGameKey();
		if (CharacterInfos != null)
			_req.slots.AddRange(CharacterInfos);

		List<LD.GameEnd.Req.Death> deathCharInfoList = Singleton<GameManager>.instance.GamedataManager.GetDeathInfoList();
		foreach(var deathInfo in deathCharInfoList)
		{
			_req.death.Add(deathInfo.toPacket());
		}

		_req.SetCallBack(ImmortalLinkRecieve);
		Send(HTTPServerType.ServerType_Game, _req, true);
	}
	
	/// <summary>
	/// Stores the new link and clear buff. It then passes bEndLink == 1 to the saved handler, if
	/// any, and clears the handler so it fires only once.
	/// </summary>
	void ImmortalLinkRecieve(string data)
	{
		LD.EFImmortalLinkStart.Ack ack = NJson.Decode<LD.EFImmortalLinkStart.Ack>(data);

		Singleton<GameManager>.instance.GamedataManager.SetImmortalLink(ack.link, ack.clearBuff);

		if(LinkDataRecieve != null)
        {
			LinkDataRecieve(ack.bEndLink == 1);
        }
		LinkDataRecieve = null;
	}

	/// <summary>
	/// Builds and sends the end request for the current mode. The first call stores state as the
	/// end state, and while that value is nonzero later calls return at once. A new start or a new
	/// multi PvP round resets it to 0; passing state 0 leaves the guard unarmed. Normal, tower,
	/// weekly and story dungeon share ProcessBaseGameEndReq; the other modes build their own
	/// request types.
	/// </summary>
	public void GameEndReq(int state)
	{
		if (Singleton<GameManager>.instance.NetdataManager.GetGameEndState() != 0)
		{
			return;
		}

		Singleton<GameManager>.instance.NetdataManager.SetGameEndState(state);

		int dungeonMode = Singleton<GameManager>.instance.GamedataManager.GetDungeonMode();
		LD.GameEnd.Req req = null;

		if (dungeonMode == GAME_MODE.NORMAL)
		{
            req = new LD.EFDungeonGameEnd.Req();
		}
		else if (dungeonMode == GAME_MODE.TOWER)
		{
            req = new LD.EFTowerGameEnd.Req();
		}
		else if (dungeonMode == GAME_MODE.WEEKLY)
		{
            req = new LD.EFAncientGameEnd.Req();
		}
        else if (dungeonMode == GAME_MODE.ST_DUNGEON)
        {
            req = new LD.EFSTDungeonGameEnd.Req();
        }

		// A non-null req means one of the four shared-format modes, already given its callback and
		// loading by ProcessBaseGameEndReq.
		if (req != null)
		{
			ProcessBaseGameEndReq(req);

			Send(HTTPServerType.ServerType_Game, req, true);
		}
		else if (dungeonMode == GAME_MODE.GUILD_DUNGEON)
		{
			// The guild dungeon builds an end request with its clan gid and game key.
			var gameEnd = new LD.EFClanDungeonEnd.Req();

			gameEnd.clanGid = Singleton<GameManager>.instance.NetdataManager.GetJoinClan().gid;
			gameEnd.gameKey = Singleton<GameManager>.instance.GamedataManager.GetGameKey();

			((Singleton<GameManager>.instance.AppStateManager.stateBase as APP_STATE_GAME).GB as GuildraidGame).SetGameData();

			gameEnd.damage = Singleton<GameManager>.instance.GamedataManager.GetDragonDamage();
			gameEnd.characters = Singleton<GameManager>.instance.GamedataManager.GetClanEndInfo().characters;
            // dead is 1 only when the local boss health is exactly 0.
            gameEnd.dead = Singleton<GameManager>.instance.GamedataManager.GetClanMonsterData().health == 0 ? 1 : 0;
            // Normal time scale is restored before sending, as the other end paths do.
            Time.timeScale = 1f;

			gameEnd.SetCallBack(ReceiveGuildGameEnd);
			gameEnd.SetLoading(4);

			Send(HTTPServerType.ServerType_Game, gameEnd, true);
		}
		else if (dungeonMode == GAME_MODE.IMMORTAL)
		{
			LD.EFImmortalGameEnd.Req immortalGameEndReq = new LD.EFImmortalGameEnd.Req();

			immortalGameEndReq.attribute = Singleton<GameManager>.instance.GamedataManager.GetImmortalAttributeIndex();
			immortalGameEndReq.gameKey = Singleton<GameManager>.instance.GamedataManager.GetGameKey();
			// Immortal slots come from the running immortal game.
			immortalGameEndReq.slots.AddRange(((Singleton<GameManager>.instance.AppStateManager.stateBase as APP_STATE_GAME).GB as ImmortalTempleGame).GetImmortalCharacters());

			List<LD.GameEnd.Req.Death> deathCharInfoList = Singleton<GameManager>.instance.GamedataManager.GetDeathInfoList();
			foreach(var deathInfo in deathCharInfoList)
			{
				immortalGameEndReq.death.Add(deathInfo.toPacket());
			}

			// The immortal end reply also goes to ReceiveGameEnd, which handles it in its own
			// branch.
			immortalGameEndReq.SetCallBack(ReceiveGameEnd);

			Send(HTTPServerType.ServerType_Game, immortalGameEndReq, true);
		}
		else if (dungeonMode == GAME_MODE.PVP)
		{
			// A game key of -1 skips the network entirely. The end request is filled but never
			// sent, an empty ack is shown in the result panel, and any earlier loading reservation
			// is replaced with the lobby and MAIN_PANEL.
			if(Singleton<GameManager>.instance.GamedataManager.GetGameKey() == -1)
            {
				LD.EFPvPGameEnd.Req pvpGameEndReq = new LD.EFPvPGameEnd.Req();
				ProcessPvPGameEndReq(pvpGameEndReq, pvpGameEndReq.teamStats, pvpGameEndReq.opponentStats, Singleton<GameManager>.instance.GamedataManager.GetPvpVersusData());

				LD.EFPvPGameEnd.Ack pvpGameEndAck = new LD.EFPvPGameEnd.Ack();
				Singleton<GameManager>.instance.AppStateManager.PopReserveParameters(AppStateManager.APP_STATE.APP_STATE_GAMELOADING);
				Singleton<GameManager>.instance.AppStateManager.SetReserve(AppStateManager.APP_STATE.APP_STATE_GAMELOADING, "Lobby", UI_PANEL.MAIN_PANEL, GameLoadingPanel.LoadType.TYPE_LOBBY);
				Singleton<GameManager>.instance.UIManager.ShowPanel(UI_PANEL.RESULT_PANEL, new object[] { dungeonMode, pvpGameEndAck });
            }
			else
			{
				// Counts this PvP entry for an analytics event before the request is built.
				Kochava_PvpCheck();

				LD.EFPvPGameEnd.Req pvpGameEndReq = new LD.EFPvPGameEnd.Req();
				ProcessPvPGameEndReq(pvpGameEndReq, pvpGameEndReq.teamStats, pvpGameEndReq.opponentStats, Singleton<GameManager>.instance.GamedataManager.GetPvpVersusData());

				pvpGameEndReq.SetCallBack(ReceiveGameEnd);
				pvpGameEndReq.SetLoading(4);
				Send(HTTPServerType.ServerType_Game, pvpGameEndReq, true);
			}
		}
        else if (dungeonMode == GAME_MODE.MULTI_PVP)
		{
			// A cleared multi PvP round sends a link end with the current team index as turn.
			// Otherwise a draw request is sent with only the game key and pause time, answered by
			// ReceiveMultiPVPDrawGame.
			if((Singleton<GameManager>.instance.AppStateManager.stateBase as APP_STATE_GAME).GB.IsGameClear())
            {
				LD.EFMultiPvPGameLinkEnd.Req multiPvPGameEndReq = new LD.EFMultiPvPGameLinkEnd.Req();

				multiPvPGameEndReq.turn = Singleton<GameManager>.instance.GamedataManager.GetSelectMultiPVPTeamIndex();

				ProcessPvPGameEndReq(multiPvPGameEndReq, multiPvPGameEndReq.teamStats, multiPvPGameEndReq.opponentStats, Singleton<GameManager>.instance.GamedataManager.GetPvpVersusData());

				multiPvPGameEndReq.SetCallBack(ReceiveGameEnd);
				multiPvPGameEndReq.SetLoading(4);
				Send(HTTPServerType.ServerType_Game, multiPvPGameEndReq, true);
			}
			else
			{
				LD.EFMultiPvPGameDraw.Req drawReq = new LD.EFMultiPvPGameDraw.Req();

				drawReq.gameKey = Singleton<GameManager>.instance.GamedataManager.GetGameKey();
				drawReq.pauseTime = (int)Singleton<GameManager>.instance.GamedataManager.GetPauseTime();
				Time.timeScale = 1f;

				drawReq.SetCallBack(ReceiveMultiPVPDrawGame);
				drawReq.SetLoading(4);
				Send(HTTPServerType.ServerType_Game, drawReq, true);
			}
		}
		else if (dungeonMode == GAME_MODE.SPIRIT_SANCTUM)
		{
			var sanctumEndReq = new LD.EFSanctumEnd.Req();
			// Sanctum reuses the PvP stat format, with the sanctum opponent's teams as the versus
			// side.
			ProcessPvPGameEndReq(sanctumEndReq, sanctumEndReq.teamStats, sanctumEndReq.opponentStats, Singleton<GameManager>.instance.GamedataManager.GetSpiritSanctumLickAck().opponent.teams);

			sanctumEndReq.SetCallBack(ReceiveGameEnd);
			sanctumEndReq.SetLoading(4);
			Send(HTTPServerType.ServerType_Game, sanctumEndReq, true);
		}
		else if (dungeonMode == GAME_MODE.FRIEND_BOSS)
		{
            LD.EFFriendBossEnd.Req bossEndReq = new LD.EFFriendBossEnd.Req();

			bossEndReq.gameKey = Singleton<GameManager>.instance.GamedataManager.GetGameKey();
            (Singleton<GameManager>.instance.AppStateManager.stateBase as APP_STATE_GAME).GB.SetGameData();

            bossEndReq.damage = Singleton<GameManager>.instance.GamedataManager.GetFriendBossEndInfo().damage;
            bossEndReq.characters = Singleton<GameManager>.instance.GamedataManager.GetFriendBossEndInfo().characters;

			bossEndReq.SetCallBack(ReceiveGameEnd);
			bossEndReq.SetLoading(4);
			Send(HTTPServerType.ServerType_Game, bossEndReq, true);

		}
	}

	/// <summary>
	/// Fires an analytics event numbered by the achievement's value plus one. A value of 4 gives
	/// PVP_JOIN_5, and a missing achievement counts as 0, giving PVP_JOIN_1.
	/// </summary>
	void Kochava_PvpCheck()
	{
		var data = Singleton<GameManager>.instance.NetdataManager.GetAchievement(45);

		long count = 0;

		if (data != null)
			count = data.value;

		count += 1;

		Kochava.FireEvent("PVP_JOIN_" + count.ToString());
	}

	/// <summary>
	/// Fills a PvP-style end request: key, pause time, remaining HP slots, deaths and used link
	/// skills. It then adds one stat entry per own character and per non-empty opponent slot, keyed
	/// "0", "1", ... in order. HP and max HP come from the live player, else from the dead player,
	/// and keep their defaults when neither is found.
	/// </summary>
	void ProcessPvPGameEndReq(LD.GameEnd.Req EndReq, Dictionary<string, LD.CharacterStats> teamStats, Dictionary<string, LD.CharacterStats> opponentStats, LD.Opponent VersusOpponent)
	{
		EndReq.gameKey = Singleton<GameManager>.instance.GamedataManager.GetGameKey();
		EndReq.pauseTime = (int)Singleton<GameManager>.instance.GamedataManager.GetPauseTime();

		List<LD.GameEnd.Req.Character> slotCharList = new List<LD.GameEnd.Req.Character>();

		// Listeners of GetRemainHpByPlayerList fill slotCharList in place; with none registered it
		// stays empty.
		EventListener.TriggerEvent("GetRemainHpByPlayerList", slotCharList);

		for (int i = 0; i < slotCharList.Count; ++i)
			EndReq.slots.Add(slotCharList[i]);

		{
			List<LD.GameEnd.Req.Death> deathCharInfoList = Singleton<GameManager>.instance.GamedataManager.GetDeathInfoList();

			foreach (var deathInfo in deathCharInfoList)
			{
				EndReq.death.Add(deathInfo.toPacket());
			}
		}

		// Link skills used during the game are sent as recorded.
		EndReq.skills = Singleton<GameManager>.instance.GamedataManager.GetUseLinkSkill();

		Time.timeScale = 1f;

		int count = 0;

		// HP lookups below use the team controller of this game base, and are skipped when it is
		// null.
		GameBase BG = (Singleton<GameManager>.instance.AppStateManager.GetAppStateBase() as APP_STATE_GAME).GB;

		{
			var rk = Singleton<GameManager>.instance.GamedataManager.GetSelectLDCharacterDATAList();

			foreach (var it in rk)
			{
				LDCharacterProperty _property = new LDCharacterProperty(it.charGrp, it.grade);
				LD.CharacterStats _stat = new LD.CharacterStats();

				_stat.charIdx = _property.ClassID;
				_stat.level = it.level;
				_stat.itemAdvance = it.itemAdvance;
				// Attack, taken damage and heal totals are looked up by group and the player team,
				// then truncated to int.
				_stat.attack = (int)Singleton<GameManager>.instance.GamedataManager.GetTotalAttackDamegeDic(it.charGrp, (int)LDPlayerController.EnumTeam.Team_Player);
				_stat.damage = (int)Singleton<GameManager>.instance.GamedataManager.GetTotalTakeDamageDic(it.charGrp, (int)LDPlayerController.EnumTeam.Team_Player);
				_stat.heal = (int)Singleton<GameManager>.instance.GamedataManager.GetTotalHealDic(it.charGrp, (int)LDPlayerController.EnumTeam.Team_Player);

				if (BG != null && BG.teamController.GetPlayer(it.charGrp) != null)
				{
					LDPlayerController _pCon = BG.teamController.GetPlayer(it.charGrp);
					_stat.hp = (int)_pCon.GetLDPawnStat().HP;
					_stat.maxHp = (int)_pCon.GetLDPawnStat().GetMaxHP();
				}
				else if (BG != null && BG.teamController.GetDiePlayer(it.charGrp) != null)
				{
					LDPlayerController _pCon = BG.teamController.GetDiePlayer(it.charGrp);
					_stat.hp = (int)_pCon.GetLDPawnStat().HP;
					_stat.maxHp = (int)_pCon.GetLDPawnStat().GetMaxHP();
				}

				// Keys follow loop order, so the third selected character is "2".
				teamStats.Add(count.ToString(), _stat);
				++count;
			}
		}

		// Opponent keys restart at "0".
		count = 0;
		{
			foreach (var it in VersusOpponent.slots)
			{
				LD.CharacterStats _stat = new LD.CharacterStats();

				// Empty opponent slots with charIdx 0 are skipped without advancing count, so keys
				// stay contiguous. Slots with charIdx 5, 0, 7 give keys "0" and "1".
				if (it.charIdx == 0)
					continue;

				_stat.charIdx = it.charIdx;
				_stat.level = it.level;
				_stat.itemAdvance = it.itemAdvance;
				// Opponent totals are keyed by the evolution group of the slot's class ID, under
				// the enemy team.
				_stat.attack = (int)Singleton<GameManager>.instance.GamedataManager.GetTotalAttackDamegeDic(TableManager.GetChar_Evol_ListByClassID(it.charIdx).Evolution_Group_Index, (int)LDPlayerController.EnumTeam.Team_Enemy);
				_stat.damage = (int)Singleton<GameManager>.instance.GamedataManager.GetTotalTakeDamageDic(TableManager.GetChar_Evol_ListByClassID(it.charIdx).Evolution_Group_Index, (int)LDPlayerController.EnumTeam.Team_Enemy);
				_stat.heal = (int)Singleton<GameManager>.instance.GamedataManager.GetTotalHealDic(TableManager.GetChar_Evol_ListByClassID(it.charIdx).Evolution_Group_Index, (int)LDPlayerController.EnumTeam.Team_Enemy);

				// Opponent HP comes from OtherTeam when it exists, and otherwise from the team of
				// the first link.
				if (BG != null && BG.teamController.OtherTeam != null)
				{
					if (BG != null && BG.teamController.OtherTeam.GetPlayer(TableManager.GetChar_Evol_ListByClassID(it.charIdx).Evolution_Group_Index) != null)
					{
						LDPlayerController _pCon = BG.teamController.OtherTeam.GetPlayer(TableManager.GetChar_Evol_ListByClassID(it.charIdx).Evolution_Group_Index);
						_stat.hp = (int)_pCon.GetLDPawnStat().HP;
						_stat.maxHp = (int)_pCon.GetLDPawnStat().GetMaxHP();
					}
					else if (BG != null && BG.teamController.OtherTeam.GetDiePlayer(TableManager.GetChar_Evol_ListByClassID(it.charIdx).Evolution_Group_Index) != null)
					{
						LDPlayerController _pCon = BG.teamController.OtherTeam.GetDiePlayer(TableManager.GetChar_Evol_ListByClassID(it.charIdx).Evolution_Group_Index);
						_stat.hp = (int)_pCon.GetLDPawnStat().HP;
						_stat.maxHp = (int)_pCon.GetLDPawnStat().GetMaxHP();
					}
				}
				else if (BG != null && BG.LinkList[0] != null && BG.LinkList[0].LinkTeam != null)
				{
					if (BG.LinkList[0].LinkTeam.GetPlayer(TableManager.GetChar_Evol_ListByClassID(it.charIdx).Evolution_Group_Index) != null)
					{
						LDPlayerController _pCon = BG.LinkList[0].LinkTeam.GetPlayer(TableManager.GetChar_Evol_ListByClassID(it.charIdx).Evolution_Group_Index);
						_stat.hp = (int)_pCon.GetLDPawnStat().HP;
						_stat.maxHp = (int)_pCon.GetLDPawnStat().GetMaxHP();
					}
					else if (BG.LinkList[0].LinkTeam.GetDiePlayer(TableManager.GetChar_Evol_ListByClassID(it.charIdx).Evolution_Group_Index) != null)
					{
						LDPlayerController _pCon = BG.LinkList[0].LinkTeam.GetDiePlayer(TableManager.GetChar_Evol_ListByClassID(it.charIdx).Evolution_Group_Index);
						_stat.hp = (int)_pCon.GetLDPawnStat().HP;
						_stat.maxHp = (int)_pCon.GetLDPawnStat().GetMaxHP();
					}
				}

				opponentStats.Add(count.ToString(), _stat);
				++count;
			}
		}
	}

	/// <summary>
	/// Shared end request filling for normal, tower, weekly and story dungeon. It sends the same
	/// key, pause, slot, death and link skill data as the PvP form, plus endType, which is 1 when
	/// the game was left from pause and 0 otherwise. It attaches ReceiveGameEnd as the callback.
	/// </summary>
	void ProcessBaseGameEndReq(LD.GameEnd.Req EndReq)
	{
		EndReq.gameKey = Singleton<GameManager>.instance.GamedataManager.GetGameKey();
		EndReq.pauseTime = (int)Singleton<GameManager>.instance.GamedataManager.GetPauseTime();

		List<LD.GameEnd.Req.Character> slotCharList = new List<LD.GameEnd.Req.Character>();
		// Listeners fill the remaining HP list in place before it is copied into slots.
		EventListener.TriggerEvent("GetRemainHpByPlayerList", slotCharList);
		for (int i = 0; i < slotCharList.Count; ++i)
			EndReq.slots.Add(slotCharList[i]);

		{
			List<LD.GameEnd.Req.Death> deathCharInfoList = Singleton<GameManager>.instance.GamedataManager.GetDeathInfoList();

			foreach (var deathInfo in deathCharInfoList)
			{
				EndReq.death.Add(deathInfo.toPacket());
			}
		}

		EndReq.skills = Singleton<GameManager>.instance.GamedataManager.GetUseLinkSkill();

		// GetPauseExit decides endType.
		EndReq.endType = Singleton<GameManager>.instance.GamedataManager.GetPauseExit() ? 1 : 0;

		Time.timeScale = 1f;

		EndReq.SetLoading(4);
		EndReq.SetCallBack(ReceiveGameEnd);
	}

	void CheckGameEndPGS(int count = 1)
    {	        
	}
	// 리시브
	void ReceiveGameEnd(string data)
	{
		GameServiceManager.UpdateGameData(Singleton<GameManager>.instance.GamedataManager.GetLastSelectDungeonStageData().StageData.StageID, Singleton<GameManager>.instance.GamedataManager.GetLastSelectDungeonStageData().DungeonData.Type, 1);

		int dungeonMode = Singleton<GameManager>.instance.GamedataManager.GetDungeonMode();

		Time.timeScale = PlayerPrefs.GetFloat("BeforeGameTimeScale", 1f);

		LD.GameEnd.Ack ack = null;

		if (dungeonMode == GAME_MODE.NORMAL)
		{
            ack = NJson.Decode<LD.EFDungeonGameEnd.Ack>(data);
		}
		else if (dungeonMode == GAME_MODE.TOWER)
		{
            ack = NJson.Decode<LD.EFTowerGameEnd.Ack>(data);
		}
        else if(dungeonMode == GAME_MODE.WEEKLY)
        {
            ack = NJson.Decode<LD.EFAncientGameEnd.Ack>(data);
        }
        else if(dungeonMode == GAME_MODE.ST_DUNGEON)
        {
			ack = NJson.Decode<LD.EFSTDungeonGameEnd.Ack>(data);
		}
		// Not LD.GameEnd.Ack
		else if (dungeonMode == GAME_MODE.IMMORTAL)
		{
			// An immortal clear stores the stage data and shows the result panel. A failed run
			// stores rewards, stage info, exp and energy, then returns straight to the lobby on
			// the immortal map without a result panel.
			LD.EFImmortalGameEnd.Ack immortalEndAck = NJson.Decode<LD.EFImmortalGameEnd.Ack>(data);
			
			if((Singleton<GameManager>.instance.AppStateManager.stateBase as APP_STATE_GAME).GB.IsGameClear())
            {
				Singleton<GameManager>.instance.NetdataManager.SetImmortalData(immortalEndAck.stage);

				Singleton<GameManager>.instance.UIManager.ShowPanel(UI_PANEL.RESULT_PANEL, new object[] { dungeonMode, immortalEndAck });
			}
			else
			{
				SetImmortalGameEndInfo(immortalEndAck);

				Singleton<GameManager>.instance.AppStateManager.PopReserveParameters(AppStateManager.APP_STATE.APP_STATE_GAMELOADING);
				Singleton<GameManager>.instance.AppStateManager.SetReserve(AppStateManager.APP_STATE.APP_STATE_GAMELOADING, "Lobby", UI_PANEL.IMMORTAL_TEMPLE_MAP_PANEL, GameLoadingPanel.LoadType.TYPE_LOBBY);
				Singleton<GameManager>.instance.SceneManager.LoadLevel("GameLoading");
			}

			return ;
		}
		else if (dungeonMode == GAME_MODE.PVP)
		{
			LD.EFPvPGameEnd.Ack pvpEndAck = NJson.Decode<LD.EFPvPGameEnd.Ack>(data);
			Singleton<GameManager>.instance.NetdataManager.GetPvP().points = pvpEndAck.points;
			Singleton<GameManager>.instance.NetdataManager.SetGameRewardInfo(pvpEndAck.rewards, 0, 0, 0, 0);

            // BEFORE_PURCHASE_PUSH returns the lobby to the main panel, and any other end state
            // returns it to the PvP battle list. In both cases the earlier loading reservation is
            // replaced before the result panel opens.
            if(Singleton<GameManager>.instance.NetdataManager.GetGameEndState() == GameEndState.BEFORE_PURCHASE_PUSH)
            {
				Singleton<GameManager>.instance.AppStateManager.PopReserveParameters(AppStateManager.APP_STATE.APP_STATE_GAMELOADING);
				Singleton<GameManager>.instance.AppStateManager.SetReserve(AppStateManager.APP_STATE.APP_STATE_GAMELOADING, "Lobby", UI_PANEL.MAIN_PANEL, GameLoadingPanel.LoadType.TYPE_LOBBY);
				Singleton<GameManager>.instance.UIManager.ShowPanel(UI_PANEL.RESULT_PANEL, new object[] { dungeonMode, pvpEndAck });
			}
			else
			{
				Singleton<GameManager>.instance.AppStateManager.PopReserveParameters(AppStateManager.APP_STATE.APP_STATE_GAMELOADING);
                Singleton<GameManager>.instance.AppStateManager.SetReserve(AppStateManager.APP_STATE.APP_STATE_GAMELOADING, "Lobby", UI_PANEL.PVP_BATTLE_LIST_PAENL, GameLoadingPanel.LoadType.TYPE_LOBBY);
				Singleton<GameManager>.instance.UIManager.ShowPanel(UI_PANEL.RESULT_PANEL, new object[] { dungeonMode, pvpEndAck });
			}
			// The ranking from the reply is stored after the panel has been requested.
			Singleton<GameManager>.instance.NetdataManager.SetMyPVPRanking(pvpEndAck.ranking);
        }
        else if(dungeonMode == GAME_MODE.MULTI_PVP)
        {
            LD.EFMultiPvPGameLinkEnd.Ack multiPvpEndAck = NJson.Decode<LD.EFMultiPvPGameLinkEnd.Ack>(data);

			// gameover 1 ends the multi PvP series with points, rewards and ranking. Any other
			// value starts the next round in place.
			if (multiPvpEndAck.gameover == 1)
			{
                Singleton<GameManager>.instance.NetdataManager.GetMultiPvP().points = multiPvpEndAck.points;
				Singleton<GameManager>.instance.NetdataManager.SetGameRewardInfo(multiPvpEndAck.rewards, 0, 0, 0, 0);

				if (Singleton<GameManager>.instance.NetdataManager.GetGameEndState() == GameEndState.BEFORE_PURCHASE_PUSH)
				{
					Singleton<GameManager>.instance.AppStateManager.PopReserveParameters(AppStateManager.APP_STATE.APP_STATE_GAMELOADING);
					Singleton<GameManager>.instance.AppStateManager.SetReserve(AppStateManager.APP_STATE.APP_STATE_GAMELOADING, "Lobby", UI_PANEL.MAIN_PANEL, GameLoadingPanel.LoadType.TYPE_LOBBY);
					Singleton<GameManager>.instance.UIManager.ShowPanel(UI_PANEL.RESULT_PANEL, new object[] { dungeonMode, multiPvpEndAck });
				}
				else
				{
					Singleton<GameManager>.instance.AppStateManager.PopReserveParameters(AppStateManager.APP_STATE.APP_STATE_GAMELOADING);
					Singleton<GameManager>.instance.AppStateManager.SetReserve(AppStateManager.APP_STATE.APP_STATE_GAMELOADING, "Lobby", UI_PANEL.MULTI_PVP_PANEL, GameLoadingPanel.LoadType.TYPE_LOBBY);
					Singleton<GameManager>.instance.UIManager.ShowPanel(UI_PANEL.RESULT_PANEL, new object[] { dungeonMode, multiPvpEndAck });
				}
				Singleton<GameManager>.instance.NetdataManager.SetMyPVPRanking(multiPvpEndAck.ranking);
			}
			else
			{
                // For the next round, the end state goes back to 0 so GameEndReq accepts this
                // round's end. The new opponent is stored and the team index advances, for example
                // from 1 to 2.
                Singleton<GameManager>.instance.NetdataManager.SetGameEndState(0);

				Singleton<GameManager>.instance.GamedataManager.GameReady();

				Singleton<GameManager>.instance.GamedataManager.SetPvpVersusData(multiPvpEndAck.opponent);

				Singleton<GameManager>.instance.GamedataManager.SetSelectMultiPVPTeamIndex(Singleton<GameManager>.instance.GamedataManager.GetSelectMultiPVPTeamIndex() + 1);

				var playerCharList = new List<int>();
				var activeSkillDic = new Dictionary<int, List<long>>();
				var passiveSkillDic = new Dictionary<int, List<long>>();
				var normalSkillDic = new Dictionary<int, long>();

				// The next team is read from preferences under the dungeon ID followed by the new
				// index, the same keys GameStartReq used to build teams.
				string[] strDatas = Singleton<GameManager>.instance.GamedataManager.GetSaveCharacterListPlayerPrefData(Singleton<GameManager>.instance.GamedataManager.GetLastSelectDungeonStageData().DungeonData.DungeonID.ToString() + Singleton<GameManager>.instance.GamedataManager.GetSelectMultiPVPTeamIndex().ToString());

				foreach (string charData in strDatas)
				{
					int charGroupID = int.Parse(charData);
					playerCharList.Add(charGroupID);

					Character character = Singleton<GameManager>.instance.NetdataManager.GetCharacter(charGroupID);

					// Add throws ArgumentException if the saved list repeats a group ID.
					activeSkillDic.Add(charGroupID, new List<long>());
					passiveSkillDic.Add(charGroupID, new List<long>());

					Char_Skill.DataSegment[] allSkilData = TableManager.GetCharSkillsByBelowGrade(charGroupID, character.grade);

					for (int j = 0; j < allSkilData.Length; ++j)
					{
						if (allSkilData[j].SkillType == LD.Protocol.Enum.CharSkillTypeInt.Skill)
						{
							// Normal attacks are taken at skill level 1. Every non-Skill type goes
							// to the passive list, not only Aura as on the immortal path.
							LDSkillProperty property = new LDSkillProperty(allSkilData[j].skill_index, 1);

							if(property.SkillType == SKILL_TYPE.SKILL_NORMALATTACK)
							{
								normalSkillDic.Add(charGroupID, property.SkillID);
							}
						}
						else
						{
							passiveSkillDic[charGroupID].Add(allSkilData[j].skill_index);
						}
					}

					// Active skills come from each character's saved skill preference entries,
					// parsed as long.
					string[] skillDatas = Singleton<GameManager>.instance.GamedataManager.GetSaveSkillPlayerPrefData(charGroupID);

					foreach (string skillID in skillDatas)
					{
						long ActiveId = long.Parse(skillID);

						activeSkillDic[charGroupID].Add(ActiveId);
					}
				}
				// The selection is saved under the same dungeon-plus-index key it was read from.
				Singleton<GameManager>.instance.GamedataManager.SetSelectCharacterList(playerCharList.ToArray(), Singleton<GameManager>.instance.GamedataManager.GetLastSelectDungeonStageData().DungeonData.DungeonID.ToString() + Singleton<GameManager>.instance.GamedataManager.GetSelectMultiPVPTeamIndex().ToString());
				
				Singleton<GameManager>.instance.GamedataManager.SetSelectCharacterSkillList(playerCharList, activeSkillDic, passiveSkillDic, normalSkillDic);

                // Reserves the same stage resource again and reloads the game scene for the next
                // round.
                Singleton<GameManager>.instance.AppStateManager.SetReserve(AppStateManager.APP_STATE.APP_STATE_GAMELOADING, Singleton<GameManager>.instance.GamedataManager.GetLastSelectDungeonStageData().StageData.Stage_Resource, UI_PANEL.BASE_GAME_PANEL, GameLoadingPanel.LoadType.TYPE_GAME);
				
				Singleton<GameManager>.instance.SceneManager.LoadLevel("GameLoading");
			} 
        }
		else if (dungeonMode == GAME_MODE.SPIRIT_SANCTUM)
		{
			// Sanctum applies rewards, then returns the lobby to the main panel or the sanctum map
			// depending on the end state.
			var endAck = NJson.Decode<LD.EFSanctumEnd.Ack>(data);

			Singleton<GameManager>.instance.NetdataManager.SetGameRewardInfo(endAck.rewards, 0, 0, 0, 0);

			if (Singleton<GameManager>.instance.NetdataManager.GetGameEndState() == GameEndState.BEFORE_PURCHASE_PUSH)
			{
				Singleton<GameManager>.instance.AppStateManager.PopReserveParameters(AppStateManager.APP_STATE.APP_STATE_GAMELOADING);
				Singleton<GameManager>.instance.AppStateManager.SetReserve(AppStateManager.APP_STATE.APP_STATE_GAMELOADING, "Lobby", UI_PANEL.MAIN_PANEL, GameLoadingPanel.LoadType.TYPE_LOBBY);
				Singleton<GameManager>.instance.UIManager.ShowPanel(UI_PANEL.RESULT_PANEL, new object[] { dungeonMode, endAck });
			}
			else
			{
				Singleton<GameManager>.instance.AppStateManager.PopReserveParameters(AppStateManager.APP_STATE.APP_STATE_GAMELOADING);
				Singleton<GameManager>.instance.AppStateManager.SetReserve(AppStateManager.APP_STATE.APP_STATE_GAMELOADING, "Lobby", UI_PANEL.SPIRIT_SANCTUM_MAP_PANEL, GameLoadingPanel.LoadType.TYPE_LOBBY);
				Singleton<GameManager>.instance.UIManager.ShowPanel(UI_PANEL.RESULT_PANEL, new object[] { dungeonMode, endAck });
			}
		}
		else if (dungeonMode == GAME_MODE.FRIEND_BOSS)
		{
			// Friend boss applies rewards and energy and shows the result without changing the
			// loading reservation.
			var boss_endack = NJson.Decode<LD.EFFriendBossEnd.Ack>(data);
			Singleton<GameManager>.instance.NetdataManager.SetGameRewardInfo(boss_endack.rewards, 0, 0, 0, 0);
			Singleton<GameManager>.instance.NetdataManager.SetEnergy(boss_endack.energy);
			Singleton<GameManager>.instance.UIManager.ShowPanel(UI_PANEL.RESULT_PANEL, new object[] { dungeonMode, boss_endack });
        }

        // Only the four shared-format modes reach here with a non-null ack.
        if (ack != null)
		{
			ProcessBaseGameEndAck(ack);

			// On a win, level-ups are found by comparing the reply's level with the local one,
			// which ProcessBaseGameEndAck leaves unchanged. A reply level of 12 against a local 11
			// fires PawnLevelUp.
			if (ack.success == WIN_OR_LOSE.WIN)
			{
				List<int> upCharGroup = new List<int>();
				for(int i = 0; i < ack.characters.Count; ++i)
				{
					LD.GameEnd.Ack.Character ch = ack.characters[i];

					LD.Character character = Singleton<GameManager>.instance.NetdataManager.GetCharacter(ch.charGrp);
					int levelGap = ch.level - character.level;

					if(levelGap > 0)
					{
						upCharGroup.Add(character.charGrp);
						EventListener.TriggerEvent("PawnLevelUp", character.charGrp);
					}
				}

				var basegamePanel = Singleton<GameManager>.instance.UIManager.GetPanel(UI_PANEL.BASE_GAME_PANEL);

				if (basegamePanel != null)
				{
					// The open game panel is passed the groups that levelled up.
					basegamePanel.GetComponent<BaseGamePanel>().SetPlayerInfoByGameEnd(upCharGroup);
				}

				// When any character levelled up, the result panel call gets an extra 2f argument.
				if(upCharGroup.Count > 0)
				{
					Singleton<GameManager>.instance.UIManager.ShowPanel(UI_PANEL.RESULT_PANEL, new object[] { dungeonMode, ack, Singleton<GameManager>.instance.GamedataManager.GetTotalPlayTime() }, 2f);
				}
				else
				{
					Singleton<GameManager>.instance.UIManager.ShowPanel(UI_PANEL.RESULT_PANEL, new object[] { dungeonMode, ack, Singleton<GameManager>.instance.GamedataManager.GetTotalPlayTime() });
				}
			}
			else
			{
				// On a loss, a finished game shows the fail panel for the four shared modes.
				// Otherwise GameLoading is loaded with whatever reservation is already set.
				if ((Singleton<GameManager>.instance.AppStateManager.stateBase as APP_STATE_GAME).GB.IsGameClear())
				{
					if (dungeonMode == GAME_MODE.NORMAL)
					{
						Singleton<GameManager>.instance.UIManager.ShowPanel(UI_PANEL.STAGE_FAIL_PANEL, new object[] { ack });
                    }
					else if (dungeonMode == GAME_MODE.TOWER)
					{
						Singleton<GameManager>.instance.UIManager.ShowPanel(UI_PANEL.STAGE_FAIL_PANEL, new object[] { ack });
					}
					else if (dungeonMode == GAME_MODE.WEEKLY)
					{
						Singleton<GameManager>.instance.UIManager.ShowPanel(UI_PANEL.STAGE_FAIL_PANEL, new object[] { ack });
					}
                    else if (dungeonMode == GAME_MODE.ST_DUNGEON)
                    {
						Singleton<GameManager>.instance.UIManager.ShowPanel(UI_PANEL.STAGE_FAIL_PANEL, new object[] { ack });
					}
				}
				else
				{
					Singleton<GameManager>.instance.SceneManager.LoadLevel("GameLoading");
				}
			}
		}
	}
		
	/// <summary>
	/// Receives a multi PvP draw reply. It reports one play, restores the time scale, and applies
	/// points and rewards. It reserves the lobby with the main panel or the multi PvP panel
	/// depending on the end state, then stores the ranking and the last team before opening the
	/// result panel with play time.
	/// </summary>
	void ReceiveMultiPVPDrawGame(string data)
    {
		GameServiceManager.UpdateGameData(Singleton<GameManager>.instance.GamedataManager.GetLastSelectDungeonStageData().StageData.StageID, Singleton<GameManager>.instance.GamedataManager.GetLastSelectDungeonStageData().DungeonData.Type, 1);

		int dungeonMode = Singleton<GameManager>.instance.GamedataManager.GetDungeonMode();
		Time.timeScale = PlayerPrefs.GetFloat("BeforeGameTimeScale", 1f);

		LD.EFMultiPvPGameDraw.Ack multiPvpDrawAck = NJson.Decode<LD.EFMultiPvPGameDraw.Ack>(data);
		Singleton<GameManager>.instance.NetdataManager.GetMultiPvP().points = multiPvpDrawAck.points;
		Singleton<GameManager>.instance.NetdataManager.SetGameRewardInfo(multiPvpDrawAck.rewards, 0, 0, 0, 0);

		if (Singleton<GameManager>.instance.NetdataManager.GetGameEndState() == GameEndState.BEFORE_PURCHASE_PUSH)
		{
			Singleton<GameManager>.instance.AppStateManager.PopReserveParameters(AppStateManager.APP_STATE.APP_STATE_GAMELOADING);
			Singleton<GameManager>.instance.AppStateManager.SetReserve(AppStateManager.APP_STATE.APP_STATE_GAMELOADING, "Lobby", UI_PANEL.MAIN_PANEL, GameLoadingPanel.LoadType.TYPE_LOBBY);
			Singleton<GameManager>.instance.UIManager.ShowPanel(UI_PANEL.RESULT_PANEL, new object[] { dungeonMode, multiPvpDrawAck });
		}
		else
		{
			Singleton<GameManager>.instance.AppStateManager.PopReserveParameters(AppStateManager.APP_STATE.APP_STATE_GAMELOADING);
			Singleton<GameManager>.instance.AppStateManager.SetReserve(AppStateManager.APP_STATE.APP_STATE_GAMELOADING, "Lobby", UI_PANEL.MULTI_PVP_PANEL, GameLoadingPanel.LoadType.TYPE_LOBBY);
			Singleton<GameManager>.instance.UIManager.ShowPanel(UI_PANEL.RESULT_PANEL, new object[] { dungeonMode, multiPvpDrawAck });
		}
		Singleton<GameManager>.instance.NetdataManager.SetMyPVPRanking(multiPvpDrawAck.ranking);

		List<LD.Account.Team.Character> lastTeam = new List<LD.Account.Team.Character>();
		{
			var charList = Singleton<GameManager>.instance.GamedataManager.GetSelectCharacterList();

			for (int i = 0; i < charList.Length; ++i)
			{
				var character = new LD.Account.Team.Character();

				character.charGrp = charList[i];
				character.skills.AddRange(Singleton<GameManager>.instance.GamedataManager.GetSelectCharacterActiveSkillList(charList[i]));

				lastTeam.Add(character);
			}
		}
		Singleton<GameManager>.instance.NetdataManager.SetAccLastTeamCharGroupArray(lastTeam.ToArray());

		Singleton<GameManager>.instance.UIManager.ShowPanel(UI_PANEL.RESULT_PANEL, new object[] { dungeonMode, multiPvpDrawAck, Singleton<GameManager>.instance.GamedataManager.GetTotalPlayTime() });
	}

	/// <summary>
	/// Receives the guild dungeon end reply. It reports one play and applies rewards, then shows
	/// the result when the game is clear or loads GameLoading otherwise.
	/// </summary>
	void ReceiveGuildGameEnd(string data)
    {
		GameServiceManager.UpdateGameData(Singleton<GameManager>.instance.GamedataManager.GetLastSelectDungeonStageData().StageData.StageID, Singleton<GameManager>.instance.GamedataManager.GetLastSelectDungeonStageData().DungeonData.Type, 1);

		var ack = NJson.Decode<LD.EFClanDungeonEnd.Ack>(data);

		Singleton<GameManager>.instance.NetdataManager.SetGameRewardInfo(ack.rewards, 0, 0, 0, 0);

		if ((Singleton<GameManager>.instance.AppStateManager.stateBase as APP_STATE_GAME).GB.IsGameClear())
		{
			Singleton<GameManager>.instance.UIManager.ShowPanel(UI_PANEL.RESULT_PANEL, new object[] { GAME_MODE.GUILD_DUNGEON, ack });
		}
		else
		{
			Singleton<GameManager>.instance.SceneManager.LoadLevel("GameLoading");
		}
	}

	/// <summary>
	/// Applies rewards and first-clear rewards, saves the selected team as the last team, updates
	/// exp when nonzero, and sets energy. It runs the win checks only when success is 1. Character
	/// exp and level are left unchanged here.
	/// </summary>
	void ProcessBaseGameEndAck(LD.GameEnd.Ack EndAck)
	{
		Singleton<GameManager>.instance.NetdataManager.SetGameRewardInfo(EndAck.rewards, 0, 0, 0, 0);
		Singleton<GameManager>.instance.NetdataManager.SetGameRewardInfo(EndAck.first, 0, 0, 0, 0);

		// 마지막 팀 정보 저장
		List<LD.Account.Team.Character> lastTeam = new List<LD.Account.Team.Character>();
		{
			var charList = Singleton<GameManager>.instance.GamedataManager.GetSelectCharacterList();

			for (int i = 0; i < charList.Length; ++i)
			{
				var character = new LD.Account.Team.Character();

				character.charGrp = charList[i];
				character.skills.AddRange(Singleton<GameManager>.instance.GamedataManager.GetSelectCharacterActiveSkillList(charList[i]));

				lastTeam.Add(character);
			}
		}
		Singleton<GameManager>.instance.NetdataManager.SetAccLastTeamCharGroupArray(lastTeam.ToArray());

		if (EndAck.accountExp != 0)
		{
			Singleton<GameManager>.instance.NetdataManager.SetAccTotalExp(EndAck.accountExp);
		}
		Singleton<GameManager>.instance.NetdataManager.SetEnergy(EndAck.energy);

		if (EndAck.success == 1)
		{
			KochvaCheck();
			ValuePotionCehck();
		}
	}

	void KochvaCheck()
    {
	}

	/// <summary>
	/// Tracks a first clear for normal and tower modes only. A stage counts as new when there is no
	/// record or the recorded stage count is below its order. With 4 recorded stages, order 5 fires
	/// the event and order 3 does not.
	/// </summary>
	void ValuePotionCehck()
    {
		if (Singleton<GameManager>.instance.GamedataManager.GetDungeonMode() == GAME_MODE.NORMAL)
		{
			var info = Singleton<GameManager>.instance.NetdataManager.GetStageByDungeonID(Singleton<GameManager>.instance.GamedataManager.GetLastSelectDungeonStageData().DungeonData.DungeonID);
			if (info == null ||
                info.stages.Count < Singleton<GameManager>.instance.GamedataManager.GetLastSelectDungeonStageData().StageData.StageOrder)
			{
				ValuePotionManager.TrackEvent("STAGE_FIRST_CLEAR", Singleton<GameManager>.instance.GamedataManager.GetLastSelectDungeonStageData().StageData.StageID);
			}
		}
		else if (Singleton<GameManager>.instance.GamedataManager.GetDungeonMode() == GAME_MODE.TOWER)
		{
			var info = Singleton<GameManager>.instance.NetdataManager.GetTowerByDungeonID(Singleton<GameManager>.instance.GamedataManager.GetLastSelectDungeonStageData().DungeonData.DungeonID);
			if (info == null ||
				info.stages.Count < Singleton<GameManager>.instance.GamedataManager.GetLastSelectDungeonStageData().StageData.StageOrder)
			{
				ValuePotionManager.TrackEvent("TOWER_FIRST_CLEAR", Singleton<GameManager>.instance.GamedataManager.GetLastSelectDungeonStageData().StageData.StageID);
			}
		}
	}

	/// <summary>
	/// Copies account exp when nonzero, energy, and each reply character's exp and level into local
	/// data.
	/// </summary>
	void SetBaseGameEndInfo(LD.GameEnd.Ack endAck)
	{
		if (endAck.accountExp != 0)
		{
			Singleton<GameManager>.instance.NetdataManager.SetAccTotalExp(endAck.accountExp);
		}
		Singleton<GameManager>.instance.NetdataManager.SetEnergy(endAck.energy);

		foreach (LD.GameEnd.Ack.Character ch in endAck.characters)
		{
			Singleton<GameManager>.instance.NetdataManager.GetCharacter(ch.charGrp).exp = ch.exp;
			Singleton<GameManager>.instance.NetdataManager.GetCharacter(ch.charGrp).level = ch.level;
		}
	}

	/// <summary>
	/// Updates the local normal dungeon record after a clear with at least one star; 0 stars leaves
	/// it alone. With no record, one is created holding this stage. If the selected order is beyond
	/// the recorded count, a stage is appended and the last entered stage moves forward. Otherwise
	/// the stored stars rise to the reply's if higher.
	/// </summary>
	public void SetNormalGameEndInfo(long stageID, LD.EFDungeonGameEnd.Ack endAck)
	{
		SetBaseGameEndInfo(endAck);

		// Main Stage
		if (endAck.stars > 0)
		{
			var beforeData = Singleton<GameManager>.instance.NetdataManager.GetStageByDungeonID(Singleton<GameManager>.instance.GamedataManager.GetSelectDungeonData(GAME_MODE.NORMAL).DungeonID);
			
			if (beforeData == null)
			{
				beforeData = new LD.Dungeon();
				beforeData.dgIdx = (int)Singleton<GameManager>.instance.GamedataManager.GetSelectDungeonData(GAME_MODE.NORMAL).DungeonID;

				LD.Dungeon.Stage stage = new Dungeon.Stage();
				stage.stars = endAck.stars;
				beforeData.stages.Add(stage);

				// The next stage is order count+1 in the same dungeon, so one recorded stage
				// points to order 2.
				StageInfo.DataSegment nextStageData = TableManager.GetStageInfoByDungeonIDStageOrder(beforeData.dgIdx, beforeData.stages.Count + 1);
				Singleton<GameManager>.instance.GamedataManager.SetLastEnterNormalStageID(nextStageData.StageID.ToString());
			}
			else if (beforeData.stages.Count < Singleton<GameManager>.instance.GamedataManager.GetSelectStage(GAME_MODE.NORMAL).StageOrder)			
			{
				LD.Dungeon.Stage stage = new LD.Dungeon.Stage();
				stage.stars = endAck.stars;
				beforeData.stages.Add(stage);

				// Reaching the dungeon's maximum count, such as 10 of 10, moves the last entered
				// stage to stage 1 of the next dungeon.
				if (beforeData.stages.Count == Util.MaxStageCount(beforeData.dgIdx))
				{
                    long dungeonID = Util.GetNextDungeonID(beforeData.dgIdx, GAME_MODE.NORMAL);
					StageInfo.DataSegment nextStageData = TableManager.GetStageInfoByDungeonIDStageOrder(dungeonID, 1);
					Singleton<GameManager>.instance.GamedataManager.SetLastEnterNormalStageID(nextStageData.StageID.ToString());
				}
				else
				{
					StageInfo.DataSegment nextStageData = TableManager.GetStageInfoByDungeonIDStageOrder(beforeData.dgIdx, beforeData.stages.Count + 1);
					Singleton<GameManager>.instance.GamedataManager.SetLastEnterNormalStageID(nextStageData.StageID.ToString());
				}
			}
			else
			{
				// Stage order is 1-based and the list is 0-based. Stored 2 stars with a reply of 3
				// gives 3; stored 3 with a reply of 1 keeps 3.
				int stageIndex = Singleton<GameManager>.instance.GamedataManager.GetSelectStage(GAME_MODE.NORMAL).StageOrder - 1;
				beforeData.stages[stageIndex].stars = beforeData.stages[stageIndex].stars < endAck.stars ? endAck.stars : beforeData.stages[stageIndex].stars;
			}

			// The record is written back whether it was created, extended or updated.
			Singleton<GameManager>.instance.NetdataManager.SetStageByDungeon(beforeData);
		}
	}

	/// <summary>
	/// The tower record changes only when success is 1, taking clear index, count, charge and stars
	/// from the reply.
	/// </summary>
	public void SetTowerGameEndInfo(long stageID, LD.EFTowerGameEnd.Ack endAck)	
	{
		SetBaseGameEndInfo(endAck);

		// Sub Stage
		if (endAck.success == 1)
		{
			Singleton<GameManager>.instance.NetdataManager.SetTowerByClearIdx_Count_Charge(Singleton<GameManager>.instance.GamedataManager.GetSelectDungeonData(GAME_MODE.TOWER).DungeonID, endAck.clearIdx, endAck.count, endAck.charge, endAck.stars);
		}
	}

	/// <summary>
	/// Weekly join count, add count and stars are stored under the dungeon that owns stageID.
	/// </summary>
	public void SetWeeklyGameEndInfo(long stageID, LD.EFAncientGameEnd.Ack endAck)
	{
		SetBaseGameEndInfo(endAck);

		Singleton<GameManager>.instance.NetdataManager.SetWeeklyDungeonJoinCount(TableManager.GetStageInfoByStageID(stageID).DungeonID, endAck.joinCount);
		Singleton<GameManager>.instance.NetdataManager.SetWeeklyDungeonAddCount(TableManager.GetStageInfoByStageID(stageID).DungeonID, endAck.addCount);
		Singleton<GameManager>.instance.NetdataManager.SetWeeklyStageStarCount(TableManager.GetStageInfoByStageID(stageID).DungeonID, stageID, endAck.stars);
	}
    /// <summary>
    /// Immortal end without a clear applies rewards, stage info, exp when nonzero and energy.
    /// </summary>
    public void SetImmortalGameEndInfo(LD.EFImmortalGameEnd.Ack immortalEndAck)
    {
		Singleton<GameManager>.instance.NetdataManager.SetGameRewardInfo(immortalEndAck.rewards, 0, 0, 0, 0);
		Singleton<GameManager>.instance.NetdataManager.SetImmortalInfo(immortalEndAck.stage);

		if (immortalEndAck.accountExp != 0)
		{
			Singleton<GameManager>.instance.NetdataManager.SetAccTotalExp(immortalEndAck.accountExp);
		}
		Singleton<GameManager>.instance.NetdataManager.SetEnergy(immortalEndAck.energy);
	}
    /// <summary>
    /// Story dungeon stars and count are stored before the shared exp, energy and character
    /// updates.
    /// </summary>
    public void SetSTDungeonGameEndInfo(long stageID, LD.EFSTDungeonGameEnd.Ack endAck)
    {
		Singleton<GameManager>.instance.NetdataManager.SetSTDungeonStars(stageID, endAck.stars);
		Singleton<GameManager>.instance.NetdataManager.GetAccount().stDungeons.count = endAck.count;

		SetBaseGameEndInfo(endAck);
	}

	/// <summary>
	/// Returns true when no entry gathered by GetRemainHpByPlayerList has hp above 0. An empty list
	/// also returns true.
	/// </summary>
	bool IsGameAllTeamDied()
	{
		bool bIsAllTeamDied = true;
		List <LD.GameEnd.Req.Character> teamCharList = new List<LD.GameEnd.Req.Character>();

		EventListener.TriggerEvent("GetRemainHpByPlayerList", teamCharList);

		for (int i = 0; i < teamCharList.Count; ++i)
		{
			if (teamCharList[i].hp > 0)
			{
				bIsAllTeamDied = false;
				break;
			}
		}

		return bIsAllTeamDied;
	}

	/// <summary>
	/// Stage order of the pending immortal retry purchase, read later by RecieveRetryBuy.
	/// </summary>
	int ImmortalStageOrder;
	/// <summary>
	/// Optional handler for the retry purchase reply; it is called once and then cleared.
	/// </summary>
	System.Action RecieveRetryBuyEndCallback = null;
	/// <summary>
	/// Shows a purchase popup for the first goods in the IMMORTAL_RESTART category, with VIP grade
	/// name, remaining re-entries and the VIP maximum. On confirm it checks the currency and either
	/// offers the currency shop or sends the retry request for the stage at stageOrder in dungeon
	/// 1101.
	/// </summary>
	public void ImmortalRetryBuy(int stageOrder, Action recieveRetryBuyEndCallback = null)
	{
		ImmortalStageOrder = stageOrder;
		RecieveRetryBuyEndCallback = recieveRetryBuyEndCallback;
		// Index 0 requires the category to hold at least one goods entry.
		var goods = TableManager.GetGoodsByCategory(GOODS_CATEGORY.IMMORTAL_RESTART)[0];
		var currency = goods.Currency;
		var price = Singleton<GameManager>.instance.NetdataManager.GetGoodsPrice(goods);

		string grade = Singleton<GameManager>.instance.NetdataManager.GetMyVipData().VIP_Grade_Name;
		int leftValue = Singleton<GameManager>.instance.NetdataManager.GetImmortalReEnterLeftValue(stageOrder);
		int maxValue = Singleton<GameManager>.instance.NetdataManager.GetMyVipData().Immortal_ReEnter;

		Singleton<GameManager>.instance.PopupManager.ShowBuyMessageByCode("Immortal_Retry", currency, price, new object[] { grade, leftValue, maxValue }, new Action(() => 
		{
			// The currency check runs at confirm time, so a balance change between showing the
			// popup and confirming is taken into account.
			bool success = Singleton<GameManager>.instance.NetdataManager.CheckCurrency(currency, price);

			if (success == false)
			{
				Singleton<GameManager>.instance.PopupManager.ShowMessageByCode("Not_Enough_Move_Shop", new object[] { Util.GetCurrencyName(currency), Util.GetCurrencyName(currency) }, new System.Action(() => {
					Util.ShowCurrencyShop(currency);
				}));
			}
			else
			{
				StageInfo.DataSegment stageData = TableManager.GetStageInfoByDungeonIDStageOrder(1101, stageOrder);
					
				LD.EFImmortalGameRetry.Req req = new LD.EFImmortalGameRetry.Req();
				req.stageIdx = stageData.StageID;
				req.SetCallBack(RecieveRetryBuy);
				Send(HTTPServerType.ServerType_Game, req,false);
			}
		}),
		null, true);
	}

	/// <summary>
	/// Applies assets, stores the new retry value, and sets the record for the saved stage order to
	/// END before running the handler.
	/// </summary>
	void RecieveRetryBuy(string data)
    {
		var ack = NJson.Decode<LD.EFImmortalGameRetry.Ack>(data);

		Singleton<GameManager>.instance.NetdataManager.SetAssetInfo(ack.asset, true);
		Singleton<GameManager>.instance.NetdataManager.GetImmortalInfo(ImmortalStageOrder).retry = ack.retry;
		Singleton<GameManager>.instance.NetdataManager.GetImmortalInfo(ImmortalStageOrder).state = IMMORTAL_STATE.END;

        if (RecieveRetryBuyEndCallback != null)
        {
			RecieveRetryBuyEndCallback();
			RecieveRetryBuyEndCallback = null;
        }
    }

	/// <summary>
	/// When the reset date is more than a day behind server time and no tower refresh is pending,
	/// asks the player to refresh and opens the main panel on confirm. The check runs before
	/// TowerJoinDateUpdate, which clears bReceiveData when it starts the refresh.
	/// </summary>
	public void CheckResetDate()
	{
		if (Singleton<GameManager>.instance.NetdataManager.GetResetDate().AddDays(1) < Singleton<GameManager>.instance.NetdataManager.GetServerTime() && bReceiveData == true)
		{
			Singleton<GameManager>.instance.PopupManager.ShowMessageByCode("Need_Refresh", null, new System.Action(() => 
			{
				Singleton<GameManager>.instance.UIManager.ShowPanel(UI_PANEL.MAIN_PANEL);
			}), null, true);
		}

		TowerJoinDateUpdate();
	}

	/// <summary>
	/// Runs only in the lobby. When the reset date plus one day is earlier than server time (for
	/// example, 24 hours and one minute after the reset date), it resets the PvP ticket to
	/// PVP_DAY_ENTER_COUNT and the daily friend delete count to 0, then fetches tower info. Story
	/// dungeon info is fetched under its own flag.
	/// </summary>
	public void TowerJoinDateUpdate()
	{
		if (Singleton<GameManager>.instance.AppStateManager.GetAppState() != AppStateManager.APP_STATE.APP_STATE_LOBBY)
			return;

		// 타워
		if (Singleton<GameManager>.instance.NetdataManager.GetResetDate().AddDays(1) < Singleton<GameManager>.instance.NetdataManager.GetServerTime() && bReceiveData == true)
		{
			Singleton<GameManager>.instance.NetdataManager.GetAccount().pvp.ticket = (int)TableManager.GetFixCByParameter("PVP_DAY_ENTER_COUNT").Value;
			Singleton<GameManager>.instance.NetdataManager.GetFriendsList().dayDelNum = 0;

			// api 재호출
			bReceiveData = false;

			LD.EFTowerInfo.Req req = new LD.EFTowerInfo.Req();

			req.SetCallBack(TowerJoinDateUpdateCallback);
			Send(HTTPServerType.ServerType_Game, req, false);
		}

		// Uses the same staleness test, so both refreshes can go out from one call.
		if(Singleton<GameManager>.instance.NetdataManager.GetResetDate().AddDays(1) < Singleton<GameManager>.instance.NetdataManager.GetServerTime() && bReceiveSTDungeonData == true)
		{
			bReceiveSTDungeonData = false;

			LD.EFSTDungeonInfo.Req req = new LD.EFSTDungeonInfo.Req();
			req.SetCallBack(STDungeonInfoCallback);
			Send(HTTPServerType.ServerType_Game, req, false);
		}
	}

	/// <summary>
	/// Clears and replaces tower data, stores the new reset date and week index, logs both times,
	/// signals the tower panels, and re-arms the refresh guard. The new reset date stops the
	/// staleness test from firing again.
	/// </summary>
	public void TowerJoinDateUpdateCallback(string data)
	{
		var towerInfoAck = NJson.Decode<LD.EFTowerInfo.Ack>(data);

		Singleton<GameManager>.instance.NetdataManager.SetClearTowerData();
		Singleton<GameManager>.instance.NetdataManager.SetTodayTower(towerInfoAck.towers);
		Singleton<GameManager>.instance.NetdataManager.SetResetDate(towerInfoAck.resetDate);
		Singleton<GameManager>.instance.NetdataManager.SetWeekID(towerInfoAck.weekIdx);
		Debug.Log("resetTime2:" + Singleton<GameManager>.instance.NetdataManager.GetResetDate());
		Debug.Log("serverTime2:" + Singleton<GameManager>.instance.NetdataManager.GetServerTime());

		EventListener.TriggerEvent("SetHereosTowerMap");
		EventListener.TriggerEvent("SetTowerPanel");

		bReceiveData = true;
	}

	/// <summary>
	/// Replaces story dungeon data and re-arms its refresh guard.
	/// </summary>
	public void STDungeonInfoCallback(string data)
    {
		var info = NJson.Decode<LD.EFSTDungeonInfo.Ack>(data);
		Singleton<GameManager>.instance.NetdataManager.SetSTDungeon(info.stDungeons);

		bReceiveSTDungeonData = true;
    }

	/// <summary>
	/// Stores the clan from the reply and signals the entry panel to open.
	/// </summary>
	void GetClanInfoAck(string data)
	{
		LD.EFClanInfoGet.Ack ack = NJson.Decode<LD.EFClanInfoGet.Ack>(data);

		Singleton<GameManager>.instance.NetdataManager.SetClan(ack.clan);

		EventListener.TriggerEvent("ShowEnterPanel");
	}

	/// <summary>
	/// Requests details for every character group the account holds. The reply stores them,
	/// connects chat, and loads the lobby on the main panel.
	/// </summary>
	public void CharacterListReq()
	{
		LD.EFCharacterDetail.Req req = new LD.EFCharacterDetail.Req();

		req.charGrps.AddRange(Singleton<GameManager>.instance.NetdataManager.GetCharacterGroupIndexList());

		req.SetCallBack(CharacterList);
		Send(HTTPServerType.ServerType_Game, req,false);
	}

	void CharacterList(string data)
	{
        LD.EFCharacterDetail.Ack ack = NJson.Decode<LD.EFCharacterDetail.Ack>(data);

		Singleton<GameManager>.instance.NetdataManager.SetCharacterList(ack.characters);
		Singleton<GameManager>.instance.ChatManager.ConnectChannel();

		Singleton<GameManager>.instance.AppStateManager.SetReserve(AppStateManager.APP_STATE.APP_STATE_GAMELOADING, "Lobby", UI_PANEL.MAIN_PANEL, GameLoadingPanel.LoadType.TYPE_LOBBY);
		Singleton<GameManager>.instance.SceneManager.LoadLevel("GameLoading");
	}

	/// <summary>
	/// Partial refresh for the given groups; an empty list sends nothing. Its reply only updates
	/// the character list.
	/// </summary>
	public void CharacterListByGrpIDReq(List<int> charGidList)
	{
		if (charGidList.Count == 0)
        {
			return;
        }

		LD.EFCharacterDetail.Req req = new LD.EFCharacterDetail.Req();

		req.charGrps.AddRange(charGidList);
		req.SetCallBack(CharacterGetCallback);

		Send(HTTPServerType.ServerType_Game, req, false);
	}

	void CharacterGetCallback(string data)
	{
		LD.EFCharacterDetail.Ack ack = NJson.Decode<LD.EFCharacterDetail.Ack>(data);
		Singleton<GameManager>.instance.NetdataManager.SetCharacterList(ack.characters);
	}

	#endregion - 게임 종료 - /////////////////////////////////////////////////

	#region - 상점 -////////////////////////////////////////////////////

	/// <summary>
	/// Requests VIP box goods only when none are cached or the cached box's time has run out.
	/// </summary>
	public void VipLuckyBoxGetGoodsReq()
	{
		if(Singleton<GameManager>.instance.NetdataManager.GetNetData().vipBoxGoodsAck == null || Singleton<GameManager>.instance.NetdataManager.GetVipLuckyBoxLeftTime() <= 0)
		{
			LD.EFShopGetVipBoxGoods.Req req = new LD.EFShopGetVipBoxGoods.Req();
			req.SetCallBack(VipBoxGetGoodsCallback);
			Send(HTTPServerType.ServerType_Game, req, false);
        }
    }

	void VipBoxGetGoodsCallback(string data)
	{
        LD.EFShopGetVipBoxGoods.Ack ack = NJson.Decode<LD.EFShopGetVipBoxGoods.Ack>(data);
		Singleton<GameManager>.instance.NetdataManager.GetNetData().vipBoxGoodsAck = ack;

		EventListener.TriggerEvent("VipBoxGetGoodsCallback");
	}

	/// <summary>
	/// Sends one goods request per category in the group, each answered separately by
	/// ShopGetGoodsCallback.
	/// </summary>
	public void ShopGetGoodsReqByCategoryGroup(int categoryGroup, int isRefresh = 0)
	{
		RowDataContainer.ShopCategory.DataSegment[] categoryList = TableManager.GetShopCategoryByCategoryGroup(categoryGroup);

		for(int i = 0; i < categoryList.Length; ++i)
        {
            ShopGetGoodsReq(categoryList[i].Category_Type, isRefresh);
        }
    }

	public void ShopGetGoodsReq(int categoryType, int isRefresh)
	{
        LD.EFShopGetGoods.Req req = new LD.EFShopGetGoods.Req();

		req.category = categoryType;
		req.refresh = isRefresh;

		req.SetCallBack(ShopGetGoodsCallback);
		Send(HTTPServerType.ServerType_Game, req, false);
	}

	/// <summary>
	/// Stores the goods reply per category, replacing any earlier one. It clears the hidden or dark
	/// shop fetch flag for those categories, updates assets and VIP items, re-checks both shops and
	/// signals listeners with the category.
	/// </summary>
	void ShopGetGoodsCallback(string data)
	{
		var ack = NJson.Decode<LD.EFShopGetGoods.Ack>(data);

		if(ack.category == GOODS_CATEGORY.HIDDEN_SHOP)
        {
			Singleton<GameManager>.instance.GamedataManager.isAbleGetHiddenGoodsList = false;
        }

		if (ack.category == GOODS_CATEGORY.DARK_SHOP)
		{
			Singleton<GameManager>.instance.GamedataManager.isAbleGetDarkGoodsList = false;
		}

		if (Singleton<GameManager>.instance.NetdataManager.GetNetData().shopGetGoodsDic.ContainsKey(ack.category))
		{
			Singleton<GameManager>.instance.NetdataManager.GetNetData().shopGetGoodsDic[ack.category] = ack;
		}
		else
		{
			Singleton<GameManager>.instance.NetdataManager.GetNetData().shopGetGoodsDic.Add(ack.category, ack);
		}
        
		Singleton<GameManager>.instance.NetdataManager.SetAssetInfo(ack.asset, true);
		Singleton<GameManager>.instance.NetdataManager.SetVipItem(ack.vip);

        Singleton<GameManager>.instance.GamedataManager.CheckHiddenShopOpen(null, null);
        Singleton<GameManager>.instance.GamedataManager.CheckDarkShopOpen(null, null);

		EventListener.TriggerEvent("ShopGetGoodsCallback", ack.category);
	}

	/// <summary>
	/// A goodsInfoIndex of -1 buys by table goods index. Any other value buys the entry at that
	/// index in the server goods list for categoryType.
	/// </summary>
	public void ShopBuy(int categoryType, int goodsDataIndex, int goodsInfoIndex = -1)
	{
		if (goodsInfoIndex == -1)
		{
            RowDataContainer.Goods.DataSegment data = TableManager.GetGoodsByIndex(goodsDataIndex);

            // Real-money goods go through in-app purchase, and only on the WELMEZA platform; other
            // goods are bought with in-game currency.
            if(data.Currency == CURRENCY_TYPE.REAL_CASH)
            {
           		if(Singleton<GameManager>.instance.CurPlatformType == SDK_PLATFORM_TYPE.WELMEZA)
	            {
		            // If in-app billing did not initialise, a message chosen by market type is
		            // shown and the purchase stops.
		            if (!Singleton<GameManager>.instance.IsInAppInitSucceed)
		            {
						if (Singleton<GameManager>.instance.CurMarketType == MARKET_TYPE.PlayStore)
						{
							Singleton<GameManager>.instance.PopupManager.ShowMessageByCode("Shop_Unavailable");
						}
						else if ((int)Singleton<GameManager>.instance.CurMarketType == 0)
						{
							Singleton<GameManager>.instance.PopupManager.ShowMessageByCode("Shop_Unavailable_IOS");
						}
						
						return;
		            }
                    
					// Gift goods open the present popup instead of starting a purchase.
					if(data.Category == GOODS_CATEGORY.GIFT)
					{
						Singleton<GameManager>.instance.UIManager.ShowPanel(UI_PANEL.PRESENT_POPUP_PANEL, data);
					}
					else
                    {
						// Other real-cash goods start the in-app flow, using the product ID from
						// the market table.
						LD.EFIAPCheckGoods.Req req = new LD.EFIAPCheckGoods.Req();
						RowDataContainer.Market.DataSegment marketData = TableManager.GetMarketByGoodsIDAndMarketType(data.Index);
						req.productId = marketData.ProductID;
						IAPCheckGoodsReqFunc(req);
					}
				}
			}
            else
            {
	            // Goods not priced in real cash are bought directly by table index.
	            ShopBuyReqByGoodsData(data);
            }
            
        }
		else
		{
            // Buying from the server goods list plays the buy sound first.
            NGUITools.PlaySound(Singleton<GameManager>.instance.UIManager.UISoundList[UISound.Buy_Reward]);
			LD.EFShopGetGoods.Ack.Goods goodsInfo = Singleton<GameManager>.instance.NetdataManager.GetGoodsInfo(categoryType, goodsInfoIndex);
			ShopBuyReqByGoodsInfo(categoryType, goodsInfo);
		}
	}

	public void ShopBuyReqByGoodsData(RowDataContainer.Goods.DataSegment goodsData)
    {
		LD.EFShopBuyGoods.Req req = new LD.EFShopBuyGoods.Req();

		req.category = goodsData.Category;
		req.idx = goodsData.Index;

		req.SetCallBack(ShopBuyCallback);
		Send(HTTPServerType.ServerType_Game, req, false);
	}

	public void ShopBuyReqByGoodsInfo(int categoryType, LD.EFShopGetGoods.Ack.Goods goodsInfo)
	{
		LD.EFShopBuyGoods.Req req = new LD.EFShopBuyGoods.Req();

		req.category = categoryType;
		req.idx = goodsInfo.idx;

		req.SetCallBack(ShopBuyCallback);
		Send(HTTPServerType.ServerType_Game, req, false);
	}

	/// <summary>
	/// Applies the purchase limit, then the gains, marked for the sale shop when that panel is
	/// open. It then applies VIP items and assets and marks the goods as sold.
	/// </summary>
	void ShopBuyCallback(string data)
	{
		var ack = NJson.Decode<LD.EFShopBuyGoods.Ack>(data);

		Singleton<GameManager>.instance.NetdataManager.BuyGoodsAccLimit(ack.category, ack.idx, ack.limit);

		// 세일 상점에서 구매할 경우
		int reward_type = 0;
		// 세일 상점일 경우 구분 idx를 추가해줌.
		if (Singleton<GameManager>.instance.UIManager.GetPanel(UI_PANEL.SALE_SHOP_PANEL) != null)
        {
			reward_type = 3;
			Singleton<GameManager>.instance.NetdataManager.SetGameRewardInfo(ack.gains, reward_type, 0, SHOWMODE.SHOWMODE_SALE, 0);
		}
		else
		{
			Singleton<GameManager>.instance.NetdataManager.SetGameRewardInfo(ack.gains, reward_type, 0, 0, 0);
		}

		Singleton<GameManager>.instance.NetdataManager.SetVipItem(ack.vip);

		Singleton<GameManager>.instance.NetdataManager.SetAssetInfo(ack.asset, true);
        
        Singleton<GameManager>.instance.NetdataManager.SellGoodsInfo(ack.category, ack.idx);
	}

	public void IAPCheckGoodsReqFunc(LD.EFIAPCheckGoods.Req IAPCheckGoodsReq)
	{
        IAPCheckGoodsReq.SetCallBack(IAPCheckGoodsCallback);
		Send(HTTPServerType.ServerType_Game, IAPCheckGoodsReq, false);
	}

	/// <summary>
	/// In-app purchase flow. It shows the indicator, queries the inventory for the product and logs
	/// the items, then on success buys the product at Price_Min and hands the payment key to
	/// ReqIAPGainRewards. Each failure removes the indicator and shows the cancel message; a failed
	/// buy also starts payment prompts depending on which panel is open.
	/// </summary>
	void IAPCheckGoodsCallback(string data)
	{
		AddIndicator();

		var ack = NJson.Decode<LD.EFIAPCheckGoods.Ack>(data);

		RowDataContainer.Market.DataSegment marketData = TableManager.GetMarketByProductID(ack.productId);
		RowDataContainer.Goods.DataSegment goodsData = TableManager.GetGoodsByIndex(marketData.GoodsID);

		List<string> productIDList = new List<string>();
		productIDList.Add(ack.productId);


		Debug.Log("==> QueryInventory");
		Welmeza.Billing.DradevoInAppManager.QueryInventory(productIDList,
			(DradevoInventory inven, DradevoException exception) => {
				Debug.Log("<== QueryInventory :: inven =" + inven + ", exception =" + exception);
				if (inven != null)
				{
					List<DradevoInAppItem> inAppItemList = inven.getInventory();
					if (inAppItemList != null)
					{
						Debug.Log("inAppItemList count =" + inAppItemList.Count);
						foreach (DradevoInAppItem item in inAppItemList)
						{
							Debug.Log("inApp = " + item.ToString());
						}
					}
					else
					{
						Debug.Log("inAppItemList is null");
					}
				}

				if (exception == null)
				{
					Debug.Log("==> BuyItem");
					Welmeza.Billing.DradevoInAppManager.BuyItem(ack.productId, goodsData.Price_Min, "inapp", (string paymentKey, DradevoException buyItemException) => {

						Debug.Log("<== BuyItem :: exception =" + buyItemException);
						if (buyItemException == null)
						{
							Debug.Log("Buy Item");
							ReqIAPGainRewards(paymentKey);
						}
						else
						{
							Debug.Log("Buy Item Failed!!");
							RemoveIndicator();
							Singleton<GameManager>.instance.PopupManager.ShowMessageByCode("Buy_Diamond_Cancel");

						    if(Singleton<GameManager>.instance.UIManager.GetPanel(UI_PANEL.MAIN_PANEL) != null)
                                Singleton<GameManager>.instance.inductionPaymentManager.CheckStart(InductionPaymentManager.START_TYPE.DATE_NONE, InductionPaymentManager.START_TYPE.DATE_LEVEL, InductionPaymentManager.START_TYPE.DATE_BUY, InductionPaymentManager.START_TYPE.DATE_VIP, InductionPaymentManager.START_TYPE.DATE_MONTLY, InductionPaymentManager.START_TYPE.DATE_FUND);

                            if (Singleton<GameManager>.instance.UIManager.GetPanel(UI_PANEL.SHOP_PANEL) != null)
                                Singleton<GameManager>.instance.inductionPaymentManager.CheckStart(InductionPaymentManager.START_TYPE.DATE_SHOP);
                        }
					});
				}
				else
				{
					Debug.Log("QueryInventory Failed!!");
					RemoveIndicator();
					Singleton<GameManager>.instance.PopupManager.ShowMessageByCode("Buy_Diamond_Cancel");
				}
			});
	}

	/// <summary>
	/// Removes the indicator shown by IAPCheckGoodsCallback, then sends the payment key as the
	/// receipt.
	/// </summary>
	public void ReqIAPGainRewards(string paymentKey)
    {
		RemoveIndicator();

		LD.EFIAPGainRewards.Req req = new LD.EFIAPGainRewards.Req();
		req.receipt = paymentKey;
		req.SetCallBack(IAPGainRewardsReqCallback);
		Send(HTTPServerType.ServerType_Game, req, true);
	}

	/// <summary>
	/// Applies the purchase result. It shows a popup when there are period rewards and stores VIP
	/// grade and points, with a level-up panel when the grade rises. Rewards are applied directly
	/// unless recvGift is 1. It then applies the purchase limit and purchase analytics for the
	/// goods.
	/// </summary>
	void IAPGainRewardsReqCallback(string data)
	{
		var ack = NJson.Decode<LD.EFIAPGainRewards.Ack>(data);
		if(ack.basic.periods.Count > 0)
        {
			// 일일 정액제 정보
			Singleton<GameManager>.instance.PopupManager.ShowMessageByCode("Daily_Reward_Info");
		}

		// The grade comparison must run before SetVIP overwrites the local grade.
		if (Singleton<GameManager>.instance.NetdataManager.GetVIP().grade < ack.vip.grade)
		{
			Singleton<GameManager>.instance.NetdataManager.SetVIP(ack.vip.grade, ack.vip.points);

			Singleton<GameManager>.instance.UIManager.ShowPanel(UI_PANEL.VIP_LEVELUP_PANEL, ack.vip.grade);
		}
		else
		{
			Singleton<GameManager>.instance.NetdataManager.SetVIP(ack.vip.grade, ack.vip.points);
		}
        
		if (ack.recvGift == 1)
		{
			// 우편함으로 주는지 체크하는 flag
			Singleton<GameManager>.instance.PopupManager.ShowMessageByCode("InductionPayment_Mailbox");
		}
		else
        {
			Singleton<GameManager>.instance.NetdataManager.SetGameRewardInfo(ack.basic, 3, 0, 0, 0);
			Singleton<GameManager>.instance.NetdataManager.SetGameRewardInfo(ack.benefit, 3, 0, 0, 0);
		}
				
		if (ack.goodsId != 0)
		{
			var goodsData = TableManager.GetGoodsByIndex(ack.goodsId);

			if (goodsData != null)
			{
				Singleton<GameManager>.instance.NetdataManager.BuyGoodsAccLimit(goodsData.Account_Limit, ack.limit);

				if (Singleton<GameManager>.instance.CurMarketType == MARKET_TYPE.PlayStore)
				{
					Kochava.FireEvent("Purchase_Google", goodsData.Price_Max.ToString());
				}
				else if ((int)Singleton<GameManager>.instance.CurMarketType == 0)
				{
					Kochava.FireEvent("Purchase_IOS", goodsData.Price_Max.ToString());
				}

				// Purchase tracking uses Price_Max with currency KRW, plus the reply's receipt and
				// product ID.
				ValuePotionManager.TrackPurchaseEvent("PURCHASE", goodsData.Price_Max, "KRW", ack.receipt, ack.productId);
			}
		}
	}

	/// <summary>
	/// Sends the cached friends list version. FriendTDataAck fetches the full list when request is
	/// 1, and otherwise merges the delta.
	/// </summary>
	public void FriendTDataReq()
    {
		LD.EFFriendTData.Req req = new LD.EFFriendTData.Req();

		req.version = Singleton<GameManager>.instance.NetdataManager.GetNetData().friendsList.version;

		req.SetCallBack(FriendTDataAck);
		Send(HTTPServerType.ServerType_Game, req, false);
	}

	void FriendTDataAck(string data)
	{
		var ack = NJson.Decode<LD.EFFriendTData.Ack>(data);

		if (ack.request == 1)
		{
			LD.EFFriendsList.Req req = new LD.EFFriendsList.Req();
			req.SetCallBack(FriendsListAck);
			Send(HTTPServerType.ServerType_Game, req, false);
		}
		else
		{
			Singleton<GameManager>.instance.NetdataManager.UpdateFriendTData(ack);

			EventListener.TriggerEvent("CheckFriendNewLabel");
		}
	}

	void FriendsListAck(string data)
    {
		var ack = NJson.Decode<LD.EFFriendsList.Ack>(data);

		Singleton<GameManager>.instance.NetdataManager.SetFriendsList(ack);

		EventListener.TriggerEvent("CheckFriendNewLabel");
	}

	/// <summary>
	/// Requests clan dungeon stages for the joined clan; the reply is stored and listeners check
	/// for new content.
	/// </summary>
	public void ClanDungeonListReq()
    {
		LD.EFClanDungeonList.Req req = new LD.EFClanDungeonList.Req();

		req.clanGid = Singleton<GameManager>.instance.NetdataManager.GetJoinClan().gid;

		req.SetCallBack(ClanDungeonListAck);
		Send(HTTPServerType.ServerType_Game, req, false);
	}

	void ClanDungeonListAck(string data)
	{
		var ack = NJson.Decode<LD.EFClanDungeonList.Ack>(data);

		Singleton<GameManager>.instance.NetdataManager.SetClanStage(ack);

		EventListener.TriggerEvent("CheckGuildNewLabel");
	}

	/// <summary>
	/// Skips the request while a box is loaded (index nonzero) and its end date has not passed. A
	/// given callBack replaces ReceiveWeeklyGachaBoxList, so the caller then handles the reply
	/// itself.
	/// </summary>
	public void CheckWeeklyGachaBoxUpdate(System.Action<string> callBack = null)
    {
		if (Singleton<GameManager>.instance.NetdataManager.GetNetData().WeeklyGachaBoxIndex != 0 && Singleton<GameManager>.instance.NetdataManager.GetNetData().WeeklyGachaEndDate >= Singleton<GameManager>.instance.NetdataManager.GetServerTime())
        {
			return;
        }

		LD.EFShopGetSoulBoxGoods.Req req = new LD.EFShopGetSoulBoxGoods.Req();

		if (callBack == null)
			req.SetCallBack(ReceiveWeeklyGachaBoxList);
		else
			req.SetCallBack(callBack);

		req.refresh = 0;

		Send(HTTPServerType.ServerType_Game, req, false);
    }

	/// <summary>
	/// Forces a reload of the weekly box; refresh is 1 unless bRefresh is false.
	/// </summary>
	public void ResetWeeklyGachaBox(bool bRefresh = true)
    {
		LD.EFShopGetSoulBoxGoods.Req req = new LD.EFShopGetSoulBoxGoods.Req();
		req.SetCallBack(ReceiveWeeklyGachaBoxList);
		req.refresh = bRefresh ? 1 : 0;

		Send(HTTPServerType.ServerType_Game, req, false);
	}

	/// <summary>
	/// When retry is 2, it returns to the main panel if the gacha panel is open, shows an error and
	/// leaves stored data as it was. Otherwise it replaces the index, dates, goods list, gauge,
	/// shift count and assets, then signals listeners.
	/// </summary>
	void ReceiveWeeklyGachaBoxList(string data)
    {
		var ack = NJson.Decode<LD.EFShopGetSoulBoxGoods.Ack>(data);

		if(ack.retry == 2)
        {
			if (Singleton<GameManager>.instance.UIManager.GetPanel(UI_PANEL.WEEKLY_GACHA_PANEL) != null)
			{
				Singleton<GameManager>.instance.UIManager.ShowPanel(UI_PANEL.MAIN_PANEL);
			}

			Singleton<GameManager>.instance.PopupManager.ShowMessageByCode("Weekly_Soulbox_Error");
			return;
        }

		Singleton<GameManager>.instance.NetdataManager.GetNetData().WeeklyGachaBoxIndex = ack.idx;
		Singleton<GameManager>.instance.NetdataManager.GetNetData().WeeklyGachaStartDate = ack.startDate;
		Singleton<GameManager>.instance.NetdataManager.GetNetData().WeeklyGachaEndDate = ack.endDate;

		Singleton<GameManager>.instance.NetdataManager.GetNetData().WeeklyGachaList.Clear();
		Singleton<GameManager>.instance.NetdataManager.GetNetData().WeeklyGachaList = ack.goodsList;
		Singleton<GameManager>.instance.NetdataManager.GetNetData().WeeklyGachaGauge = ack.pickCount;

		Singleton<GameManager>.instance.NetdataManager.GetNetData().WeeklyGachaShiftCount = ack.shift;

		Singleton<GameManager>.instance.NetdataManager.SetAssetInfo(ack.asset, true);

		EventListener.TriggerEvent("WeeklyGachaInfoUpdate");
	}
}
#endregion - 상점 -////////////////////////////////////////////////////
