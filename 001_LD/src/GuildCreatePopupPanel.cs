/*
 * Guild creation popup: it shows the gold price, checks the typed name, and sends the open
 * request. The order of checks in SelectCreate is empty name, then gold, then length, then
 * prohibited words, and the first failing check decides the response. On success, OpenClanAck
 * records the new guild and asks for its full info, and GetClanInfoAck stores it, connects chat
 * and replaces the create page with the guild main panel.
 */
using UnityEngine;
using TextInterpretor;

public class GuildCreatePopupPanel : BasePanel
{
	public UILabel 			message;
	public UIInput			input;
	
	public UIButton			createButton;
	public UILabel			price;
	
	public override void Init( UI_PANEL panel, object data )
	{
		base.Init( panel, data );

		ShowPanel();
	}

	public override void OnEscape()
	{
		Singleton<GameManager>.instance.UIManager.HidePanel(UI_PANEL.GUILD_CREATE_POPUP_PANEL);
	}

	void ShowPanel()
	{
		// The price from GUILD_OPEN_PRICE is formatted with no decimals, e.g. 1000.0 becomes
		// "1000".
		message.text = TextInterpretor.LDStringParser.Format(TableManager.ParseUICode("Guild_UI_12", false), TableManager.GetFixCByParameter("GUILD_OPEN_PRICE").Value.ToString("0"));
		
		Singleton<GameManager>.instance.UIManager.SetCurrencyCountLabel(price, CURRENCY_TYPE.GOLD, (int)TableManager.GetFixCByParameter("GUILD_OPEN_PRICE").Value, 0);
	}
	
	public void SelectClose()
	{
		Singleton<GameManager>.instance.UIManager.HidePanel(UI_PANEL.GUILD_CREATE_POPUP_PANEL);
	}
	
	//! 문자열 입력 종료.
	public void OnSubmit()
	{
		//! 문제가 생기면 잘라낸다.
		if( input.value.Length > (int)TableManager.GetFixCByParameter("GUILD_MAX_NAME_LEN").Value)
		{
			// Cuts the name to GUILD_MAX_NAME_LEN characters; with a limit of 8, a 10-character
			// name keeps its first 8.
			input.value = input.value.Substring(0, (int)TableManager.GetFixCByParameter("GUILD_MAX_NAME_LEN").Value);
		}
	}
	
	//! 생성
	public void SelectCreate()
	{
		//! 이름이 비어있으면 임시 네임 상태로 변경한다. 
		if( input.value.Length == 0 )
		{
			// Validation is switched off while the hint text is written so Character validation
			// cannot filter it, then restored.
			input.validation = UIInput.Validation.None;
			input.value = TableManager.ParseUICode("Guild_UI_40", true);
			input.validation = UIInput.Validation.Character;
			// After 2 seconds the hint is cleared, unless the panel was destroyed meanwhile.
			Singleton<GameManager>.instance.timeModulator.CreateTimerToGroup((obj) =>
			{
				if(bDestroy)
				{
					return;
				}
				input.validation = UIInput.Validation.None;
				input.value = string.Empty;
				input.validation = UIInput.Validation.Character;
			}, "GuildCreateSelectCreate", 2f, false, false);
		}
		//! 이동 재화가 모자르면,
		else if( Singleton<GameManager>.instance.NetdataManager.CheckCurrency(CURRENCY_TYPE.GOLD, (int)TableManager.GetFixCByParameter("GUILD_OPEN_PRICE").Value, 0) == false )
		{
			// The popup's callback opens the gold shop.
			Singleton<GameManager>.instance.PopupManager.ShowMessageByCode("Not_Enough_Move_Shop", 
				new object[] { Util.GetCurrencyName(CURRENCY_TYPE.GOLD), Util.GetCurrencyName(CURRENCY_TYPE.GOLD) }, () => 
			{
				Util.ShowCurrencyShop(CURRENCY_TYPE.GOLD);
			});
		}
		//! 글자의 길이가 문제면,
		else if( TableManager.IsErrorLengthByApply(input.value, 2))
		{				
			Singleton<GameManager>.instance.PopupManager.ShowMessageByCode("Guild_Letter_Count");
			input.validation = UIInput.Validation.None;
			input.value = TableManager.ParseUICode("Guild_UI_40", true);
			input.validation = UIInput.Validation.Character;
			Singleton<GameManager>.instance.timeModulator.CreateTimerToGroup((obj) =>
			{
				if(bDestroy)
				{
					return;
				}
				input.validation = UIInput.Validation.None;
				input.value = string.Empty;
				input.validation = UIInput.Validation.Character;
			}, "GuildCreateSelectCreate", 2f, false, false);
		}
		//! 금지단어 비허용,
		else if( TableManager.IsProhibitByApply(input.value, 2))
		{
			// Unlike the length case, a prohibited word only shows the hint text, with no message
			// popup.
			input.validation = UIInput.Validation.None;
			input.value = TableManager.ParseUICode("Guild_UI_40", true);
			input.validation = UIInput.Validation.Character;
			Singleton<GameManager>.instance.timeModulator.CreateTimerToGroup((obj) =>
			{
				if(bDestroy)
				{
					return;
				}
				input.validation = UIInput.Validation.None;
				input.value = string.Empty;
				input.validation = UIInput.Validation.Character;
			}, "GuildCreateSelectCreate", 2f, false, false);
		}
		else 
		{
			//! 길드 개설.
			Kochava.FireEvent("GUILD_OPEN", "");
			LD.EFClanOpen.Req   req   = new LD.EFClanOpen.Req();			
			req.name = input.value;
			req.intro = TableManager.ParseUICode("Guild_UI_19", true);
			// The intro is a default UI string and joinType is fixed at 1.
			req.joinType = 1;
			req.SetCallBack( OpenClanAck );
			
			Singleton<GameManager>.instance.NetworkManager.Send( NetworkManager.HTTPServerType.ServerType_Game, req, true);
			
			// Disabled for 2 seconds to block repeated sends; the timer checks both bDestroy and a
			// null button before re-enabling it.
			createButton.isEnabled = false;
			
			Singleton<GameManager>.instance.timeModulator.CreateTimerToGroup((obj) =>
			{
				if(bDestroy)
				{
					return;
				}
				if( createButton == null ) return;
				createButton.isEnabled = true;
			}, "GuildCreateCreateBtnEnable", 2f, false, false);
		}
	}
	
	//! 길드 오픈 응답. 
	private void OpenClanAck(string data)
	{
		LD.EFClanOpen.Ack	ack   = NJson.Decode<LD.EFClanOpen.Ack>(data);
		
		// Marks the player as master of the new guild and sets gold to the remaining amount from
		// the server, before the full guild info is requested.
		Singleton<GameManager>.instance.NetdataManager.GetJoinClan().name 		= ack.name;
		Singleton<GameManager>.instance.NetdataManager.GetJoinClan().gid 		= ack.clanGid;
		Singleton<GameManager>.instance.NetdataManager.GetJoinClan().grade 		= (int)LD.Clan.eMemGrade.eGRD_MASTER;
		
		Singleton<GameManager>.instance.NetdataManager.SetCurrency(CURRENCY_TYPE.GOLD, ack.remain);
			
		LD.EFClanInfoGet.Req   infoReq   = new LD.EFClanInfoGet.Req();			
		infoReq.clanGid = ack.clanGid;
		infoReq.SetCallBack( GetClanInfoAck );	
			
		Singleton<GameManager>.instance.NetworkManager.Send(NetworkManager.HTTPServerType.ServerType_Game, infoReq, false);
	}
	
	// 세력 정보.
	private void GetClanInfoAck(string data)
	{
		LD.EFClanInfoGet.Ack ack = NJson.Decode<LD.EFClanInfoGet.Ack>(data);
		// The guild is stored before chat connects and before GUILD_MAIN_PANEL opens with the same
		// clan data.
		Singleton<GameManager>.instance.NetdataManager.SetClan(ack.clan);
		
		Singleton<GameManager>.instance.ChatManager.ConnectChannel();
	
		// Takes the create page off the page stack so going back from the guild main panel does
		// not return to it.
		Singleton<GameManager>.instance.UIManager.RemovePagePanelStack( UI_PANEL.GUILD_CREATE_PANEL );		
		Singleton<GameManager>.instance.UIManager.ShowPanel( UI_PANEL.GUILD_MAIN_PANEL, ack.clan);
	}
}
