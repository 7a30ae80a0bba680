/*
 * A list row in the guild member manager that shows either a pending applicant or a current member
 * and turns its two buttons into clan requests. Set stores the shown record on the object's
 * ExtraObjectScript, and SelectButton01/02 later check that record's exact runtime type to choose
 * the applicant or the member flow, so Set must run before either button is used. In the member
 * flow, the action depends on two grades: the viewer's own grade from GetJoinClan() and the row
 * member's grade. Each server acknowledgement edits the cached clan data in NetdataManager
 * (waitList, members, the viewer's join grade) and then redraws the guild main panel with
 * ShowPanel. The exception is leaving the clan, which clears the join info and returns to the main
 * panel.
 */
using UnityEngine;

using static LD.EFClanApprove;
using static LD.EFClanMstEntrust;
using static LD.EFClanMemGradeSet;
using static LD.EFClanMemKickOut;
using static LD.EFClanOut;
using static LD.EFClanNoticeSet;

public class GuildMemberManagerListItem : MonoBehaviour 
{	
    /// <summary>
    /// Filled by UIManager.SetAccountIcon from the record's delegatee field in both Set overloads.
    /// </summary>
    public UISprite accColorBgSprite;
    public UISprite accIconSprite;
    public UILabel accLevelLabel;

	public UILabel nameLabel;
	
	public UILabel gradeLabel;
	
	public UIButton button01;
	
	public UILabel button01Label;
	
	public UIButton button02;
	
	public UILabel button02Label;

    // 가입대기 맴버 셋팅
    public void Set(LD.Clan.ClanWaitMem member)
    {
        // The button handlers read this stored record back and compare its type with
        // GetType().Equals, which needs an exact match, so a subclass of either record type would
        // take neither branch.
        gameObject.GetComponent<ExtraObjectScript>().data = member;
        Singleton<GameManager>.instance.UIManager.SetAccountIcon(accIconSprite, accColorBgSprite, member.delegatee);
        accLevelLabel.text = "Lv." + member.level.ToString();
        nameLabel.text = member.nick;
        // An applicant has no clan grade yet, so the grade label gets a fixed UI string instead of
        // Util.GetGuildGradeString.
        gradeLabel.text = TableManager.ParseUICode("Guild_UI_8", true);

        button01.normalSprite = "button_dg_green";

        // For applicants, button01 sends an approve request with flag 1 and button02 sends one
        // with flag 2.
        button01Label.text = TableManager.ParseUICode("Guild_UI_27", true);
        button02Label.text = TableManager.ParseUICode("Guild_UI_28", true);
    }

    // 맴버 셋팅
    public void Set(LD.ClanMember member)
    {
        // Button labels and enabled states depend on both the viewer's grade and this member's
        // grade. A viewer who is neither master nor admin only gets the icon, level, name and
        // grade text; the buttons are not touched.
        gameObject.GetComponent<ExtraObjectScript>().data = member;
        Singleton<GameManager>.instance.UIManager.SetAccountIcon(accIconSprite, accColorBgSprite, member.delegatee);
        accLevelLabel.text = "Lv." + member.level.ToString();
        nameLabel.text = member.nick;
        gradeLabel.text = Util.GetGuildGradeString(member.grade);

        // Master view: a master row disables button01; an admin row offers entrust and demote; a
        // normal row offers promote and kick, as SelectButton01/02 carry out.
        if (Singleton<GameManager>.instance.NetdataManager.GetJoinClan().grade == (int)LD.Clan.eMemGrade.eGRD_MASTER)
        {
            // 길드 마스터 일때
            switch (member.grade)
            {
                case (int)LD.Clan.eMemGrade.eGRD_MASTER:
                    // Master and admin grades get a green gradient on the grade label and normal
                    // members get white; the admin view below sets no gradient.
                    gradeLabel.gradientTop = Variable.GetColor(102 / 255f, 213 / 255f, 111 / 255f);
                    gradeLabel.gradientBottom = Variable.GetColor(88 / 255f, 213 / 255f, 155 / 255f);
                    button01.isEnabled = false;
                    button01Label.text = TableManager.ParseUICode("Guild_UI_25", true);
                    button02Label.text = TableManager.ParseUICode("Guild_UI_26", true);
                    break;

                case (int)LD.Clan.eMemGrade.eGRD_ADMIN:
                    gradeLabel.gradientTop = Variable.GetColor(102 / 255f, 213 / 255f, 111 / 255f);
                    gradeLabel.gradientBottom = Variable.GetColor(88 / 255f, 213 / 255f, 155 / 255f);

                    button01Label.text = TableManager.ParseUICode("Guild_UI_25", true);
                    button02Label.text = TableManager.ParseUICode("Guild_UI_30", true);
                    break;

                case (int)LD.Clan.eMemGrade.eGRD_NORMAL:
                    gradeLabel.gradientTop = Color.white;
                    gradeLabel.gradientBottom = Color.white;

                    button01Label.text = TableManager.ParseUICode("Guild_UI_31", true);
                    button02Label.text = TableManager.ParseUICode("Guild_UI_32", true);
                    break;
            }
        }
        else if (Singleton<GameManager>.instance.NetdataManager.GetJoinClan().grade == (int)LD.Clan.eMemGrade.eGRD_ADMIN)
        {
            // 길드 운영진 일때
            switch (member.grade)
            {
                // In the admin view both buttons are disabled on the master's row, so an admin can
                // take no action against the master.
                case (int)LD.Clan.eMemGrade.eGRD_MASTER:
                    button01.isEnabled = false;
                    button01Label.text = TableManager.ParseUICode("Guild_UI_25", true);
                    button02.isEnabled = false;
                    button02Label.text = TableManager.ParseUICode("Guild_UI_30", true);
                    break;

                case (int)LD.Clan.eMemGrade.eGRD_ADMIN:
                    // The viewer's own row is found by matching the nickname with GetNickName.
                    // Only on that row do an admin's buttons stay enabled, leading to
                    // self-demotion (button01) or leaving the clan (button02).
                    if (member.nick.Equals(Singleton<GameManager>.instance.NetdataManager.GetNickName()))
                    {
                        button01Label.text = TableManager.ParseUICode("Guild_UI_29", true);
                        button02Label.text = TableManager.ParseUICode("Guild_UI_26", true);
                    }
                    else
                    {
                        button01.isEnabled = false;
                        button01Label.text = TableManager.ParseUICode("Guild_UI_25", true);
                        button02.isEnabled = false;
                        button02Label.text = TableManager.ParseUICode("Guild_UI_30", true);
                    }
                    break;

                case (int)LD.Clan.eMemGrade.eGRD_NORMAL:
                    // An admin can't promote a normal member (button01 disabled) but can still
                    // kick them through button02.
                    button01.isEnabled = false;
                    button01Label.text = TableManager.ParseUICode("Guild_UI_31", true);
                    button02Label.text = TableManager.ParseUICode("Guild_UI_32", true);
                    break;
            }

 
        }
    }

    #region 버튼 선택
    //--------------------------------------------------
	// 버튼1 클릭
	//--------------------------------------------------
	public void SelectButton01()
	{
        // 가입 요청
        if (gameObject.GetComponent<ExtraObjectScript>().data.GetType().Equals(typeof(LD.Clan.ClanWaitMem)))
        {
            // Applicant flow: send an approve request and return, so the member flow below is
            // skipped.
            LD.Clan.ClanWaitMem member = (LD.Clan.ClanWaitMem)gameObject.GetComponent<ExtraObjectScript>().data;
            //가입요청 수락
            LD.EFClanApprove.Req req = new LD.EFClanApprove.Req();
            req.clanGid = Singleton<GameManager>.instance.NetdataManager.GetJoinClan().gid;
            req.target = member.uid;
            // Flag 1 means accept; ClanApproveAck adds the member to the cache only when the
            // echoed flag is 1.
            req.flag = 1;
            req.SetCallBack(ClanApproveAck);
            Singleton<GameManager>.instance.NetworkManager.Send(NetworkManager.HTTPServerType.ServerType_Game, req);
			return;
		}

        if (gameObject.GetComponent<ExtraObjectScript>().data.GetType().Equals(typeof(LD.ClanMember)))
        {
            // Member flow: a viewer who is neither master nor admin matches no branch, so nothing
            // is sent.
            LD.ClanMember member = (LD.ClanMember)gameObject.GetComponent<ExtraObjectScript>().data;
            
            // 마스터 계정사 
            if(Singleton<GameManager>.instance.NetdataManager.GetJoinClan().grade == (int)LD.Clan.eMemGrade.eGRD_MASTER)
            {
                // A master acting on a master row does nothing. An admin row gets a confirmation
                // popup before the entrust request. A normal row is promoted at once, with no
                // popup.
                switch (member.grade)
                {
                    case (int)LD.Clan.eMemGrade.eGRD_MASTER:
                        break;

                    case (int)LD.Clan.eMemGrade.eGRD_ADMIN:
                        // 길드 마스터 위임 요청
                        Singleton<GameManager>.instance.PopupManager.ShowMessageByCode("Clan_Master_Change", null, () =>
                            {
                                // The request is built inside the popup callback, so the clan gid
                                // and target are read only when that callback runs.
                                LD.EFClanMstEntrust.Req req = new LD.EFClanMstEntrust.Req();
                                req.clanGid = Singleton<GameManager>.instance.NetdataManager.GetJoinClan().gid;
                                req.target = member.uid;
                                req.SetCallBack(ClanMstEntrustAck);
                                Singleton<GameManager>.instance.NetworkManager.Send(NetworkManager.HTTPServerType.ServerType_Game, req);
                            });
                        break;

                    case (int)LD.Clan.eMemGrade.eGRD_NORMAL:
                        // 운영진으로 지정
                        LD.EFClanMemGradeSet.Req updateReq = new LD.EFClanMemGradeSet.Req();
                        updateReq.clanGid = Singleton<GameManager>.instance.NetdataManager.GetJoinClan().gid;
                        updateReq.target = member.uid;
                        // The requested grade is admin; SetClanMemGrade then copies the
                        // acknowledged grade into the cached member.
                        updateReq.grade = (int)LD.Clan.eMemGrade.eGRD_ADMIN;
                        updateReq.SetCallBack(SetClanMemGrade);
                        Singleton<GameManager>.instance.NetworkManager.Send(NetworkManager.HTTPServerType.ServerType_Game, updateReq);
                        break;
                }
            }
            else if (Singleton<GameManager>.instance.NetdataManager.GetJoinClan().grade == (int)LD.Clan.eMemGrade.eGRD_ADMIN)
            {
                switch (member.grade)
                {
                    case (int)LD.Clan.eMemGrade.eGRD_MASTER:
                        break;

                    // 운영진 퇴출
                    case (int)LD.Clan.eMemGrade.eGRD_ADMIN:
                        // Set leaves button01 enabled only on the admin's own row, so in practice
                        // this demotes the viewer. Example: the admin confirms, the ack targets
                        // their own UID, SetClanMemGrade sets the join grade to normal, and the
                        // panel switches to the NORMAL page.
                        Singleton<GameManager>.instance.PopupManager.ShowMessageByCode("Clan_Pos_Check", null, () =>
                            {
                                LD.EFClanMemGradeSet.Req updateReq = new LD.EFClanMemGradeSet.Req();
                                updateReq.clanGid = Singleton<GameManager>.instance.NetdataManager.GetJoinClan().gid;
                                updateReq.target = member.uid;
                                updateReq.grade = (int)LD.Clan.eMemGrade.eGRD_NORMAL;
                                updateReq.SetCallBack(SetClanMemGrade);
                                Singleton<GameManager>.instance.NetworkManager.Send(NetworkManager.HTTPServerType.ServerType_Game, updateReq);
                            });
                        break;
               	
                    case (int)LD.Clan.eMemGrade.eGRD_NORMAL:
                        break;
                }
            }
        }
	}

	//--------------------------------------------------
	// 버튼2 클릭
	//--------------------------------------------------
	public void SelectButton02()
	{
        // 가입 요청
        if (gameObject.GetComponent<ExtraObjectScript>().data.GetType().Equals(typeof(LD.Clan.ClanWaitMem)))
        {
            // Flag 2 rejects the applicant; ClanApproveAck still removes them from waitList but
            // does not add them to members.
            LD.Clan.ClanWaitMem member = (LD.Clan.ClanWaitMem)gameObject.GetComponent<ExtraObjectScript>().data;
            //가입요청 거절
            LD.EFClanApprove.Req req = new LD.EFClanApprove.Req();
            req.clanGid = Singleton<GameManager>.instance.NetdataManager.GetJoinClan().gid;
            req.target = member.uid;
            req.flag = 2;
            req.SetCallBack(ClanApproveAck);
            Singleton<GameManager>.instance.NetworkManager.Send(NetworkManager.HTTPServerType.ServerType_Game, req);
			return;
		}

        // 가입 멤버
        if (gameObject.GetComponent<ExtraObjectScript>().data.GetType().Equals(typeof(LD.ClanMember)))
        {
            LD.ClanMember member = (LD.ClanMember)gameObject.GetComponent<ExtraObjectScript>().data;
            // 길드 마스터 일때
            if (Singleton<GameManager>.instance.NetdataManager.GetJoinClan().grade == (int)LD.Clan.eMemGrade.eGRD_MASTER)
            {
                switch (member.grade)
                {
                    case (int)LD.Clan.eMemGrade.eGRD_MASTER:
                        // A master can leave only when the member count is 1, meaning they are the
                        // last member. Example: with 3 members, only the Clan_Master_Sec popup is
                        // shown and no request is sent.
                        if (Singleton<GameManager>.instance.NetdataManager.GetClan().members.Count == 1)
                        {
                            Singleton<GameManager>.instance.PopupManager.ShowMessageByCode("Clan_Sec", null,
                                () =>
                                {
                                    // The withdraw analytics event fires in the confirm callback,
                                    // before the leave request is sent.
                                    Kochava.FireEvent("GUILD_WITHDRAW", "");
                                
                                    // 탈퇴 요청
	                                LD.EFClanOut.Req req = new LD.EFClanOut.Req();
                                    req.clanGid = Singleton<GameManager>.instance.NetdataManager.GetJoinClan().gid;
                                    // The leave request carries the viewer's own current grade.
                                    req.grade = Singleton<GameManager>.instance.NetdataManager.GetJoinClan().grade;
                                    req.SetCallBack(ClanOutAck);
                                    Singleton<GameManager>.instance.NetworkManager.Send(NetworkManager.HTTPServerType.ServerType_Game, req);
                                });
                        }
                        else
                        {
                            Singleton<GameManager>.instance.PopupManager.ShowMessageByCode("Clan_Master_Sec");
                        }
                        break;

                    case (int)LD.Clan.eMemGrade.eGRD_ADMIN:
                        // 운영진 퇴출
                        LD.EFClanMemGradeSet.Req updateReq = new LD.EFClanMemGradeSet.Req();
                        // Unlike the admin-row path on button01, the master demotes an admin to
                        // normal here without a confirmation popup.
                        updateReq.clanGid = Singleton<GameManager>.instance.NetdataManager.GetJoinClan().gid;
                        updateReq.target = member.uid;
                        updateReq.grade = (int)LD.Clan.eMemGrade.eGRD_NORMAL;
                        updateReq.SetCallBack(SetClanMemGrade);
                        Singleton<GameManager>.instance.NetworkManager.Send(NetworkManager.HTTPServerType.ServerType_Game, updateReq);
                        break;

                    case (int)LD.Clan.eMemGrade.eGRD_NORMAL:
                        // 추방하기
                        Singleton<GameManager>.instance.PopupManager.ShowMessageByCode("Clan_Ban_Check", null, () =>
                            {
                                // The kick is sent only from the popup callback; ClanMemKickOutAck
                                // then removes the target from the cached member list.
                                LD.EFClanMemKickOut.Req ssReq = new LD.EFClanMemKickOut.Req();
                                ssReq.clanGid = Singleton<GameManager>.instance.NetdataManager.GetJoinClan().gid;
                                ssReq.target = member.uid;
                                ssReq.SetCallBack(ClanMemKickOutAck);
                                Singleton<GameManager>.instance.NetworkManager.Send(NetworkManager.HTTPServerType.ServerType_Game, ssReq);
                            });
                        break;
                }
            }
            else if (Singleton<GameManager>.instance.NetdataManager.GetJoinClan().grade == (int)LD.Clan.eMemGrade.eGRD_ADMIN)
            {
                switch (member.grade)
                {
                    case (int)LD.Clan.eMemGrade.eGRD_MASTER:
                        break;
                    // 길드 탈퇴 
                    case (int)LD.Clan.eMemGrade.eGRD_ADMIN:
                        // Reachable with an enabled button only on the admin's own row, so this is
                        // the admin leaving the clan through the same leave request a master uses.
                        Singleton<GameManager>.instance.PopupManager.ShowMessageByCode("Clan_Sec", null,
                            () =>
                            {
                                Kochava.FireEvent("GUILD_WITHDRAW", "");
                                
                                // 탈퇴 요청
                                LD.EFClanOut.Req req = new LD.EFClanOut.Req();
                                req.clanGid = Singleton<GameManager>.instance.NetdataManager.GetJoinClan().gid;
                                req.grade = Singleton<GameManager>.instance.NetdataManager.GetJoinClan().grade;
                                req.SetCallBack(ClanOutAck);
                                Singleton<GameManager>.instance.NetworkManager.Send(NetworkManager.HTTPServerType.ServerType_Game, req);
                            });
                        break;
                        
                    case (int)LD.Clan.eMemGrade.eGRD_NORMAL:
                        // 추방하기
                        Singleton<GameManager>.instance.PopupManager.ShowMessageByCode("Clan_Ban_Check", null, () =>
                            {
                                // Admins can kick normal members with the same request and ack
                                // handler as masters.
                                LD.EFClanMemKickOut.Req ssReq = new LD.EFClanMemKickOut.Req();
                                ssReq.clanGid = Singleton<GameManager>.instance.NetdataManager.GetJoinClan().gid;
                                ssReq.target = member.uid;
                                ssReq.SetCallBack(ClanMemKickOutAck);
                                Singleton<GameManager>.instance.NetworkManager.Send(NetworkManager.HTTPServerType.ServerType_Game, ssReq);
                            });
                        break;
                }
            }
        }
	}
    #endregion

    #region 네트워크
    //--------------------------------------------------
    // 가입 신청 수락
    //--------------------------------------------------
    private void ClanApproveAck(string data)
    {
        // The applicant is removed from waitList by UID string whether they were accepted or
        // rejected; they are added to members only when the ack's flag is 1.
        LD.EFClanApprove.Ack ack = NJson.Decode<LD.EFClanApprove.Ack>(data);

        Singleton<GameManager>.instance.NetdataManager.GetClan().waitList.Remove(ack.member.uid.ToString());

        if (ack.flag == 1)
        {
            // 수락
            Singleton<GameManager>.instance.NetdataManager.GetClan().members.Add(ack.member.uid.ToString(), ack.member);
        }

        // Redraws the guild main panel so the list reflects the updated cache.
        GuildMainPanel panel = Singleton<GameManager>.instance.UIManager.GetPanel(UI_PANEL.GUILD_MAIN_PANEL).GetComponent<GuildMainPanel>();
        panel.ShowPanel();
    }

    //--------------------------------------------------
    // 길드 마스터 위임
    //--------------------------------------------------
    private void ClanMstEntrustAck(string data)
    {
        // After entrusting, the viewer drops to normal, the target becomes master and ack.before
        // (the previous master) becomes normal. Members not in the cache are skipped by the
        // ContainsKey checks.
        LD.EFClanMstEntrust.Ack ack = NJson.Decode<LD.EFClanMstEntrust.Ack>(data);

        // 길드 가입 정보 변경
        Singleton<GameManager>.instance.NetdataManager.GetJoinClan().grade = (int)LD.Clan.eMemGrade.eGRD_NORMAL;

        // 길드 정보 변경

        // 운영진 권한 
        if (Singleton<GameManager>.instance.NetdataManager.GetClan().members.ContainsKey(ack.target.ToString()))
        {
            Singleton<GameManager>.instance.NetdataManager.GetClan().members[ack.target.ToString()].grade = (int)LD.Clan.eMemGrade.eGRD_MASTER;
        }

        // 기존 마스터 권한
        if (Singleton<GameManager>.instance.NetdataManager.GetClan().members.ContainsKey(ack.before.ToString()))
        {
            Singleton<GameManager>.instance.NetdataManager.GetClan().members[ack.before.ToString()].grade = (int)LD.Clan.eMemGrade.eGRD_NORMAL;
        }

        GuildMainPanel panel = Singleton<GameManager>.instance.UIManager.GetPanel(UI_PANEL.GUILD_MAIN_PANEL).GetComponent<GuildMainPanel>();
        // The page type is set to NORMAL before ShowPanel because the viewer no longer holds the
        // master grade.
        panel.curPageType = GuildMainPanel.PAGE_TYPE.NORMAL;
        panel.ShowPanel();
    }

    //--------------------------------------------------
    // 길드 멤버 권한 설정
    //--------------------------------------------------
    private void SetClanMemGrade(string data)
    {
        // The cached member gets whatever grade the server echoes, not the grade that was
        // requested.
        LD.EFClanMemGradeSet.Ack ack = NJson.Decode<LD.EFClanMemGradeSet.Ack>(data);
        
        // 운영진 권한 
        if (Singleton<GameManager>.instance.NetdataManager.GetClan().members.ContainsKey(ack.target.ToString()))
        {
            Singleton<GameManager>.instance.NetdataManager.GetClan().members[ack.target.ToString()].grade = ack.grade;
        }

        GuildMainPanel panel = Singleton<GameManager>.instance.UIManager.GetPanel(UI_PANEL.GUILD_MAIN_PANEL).GetComponent<GuildMainPanel>();

        // When the change targets the viewer's own account UID, the join grade is updated too. A
        // drop to normal also moves the panel to the NORMAL page before the redraw.
        if(ack.target.Equals(Singleton<GameManager>.instance.NetdataManager.GetAccountUID()))
        {
            // 길드 가입 정보 변경
            Singleton<GameManager>.instance.NetdataManager.GetJoinClan().grade = ack.grade;

            if(ack.grade == (int)LD.Clan.eMemGrade.eGRD_NORMAL)
            {
                panel.curPageType = GuildMainPanel.PAGE_TYPE.NORMAL;
            }
        }

        panel.ShowPanel();
    }

    //--------------------------------------------------
    // 길드 멤버 추방
    //--------------------------------------------------
    private void ClanMemKickOutAck(string data)
    {
        // The kicked member is removed only if present, so an ack for a member not in the cache
        // just redraws the panel.
        LD.EFClanMemKickOut.Ack ack = NJson.Decode<LD.EFClanMemKickOut.Ack>(data);
  
        // 운영진 권한 
        if (Singleton<GameManager>.instance.NetdataManager.GetClan().members.ContainsKey(ack.target.ToString()))
        {
            Singleton<GameManager>.instance.NetdataManager.GetClan().members.Remove(ack.target.ToString());
        }

        GuildMainPanel panel = Singleton<GameManager>.instance.UIManager.GetPanel(UI_PANEL.GUILD_MAIN_PANEL).GetComponent<GuildMainPanel>();
        panel.ShowPanel();
    }

    //--------------------------------------------------
    // 길드 탈퇴
    //--------------------------------------------------
    private void ClanOutAck(string data)
    {
        // 길드 가입 정보 초기화
        Singleton<GameManager>.instance.NetdataManager.ResetJoinClan();
        // The ack payload is not read: the join info is reset and the main panel is shown, instead
        // of redrawing the guild panel.
        Singleton<GameManager>.instance.UIManager.ShowPanel(UI_PANEL.MAIN_PANEL);
    }

    #endregion


    private enum TYPE
    { 
        NONE = 0,
        WAIT_MEM,
        MASTER,
        ADMIN,
        NORMAL
    }
}
