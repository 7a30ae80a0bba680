/*
 * Drives login up to entering the game. Start sets the logo, music and button state, and a login
 * tap sends the login request. Each server reply's callback sends the next request: server list,
 * then server entry once a server is picked through the registered event, then withdrawal status,
 * account data and friends list. The chain ends by starting the intro dungeon for a fresh account
 * or by requesting the character list. Results are stored in NetdataManager along the way, and the
 * last ID and last account UID are kept in PlayerPrefs.
 */
using UnityEngine;

public class LoginPanel : BasePanel
{
    public GameObject upGroup;

    public UIInput idInput;

    public UILabel loginLabel;
    public GameObject LoginButton;
    public UILabel touchExplainLabel;


    public UILabel versionLabel;

    public LDBGMPlayableSound bgmSound;

    public UITexture LogoImage;
    public string[] LogoTexturePathArray;
    public Renderer LogoEffectRenderer;
    public GameObject LogoEyeEffectObj;

    public GameObject OstLabelObj;

    /// <summary>
    /// Registers SelectServer for the server-select event, which Destroy removes again. The login
    /// button starts disabled and is enabled only for the guest and Dradevo platforms.
    /// </summary>
    public override void Start()
    {
        base.Start();

        EventListener.RegistEvent(SelectServer);

        SetLogo();
        PlayBGM();

        // OST Setting
        if (TableManager.GetFixCByParameter("LODING_TEXT_ONOFF") != null && TableManager.GetFixCByParameter("LODING_TEXT_ONOFF").Value == 0)
        {
            OstLabelObj.SetActive(true);
        }
        else
        {
            OstLabelObj.SetActive(false);
        }

        UIEventListener.Get(LoginButton).onClick = delegate(GameObject go)
        {
            SelectLogin();
        };

        SetTouchLoginState(false);

        if (SDK_PLATFORM_TYPE.PRIVITIA == Singleton<GameManager>.instance.CurPlatformType)
        {
            // On PRIVITIA the field is prefilled with the last saved ID. With no saved ID it gets
            // the placeholder "ID", which Submit and SendUserLogin treat as empty.
            string lastLoginUserID = PlayerPrefs.GetString("LastLoginID", "ID");
            idInput.value = lastLoginUserID;

            SetTouchLoginState(true);
        }
        else if(SDK_PLATFORM_TYPE.WELMEZA == Singleton<GameManager>.instance.CurPlatformType)
        {
            idInput.gameObject.SetActive(false);
            SetTouchLoginState(true);
        }

        // Server version and client version are joined with no separator.
        versionLabel.text = BuildVersion.GetServerVersion() + BuildVersion.GetVersion();
    }

    private void SetLogo()
    {
        // The eye effect stays off unless the language's case turns it on, and JPN leaves it off.
        // Each case loads a logo by index into LogoTexturePathArray, so the array needs at least
        // four entries. KOR, ENG and any unlisted language share index 1 and the same effect
        // position.
        LogoEyeEffectObj.SetActive(false);

        switch (Singleton<GameManager>.instance.CurLanguageType)
        {
            case LANGUAGE_TYPE.KOR:
            case LANGUAGE_TYPE.ENG:
                LogoEyeEffectObj.SetActive(true);
                LogoEyeEffectObj.transform.localPosition = Variable.GetVector3(-20.3f, -75.8f, -81.5f);
                LogoImage.mainTexture = Resources.Load(LogoTexturePathArray[1]) as Texture;
                break;
            case LANGUAGE_TYPE.JPN:
                LogoImage.mainTexture = Resources.Load(LogoTexturePathArray[2]) as Texture;
                break;
            case LANGUAGE_TYPE.CHN:
                LogoEyeEffectObj.SetActive(true);
                LogoEyeEffectObj.transform.localPosition = Variable.GetVector3(-9.5f, -45.4f, -81.5f);
                LogoImage.mainTexture = Resources.Load(LogoTexturePathArray[3]) as Texture;
                break;
            default:
                LogoEyeEffectObj.SetActive(true);
                LogoEyeEffectObj.transform.localPosition = Variable.GetVector3(-20.3f, -75.8f, -81.5f);
                LogoImage.mainTexture = Resources.Load(LogoTexturePathArray[1]) as Texture;
                break;
        }

        // This runs after the switch so the effect material blends the logo just loaded. Because
        // it sets sharedMaterial, every renderer using that material gets the texture.
        LogoEffectRenderer.sharedMaterial.SetTexture("_BlendTex", LogoImage.mainTexture);
    }

    private void PlayBGM()
    {
        // Korean has its own BGM key, and every other language plays the default key.
        switch (Singleton<GameManager>.instance.CurLanguageType)
        {
            case LANGUAGE_TYPE.KOR:
                bgmSound.OnPlaySound(LDBGMPlayableSound.SoundKeyType.SndKey_Kor);
                break;
            default:
                bgmSound.OnPlaySound(LDBGMPlayableSound.SoundKeyType.SndKey_Default);
                break;
        }
    }

    public override void Destroy() 
    {
        base.Destroy();

        EventListener.RemoveEvent(SelectServer);
    }

    public void Submit()
    {
        // Submits are ignored while the nickname change panel is open, and an empty or placeholder
        // ID sends nothing.
        if (null != Singleton<GameManager>.instance.UIManager.GetPanel(UI_PANEL.NICKNAME_CHANGE_PANEL))
            return;

        if (idInput.value != "ID" && false == string.IsNullOrEmpty(idInput.value))
            SelectLogin();
    }

    public void SendUserLogin()
    {
        Debug.Log("SendUserLogin");

        if (SDK_PLATFORM_TYPE.PRIVITIA == Singleton<GameManager>.instance.CurPlatformType)
        {
            // The length check runs before carriage returns and line feeds are stripped, so "ab\n"
            // passes and is sent as "ab".
            if (idInput.value == "ID" || string.IsNullOrEmpty(idInput.value) || idInput.value.Length < 2)
                return;

            if (idInput.value.Contains("\r"))
                idInput.value = idInput.value.Replace("\r", string.Empty);
            if (idInput.value.Contains("\n"))
                idInput.value = idInput.value.Replace("\n", string.Empty);

            // The button is disabled before the request goes out, so it can't be tapped again
            // during this attempt.
            SetTouchLoginState(false);

            LD.EFUserLogin.Req sendMsg = new LD.EFUserLogin.Req();
            sendMsg.language = Util.GetLanguageString();
            sendMsg.userKey = idInput.value;
            sendMsg.SetCallBack(UserLogin);
            Singleton<GameManager>.instance.NetworkManager.Send(NetworkManager.HTTPServerType.ServerType_Game, sendMsg);
        }
        else if (SDK_PLATFORM_TYPE.WELMEZA == Singleton<GameManager>.instance.CurPlatformType)
        {
            SetTouchLoginState(false);

            LD.EFUserLogin.Req sendMsg = new LD.EFUserLogin.Req();
            // A Dradevo login sends session tokens and service URLs instead of a user key.
            sendMsg.accessToken = DradevoSessionManager.getAccessToken();
            sendMsg.refreshToken = DradevoSessionManager.getRefreshToken();
            sendMsg.mcc = Welmeza.DradevoManager.GetMCC();

            sendMsg.language = Util.GetLanguageString();
            sendMsg.urls.Add("sys", NetworkMessenger.WelmezaSys);
            sendMsg.urls.Add("bill", NetworkMessenger.WelmezaBill);
            sendMsg.urls.Add("account", NetworkMessenger.WelmezaAccount);
            sendMsg.urls.Add("content", NetworkMessenger.WelmezaContent);
            sendMsg.urls.Add("push", NetworkMessenger.WelmezaPush);

            sendMsg.SetCallBack(UserLogin);
            Singleton<GameManager>.instance.NetworkManager.Send(NetworkManager.HTTPServerType.ServerType_Game, sendMsg);
        }
    }

    private void UserLogin(string data)
    {
        Debug.Log("UserLogin : " + data);

        // The ID field is saved even for Dradevo, where the field is hidden.
        PlayerPrefs.SetString("LastLoginID", idInput.value);

        var resMsg = NJson.Decode<LD.EFUserLogin.Ack>(data);
        // The server time is stored first because UserStatusCheckAck later measures the withdrawal
        // deadline against it.
        Singleton<GameManager>.instance.NetdataManager.SetServerTime(resMsg.serverTime);

        LD.EFUserServerListGet.Req sendMsg = new LD.EFUserServerListGet.Req();
        sendMsg.SetCallBack(UserServerListGetAck);
        Singleton<GameManager>.instance.NetworkManager.Send(NetworkManager.HTTPServerType.ServerType_Game, sendMsg, false);
    }

    private void UserServerListGetAck(string data)
    {
        var resMsg = NJson.Decode<LD.EFUserServerListGet.Ack>(data);

        // The reply is stored on ServerSelectPanel before the panel is shown, so the panel has the
        // list when it opens. SelectServer is then reached through the event registered in Start,
        // not called from here.
        ServerSelectPanel.serverListGetAck = resMsg;

        Singleton<GameManager>.instance.UIManager.ShowPanel(UI_PANEL.SERVER_SELECT_PANEL);
    }

    public void StopDelay()
    {
    }

    private void SetTouchLoginState(bool isTouchLogin)
    {
        // The button's collider and the tap hint are always switched together, so the hint shows
        // only while the button can be tapped.
        if (isTouchLogin)
        {
            LoginButton.collider.enabled = true;
            touchExplainLabel.gameObject.SetActive(true);
        }
        else
        {
            LoginButton.collider.enabled = false;
            touchExplainLabel.gameObject.SetActive(false);
        }
    }

    public void SelectLogin()
    {
        SendUserLogin();
    }

    private void SelectServer(object serverGroup)
    {
        LD.EFUserServerListIn.Req sendMsg = new LD.EFUserServerListIn.Req();
        // serverGroup arrives from the event as object and must be a boxed int, or the cast
        // throws.
        sendMsg.serverGroup = (int)serverGroup;
        sendMsg.SetCallBack(UserServerListInAck);
        Singleton<GameManager>.instance.NetworkManager.Send(NetworkManager.HTTPServerType.ServerType_Game, sendMsg, false);
    }

    private void UserServerListInAck(string data)
    {
        var resMsg = NJson.Decode<LD.EFUserServerListIn.Ack>(data);

        // The time offset is set before the event version is read back from NetdataManager and
        // handed to EventManager.
        Singleton<GameManager>.instance.NetdataManager.SetTimeOffset(resMsg.offset);
        Singleton<GameManager>.instance.EventManager.SetEventVersion(Singleton<GameManager>.instance.NetdataManager.GetEventVersion());

        LD.EFUserWithdrawStatus.Req sendMsg = new LD.EFUserWithdrawStatus.Req();
        sendMsg.SetCallBack(UserStatusCheckAck);
        Singleton<GameManager>.instance.NetworkManager.Send(NetworkManager.HTTPServerType.ServerType_Game, sendMsg, false);
    }

    private void UserStatusCheckAck(string data)
    {
        var resMsg = NJson.Decode<LD.EFUserWithdrawStatus.Ack>(data);
        // A withdrawing account has a 7-day window starting at resMsg.date. If fewer than 7 whole
        // days remain, the player may cancel: withdrawing 2 days ago leaves 5 days, so the cancel
        // offer appears. Accepting sends the cancel request and continues through WithdrawCancel,
        // while declining leaves the game. Otherwise only a wait message appears, with the same
        // leave action. Any other status goes straight to GetUserData.
        if (resMsg.status == (int)LD.UserWithdrawStatus.WITHDRAW)
        {
            System.DateTime limitDatetime = resMsg.date.AddDays(7);
            System.TimeSpan limitTimeSpan = limitDatetime - Singleton<GameManager>.instance.NetdataManager.GetServerTime();
            if (limitTimeSpan.Days < 7)
            {
                Singleton<GameManager>.instance.PopupManager.ShowMessageByCode("Game_Drop_Out_Cancel", new object[] { Util.ParseDateTimeRemain(limitTimeSpan) }, delegate()
                {
                    LD.EFUserWithdrawCancel.Req sendMsg = new LD.EFUserWithdrawCancel.Req();
                    sendMsg.SetCallBack(WithdrawCancel);
                    Singleton<GameManager>.instance.NetworkManager.Send(NetworkManager.HTTPServerType.ServerType_Game, sendMsg, false);
                }, delegate()
                {
                    // Declining signs out of Dradevo, or restarts the game for guests.
                    if (SDK_PLATFORM_TYPE.WELMEZA == Singleton<GameManager>.instance.CurPlatformType)
                        Util.DradevoLogout(true);
                    else
                        Singleton<GameManager>.instance.SceneManager.LoadLevel("ReStart");
                }, true);
            }
            else
            {
                Singleton<GameManager>.instance.PopupManager.ShowMessageByCode("Game_Drop_Out_Cancel_Wait", delegate()
                {
                    if (SDK_PLATFORM_TYPE.WELMEZA == Singleton<GameManager>.instance.CurPlatformType)
                        Util.DradevoLogout(true);
                    else
                        Singleton<GameManager>.instance.SceneManager.LoadLevel("ReStart");
                }, true);
            }
        }
        else
        {
            GetUserData();
        }
    }

    private void WithdrawCancel(string data)
    {
        // Cancelling the withdrawal rejoins the normal path; the reply's content is not read.
        GetUserData();
    }

    /// <summary>
    /// On Dradevo, reminder notification 3 is rescheduled on every login. LOGIN_PUSH_TERM is in
    /// days: 3 gives 259200 seconds.
    /// </summary>
    private void GetUserData()
    {
        if (SDK_PLATFORM_TYPE.WELMEZA == Singleton<GameManager>.instance.CurPlatformType)
        {
            Util.RemoveNoti(3);
            int loginPushSecond = (int)TableManager.GetFixCByParameter("LOGIN_PUSH_TERM").Value * 24 * 60 * 60;
            Util.SetNoti(TableManager.ParseUICode("Local_Push_Title_3", true), TableManager.ParseUICode("Local_Push_Desc_3", true), loginPushSecond, 3);
        }

        // Account data is requested only after the withdrawal check has passed or the withdrawal
        // has been cancelled.
        LD.EFAccountData.Req sendMsg = new LD.EFAccountData.Req();
        sendMsg.SetCallBack(AccountData);
        Singleton<GameManager>.instance.NetworkManager.Send(NetworkManager.HTTPServerType.ServerType_Game, sendMsg, false);
    }

    private void AccountData(string data)
    {
        var resMsg = NJson.Decode<LD.EFAccountData.Ack>(data);

        // When a different account logs in on this device, push is turned back on locally and, for
        // Dradevo, on the server, before the new UID is saved.
        if (PlayerPrefs.GetString("LastLoginUserUID", "0") != resMsg.account.uid.ToString())
        {
            PlayerPrefs.SetInt(Singleton<GameManager>.instance.OptionManager.strPrefsPrefix + "bPushStatus", 1);

            if (SDK_PLATFORM_TYPE.WELMEZA == Singleton<GameManager>.instance.CurPlatformType)
            {
                LD.EFPushRecvSet.Req pushMsg = new LD.EFPushRecvSet.Req();
                pushMsg.category = 1;
                pushMsg.SetLoading(3);
                Singleton<GameManager>.instance.NetworkManager.Send(NetworkManager.HTTPServerType.ServerType_Game, pushMsg, false);
            }

            PlayerPrefs.SetString("LastLoginUserUID", resMsg.account.uid.ToString());
        }

        // The account is stored before IsJoinClan reads NetdataManager back for the guild chat
        // flag.
        Singleton<GameManager>.instance.NetdataManager.SetAccount(resMsg.account);
        Singleton<GameManager>.instance.ChatManager.newGuildChat = Singleton<GameManager>.instance.NetdataManager.IsJoinClan();
        Singleton<GameManager>.instance.EventManager.SetShowEventPopupList();

        Singleton<GameManager>.instance.NetworkManager.HeartBeat();

        LD.EFFriendsList.Req sendMsg = new LD.EFFriendsList.Req();
        sendMsg.SetCallBack(FriendsListAck);
        Singleton<GameManager>.instance.NetworkManager.Send(NetworkManager.HTTPServerType.ServerType_Game, sendMsg, false);
    }
    
    private void FriendsListAck(string data)
    {
        var resMsg = NJson.Decode<LD.EFFriendsList.Ack>(data);

        Singleton<GameManager>.instance.NetdataManager.SetFriendsList(resMsg);

        // A missing nickname opens the nickname panel first, and login finishes only when that
        // panel's endCallback runs. With a nickname, the panel exits at once.
        if (string.IsNullOrEmpty(Singleton<GameManager>.instance.NetdataManager.GetNickName()))
        {
            GameObject obj = Singleton<GameManager>.instance.UIManager.ShowPanel(UI_PANEL.NICKNAME_CHANGE_PANEL, false);
            NicknameChangePanel nicknameChangePanel = obj.GetComponent<NicknameChangePanel>();
            nicknameChangePanel.endCallback = delegate()
            {
                ExitLoginPanel();
            };
        }
        else
        {
            ExitLoginPanel();
        }
    }

    private void ExitLoginPanel()
    {
        var account = Singleton<GameManager>.instance.NetdataManager.GetAccount();
        string strCharacterIDVisitFlag = PlayerPrefs.GetString("ShowIntro_" + account.uid, string.Empty);
        // The intro starts only when no ShowIntro_ flag is stored for this uid and the last quest
        // index, the current quest index and its value1 are all at most 1. Any other account goes
        // on to the character list request.
        if (string.Empty == strCharacterIDVisitFlag && account.lastQuestIdx <= 1 && account.quest.idx <= 1 && account.quest.value1 <= 1)
        {
            StartIntro();
        }
        else
        {
            Singleton<GameManager>.instance.NetworkManager.CharacterListReq();
        }
    }

    private void StartIntro()
    {
        Kochava.FireEvent("FIRST_LOGIN", string.Empty);

        // The loading state is reserved with scene "intronew" before the dungeon data is selected,
        // and the GameLoading scene is loaded last.
        Singleton<GameManager>.instance.AppStateManager.SetReserve(AppStateManager.APP_STATE.APP_STATE_GAMELOADING, "intronew", UI_PANEL.BASE_GAME_PANEL, GameLoadingPanel.LoadType.TYPE_GAME);
        Singleton<GameManager>.instance.GamedataManager.SetDungeonMode(1201);

        // The first dungeon of type 1201 and that dungeon's first stage are chosen, so both
        // lookups need at least one row.
        var dungeonTable = TableManager.GetDungeonInfoByType(1201);
        var stageTable = TableManager.GetStageInfoByDungeonID(dungeonTable[0].DungeonID);

        Singleton<GameManager>.instance.GamedataManager.SetSelectDungeonData(TableManager.GetDungeonInfoByDungeonID(dungeonTable[0].DungeonID));
        Singleton<GameManager>.instance.GamedataManager.SetSelectStageData(TableManager.GetStageInfoByStageID(stageTable[0].StageID));

        Singleton<GameManager>.instance.SceneManager.LoadLevel("GameLoading");
    }

    public override void OnEscape()
    {
        base.OnEscape();

        // Back on the login screen opens the ending popup after the base handling.
        Singleton<GameManager>.instance.UIManager.ShowPanel(UI_PANEL.ENDING_POPUP_PANEL);
    }
}
