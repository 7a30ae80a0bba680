/*
 * Lets the player write a short mail to one chosen player, with a live "n / 45" counter fed by the
 * change handler that Init registers. SetReceiver must run before SelectSend, because it stores
 * the nickname that the request is addressed to. SelectSend filters banned words out of the text,
 * encodes it and sends it to the game server. The reply callback then shows a success popup and
 * closes the panel.
 */
using UnityEngine;
using System;

public class MailWritePanel : BasePanel 
{
	/// <summary>
	/// Set only by SetReceiver, which leaves it unchanged when Data is none of the three handled
	/// types.
	/// </summary>
	string ReceiverName; //받는 사람 닉네임 저장

	public UISprite AccountBGColorSprite;
	public UISprite AccountImage; //계정 이미지

	public UILabel NameLabel; //이름

	public UIInput ContextInput; //메일 제목
	public UILabel CountLabel; //제목 글자수

	public override void Init( UI_PANEL panel , object data )
	{	
		base.Init(panel , data);

		ContextInput.onChange.Add(new EventDelegate(OnChange));//입력 변경시 이벤트 등록
	}

	public void OnSubmit()
	{
		// Example: 50 typed characters are cut to the first 45.
		if(ContextInput.value.Length > 45)
		{
			ContextInput.value = ContextInput.value.Substring(0,45); //글자수 제한
		}
	}

	void OnChange()
	{
		CountLabel.text = ContextInput.value.Length.ToString() + " / 45"; //제목 글자수 변경
	}

	/// <summary>
	/// All three branches read nick and delegatee the same way; any other type leaves the name and
	/// icon as they were.
	/// </summary>
	public void SetReceiver( object Data )
	{
		if(Data is LD.FriendBase)
		{
			LD.FriendBase data = Data as LD.FriendBase;
			this.ReceiverName = data.nick;
			
			Singleton<GameManager>.instance.UIManager.SetAccountIcon( AccountImage , AccountBGColorSprite , data.delegatee );
			this.NameLabel.text = TableManager.ParseUICode("Mail_UI_14" , true) + " " + data.nick;
		}
		else if(Data is LD.EFMailBoxList.Ack.Inbox)
		{
			LD.EFMailBoxList.Ack.Inbox data = Data as LD.EFMailBoxList.Ack.Inbox;
			this.ReceiverName = data.nick;
			
			Singleton<GameManager>.instance.UIManager.SetAccountIcon( AccountImage , AccountBGColorSprite , data.delegatee );
			this.NameLabel.text = TableManager.ParseUICode("Mail_UI_14" , true) + " " + data.nick;
		}
		else if(Data is LD.ClanMember)
		{
			LD.ClanMember data = Data as LD.ClanMember;
			this.ReceiverName = data.nick;
			
			Singleton<GameManager>.instance.UIManager.SetAccountIcon( AccountImage , AccountBGColorSprite , data.delegatee );
			this.NameLabel.text = TableManager.ParseUICode("Mail_UI_14" , true) + " " + data.nick;
		}
	}

	public void SelectSend()
	{
		if(string.IsNullOrEmpty(ContextInput.value)) //제목이 없으면
		{
			return;
		}
		
		LD.EFMsgBoxSend.Req req = new LD.EFMsgBoxSend.Req();
		req.nick = ReceiverName;
		// Filtering runs before encoding; "가" becomes UTF-8 bytes EA B0 80, then "6rCA".
		req.context = TableManager.ParseProhibitByApply(ContextInput.value , PROHIBIT.PROHIBIT_CHAT);
		byte[] bytes = System.Text.Encoding.UTF8.GetBytes(req.context.ToCharArray()); //string을 UTF8로 인코딩
		req.context = System.Convert.ToBase64String(bytes);
		
		req.SetCallBack( ReceiveSendMail );

		Singleton<GameManager>.instance.NetworkManager.Send( NetworkManager.HTTPServerType.ServerType_Game , req , false );
	}

	/// <summary>
	/// The reply string is not read, so any callback counts as success.
	/// </summary>
	void ReceiveSendMail(string data) //메일 전송 응답 받았을 때
	{
		Singleton<GameManager>.instance.PopupManager.ShowMessageByCode("Mail_Send_OK" , null, null , null ,true);
		CloseClick();
	}

	public override void OnEscape()
	{
		base.OnEscape();
		
		CloseClick();
	}
}
