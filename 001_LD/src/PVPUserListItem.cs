/*
 * Renders one row of a ranking list for several kinds of ranking and routes a tap on the row to
 * the matching detail view. Each Set overload stores its record in one of four private fields and
 * clears the other three. SelectButton then acts on whichever field is non-null, checking them in
 * declaration order. Init and SetRankLabel reset shared widgets so a reused row keeps nothing from
 * its previous data. SetGameRankData and SetImmortalGameRankData instead fill the row from the
 * local account and hide the button.
 */
using System;
using UnityEngine;

public class PVPUserListItem : BaseUIObject
{
	public UISprite arrow;
	public UILabel rankFrontLabel;
	public UILabel rankBackLabel;
	public GameObject accGroup;
	public UISprite accColorBgSprite;
	public UISprite accIconSprite;
	public UILabel accLevelLabel;
	public UILabel topLabel;
	public UILabel botLabel;
	public UISprite clanIconSprite;
	public UIButton button;

	/// <summary>
	/// Only one of these four fields is non-null after any Set overload or SetGuildDungeonRankData,
	/// and SelectButton tests them in this order.
	/// </summary>
	private LD.EFTopRankerList.ImmortalRank immortalRankInfo;

	private LD.EFTopRankerList.ClanExpRank clanExpRankInfo;

	private LD.EFTopRankerList.WeeklyRank weeklyrankData;

	private GuildDungeonEnterPanel.ScoreData scoreData;

	private int type = 0;

	public void SelectButton()
	{
		if (this.immortalRankInfo != null)
		{
			Singleton<GameManager>.instance.UIManager.ShowUserSummaryPanel(this.immortalRankInfo.uid);
		}
		else if (this.clanExpRankInfo != null)
		{
			// Clan rows send a find-by-name request. The guild panel opens later, in FindClanAck,
			// once the server reply arrives.
			LD.EFClanFind.Req req = new LD.EFClanFind.Req();
			req.name = this.clanExpRankInfo.name;
			req.SetCallBack(new Action<string>(this.FindClanAck));
			Singleton<GameManager>.instance.NetworkManager.Send(NetworkManager.HTTPServerType.ServerType_Game, req, false);
		}
		else if (this.weeklyrankData != null)
		{
			// Types 6 and 11 open the PVP view and types 16 and 18 open the multi PVP view, each
			// only if the tutorial allows that button. Any other weekly type falls back to the
			// user summary.
			if (this.type == 6 || this.type == 11)
			{
				if (Singleton<GameManager>.instance.TutorialManager.IsUseableButton(TUTORIAL_CHECK_BUTTON.PVP_BUTTON, true))
				{
					Singleton<GameManager>.instance.UIManager.ShowPanel(UI_PANEL.PVP_VIEW_PANEL, this.weeklyrankData);
				}
			}
			else if (this.type == 16 || this.type == 18)
			{
				if (Singleton<GameManager>.instance.TutorialManager.IsUseableButton(TUTORIAL_CHECK_BUTTON.MULTI_PVP_BUTTON, true))
				{
					Singleton<GameManager>.instance.UIManager.ShowPanel(UI_PANEL.MULTI_PVP_VIEW_PANEL, this.weeklyrankData);
				}
			}
			else
			{
				Singleton<GameManager>.instance.UIManager.ShowUserSummaryPanel(this.weeklyrankData.uid);
			}
		}
		else if (this.scoreData != null)
		{
			// ScoreData holds the uid as a string, so it must parse as a long or long.Parse
			// throws.
			Singleton<GameManager>.instance.UIManager.ShowUserSummaryPanel(long.Parse(this.scoreData.uid));
		}
	}

	private void FindClanAck(string data)
	{
		// Decodes the reply JSON and passes only its clan object to the guild main panel.
		LD.EFClanFind.Ack ack = NJson.Decode<LD.EFClanFind.Ack>(data);
		Singleton<GameManager>.instance.UIManager.ShowPanel(UI_PANEL.GUILD_MAIN_PANEL, ack.clan);
	}

	/// <summary>
	/// Restores the account-icon layout. The clan overload hides accGroup after calling this, so
	/// the other overloads rely on Init to undo that.
	/// </summary>
	private void Init()
	{
		this.accGroup.SetActive(true);
		this.clanIconSprite.gameObject.SetActive(false);
	}

	public void Set(LD.EFTopRankerList.WeeklyRank weeklyRankInfo, int type)
	{
		this.immortalRankInfo = null;
		this.clanExpRankInfo = null;
		this.weeklyrankData = weeklyRankInfo;
		this.scoreData = null;
		this.type = type;
		this.Init();
		// Comparing against the logged-in account's UID marks the player's own row with the arrow
		// and disables its button, so the player cannot open their own summary.
		this.arrow.gameObject.SetActive(weeklyRankInfo.uid.Equals(Singleton<GameManager>.instance.NetdataManager.GetAccountUID()));
		this.button.isEnabled = !weeklyRankInfo.uid.Equals(Singleton<GameManager>.instance.NetdataManager.GetAccountUID());
		this.SetRankLabel((int)weeklyRankInfo.ranking);
		Singleton<GameManager>.instance.UIManager.SetAccountIcon(this.accIconSprite, this.accColorBgSprite, weeklyRankInfo.delegatee);
		this.accLevelLabel.text = weeklyRankInfo.level.ToString();
		this.topLabel.text = weeklyRankInfo.nick;
		this.botLabel.text = this.GetBotLabelString(type, weeklyRankInfo.value);
	}

	public void Set(LD.EFTopRankerList.ImmortalRank immortalRankInfo)
	{
		this.immortalRankInfo = immortalRankInfo;
		this.clanExpRankInfo = null;
		this.weeklyrankData = null;
		this.scoreData = null;
		this.Init();
		this.arrow.gameObject.SetActive(immortalRankInfo.uid.Equals(Singleton<GameManager>.instance.NetdataManager.GetAccountUID()));
		this.button.isEnabled = !immortalRankInfo.uid.Equals(Singleton<GameManager>.instance.NetdataManager.GetAccountUID());
		this.SetRankLabel((int)immortalRankInfo.ranking);
		Singleton<GameManager>.instance.UIManager.SetAccountIcon(this.accIconSprite, this.accColorBgSprite, immortalRankInfo.delegatee);
		this.accLevelLabel.text = immortalRankInfo.level.ToString();
		this.topLabel.text = immortalRankInfo.nick;
		// lapTime is in seconds. Hours come from TotalHours cast to int, so they do not wrap at
		// 24: 3725 gives 01:02:05 and 90000 gives 25:00:00. The NGUI tags [FFFFFF] and [-] turn
		// the time white and then restore the previous color.
		this.botLabel.text = TextInterpretor.LDStringParser.Format(TableManager.ParseUICode("Immortal_UI_32", false), new object[]
		{
			immortalRankInfo.maxLvl.ToString()
		}) + "[FFFFFF] / " + ((int)new TimeSpan(0, 0, immortalRankInfo.lapTime).TotalHours).ToString("00") + ":" + new TimeSpan(0, 0, immortalRankInfo.lapTime).Minutes.ToString("00") + ":" + new TimeSpan(0, 0, immortalRankInfo.lapTime).Seconds.ToString("00") + "[-]";
	}

	public void Set(LD.EFTopRankerList.ClanExpRank clanExpRankInfo)
	{
		this.immortalRankInfo = null;
		this.clanExpRankInfo = clanExpRankInfo;
		this.weeklyrankData = null;
		this.scoreData = null;
		this.Init();
		this.accGroup.gameObject.SetActive(false);
		this.clanIconSprite.gameObject.SetActive(true);
		// For clans, the arrow marks the clan the player has joined, matched by gid; the button's
		// enabled state is not changed here.
		this.arrow.gameObject.SetActive(clanExpRankInfo.gid.Equals(Singleton<GameManager>.instance.NetdataManager.GetJoinClan().gid));
		this.SetRankLabel((int)clanExpRankInfo.ranking);
		this.accLevelLabel.text = clanExpRankInfo.level.ToString();
		this.topLabel.text = clanExpRankInfo.name + "(Lv." + clanExpRankInfo.level.ToString() + ")";
		this.botLabel.text = TableManager.ParseUICode("Rank_Page_Guild_UI_1", true) + " : " + clanExpRankInfo.exp.ToString();
	}

	public void SetGameRankData(LD.EFGameRankData.Ack ack)
	{
		// Shows the local account's own entry, so the arrow is off and the button is hidden.
		// Unlike the Set overloads, this method leaves the four data fields as they were and does
		// not call Init.
		this.arrow.gameObject.SetActive(false);
		this.SetRankLabel(ack.ranking);
		Singleton<GameManager>.instance.UIManager.SetAccountIcon(this.accIconSprite, this.accColorBgSprite, Singleton<GameManager>.instance.NetdataManager.GetDelegatee());
		this.accLevelLabel.text = Singleton<GameManager>.instance.NetdataManager.GetAccLevel().ToString();
		this.topLabel.text = Singleton<GameManager>.instance.NetdataManager.GetNickName();
		this.botLabel.text = this.GetBotLabelString(ack.rankType, ack.value);
		this.button.gameObject.SetActive(false);
	}

	public void SetImmortalGameRankData(LD.EFGameRankData.Ack ack, string nick = null)
	{
		// A null or empty nick falls back to the local account's nickname.
		if (string.IsNullOrEmpty(nick))
		{
			nick = Singleton<GameManager>.instance.NetdataManager.GetNickName();
		}
		this.Init();
		this.arrow.gameObject.SetActive(false);
		this.SetRankLabel(ack.ranking);
		Singleton<GameManager>.instance.UIManager.SetAccountIcon(this.accIconSprite, this.accColorBgSprite, Singleton<GameManager>.instance.NetdataManager.GetDelegatee());
		this.accLevelLabel.text = Singleton<GameManager>.instance.NetdataManager.GetAccLevel().ToString();
		this.topLabel.text = nick;
		// Uses the same max-level and lap-time layout as the immortal Set overload, but reads both
		// values from NetdataManager by ack.subKey instead of from a ranking record.
		this.botLabel.text = TextInterpretor.LDStringParser.Format(TableManager.ParseUICode("Immortal_UI_32", false), new object[]
		{
			Singleton<GameManager>.instance.NetdataManager.GetImmortalMaxLevel(ack.subKey).ToString()
		}) + "[FFFFFF] / " + ((int)new TimeSpan(0, 0, Singleton<GameManager>.instance.NetdataManager.GetImmortalLapTime(ack.subKey)).TotalHours).ToString("00") + ":" + new TimeSpan(0, 0, Singleton<GameManager>.instance.NetdataManager.GetImmortalLapTime(ack.subKey)).Minutes.ToString("00") + ":" + new TimeSpan(0, 0, Singleton<GameManager>.instance.NetdataManager.GetImmortalLapTime(ack.subKey)).Seconds.ToString("00") + "[-]";
		this.button.gameObject.SetActive(false);
	}

	public void SetGuildDungeonRankData(int rank, GuildDungeonEnterPanel.ScoreData scoreData)
	{
		this.immortalRankInfo = null;
		this.clanExpRankInfo = null;
		this.weeklyrankData = null;
		this.scoreData = scoreData;
		// The icon, level and nick come from the player's clan member entry found by
		// scoreData.uid, not from scoreData itself.
		LD.ClanMember clanMember = Singleton<GameManager>.instance.NetdataManager.GetClan().members[scoreData.uid];
		this.Init();
		this.arrow.gameObject.SetActive(false);
		this.button.isEnabled = !clanMember.uid.Equals(Singleton<GameManager>.instance.NetdataManager.GetAccountUID());
		this.SetRankLabel(rank);
		Singleton<GameManager>.instance.UIManager.SetAccountIcon(this.accIconSprite, this.accColorBgSprite, clanMember.delegatee);
		this.accLevelLabel.text = clanMember.level.ToString();
		this.topLabel.text = clanMember.nick;
		this.botLabel.text = TableManager.ParseUICode("Guild_Dungeon_UI_17", true) + " : " + scoreData.score.ToString();
	}

	private void SetRankLabel(int rank)
	{
		// Each call first restores the default look (plain color, no gradient, width 40), because
		// only ranks 1 to 3 change these settings.
		this.rankFrontLabel.text = string.Empty;
		this.rankBackLabel.applyGradient = false;
		this.rankBackLabel.color = Variable.GetColor(253, 204, 137);
		this.rankBackLabel.width = 40;
		// Rank 0 prints "-". Ranks 1 to 3 put the digit in rankFrontLabel and the ordinal suffix
		// in rankBackLabel, each with its own gradient color.
		if (rank == 0)
		{
			this.rankBackLabel.text = "-";
		}
		else if (rank == 1)
		{
			this.rankFrontLabel.gradientBottom = Variable.GetColor(216, 127, 38);
			this.rankBackLabel.applyGradient = true;
			this.rankBackLabel.color = Variable.GetColor(255, 255, 255);
			this.rankBackLabel.gradientBottom = Variable.GetColor(216, 127, 38);
			this.rankFrontLabel.text = "1";
			this.rankBackLabel.text = Util.GetOrdinal(rank);
		}
		else if (rank == 2)
		{
			this.rankFrontLabel.gradientBottom = Variable.GetColor(186, 186, 186);
			this.rankBackLabel.applyGradient = true;
			this.rankBackLabel.color = Variable.GetColor(255, 255, 255);
			this.rankBackLabel.gradientBottom = Variable.GetColor(186, 186, 186);
			this.rankFrontLabel.text = "2";
			this.rankBackLabel.text = Util.GetOrdinal(rank);
		}
		else if (rank == 3)
		{
			this.rankFrontLabel.gradientBottom = Variable.GetColor(57, 132, 255);
			this.rankBackLabel.applyGradient = true;
			this.rankBackLabel.color = Variable.GetColor(255, 255, 255);
			this.rankBackLabel.gradientBottom = Variable.GetColor(57, 132, 255);
			this.rankFrontLabel.text = "3";
			this.rankBackLabel.text = Util.GetOrdinal(rank);
		}
		else
		{
			// Every other rank puts the number and its suffix together in rankBackLabel, widened
			// to 80. For example, 12 gives "12" followed by Util.GetOrdinal(12).
			this.rankBackLabel.text = rank.ToString() + Util.GetOrdinal(rank);
			this.rankBackLabel.width = 80;
		}
	}

	/// <summary>
	/// Prefixes the value with a UI-table label chosen by rank type. Types 11 and 18 share a label,
	/// and any unlisted type returns the bare number.
	/// </summary>
	private string GetBotLabelString(int type, long point)
	{
		switch (type)
		{
		case 6:
			return TableManager.ParseUICode("PVP_UI_22", true) + " : " + point.ToString();
		case 11:
		case 18:
			return TableManager.ParseUICode("Rank_Page_UI_18", true) + " : " + point.ToString();
		case 12:
			return TableManager.ParseUICode("Rank_Page_UI_19", true) + " : " + point.ToString();
		case 13:
			return TableManager.ParseUICode("Rank_Page_UI_20", true) + " : " + point.ToString();
		case 14:
			return TableManager.ParseUICode("Rank_Page_UI_21", true) + " : " + point.ToString();
		case 15:
			return TableManager.ParseUICode("Rank_Page_UI_22", true) + " : " + point.ToString();
		case 16:
			return TableManager.ParseUICode("Hall_of_Victory_UI_05", true) + " : " + point.ToString();
		}
		return point.ToString();
	}
}
