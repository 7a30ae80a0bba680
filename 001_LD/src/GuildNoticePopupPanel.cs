/*
 * A popup for editing the guild notice. OnSubmit trims the input to a table-defined length.
 * SelectOk filters the text and sends it, keeping the filtered string in a field until the
 * acknowledgement. The ack writes that string into the cached clan and into the guild main panel's
 * notice label, then hides the popup.
 */
using UnityEngine;

using static LD.EFClanNoticeSet;

public class GuildNoticePopupPanel : BasePanel
{

    public UIInput input;
    /// <summary>
    /// Holds the filtered text from SelectOk so SetClanNoticeAck can apply it; the ack does not
    /// read the notice back from the server reply.
    /// </summary>
    private string notice;
    //------------------------------------
    // 초기화
    //------------------------------------
	public override void Init(UI_PANEL panel, object data)
	{   
        base.Init(panel, data);
        ShowPanel();
	}
	
	//------------------------------------
	// 뒤로가기
	//------------------------------------
	public override void OnEscape()
	{
        CloseClick();
	}

    //------------------------------------
    // 패널 출력
    //------------------------------------
    private void ShowPanel()
    {
        
    }

    //---------------------------------------------------
    // 입력 변경
    //---------------------------------------------------
    public void OnSubmit()
	{
		// The length limit is the GUILD_NOTICE_LENGTH table parameter. Example: with a limit of
		// 100, a 130-character input keeps its first 100 characters.
		if (input.value.Length > (int)TableManager.GetFixCByParameter("GUILD_NOTICE_LENGTH").Value)
		{
			input.value = input.value.Substring(0, (int)TableManager.GetFixCByParameter("GUILD_NOTICE_LENGTH").Value);
		}
	}

    //---------------------------------------------------
    // 확인
    //---------------------------------------------------
    public void SelectOk()
    {
        // Empty input sends nothing and the popup stays open. SelectOk does no length trimming of
        // its own; that happens only in OnSubmit.
        if (input.value.Length == 0)
		{
			return;
		}
		
		// The text is passed through TableManager.ParseProhibitByApply, and its result, not the
		// raw input, is both sent and cached.
		notice = TableManager.ParseProhibitByApply(input.value, 4);
		
		LD.EFClanNoticeSet.Req req = new LD.EFClanNoticeSet.Req();
		req.clanGid = Singleton<GameManager>.instance.NetdataManager.GetJoinClan().gid;
		req.notice = notice;
		req.SetCallBack(SetClanNoticeAck);
		Singleton<GameManager>.instance.NetworkManager.Send(NetworkManager.HTTPServerType.ServerType_Game, req);
    }

    //---------------------------------------------------
    // 길드 공지 변경 응답
    //---------------------------------------------------
	private void SetClanNoticeAck(string data)
	{
		// Writes the saved field into the cached clan, so the value matches what SelectOk sent.
		Singleton<GameManager>.instance.NetdataManager.GetClan().notice = notice;

        GuildMainPanel panel = Singleton<GameManager>.instance.UIManager.GetPanel(UI_PANEL.GUILD_MAIN_PANEL ).GetComponent<GuildMainPanel>();

        // The label is updated only if the guild main panel component is found.
        if(panel != null)
        {
            panel.noticeLabel.text = notice;
        }

        Singleton<GameManager>.instance.UIManager.HidePanel(UI_PANEL.GUILD_NOTICE_POPUP_PANEL);
	}

    //---------------------------------------------------
    // 취소
    //---------------------------------------------------
    public void SelectCancel()
    {
        Singleton<GameManager>.instance.UIManager.HidePanel(UI_PANEL.GUILD_NOTICE_POPUP_PANEL);
    }
}
