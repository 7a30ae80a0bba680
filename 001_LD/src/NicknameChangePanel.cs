/*
 * Runs a two-step nickname change: check availability, then apply. NickCheckClick first checks
 * length and prohibited words locally before asking the server. A free name sets isNickCheck and
 * remembers it in lastCheckNick. NickChangeClick requires that flag and an unchanged input,
 * validates again, sends the update, then refetches and stores the account before calling
 * endCallback and closing. NickValueChange clears the flag whenever the input is edited.
 */
using UnityEngine;
using System;
using LD;

public class NicknameChangePanel : BasePanel
{
    public UIInput nickInput;
    public UILabel nickDescriptionLabel;
    public GameObject okButton;
    public GameObject checkButton;
    public GameObject closeButton;
    /// <summary>
    /// True only after the server reported the name in lastCheckNick as unused.
    /// </summary>
    private bool isNickCheck;
    private string lastCheckNick = string.Empty;

    public Action endCallback;

    public override void Init(UI_PANEL panel, object data)
    {
        base.Init(panel, data);

        UIEventListener.Get(okButton).onClick = NickChangeClick;
        UIEventListener.Get(checkButton).onClick = NickCheckClick;
        // The close button goes through OnEscape, so it also reopens the server select panel.
        UIEventListener.Get(closeButton).onClick = (go) => OnEscape(); 
    }

    public override void OnEscape()
    {
        base.OnEscape();
        this.CloseClick();
		Singleton<GameManager>.instance.UIManager.ShowPanel(UI_PANEL.SERVER_SELECT_PANEL, null);
    }

    // 예외처리 별 행갈이 
    void Update()
    {
        // Forces the input label width back to 450 every frame.
        if (this.nickInput.label.width != 450)
            this.nickInput.label.width = 450;
    }

    // UIInput에서 설정된 LimitType지원 해서 OnSubmit에서 처리
    public void OnSubmit()
    {
        // Truncates to the table limit, so with a limit of 8, "abcdefghij" becomes "abcdefgh".
        if (this.nickInput.value.Length > (int)TableManager.GetFixCByParameter("USER_MAX_NAME_LEN").Value)
            this.nickInput.value = this.nickInput.value.Substring(0, (int)TableManager.GetFixCByParameter("USER_MAX_NAME_LEN").Value);
    }

    void NickCheckClick(GameObject go)
    {
        // A length error shows a popup and clears the input. A prohibited word clears it without a
        // popup. An empty input sends nothing.
        if (TableManager.IsErrorLengthByApply(this.nickInput.value, PROHIBIT.PROHIBIT_NICK_NAME))
        {
			Singleton<GameManager>.instance.PopupManager.ShowMessageByCode("User_Letter_Count", null, null, null, true);
			UIInputInit(this.nickInput, TableManager.ParseUICode("AO_UI_40", true));
			this.nickDescriptionLabel.text = TableManager.ParseUICode("AO_UI_6", true);
			this.nickDescriptionLabel.color = Color.red;
        }
        else if (TableManager.IsProhibitByApply(this.nickInput.value, PROHIBIT.PROHIBIT_NICK_NAME))
        {
            UIInputInit(this.nickInput, TableManager.ParseUICode("AO_UI_40", true));
			this.nickDescriptionLabel.text = TableManager.ParseUICode("AO_UI_6", true);
			this.nickDescriptionLabel.color = Color.red;
        }
        else if (!string.IsNullOrEmpty(this.nickInput.value))
            this.NickCheckReq();
    }

    void NickChangeClick(GameObject go)
    {
        // Comparing with lastCheckNick also rejects a name edited after a successful check, even
        // if NickValueChange did not run.
        if (!this.isNickCheck || this.nickInput.value != this.lastCheckNick)
        {
            this.nickDescriptionLabel.text = TableManager.ParseUICode("AO_UI_5", true);
            this.nickDescriptionLabel.color = Color.red;
        }
        else if (TableManager.IsErrorLengthByApply(this.nickInput.value, PROHIBIT.PROHIBIT_NICK_NAME))
        {
			Singleton<GameManager>.instance.PopupManager.ShowMessageByCode("User_Letter_Count", null, null, null, true);
            UIInputInit(this.nickInput, TableManager.ParseUICode("AO_UI_40", true));
			this.nickDescriptionLabel.text = TableManager.ParseUICode("AO_UI_6", true);
            this.nickDescriptionLabel.color = Color.red;
        }
        else if (TableManager.IsProhibitByApply(this.nickInput.value, PROHIBIT.PROHIBIT_NICK_NAME))
        {
            UIInputInit(this.nickInput, TableManager.ParseUICode("AO_UI_40", true));
            this.nickDescriptionLabel.text = TableManager.ParseUICode("AO_UI_6", true);
            this.nickDescriptionLabel.color = Color.red;
        }
        else if (!string.IsNullOrEmpty(this.nickInput.value))
            this.NickUpdateReq();
    }

    void NickCheckReq()
    {
        EFNickCheck.Req req = new EFNickCheck.Req();
        req.nick = this.nickInput.value;
        req.SetCallBack(NickCheckCallback);
		Singleton<GameManager>.instance.NetworkManager.Send(NetworkManager.HTTPServerType.ServerType_Game, req);
    }

    void NickCheckCallback(string data)
    {
        EFNickCheck.Ack result = NJson.Decode<EFNickCheck.Ack>(data);

        // bExisted of 0 means the name is free. Any other value clears the input and the check
        // flag.
        if (result.bExisted == 0)
        {
            this.nickDescriptionLabel.text = TableManager.ParseUICode("AO_UI_47", true);
            this.nickDescriptionLabel.color = Variable.GetColor(248, 219, 189);
            this.isNickCheck = true;
            this.lastCheckNick = this.nickInput.value;
        }
        else
        {
            UIInputInit(this.nickInput, TableManager.ParseUICode("AO_UI_40", true));
            this.nickDescriptionLabel.text = TableManager.ParseUICode("AO_UI_6", true);
            this.nickDescriptionLabel.color = Color.red;
            this.isNickCheck = false;
        }
    }

    void NickUpdateReq()
    {
        EFNickUpdate.Req req = new EFNickUpdate.Req();
        req.nick = this.nickInput.value;
        req.SetCallBack(NickUpdateCallback);
		Singleton<GameManager>.instance.NetworkManager.Send(NetworkManager.HTTPServerType.ServerType_Game, req, true);
    }

    /// <summary>
    /// The update reply is not read; the account is refetched so that local data reflects the new
    /// nickname.
    /// </summary>
    void NickUpdateCallback(string data)
    {
        // Req
        EFAccountData.Req req = new EFAccountData.Req();
        req.SetCallBack(AccountData);
		Singleton<GameManager>.instance.NetworkManager.Send(NetworkManager.HTTPServerType.ServerType_Game, req);
    }

    void AccountData(string data)
    {
        EFAccountData.Ack result = NJson.Decode <EFAccountData.Ack>(data);
		Singleton<GameManager>.instance.NetdataManager.SetAccount(result.account);
        if (this.endCallback!=null)
            this.endCallback();
        // endCallback runs before the panel closes.
        this.CloseClick();
    }

    public void NickValueChange()
    {
        this.isNickCheck = false;
    }

    /// <summary>
    /// Clears the value and writes the message straight into the label text, so the message shows
    /// in place of the input.
    /// </summary>
    public static void UIInputInit(UIInput input, string setString)
    {
        input.value = string.Empty;
        input.label.text = setString;
    }
}
