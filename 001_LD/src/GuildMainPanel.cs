/*
 * Builds the guild main screen in one of two modes: a visitor view from a ClanSummary, or a view
 * of the clan cached in NetdataManager. Init picks the mode from the runtime type of the data and
 * then calls ShowPanel. ShowPanel runs CheckType, SetInfo, SetButton and SetRight in that order,
 * because SetButton branches on the curType that CheckType sets. curPageType chooses what the
 * right side shows, and the three page buttons change it and rerun ShowPanel. Server requests for
 * joining, leaving, join type and dungeon status finish in callbacks that update the shared net
 * data and this panel.
 */
using UnityEngine;

public class GuildMainPanel : BasePanel
{
	/// <summary>
	/// The viewer's relation to the shown guild, set by CheckType: VISIT when the viewer is not in
	/// it, otherwise one value per member grade.
	/// </summary>
	enum TYPE
	{
		VISIT,
		MASTER,
		ADMIN,
		NORMAL,
		WAIT
	}

	/// <summary>
	/// Kept across ShowPanel calls: NORMAL and MANAGE both show the scroll list, while SKILL shows
	/// the skill group.
	/// </summary>
	public enum PAGE_TYPE
	{
		NORMAL,
		SKILL,
		MANAGE
	}

	public UILabel nameLabel;
	public UISprite iconSprite;
	public GameObject emblemChangeButton;
	public UILabel masterNameLabel;
	public UILabel joinTypeLabel;
	public GameObject joinTypeButton;
	public UILabel rankingLabel;
	public UILabel pointLabel;
	public UILabel levelLabel;
	public UISlider expBar;
	public UIButton noticeButton;
	public UILabel noticeLabel;
	public UIButton button00;
	public UILabel button00Label;
	public UIButton button01;
	public UILabel button01Label;
	public UIButton button02;
	public UILabel button02Label;
	public UIButton findButton;
	public UIButton dungeonButton;
	public UIButton battleButton;
	public UILabel memberCountLabel;
	public GameObject scrollGroup;
	public UIScrollView scrollView;
	public UIGrid grid;
	public GameObject memberListItemPref;
	public GameObject memberManagerListItemPref;
	public GameObject skillGroup;
	public UILabel curLevel;
	public UILabel curSkillDesc;
	public UILabel nextLevel;
	public UILabel nextSkillDesc;

	/// <summary>
	/// Recomputed on every ShowPanel; SetButton and SelectButton02 both branch on it.
	/// </summary>
	private TYPE curType;
	public PAGE_TYPE curPageType;

	/// <summary>
	/// Each Init branch sets one of these two fields and nulls the other, and clanSummary != null
	/// is the test used throughout for the visitor view.
	/// </summary>
	private LD.ClanSummary clanSummary;
	private LD.Clan clan;

	public override void Init(UI_PANEL panel, object data)
	{
		// The type test is exact equality, so data must be non-null and of exactly one of the two
		// types; any other type leaves both fields unchanged.
		if (data.GetType().Equals(typeof(LD.ClanSummary)))//비가입
		{
			
			// The visitor view is marked as not stacking as a page.
			panelType = BasePanel.PANEL_TYPE.NOT_STACK_PAGE;
			
			clanSummary = (LD.ClanSummary)data;
			clan = null;
		}
		else if (data.GetType().Equals(typeof(LD.Clan)))
		{
			clanSummary = null;
			// The clan shown comes from NetdataManager, not from data; data only selects this
			// branch.
			clan = Singleton<GameManager>.instance.NetdataManager.GetClan();

			// When the shown clan is the joined one, membership info is re-requested, but the
			// reply arrives later, so ShowPanel below still runs on the cached join info.
			if(clan.gid.Equals(Singleton<GameManager>.instance.NetdataManager.GetJoinClan().gid))
			{
				LD.EFClanMyInfo.Req req = new LD.EFClanMyInfo.Req();
				req.clanGid = Singleton<GameManager>.instance.NetdataManager.GetJoinClan().gid;
				req.SetCallBack(GetClanInfoAck);
				Singleton<GameManager>.instance.NetworkManager.Send(NetworkManager.HTTPServerType.ServerType_Game, req);
			}
		}
		base.Init(panel, data);
		ShowPanel();
		// Runs after ShowPanel, so its asynchronous result only adds a marker to a dungeon button
		// that is already drawn.
		CheckGuildNewLabel();
	}

	/// <summary>
	/// Stores the fresh join info without redrawing, so a changed grade appears only at the next
	/// ShowPanel.
	/// </summary>
	private void GetClanInfoAck(string data)
	{
		LD.EFClanMyInfo.Ack ack = NJson.Decode<LD.EFClanMyInfo.Ack>(data);
		Singleton<GameManager>.instance.NetdataManager.SetJoinClan(ack.joinClan);
	}

	public void ShowPanel()
	{
		CheckType();
		SetInfo();
		SetButton();
		SetRight();
	}

	/// <summary>
	/// Only the clan view asks for the dungeon list; it uses the joined clan's gid, not the shown
	/// clan's.
	/// </summary>
	private void CheckGuildNewLabel()
	{
		if(clanSummary != null)
		{
			return;
		}
		LD.EFClanDungeonList.Req req = new LD.EFClanDungeonList.Req();
		req.clanGid = Singleton<GameManager>.instance.NetdataManager.GetJoinClan().gid;
		req.SetCallBack(ClanDungeonListAck);
		Singleton<GameManager>.instance.NetworkManager.Send(NetworkManager.HTTPServerType.ServerType_Game, req);
	}

	private void ClanDungeonListAck(string data)
	{
		LD.EFClanDungeonList.Ack ack = NJson.Decode<LD.EFClanDungeonList.Ack>(data);

		// The loop stops at the first open stage with entries left, so the marker is added at most
		// once. With GUILD_DUNGEON_JOIN_COUNT 3 and joinNum 2, 3 − 2 = 1 > 0 marks it; with
		// joinNum 3 the result is 0 and no marker is added.
		foreach(LD.EFClanDungeonList.Ack.Stage stage in ack.stages.Values)
		{
			if(stage.state == (int)LD.EFClanDungeonList.DUNGEON_STATE.eDS_Open)
			{
				if(TableManager.GetFixCByParameter("GUILD_DUNGEON_JOIN_COUNT").Value - stage.joinNum > 0.0f)
				{
					Singleton<GameManager>.instance.UIManager.AddNewObj(dungeonButton.gameObject);
					break;
				}
			}
		}
	}

	private void CheckType()
	{
		if (clanSummary != null)												//비가입
		{
			curType = TYPE.VISIT;
		}
		else
		{
			// Viewing a clan other than the joined one counts as a visit even in the clan mode.
			if(Singleton<GameManager>.instance.NetdataManager.GetJoinClan().gid != clan.gid)	//비가입
			{
				curType = TYPE.VISIT;
			}
			else																				//가입자
			{
				// A grade outside these four cases leaves curType at its previous value.
				switch((LD.Clan.eMemGrade)Singleton<GameManager>.instance.NetdataManager.GetJoinClan().grade)
				{
				case LD.Clan.eMemGrade.eGRD_MASTER:
					curType  = TYPE.MASTER;
					break;
				case LD.Clan.eMemGrade.eGRD_ADMIN:
					curType  = TYPE.ADMIN;
					break;
				case LD.Clan.eMemGrade.eGRD_NORMAL:
					curType  = TYPE.NORMAL;
					break;
				case LD.Clan.eMemGrade.eGRD_WAIT:
					curType  = TYPE.WAIT;
					break;
				}
			}
		}	
	}

	private void SetInfo()
	{
		if (clanSummary != null)//비가입
		{
			nameLabel.text = clanSummary.name;
			masterNameLabel.text = clanSummary.master;
			joinTypeLabel.text = Util.GetGuildJoinTypeString(clanSummary.joinType);
			rankingLabel.text = "0위";
			pointLabel.text = clanSummary.points.ToString();
			levelLabel.text = "Lv." + clanSummary.level.ToString();
			// Shows progress within the current level: (exp − accumulated exp to reach this level)
			// / exp needed for the next level. For example, with exp 700, Guild_AccExp 500 and a
			// next-level Guild_Exp of 400, the bar is 200 / 400 = 0.5. The casts make this a float
			// division rather than integer division.
			expBar.value = (float)(clanSummary.exp - TableManager.GetGuildMain(clanSummary.level).Guild_AccExp) / (float)TableManager.GetGuildMain(clanSummary.level + 1).Guild_Exp;
			// Visitors can only read the notice, not open it.
			noticeButton.collider.enabled = false;
			noticeLabel.text = clanSummary.notice;
		}
		else//가입
		{
			nameLabel.text = clan.name;
			masterNameLabel.text = clan.master;
			joinTypeLabel.text = Util.GetGuildJoinTypeString(clan.joinType);
			rankingLabel.text = "0위";
			pointLabel.text = clan.points.ToString();
			levelLabel.text = "Lv." + clan.level.ToString();
			expBar.value = (float)(clan.exp - TableManager.GetGuildMain(clan.level).Guild_AccExp) / (float)TableManager.GetGuildMain(clan.level + 1).Guild_Exp;

			// Only the master on the manage page can press the notice; an admin sees it disabled.
			if (curPageType == PAGE_TYPE.MANAGE && Singleton<GameManager>.instance.NetdataManager.GetJoinClan().grade == (int)LD.Clan.eMemGrade.eGRD_MASTER)
			{
				noticeButton.collider.enabled = true;
			}
			else
			{
				noticeButton.collider.enabled = false;
			}
			noticeLabel.text = clan.notice;
		}
	}

	private void SetButton()
	{
		// Every control that the switch toggles is reset to a default first, so values from a
		// previous ShowPanel do not carry over.
		emblemChangeButton.SetActive(false);
		joinTypeButton.SetActive(false);
		button02.isEnabled = true;
		dungeonButton.isEnabled = false;
		//아직 하지 않는 길드 배틀 기능
		battleButton.isEnabled = false;

		switch(curType)
		{
		case TYPE.VISIT:
			if(Singleton<GameManager>.instance.NetdataManager.GetJoinClan().gid == 0)//가입한 길드가 없을 경우 
			{
				button02Label.text = TableManager.ParseUICode("Guild_UI_35", true);
			}
			else
			{
				// Only a pending applicant to this very guild keeps the button enabled, with label
				// Guild_UI_36, which matches SelectButton02's withdraw path. A member of another
				// guild gets the button disabled.
				if(Singleton<GameManager>.instance.NetdataManager.GetJoinClan().gid == (clanSummary != null ? clanSummary.gid : clan.gid) && Singleton<GameManager>.instance.NetdataManager.GetJoinClan().grade == (int)LD.Clan.eMemGrade.eGRD_WAIT)
				{
					button02Label.text = TableManager.ParseUICode("Guild_UI_36", true);
				}
				else
				{
					button02.isEnabled = false;
					button02Label.text = TableManager.ParseUICode("Guild_UI_35", true);
				}
			}
			break;
		case TYPE.MASTER:
		case TYPE.ADMIN:
			emblemChangeButton.SetActive(true);
			joinTypeButton.SetActive(true);

			// On the NORMAL or SKILL page, button02 leads to the manage page; on MANAGE,
			// SelectButton02 opens the notice popup instead.
			switch(curPageType)
			{
			case PAGE_TYPE.NORMAL:
			case PAGE_TYPE.SKILL:
				button02Label.text = TableManager.ParseUICode("Guild_UI_20", true);
				button02.isEnabled = true;
				break;
			case PAGE_TYPE.MANAGE:
				button02Label.text = TableManager.ParseUICode("Guild_UI_33", true);
				button02.isEnabled = true;
				break;
			}

			dungeonButton.isEnabled = true;
			break;
		// A normal member's button02 leads to the confirmed leave in SelectButton02.
		case TYPE.NORMAL:
			button02Label.text = TableManager.ParseUICode("Guild_UI_26", true);
			dungeonButton.isEnabled = true;
			break;
		// A waiting member keeps the dungeon button disabled from the defaults above.
		case TYPE.WAIT:
			button02Label.text = TableManager.ParseUICode("Guild_UI_36", true);
			break;
		}
	}

	private void SetRight()
	{
		switch(curPageType)
		{
		case PAGE_TYPE.NORMAL:
		case PAGE_TYPE.MANAGE:
			scrollGroup.SetActive(true);
			skillGroup.SetActive(false);
			SetScrollList();
			break;
		case PAGE_TYPE.SKILL:
			scrollGroup.SetActive(false);
			skillGroup.SetActive(true);
			SetSkill();
			break;
		}
	}

	private void SetScrollList()
	{
		// Clears the earlier rows first, so repeated ShowPanel calls do not duplicate entries.
		NGUITools.RemoveAllChild(grid.gameObject);
		switch(curPageType)
		{
		case PAGE_TYPE.NORMAL:
			if (clanSummary != null)
			{
				// With 12 members and GUILD_MAX_MEMBER 30, this shows "12/30" followed by the
				// Guild_UI_37 text.
				memberCountLabel.text = clanSummary.members.Count.ToString() + "/" + ((int)TableManager.GetFixCByParameter("GUILD_MAX_MEMBER").Value).ToString() + TableManager.ParseUICode("Guild_UI_37", true);
				foreach(LD.ClanMember mem in clanSummary.members.Values)
				{
					GameObject go = NGUITools.AddChild(grid.gameObject, memberListItemPref.gameObject);
					go.GetComponent<GuildMemberListItem>().Set(mem);
				}
			}
			else
			{
				memberCountLabel.text = clan.members.Count.ToString() + "/" + ((int)TableManager.GetFixCByParameter("GUILD_MAX_MEMBER").Value).ToString() + TableManager.ParseUICode("Guild_UI_37", true);

				//마이리스트는 무조건 최상단에 존재해야함.
				// An applicant is not a member yet, so it has no row of its own.
				if(Singleton<GameManager>.instance.NetdataManager.GetClanMember(Singleton<GameManager>.instance.NetdataManager.GetAccountUID()) != null)
				{
					GameObject myListItem = NGUITools.AddChild(grid.gameObject, memberListItemPref);
					myListItem.GetComponent<GuildMemberListItem>().Set(Singleton<GameManager>.instance.NetdataManager.GetClanMember(Singleton<GameManager>.instance.NetdataManager.GetAccountUID()));
				}
	
				// The viewer's own uid is skipped here because that row was already added at the
				// top.
				foreach(LD.ClanMember mem in clan.members.Values)
				{
					if(mem.uid.Equals(Singleton<GameManager>.instance.NetdataManager.GetAccountUID()))
						continue;

					GameObject go = NGUITools.AddChild(grid.gameObject, memberListItemPref);
					go.GetComponent<GuildMemberListItem>().Set(mem);
				}
			}
			break;
		case PAGE_TYPE.MANAGE:
			// The manage list puts wait-list rows first, then the viewer's own row, then the other
			// members, all using the manager item prefab.
			memberCountLabel.text = TableManager.ParseUICode("Guild_UI_8", true) + "\n" + clan.waitList.Count.ToString() + "/" +
									((int)TableManager.GetFixCByParameter("GUILD_WAIT_MAX").Value).ToString() + TableManager.ParseUICode("Guild_UI_37", true);

			foreach(LD.Clan.ClanWaitMem mem in clan.waitList.Values)
			{
				GameObject go = NGUITools.AddChild(grid.gameObject, memberManagerListItemPref);
				go.GetComponent<GuildMemberManagerListItem>().Set(mem);
			}

			GameObject myData = NGUITools.AddChild(grid.gameObject, memberManagerListItemPref);
			myData.GetComponent<GuildMemberManagerListItem>().Set(Singleton<GameManager>.instance.NetdataManager.GetClanMember(Singleton<GameManager>.instance.NetdataManager.GetAccountUID()));

			foreach(LD.ClanMember mem in clan.members.Values)
			{
				if(mem.uid.Equals(Singleton<GameManager>.instance.NetdataManager.GetAccountUID()))
					continue;

				GameObject go = NGUITools.AddChild(grid.gameObject, memberManagerListItemPref);
				go.GetComponent<GuildMemberManagerListItem>().Set(mem);
			}
			break;
		}
		// The scroll and the grid are reset after all children are added, so the new rows are laid
		// out from the top.
		scrollView.ResetPosition();
		grid.Reposition();
		UIDirectionManager.SetAnimation(grid.gameObject, UIDirectionManager.ANIMAIONTYPE.TWEEN_SCALE_X, null, null);
	}

	/// <summary>
	/// Values 1, 2, 3 and 5 are treated as fractions and shown as whole percents, so 0.05 becomes
	/// "5"; value 4 is shown as is. The visitor text puts the level in parentheses, "(Lv.3)", while
	/// the member text shows "Lv.3".
	/// </summary>
	private void SetSkill()
	{
		if(clanSummary != null)
		{
			RowDataContainer.Guild_Buff.DataSegment curSkill = TableManager.GetGuildBuffByGuildLevel(clanSummary.level);
			RowDataContainer.Guild_Buff.DataSegment nextSkill = TableManager.GetGuildBuffByGuildLevel(clanSummary.level + 1);

			curLevel.text = TableManager.ParseUICode("Hero_UI_29", true) + "(Lv." + clanSummary.level.ToString() + ")";

			curSkillDesc.text = TextInterpretor.LDStringParser.Format(curSkill.Guild_Skill_Description, 
				(curSkill.Guild_Skill_1 * 100.0f).ToString("0"),
				(curSkill.Guild_Skill_2 * 100.0f).ToString("0"),
				(curSkill.Guild_Skill_3 * 100.0f).ToString("0"),
				curSkill.Guild_Skill_4.ToString("0"),
				(curSkill.Guild_Skill_5 * 100.0f).ToString("0"));

			// When there is no next-level row, both next labels are blanked.
			if(nextSkill != null) //nextSkill == null 이면 최대레벨
			{
				nextLevel.text = TableManager.ParseUICode("Hero_UI_30", true) + "(Lv." + (clanSummary.level + 1).ToString() + ")";

				nextSkillDesc.text = TextInterpretor.LDStringParser.Format(nextSkill.Guild_Skill_Description, 
					(nextSkill.Guild_Skill_1 * 100.0f).ToString("0"),
					(nextSkill.Guild_Skill_2 * 100.0f).ToString("0"),
					(nextSkill.Guild_Skill_3 * 100.0f).ToString("0"),
					nextSkill.Guild_Skill_4.ToString("0"),
					(nextSkill.Guild_Skill_5 * 100.0f).ToString("0"));
			}
			else
			{
				nextLevel.text = string.Empty;
				nextSkillDesc.text = string.Empty;
			}
		}
		else
		{
			RowDataContainer.Guild_Buff.DataSegment curSkill = TableManager.GetGuildBuffByGuildLevel(clan.level);
			RowDataContainer.Guild_Buff.DataSegment nextSkill = TableManager.GetGuildBuffByGuildLevel(clan.level + 1);
			
			curLevel.text = TableManager.ParseUICode("Hero_UI_29", true) + "Lv." + clan.level.ToString();

			curSkillDesc.text = TextInterpretor.LDStringParser.Format(curSkill.Guild_Skill_Description, 
			                                                          (curSkill.Guild_Skill_1 * 100.0f).ToString("0"),
			                                                          (curSkill.Guild_Skill_2 * 100.0f).ToString("0"),
			                                                          (curSkill.Guild_Skill_3 * 100.0f).ToString("0"),
			                                                          curSkill.Guild_Skill_4.ToString("0"),
			                                                          (curSkill.Guild_Skill_5 * 100.0f).ToString("0"));

			if(nextSkill != null)
			{
				nextLevel.text = TableManager.ParseUICode("Hero_UI_30", true) + "Lv." + (clan.level + 1).ToString();

				nextSkillDesc.text = TextInterpretor.LDStringParser.Format(nextSkill.Guild_Skill_Description, 
				                                                           (nextSkill.Guild_Skill_1 * 100.0f).ToString("0"),
				                                                           (nextSkill.Guild_Skill_2 * 100.0f).ToString("0"),
				                                                           (nextSkill.Guild_Skill_3 * 100.0f).ToString("0"),
				                                                           nextSkill.Guild_Skill_4.ToString("0"),
				                                                           (nextSkill.Guild_Skill_5 * 100.0f).ToString("0"));
			}
			else
			{
				nextLevel.text = string.Empty;
				nextSkillDesc.text = string.Empty;
			}
		}
	}

	public void SelectEmblemChange()
	{
		Singleton<GameManager>.instance.UIManager.ShowPanel(UI_PANEL.GUILD_EMBLEM_PANEL);
	}

	public void SelectJoinType()
	{
		LD.EFClanSetJoinType.Req	req = new LD.EFClanSetJoinType.Req();
		req.clanGid = Singleton<GameManager>.instance.NetdataManager.GetJoinClan().gid;
		// Flips between auto and grant join. Any other current value leaves req.joinType at its
		// default.
		if (Singleton<GameManager>.instance.NetdataManager.GetClan().joinType == (int)LD.Clan.eJoinType.eJOIN_AUTO)
		{
			req.joinType = (int)LD.Clan.eJoinType.eJOIN_GRANT;
		}
		else if (Singleton<GameManager>.instance.NetdataManager.GetClan().joinType == (int)LD.Clan.eJoinType.eJOIN_GRANT)
		{
			req.joinType = (int)LD.Clan.eJoinType.eJOIN_AUTO;
		}
		req.SetCallBack(ClanSetJoinTypeAck);
		Singleton<GameManager>.instance.NetworkManager.Send(NetworkManager.HTTPServerType.ServerType_Game, req);
	}

	private void ClanSetJoinTypeAck(string data)
	{
		LD.EFClanSetJoinType.Ack ack = NJson.Decode<LD.EFClanSetJoinType.Ack>(data);
		// The server's returned value, not the requested one, is written to the cached clan and to
		// the label.
		Singleton<GameManager>.instance.NetdataManager.GetClan().joinType = ack.joinType;
		joinTypeLabel.text = Util.GetGuildJoinTypeString(ack.joinType);
	}

	public void SelectHelp()
	{
		Singleton<GameManager>.instance.UIManager.ShowHelpPopup(20, null);
	}

	public void SelectButton00()
	{
		// Returns early to skip rebuilding the same page, whereas SelectButton01 always rebuilds.
		if(curPageType == PAGE_TYPE.NORMAL)
			return;
		curPageType = PAGE_TYPE.NORMAL;
		ShowPanel();
	}

	public void SelectButton01()
	{
		curPageType = PAGE_TYPE.SKILL;
		ShowPanel();
	}

	public void SelectButton02()
	{
		// The branches mirror the button02 labels that SetButton chose for each curType.
		switch(curType)
		{
		case TYPE.VISIT:
			if(Singleton<GameManager>.instance.NetdataManager.GetJoinClan().gid == 0)//가입한 길드가 없을 경우 
			{
				// Fires a tracking event, then sends the join request; the outcome is handled in
				// ClanJoinAck.
				Kochava.FireEvent("GUILD_JOIN", string.Empty);
				LD.EFClanJoin.Req req = new LD.EFClanJoin.Req();
				req.clanGid = clanSummary.gid;
				req.SetCallBack(ClanJoinAck);
				Singleton<GameManager>.instance.NetworkManager.Send(NetworkManager.HTTPServerType.ServerType_Game, req);
			}
			else
			{
				if(Singleton<GameManager>.instance.NetdataManager.GetJoinClan().gid == (clanSummary != null ? clanSummary.gid : clan.gid) && Singleton<GameManager>.instance.NetdataManager.GetJoinClan().grade == (int)LD.Clan.eMemGrade.eGRD_WAIT)
				{
					Kochava.FireEvent("GUILD_WITHDRAW", string.Empty);
					LD.EFClanOut.Req req = new LD.EFClanOut.Req();
					req.clanGid = clanSummary.gid;
					req.grade = Singleton<GameManager>.instance.NetdataManager.GetJoinClan().grade;
					req.SetCallBack(ClanOutAck);
					Singleton<GameManager>.instance.NetworkManager.Send(NetworkManager.HTTPServerType.ServerType_Game, req);
				}
			}
			break;
		case TYPE.MASTER:
		case TYPE.ADMIN:
			switch(curPageType)
			{
			case PAGE_TYPE.NORMAL:
			case PAGE_TYPE.SKILL:
				if(curPageType == PAGE_TYPE.MANAGE) return;
				curPageType = PAGE_TYPE.MANAGE;
				ShowPanel();
				break;
			case PAGE_TYPE.MANAGE:
				Singleton<GameManager>.instance.UIManager.ShowPanel(UI_PANEL.GUILD_NOTICE_POPUP_PANEL);
				break;
			}
			break;
		case TYPE.NORMAL:
			{
				// A normal member leaves only after confirming the Clan_Sec message, whereas a
				// waiting member leaves at once below.
				Singleton<GameManager>.instance.PopupManager.ShowMessageByCode("Clan_Sec", null, delegate(){
					Kochava.FireEvent("GUILD_WITHDRAW", string.Empty);
					LD.EFClanOut.Req req = new LD.EFClanOut.Req();
					req.clanGid = clan.gid;
					req.grade = Singleton<GameManager>.instance.NetdataManager.GetJoinClan().grade;
					req.SetCallBack(ClanOutAck);
					Singleton<GameManager>.instance.NetworkManager.Send(NetworkManager.HTTPServerType.ServerType_Game, req);
				});
			}
			break;
		case TYPE.WAIT:
			Kochava.FireEvent("GUILD_WITHDRAW", string.Empty);
			LD.EFClanOut.Req outReq = new LD.EFClanOut.Req();
			outReq.clanGid = clan.gid;
			outReq.grade = Singleton<GameManager>.instance.NetdataManager.GetJoinClan().grade;
			outReq.SetCallBack(ClanOutAck);
			Singleton<GameManager>.instance.NetworkManager.Send(NetworkManager.HTTPServerType.ServerType_Game, outReq);
			break;
		}
	}

	private void ClanJoinAck(string data)
	{
		LD.EFClanJoin.Ack ack = NJson.Decode<LD.EFClanJoin.Ack>(data);
		// Copies gid, name and grade into the cached join info before deciding which screen to
		// show.
		Singleton<GameManager>.instance.NetdataManager.GetJoinClan().gid = ack.clanGid;
		Singleton<GameManager>.instance.NetdataManager.GetJoinClan().name = ack.name;
		Singleton<GameManager>.instance.NetdataManager.GetJoinClan().grade = ack.grade;

		// A normal grade connects the chat channel and reopens the guild screen with this panel
		// removed from the page stack.
		if(ack.grade == (int)LD.Clan.eMemGrade.eGRD_NORMAL)//초대받았을 경우 바로 가입.
		{
			Singleton<GameManager>.instance.ChatManager.ConnectChannel();
			Singleton<GameManager>.instance.UIManager.RemovePagePanelStack(UI_PANEL.GUILD_MAIN_PANEL);
			Singleton<GameManager>.instance.UIManager.ShowGuildPanel();
		}
		else
		{
			// Any other grade redraws this panel, where clanSummary is still set, so CheckType
			// gives VISIT and SetButton shows the pending-applicant state.
			ShowPanel();
		}
	}

	private void ClanOutAck(string data)
	{
		// The reply body is not read; the join info is reset and the main panel is shown.
		Singleton<GameManager>.instance.NetdataManager.ResetJoinClan();
		Singleton<GameManager>.instance.UIManager.ShowPanel(UI_PANEL.MAIN_PANEL);
	}

	private void SetClanNoticeAck(string data)
	{
	}

	public void SelectFind()
	{
		Singleton<GameManager>.instance.UIManager.ShowPanel(UI_PANEL.GUILD_FIND_POPUP_PANEL);
	}

	public void SelectGuildDungeon()
	{
		// An account below GUILD_DUNGEON_LEVEL_LIMIT gets a message with that limit formatted as a
		// whole number, and the map does not open.
		if(Singleton<GameManager>.instance.NetdataManager.GetAccLevel() < TableManager.GetFixCByParameter("GUILD_DUNGEON_LEVEL_LIMIT").Value)
		{
			Singleton<GameManager>.instance.PopupManager.ShowMessageByCode("Guild_Dungeon_Need_Levelup", 
				new object[] {TableManager.GetFixCByParameter("GUILD_DUNGEON_LEVEL_LIMIT").Value.ToString("0")});
			return;
		}
		Singleton<GameManager>.instance.UIManager.ShowPanel(UI_PANEL.GUILD_DUNGEON_MAP_PANEL);
	}

	public void SelectGuildBettle()
	{
	}
}
