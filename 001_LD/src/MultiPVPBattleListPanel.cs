/*
 * Shows the multi-PvP opponent list, the player's own team strength and a countdown to the next
 * list refresh. Init stores the list from its data argument in the static MultiPVPData, which
 * survives between opens and is replaced by server responses in UpdateMultiPVPData. Team strength
 * is summed from team and skill choices saved on the device for each position. A self-restarting
 * coroutine redraws the countdown every second. Once the countdown expires a refresh is free;
 * before that it costs diamonds after a confirmation.
 */
using UnityEngine;
using System.Collections;
using LitJson;
using System.Collections.Generic;
using System;

public class MultiPVPBattleListPanel : BasePanel
{
	public UILabel refreshLabel;
	public UILabel TeamStrengthLabel;
	public PVPListGroup[] BattleTeamList;
	public static LD.EFMultiPvPBattleList.Ack MultiPVPData;

	public override void Init(UI_PANEL panel, object data)
	{
		base.Init(panel, data);

		// If data is not an Ack, the MultiPVPData from an earlier open is kept, and SetBattleList
		// below needs it to be non-null.
		if(data != null && data is LD.EFMultiPvPBattleList.Ack)
		{
			MultiPVPData = data as LD.EFMultiPvPBattleList.Ack;
		}

		SetMyTeamStrength();
		SetBattleList();
		UpdatePVPTime();
		StartCoroutine("UpdatePerSecond");
	}

	void SetMyTeamStrength()
	{
		int teamBattlePoint = 0;
		GameDataManager gamedataManager = Singleton<GameManager>.instance.GamedataManager;

		// Each position from FIREST up to, but not including, FOURTH has its own saved team, keyed
		// by the last selected dungeon ID followed by the position number. The strengths of all
		// these teams are added together.
		for(int i=(int)CharactersPositionType.FIREST; i<(int)CharactersPositionType.FOURTH; i++)
		{
			List<LD.Character> saveCharacterList = new List<LD.Character>();
			Dictionary<int, List<long>> charSkillInfo = new Dictionary<int, List<long>>();

			string[] saveIDs = gamedataManager.GetSaveCharacterListPlayerPrefData(Singleton<GameManager>.instance.GamedataManager.GetLastSelectDungeonStageData().DungeonData.DungeonID + i.ToString());
			foreach(string strID in saveIDs)
			{
				// Saved IDs that do not resolve to an owned character are dropped.
				LD.Character targetChar = Singleton<GameManager>.instance.NetdataManager.GetCharacter(int.Parse(strID));
				if(targetChar != null)
				{
					saveCharacterList.Add(targetChar);
				}
			}

			foreach(LD.Character target in saveCharacterList)
			{
				if(target == null)
				{
					continue;
				}

				List<long> skillIDs = new List<long>();

				string[] saveSkillIDs = gamedataManager.GetSaveSkillPlayerPrefData(target.charGrp);
				foreach(string strSkillID in saveSkillIDs)
				{
					// A saved skill ID of "0" is skipped.
					if(strSkillID != "0")
					{
						skillIDs.Add(long.Parse(strSkillID));
					}
				}
				
				// Dictionary.Add throws if the same charGrp appears twice in one saved team.
				charSkillInfo.Add(target.charGrp, skillIDs);
			}

			teamBattlePoint += Util.GetTeamStrength(saveCharacterList, charSkillInfo);
		}

		TeamStrengthLabel.text = teamBattlePoint.ToString();
	}

	IEnumerator UpdatePerSecond()
	{
		// Each run waits one second, updates the label and starts a new copy of itself, so it
		// keeps ticking until the coroutine is stopped or the object is destroyed.
		yield return new WaitForSeconds(1);
		UpdatePVPTime();
		StartCoroutine("UpdatePerSecond");
	}

	void UpdatePVPTime()
	{
		if(MultiPVPData != null)
		{
			// Only the Minutes and Seconds parts are shown. For example, 4 minutes 30 seconds left
			// fills the format with 4 and 30; a negative span shows PVP_UI_41.
			TimeSpan timeSpan = MultiPVPData.next - Singleton<GameManager>.instance.NetdataManager.GetServerTime();

			if(timeSpan.TotalSeconds < 0)
			{
				refreshLabel.text = TableManager.ParseUICode("PVP_UI_41");
			}
			else
			{
				refreshLabel.text = TextInterpretor.LDStringParser.Format(TableManager.ParseUICode("PVP_UI_42", false), timeSpan.Minutes.ToString(), timeSpan.Seconds.ToString());
			}
		}
		else
		{
			refreshLabel.text = string.Empty;
		}
	}

	void SetBattleList()
	{
		// BattleTeamList must have at least as many entries as the members the server sent.
		for(int i=0; i<MultiPVPData.members.Count; i++)
		{
			BattleTeamList[i].Set(MultiPVPData.members[i]);
		}
	}

	public void SelectPvp(GameObject go)
	{
		// The clicked object's name is parsed as the member index, so list buttons must be named
		// 0, 1, 2 and so on.
		MultiPVPReadyPanel.selectPVPMember = MultiPVPData.members[int.Parse(go.name)];
		Singleton<GameManager>.instance.UIManager.ShowPanel(UI_PANEL.MULTI_PVP_READY_PANEL, null);
	}


	void UpdateMultiPVPData(string data)
	{
		// The server response replaces the shared list and the entries are redrawn. Listeners of
		// UpdateMultiPVPData then receive the raw JSON, and the returned assets are applied.
		MultiPVPData = NJson.Decode<LD.EFMultiPvPBattleList.Ack>(data);

		SetBattleList();
		EventListener.TriggerEvent("UpdateMultiPVPData", data);
		Singleton<GameManager>.instance.NetdataManager.SetAssetInfo(MultiPVPData.asset, true);
	}
	void UpdateOtherTeam(int RefreshType)
	{
		LD.EFMultiPvPBattleList.Req request = new LD.EFMultiPvPBattleList.Req();

		request.type = RefreshType;
		request.SetCallBack(UpdateMultiPVPData);

		Singleton<GameManager>.instance.NetworkManager.Send(NetworkManager.HTTPServerType.ServerType_Game, request, true);
	}

	public void SelectRefresh()
	{
		if(MultiPVPData == null)
		{
			return;	
		}

		TimeSpan timeSpan = MultiPVPData.next - Singleton<GameManager>.instance.NetdataManager.GetServerTime();

		// An expired timer refreshes for free. Before that, the player confirms a paid refresh
		// priced from the first goods row of category 30, and not having enough diamonds leads to
		// the shop instead.
		if(timeSpan.TotalSeconds < 0)
		{
			UpdateOtherTeam(PVP_BATTLE_LIST_TYPE.REFRESH);
		}
		else
		{
			Singleton<GameManager>.instance.PopupManager.ShowBuyMessageByCode("PVP_List_Refresh_Cash", 
			                             TableManager.GetGoodsByCategory(30)[0].Currency, 
			                             TableManager.GetGoodsByCategory(30)[0].Price_Max,
			                             new object[]{timeSpan.Minutes, timeSpan.Seconds, TableManager.GetGoodsByCategory(30)[0].Price_Max},
                new Action(() =>
				{
					if(Singleton<GameManager>.instance.NetdataManager.CheckCurrency(CURRENCY_TYPE.DIA, TableManager.GetGoodsByCategory(30)[0].Price_Max) == false)
					{
                        Singleton<GameManager>.instance.PopupManager.ShowMessageByCode("Not_Enough_Move_Shop", 
					                                     new object[]{Util.GetCurrencyName(CURRENCY_TYPE.DIA), Util.GetCurrencyName(CURRENCY_TYPE.DIA)}, new Action(() =>
						{
							Util.ShowCurrencyShop(CURRENCY_TYPE.DIA);
						}));
					}
					else
					{
						UpdateOtherTeam(PVP_BATTLE_LIST_TYPE.DIA);
					}
				}));
		}
	}

	public override void OnEscape()
	{
		base.OnEscape();
		CloseClick();
	}
}
