/*
 * Runs the startup logo screen. It plays a timed logo fade, prepares connection settings and sends
 * the client login, then runs the platform SDK login chain and hands off to the game-loading
 * scene. Init records the start time and, on the Privitia platform, sends client login at once. On
 * Welmeza it configures the SDK, fetches global server info, may apply a version-based redirection
 * read from the CDN, and checks for an urgent notice before sending client login.
 * ClientLoginCallback sets bClientLogin, which Update polls once the fade timeline ends; on
 * Welmeza, Update then starts PlatformLogin, which moves through session login, profile, push and
 * in-app setup to LoadNextLevel. Failed login steps arm a retry prompt that BackImageClick acts
 * on.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Welmeza;
using Welmeza.Billing;
using LD;
using FenriDor;
using SimpleJSON;
using UnityEngine;

/// <summary>
/// Per-instance flags gate each startup step so that Update, SDK callbacks and retries don't repeat
/// work.
/// </summary>
public class LogoPanel : BasePanel
{
	/// <summary>
	/// Seconds from StartTime that the first logo group stays fully visible; Update also treats it
	/// as the earliest point at which login or loading can begin.
	/// </summary>
	public float LogoLoadTime = 2.5f;

	public float FadeInTime = 0.5f;

	public float FadeOutTime = 0.5f;

	/// <summary>
	/// Button caption for the popups opened by UrgentNotice; it is also the key in each popup's
	/// button dictionary.
	/// </summary>
	public static string strOK = "확 인";

	/// <summary>
	/// Passed to ShowMessageByDifferentClientVersion when the client login reply has flag 1.
	/// </summary>
	public static string strUpdateMessage = "게임 업데이트가 준비되어 있어요!\nGoogle 플레이스토어에서 최신 버전으로\n업데이트 해 주시기 바랍니다.";

	/// <summary>
	/// Time.time captured in Init; Update measures the whole fade timeline from it.
	/// </summary>
	private float StartTime;

	/// <summary>
	/// Running trace that each login step appends to; LoadNextLevel writes it to the crash log when
	/// it is called a second time.
	/// </summary>
	private string strLog = string.Empty;

	/// <summary>
	/// Set only by ClientLoginEnd, after a client login reply whose flag is not 1; Update waits for
	/// it before any login or loading.
	/// </summary>
	private bool bClientLogin;

	/// <summary>
	/// Makes the post-timeline branch of Update run once, even though Update fires every frame.
	/// </summary>
	private bool bLoadReq;

	/// <summary>
	/// Set when Update starts PlatformLogin; OnEscape does nothing until it is true.
	/// </summary>
	private bool bUpdatePlatformLogin;

	public GameObject PriviTiaGroup;

	public GameObject LastdragonGroup;

	public UITexture LogoImage;

	/// <summary>
	/// SetLogo reads indexes 1 to 3, so the array needs at least four entries.
	/// </summary>
	public string[] LogoTexturePathArray;

	/// <summary>
	/// Set by the first LoadNextLevel call; later calls only log, and failed login steps check it
	/// before arming the retry prompt.
	/// </summary>
	private bool bLoadFirst;

	public UILabel InputLabel;

	/// <summary>
	/// Indexed by the integer value of Util.GetLanguage(); an index past the end leaves the label
	/// unchanged.
	/// </summary>
	public string[] strInputStrings;

	/// <summary>
	/// True while the retry prompt is armed; BackImageClick acts only when it is set.
	/// </summary>
	private bool bInputLogin;

	/// <summary>
	/// True once no redirection is pending; the lookup callback in Init starts UrgentNotice only if
	/// RedirectConnection set this synchronously.
	/// </summary>
	private bool bFinishedRedirection;

	public override void Init(UI_PANEL panel, object data)
	{
		base.Init(panel, data);
		// Disarms the retry prompt, so BackImageClick does nothing before a failure.
		ResetInputLogin();
		StartTime = Time.time;
		bClientLogin = false;
		LastdragonGroup.SetActive(false);
		PriviTiaGroup.SetActive(true);
		SetLogo();
		// A version code of -1 skips tracking. Example: with 3 stored and a current code of 4,
		// every PlayerPrefs key is cleared and then 4 is stored; a later launch with 4 already
		// stored skips the wipe.
		int versionCode = Util.GetVersionCode();
		if (versionCode != -1 && versionCode != PlayerPrefs.GetInt("LastVersionCode", 0))
		{
			if (versionCode == 4)
			{
				PlayerPrefs.DeleteAll();
			}
			PlayerPrefs.SetInt("LastVersionCode", versionCode);
		}
		if (BuildVersion.GetVersion() != PlayerPrefs.GetString("LastVersion", string.Empty))
		{
			PlayerPrefs.SetString("LastVersion", BuildVersion.GetVersion());
		}
		// Only the synchronous part of setup is covered here; a failed result passed to the lookup
		// callback is handled in OnEvent_AdjustConnectionInfo instead.
		try
		{
			// The Privitia platform skips SDK setup, server lookup and the urgent notice, and
			// sends client login straight away.
			if (Singleton<GameManager>.instance.CurPlatformType == SDK_PLATFORM_TYPE.PRIVITIA)
			{
				ClientLoginReq();
				return;
			}
			if (Singleton<GameManager>.instance.CurPlatformType == SDK_PLATFORM_TYPE.WELMEZA)
			{
				Debug.Log("DradevoManager.ConfigurSDKWithGlobalInfo");
				DradevoManager.ConfigurSDKWithGlobalInfo("YOUR_CLIENT_SECRET", 118, Market.GOOGLE, LogLevel.RELEASE);
				Debug.Log("DradevoManager.SetGameLanguage");
				// Language types with no case below fall back to English.
				switch (Singleton<GameManager>.instance.CurLanguageType)
				{
				case LANGUAGE_TYPE.KOR:
					DradevoManager.SetGameLanguage(LanguageType.GAME_LANG_KO);
					break;
				case LANGUAGE_TYPE.ENG:
					DradevoManager.SetGameLanguage(LanguageType.GAME_LANG_EN);
					break;
				case LANGUAGE_TYPE.JPN:
					DradevoManager.SetGameLanguage(LanguageType.GAME_LANG_JA);
					break;
				case LANGUAGE_TYPE.CHN:
					DradevoManager.SetGameLanguage(LanguageType.GAME_LANG_CN);
					break;
				case LANGUAGE_TYPE.TW:
					DradevoManager.SetGameLanguage(LanguageType.GAME_LANG_TW);
					break;
				default:
					DradevoManager.SetGameLanguage(LanguageType.GAME_LANG_EN);
					break;
				}
				Debug.Log("==> Request Global Server");
				Debug.Log("DradevoManager.GetGlobalServerInfo");
				// The callback first parses the reply into NetworkMessenger and stops on failure,
				// so no notice check or client login follows. Branch servers start an asynchronous
				// redirection load and leave bFinishedRedirection false, so
				// OnEvent_ForwardSheetLoadFinished starts UrgentNotice; other server types set the
				// flag at once and the notice check starts here.
				DradevoManager.GetGlobalServerInfo(GetBranchURL(Singleton<GameManager>.instance.CurServerType), delegate(bool t1, string t2)
				{
					OnEvent_AdjustConnectionInfo(t1, t2);
					if (!t1)
					{
						return;
					}
					RedirectConnection();
					if (bFinishedRedirection)
					{
						StartCoroutine(UrgentNotice());
					}
				});
			}
		}
		catch (Exception ex)
		{
			Debug.LogError("Logo Start Error = " + ex.Message);
			// When ShowMessageByCode returns false for the expired-session code, a generic
			// connection-failure popup is shown instead; the same fallback repeats in the other
			// error paths.
			if (!Singleton<GameManager>.instance.PopupManager.ShowMessageByCode("__expired_session", null, null, null, true))
			{
				Singleton<GameManager>.instance.PopupManager.ShowMessageByBaseNetworkError("Unable to connect to servers.\nPlease check your network status\nand try again.", "Connection failure");
			}
		}
	}

	private void RedirectConnection()
	{
		// Only the four branch server types check the CDN redirection sheet; its URL is built from
		// the CDN address, port and root that OnEvent_AdjustConnectionInfo just filled in.
		if (Singleton<GameManager>.instance.CurServerType == SERVER_TYPE.WELMEZA_BRANCH_QA_SERVER || Singleton<GameManager>.instance.CurServerType == SERVER_TYPE.WELMEZA_BRANCH_REV_SERVER || Singleton<GameManager>.instance.CurServerType == SERVER_TYPE.WELMEZA_BRANCH_LIVE_KOREA_SERVER || Singleton<GameManager>.instance.CurServerType == SERVER_TYPE.WELMEZA_BRANCH_LIVE_GLOBAL_SERVER)
		{
			Singleton<RedirectionPropLoader>.instance.LoadForwardContentAsync("http://" + NetworkMessenger.CDNAddress + ":" + NetworkMessenger.CDNPort + NetworkMessenger.CDNRoot + "/PriviTia/LastDragon/Dependencys/Redirections/" + RedirectionPropLoader.strForwardContentName, OnEvent_ForwardSheetLoadFinished);
		}
		else
		{
			bFinishedRedirection = true;
		}
	}

	/// <summary>
	/// The URL follows GameManager's current server type, which is why
	/// OnEvent_ForwardSheetLoadFinished assigns CurServerType before calling this; any unmatched
	/// type, the QA branch included, gets the last address.
	/// </summary>
	private string GetBranchURL(SERVER_TYPE enServerType)
	{
		if (Singleton<GameManager>.instance.CurServerType == SERVER_TYPE.WELMEZA_BRANCH_REV_SERVER)
		{
			return "https://gbranchrev.example/branch/getzone";
		}
		if (Singleton<GameManager>.instance.CurServerType == SERVER_TYPE.WELMEZA_BRANCH_LIVE_KOREA_SERVER)
		{
			return "https://gbranch.example/branch/getzone";
		}
		if (Singleton<GameManager>.instance.CurServerType == SERVER_TYPE.WELMEZA_BRANCH_LIVE_GLOBAL_SERVER)
		{
			return "https://gbranch.example/branch/getzone";
		}
		return "http://203.0.113.10/gbranch/branch/getzone";
	}

	private void OnEvent_ForwardSheetLoadFinished(ForwardContent kLoadedContent)
	{
		// Looks up the entry for this build's version; a null result means no redirection applies,
		// and the notice check runs against the current server.
		ConnectionProperty connectionPropertyByVersion = kLoadedContent.GetConnectionPropertyByVersion(BuildVersion.GetVersion());
		if (connectionPropertyByVersion != null)
		{
			SERVER_TYPE targetServerType = ForwardContent.ConvValidateTypeToServerType(connectionPropertyByVersion.enServer);
			// Redirection is skipped when the target equals the current server, or when the entry
			// disables forwarding for the running iOS or Android device; on any other runtime
			// platform a differing target is always followed.
			if (targetServerType == Singleton<GameManager>.instance.CurServerType || (Application.platform == RuntimePlatform.IPhonePlayer && !connectionPropertyByVersion.bForwardIOS) || (Application.platform == RuntimePlatform.Android && !connectionPropertyByVersion.bForwardAOS))
			{
				bFinishedRedirection = true;
				StartCoroutine(UrgentNotice());
				return;
			}
			// Switching the server type first makes GetBranchURL, and the branch handling in
			// OnEvent_AdjustConnectionInfo, work against the target server.
			Singleton<GameManager>.instance.CurServerType = targetServerType;
			DradevoManager.GetGlobalServerInfo(GetBranchURL(targetServerType), delegate(bool bSuccess, string strValue)
			{
				OnEvent_AdjustConnectionInfo(bSuccess, strValue);
				if (!bSuccess)
				{
					return;
				}
				StartCoroutine(UrgentNotice());
			});
		}
		else
		{
			bFinishedRedirection = true;
			StartCoroutine(UrgentNotice());
		}
	}

	/// <summary>
	/// Copies the lookup JSON into NetworkMessenger's static fields, which later steps read:
	/// UrgentNotice uses WelmezaSys and RedirectConnection uses the CDN fields.
	/// </summary>
	private void OnEvent_AdjustConnectionInfo(bool bSuccess, string strValue)
	{
		Debug.Log("<== Request Global Server : success =" + bSuccess + ", stringValue =" + strValue);
		Debug.Log("MCC =" + DradevoManager.GetMCC() + "Device Id = " + DradevoManager.GetDeviceId() + "Language = " + DradevoManager.GetCurrentLanguage());
		try
		{
			if (!bSuccess)
			{
				// Throwing sends a failed lookup into the same catch and popup as a malformed
				// reply.
				throw new Exception("Global server lookup failed");
			}
			JSONNode json = JSON.Parse(strValue);
			NetworkMessenger.WelmezaSys = json["sys"];
			NetworkMessenger.WelmezaBill = json["bill"];
			NetworkMessenger.WelmezaAccount = json["account"];
			NetworkMessenger.WelmezaContent = json["content"];
			NetworkMessenger.WelmezaPush = json["push"];
			// Only branch server types take game and CDN endpoints from the reply; other types
			// keep their existing NetworkMessenger addresses and only the service URLs above
			// change.
			if (Singleton<GameManager>.instance.CurServerType == SERVER_TYPE.WELMEZA_BRANCH_QA_SERVER || Singleton<GameManager>.instance.CurServerType == SERVER_TYPE.WELMEZA_BRANCH_REV_SERVER || Singleton<GameManager>.instance.CurServerType == SERVER_TYPE.WELMEZA_BRANCH_LIVE_KOREA_SERVER || Singleton<GameManager>.instance.CurServerType == SERVER_TYPE.WELMEZA_BRANCH_LIVE_GLOBAL_SERVER)
			{
				string strServerAddress = json["game_server"];
				Debug.Log("str1 = " + strServerAddress);
				strServerAddress = strServerAddress.Replace("http://", string.Empty);
				string[] gameServerParts = strServerAddress.Split(':');
				for (int i = 0; i < gameServerParts.Length; i++)
				{
					Debug.Log("str1 list : " + i + " : " + gameServerParts[i]);
				}
				strServerAddress = json["game_cdn"];
				Debug.Log("str2 = " + strServerAddress);
				string[] cdnParts = strServerAddress.Split(':');
				for (int j = 0; j < cdnParts.Length; j++)
				{
					Debug.Log("str2 list : " + j + " : " + cdnParts[j]);
				}
				// Both values need a port after a colon; without one, index 1 is out of range and
				// the exception lands in the catch and popup below.
				NetworkMessenger.IPAddress = gameServerParts[0];
				NetworkMessenger.Port = gameServerParts[1];
				NetworkMessenger.WebsocketAddress = gameServerParts[0];
				NetworkMessenger.WebsocketPort = gameServerParts[1];
				NetworkMessenger.CDNAddress = cdnParts[0];
				NetworkMessenger.CDNPort = cdnParts[1];
				NetworkMessenger.GuestBookAddress = gameServerParts[0];
				// The guest book reuses the game server host with a fixed port.
				NetworkMessenger.GuestBookPort = "8032";
				NetworkMessenger.SetServerPath(Singleton<GameManager>.instance.CurServerType);
			}
		}
		catch (Exception ex)
		{
			Debug.LogWarning("GetGlobalServerInfo error : " + strValue);
			Debug.LogError("Logo Start Error = " + ex.Message);
			if (!Singleton<GameManager>.instance.PopupManager.ShowMessageByCode("__expired_session", null, null, null, true))
			{
				Singleton<GameManager>.instance.PopupManager.ShowMessageByBaseNetworkError("Unable to connect to servers.\nPlease check your network status\nand try again.", "Connection failure");
			}
		}
	}

	private void SetLogo()
	{
		// Korean, English and any unlisted language share index 1; Japanese uses 2 and Chinese 3.
		switch (Singleton<GameManager>.instance.CurLanguageType)
		{
		case LANGUAGE_TYPE.KOR:
		case LANGUAGE_TYPE.ENG:
			LogoImage.mainTexture = Resources.Load(LogoTexturePathArray[1]) as Texture;
			break;
		case LANGUAGE_TYPE.JPN:
			LogoImage.mainTexture = Resources.Load(LogoTexturePathArray[2]) as Texture;
			break;
		case LANGUAGE_TYPE.CHN:
			LogoImage.mainTexture = Resources.Load(LogoTexturePathArray[3]) as Texture;
			break;
		default:
			LogoImage.mainTexture = Resources.Load(LogoTexturePathArray[1]) as Texture;
			break;
		}
	}

	private IEnumerator UrgentNotice()
	{
		// Skips the notice request only when GameManager has both the log condition and the pass
		// flag set, and goes straight to client login.
		if (Singleton<GameManager>.instance.CheckCondition(GameManager.GameCondition.CONDITION_SHOW_LOG) && Singleton<GameManager>.instance.bPassUrgentNotice)
		{
			ClientLoginReq();
		}
		else
		{
			// The query is built from the system service URL, the game code, and the SDK's MCC and
			// language.
			string url = NetworkMessenger.WelmezaSys + "/urgent-notice/info?gcode=" + NetworkMessenger.GameCode + "&mcc=" + DradevoManager.GetMCC() + "&lan=" + DradevoManager.GetCurrentLanguage();
			WWW www = new WWW(url);
			// Yielding the WWW suspends the coroutine until the request finishes.
			yield return www;
			if (www.error == null)
			{
				JSONNode root = JSON.Parse(www.text);
				string strTitle = "Error";
				string strContent = "Error Notice";
				string strUrl = string.Empty;
				// Status 0 means no notice was returned. Error code -700 lets startup continue
				// with client login; any other code shows the error type in a popup. strUrl stays
				// empty on that path, so its button only quits.
				if ("0" == root["status"].Value)
				{
					if ("-700" == root["error"]["errorCode"].Value)
					{
						ClientLoginReq();
					}
					else
					{
						try
						{
							strContent = root["error"]["errorType"].Value;
						}
						catch (Exception ex)
						{
							// A failure while reading the field is appended to the default text,
							// so the popup still opens.
							strContent += ex.Message;
						}
						PopupData popupdata = new PopupData();
						popupdata.title = strTitle;
						popupdata.message = strContent;
						popupdata.buttonDic.Add(strOK, delegate
						{
							if (!string.IsNullOrEmpty(strUrl))
							{
								Application.OpenURL(strUrl);
							}
							Application.Quit();
						});
						Singleton<GameManager>.instance.PopupManager.OpenPopup(popupdata, false, true);
					}
				}
				else
				{
					// Any other status is treated as an active notice. Its title, content and
					// optional link fill the popup, and the button opens the link when one is
					// present and then quits, so this path never reaches client login.
					try
					{
						strTitle = root["result"]["info"]["title"].Value;
						strContent = root["result"]["info"]["content"].Value;
						strUrl = root["result"]["info"]["url"].Value;
					}
					catch (Exception ex)
					{
						strContent += ex.Message;
					}
					PopupData popupdata = new PopupData();
					popupdata.title = strTitle;
					popupdata.message = strContent;
					popupdata.buttonDic.Add(strOK, delegate
					{
						if (!string.IsNullOrEmpty(strUrl))
						{
							Application.OpenURL(strUrl);
						}
						Application.Quit();
					});
					Singleton<GameManager>.instance.PopupManager.OpenPopup(popupdata, false, true);
				}
				// The button delegate uses only the captured strings, not the request, so
				// disposing here doesn't affect the popup.
				www.Dispose();
			}
			else
			{
				Debug.LogWarning("UrgentNotice error : ");
				bool isCode = Singleton<GameManager>.instance.PopupManager.ShowMessageByCode("__expired_session", null, null, null, true);
				if (!isCode)
				{
					Singleton<GameManager>.instance.PopupManager.ShowMessageByBaseNetworkError("Unable to connect to servers.\nPlease check your network status\nand try again.", "Connection failure");
				}
			}
		}
	}

	/// <summary>
	/// Platform is set only for the two SDK platform types, and market only for Play Store (1) and
	/// App Store (2); other values leave those fields at their defaults. The stored crash log is
	/// sent as the error field.
	/// </summary>
	private void ClientLoginReq()
	{
		EFClientLogin.Req req = new EFClientLogin.Req();
		req.appId = "YOUR_APP_ID";
		req.appSecretKey = "0000";
		req.clientVersion = BuildVersion.GetVersionByClientLoginReq();
		req.os = SystemInfo.operatingSystem;
		req.deviceId = SystemInfo.deviceUniqueIdentifier;
		if (Singleton<GameManager>.instance.CurPlatformType == SDK_PLATFORM_TYPE.PRIVITIA)
		{
			req.platform = "privitia";
		}
		else if (Singleton<GameManager>.instance.CurPlatformType == SDK_PLATFORM_TYPE.WELMEZA)
		{
			req.platform = "welmeza";
		}
		switch (Singleton<GameManager>.instance.CurMarketType)
		{
		case MARKET_TYPE.PlayStore:
			req.market = 1;
			break;
		case MARKET_TYPE.AppStore:
			req.market = 2;
			break;
		}
		req.error = Util.GetCrashLog();
		req.SetCallBack(ClientLoginCallback);
		// Sent to the game HTTP server; the reply arrives in ClientLoginCallback.
		Singleton<GameManager>.instance.NetworkManager.Send(NetworkManager.HTTPServerType.ServerType_Game, req);
	}

	private void ClientLoginCallback(string data)
	{
		Debug.Log("ClientLogin : " + data);
		EFClientLogin.Ack ack = NJson.Decode<EFClientLogin.Ack>(data);
		// Flag 1 opens the version popup with the reply's redirect value and leaves bClientLogin
		// false, so Update never moves on to login or loading. Any other flag stores the session
		// key and versions, then marks client login done.
		if (ack.flag == 1)
		{
			Singleton<GameManager>.instance.PopupManager.ShowMessageByDifferentClientVersion(strUpdateMessage, "VERSION", ack.redirect);
		}
		else
		{
			Singleton<GameManager>.instance.NetdataManager.SetSessionKey(ack.appSessionKey);
			Singleton<GameManager>.instance.NetdataManager.SetService(ack.service);
			Singleton<GameManager>.instance.NetdataManager.SetServerGroupVersion(ack.serverGroupVersion);
			Singleton<GameManager>.instance.NetdataManager.SetEventVersion(ack.eventVersion);
			Singleton<GameManager>.instance.NetdataManager.SetDataVersion(ack.dataVersion);
			ClientLoginEnd();
		}
	}

	private void ClientLoginEnd()
	{
		bClientLogin = true;
	}

	/// <summary>
	/// Retries PlatformLogin only while a failed step has armed the prompt, and disarms it first so
	/// repeat calls during the retry are ignored.
	/// </summary>
	public void BackImageClick()
	{
		if (bInputLogin)
		{
			ResetInputLogin();
			PlatformLogin();
		}
	}

	private void SetInputLogin()
	{
		bInputLogin = true;
		// The language enum value doubles as the array index.
		int languageIndex = (int)Util.GetLanguage();
		if (languageIndex < strInputStrings.Length)
		{
			InputLabel.text = strInputStrings[languageIndex];
		}
	}

	private void ResetInputLogin()
	{
		bInputLogin = false;
		InputLabel.text = string.Empty;
	}

	/// <summary>
	/// Timeline measured from StartTime on the Welmeza platform: the first logo group shows for
	/// LogoLoadTime, fades out over FadeOutTime, then the second group fades in over FadeInTime.
	/// With 2.5, 0.5 and 0.5 the fade-out runs from 2.5 to 3.0 seconds and the fade-in from 3.0 to
	/// 3.5. Login and loading are only considered after that, and only once the client login reply
	/// has arrived.
	/// </summary>
	private void Update()
	{
		// Nothing happens until LogoLoadTime has passed. Both fade branches require the Welmeza
		// platform, so on other platforms the chain drops straight to the login check.
		if (Time.time - StartTime > LogoLoadTime)
		{
			if (Time.time - StartTime < LogoLoadTime + FadeOutTime && Singleton<GameManager>.instance.CurPlatformType == SDK_PLATFORM_TYPE.WELMEZA)
			{
				UITexture[] priviTiaTextures = PriviTiaGroup.GetComponentsInChildren<UITexture>(true);
				foreach (UITexture texture in priviTiaTextures)
				{
					// Alpha falls linearly from 1 to 0; with the defaults, at 2.75 seconds it is 1
					// - 0.25 / 0.5 = 0.5.
					texture.alpha = 1f - (Time.time - StartTime - LogoLoadTime) / FadeOutTime;
				}
			}
			else if (Time.time - StartTime < LogoLoadTime + FadeOutTime + FadeInTime && Singleton<GameManager>.instance.CurPlatformType == SDK_PLATFORM_TYPE.WELMEZA)
			{
				// The groups swap on the first frame of this window; the activeSelf checks stop
				// later frames from toggling them again.
				if (PriviTiaGroup.activeSelf)
				{
					PriviTiaGroup.SetActive(false);
				}
				if (!LastdragonGroup.activeSelf)
				{
					LastdragonGroup.SetActive(true);
				}
				UITexture[] lastdragonTextures = LastdragonGroup.GetComponentsInChildren<UITexture>(true);
				foreach (UITexture texture in lastdragonTextures)
				{
					// Alpha rises from 0 to 1; with the defaults, at 3.25 seconds it is (3.25 -
					// 2.5 - 0.5) / 0.5 = 0.5.
					texture.alpha = (Time.time - StartTime - LogoLoadTime - FadeOutTime) / FadeInTime;
				}
			}
			else if (bClientLogin && !bLoadReq)
			{
				if (Singleton<GameManager>.instance.CurPlatformType == SDK_PLATFORM_TYPE.WELMEZA)
				{
					// bLoadReq is set before PlatformLogin so this branch runs once; from here on,
					// SDK callbacks drive progress instead of Update.
					bLoadReq = true;
					Debug.Log("DradevoSessionManager.hasAccount : " + DradevoSessionManager.hasAccount());
					Debug.Log("Social.localUser.authenticateds : " + Social.localUser.authenticated);
					if (!bUpdatePlatformLogin)
					{
						bUpdatePlatformLogin = true;
						PlatformLogin();
					}
				}
				else
				{
					// Platforms other than Welmeza skip SDK login and load as soon as client login
					// completes.
					LoadNextLevel();
					bLoadReq = true;
				}
			}
		}
	}

	/// <summary>
	/// Reserves the game-loading state with the login panel and the table-load type, then loads the
	/// GameLoading scene; the bLoadFirst guard stops a second call from loading again.
	/// </summary>
	private void LoadNextLevel()
	{
		Debug.Log("LoadNextLevel : " + strLog);
		if (!bLoadFirst)
		{
			bLoadFirst = true;
			Singleton<GameManager>.instance.AppStateManager.SetReserve(AppStateManager.APP_STATE.APP_STATE_GAMELOADING, "Login", UI_PANEL.LOGIN_PANEL, GameLoadingPanel.LoadType.TYPE_TABLE_LOAD);
			Singleton<GameManager>.instance.SceneManager.LoadLevel("GameLoading");
		}
		else
		{
			Debug.LogWarning(" Already Call LoadNextLevel = ");
			Util.AddCrashLog("LoadNextLevel : Already Call LoadNextLevel data = " + strLog);
		}
	}

	/// <summary>
	/// With no open session, a first-time user sees the click-wrap screen and then logs in with
	/// GOOGLE_PLUS, while a returning user logs in with NONE. With a session already open, it goes
	/// to ProfileInit when no local user is loaded, or to PushInit when one is.
	/// </summary>
	private void PlatformLogin()
	{
		strLog += "Start PlatformLogin";
		if (!DradevoSessionManager.isOpened())
		{
			strLog += "DradevoSessionManager.isOpened() is false";
			AuthType authType = AuthType.GUEST;
			if (!DradevoSessionManager.isAlreadyLogin())
			{
				authType = AuthType.GOOGLE_PLUS;
				DradevoSessionManager.ShowClickWrap(delegate
				{
					Debug.Log("WelmezaSDKLogin : " + authType);
					WelmezaSDKLogin(authType);
				});
			}
			else
			{
				authType = AuthType.NONE;
				Debug.Log("WelmezaSDKLogin : " + authType);
				WelmezaSDKLogin(authType);
			}
		}
		else
		{
			strLog += "DradevoSessionManager.isOpened() is true";
			if (DradevoUser.Instance.LocalUser == null)
			{
				ProfileInit();
			}
			else
			{
				PushInit();
			}
		}
	}

	/// <summary>
	/// Open or reissued sessions continue to ProfileInit; some failures fall back to a guest login,
	/// and the rest either stop or arm the retry prompt.
	/// </summary>
	private void WelmezaSDKLogin(AuthType authType)
	{
		Debug.Log("==> Login " + authType);
		strLog = strLog + "==> Login " + authType;
		// Set inside the callback when an error code allows the guest fallback below.
		bool bGuestLogin = false;
		DradevoSessionManager.Login(authType, delegate(SessionState state, DradevoException exception)
		{
			Debug.Log("<== Login :: authType =" + authType + ", state =" + state + ", exception =" + exception);
			strLog = strLog + "<== Login :: authType =" + authType + ", state =" + state + ", exception =" + exception;
			if (state == SessionState.OPEN || state == SessionState.TOKEN_REISSUED)
			{
				Debug.Log("Session Open!!!");
				ProfileInit();
			}
			else
			{
				if (exception != null)
				{
					Debug.Log("Login Exception error :: code =" + exception.getErrorCode() + ", errorMessage =" + exception.getErrorMessage());
					strLog = strLog + "Login Exception error :: code =" + exception.getErrorCode() + ", errorMessage =" + exception.getErrorMessage();
					// If the expired-session message is shown, the code checks below are skipped,
					// but the guest fallback check still runs.
					if (!Singleton<GameManager>.instance.PopupManager.ShowMessageByCode("__expired_session", null, null, null, true))
					{
						// Connection-class errors (400, 401, 404, or -1000 down to -1020) show a
						// network error popup and end the chain, with no fallback and no retry
						// prompt.
						if (exception.getErrorCode() == 400 || exception.getErrorCode() == 401 || exception.getErrorCode() == 404 || (exception.getErrorCode() <= -1000 && exception.getErrorCode() >= -1020))
						{
							Singleton<GameManager>.instance.PopupManager.ShowMessageByBaseNetworkError(exception.getErrorMessage(), "Dradevo Login Fail (" + exception.getErrorCode() + ")");
							return;
						}
						// Code -11 shows nothing and moves on to the fallback check below.
						if (exception.getErrorCode() != -11)
						{
							if (exception.getErrorCode() == -500)
							{
								bGuestLogin = true;
							}
							else if (exception.getErrorCode() == -501 || exception.getErrorCode() == -305 || exception.getErrorCode() == -306)
							{
								// For -501, -305 and -306, only a failed GOOGLE_PLUS login falls
								// back to guest; after a NONE login these codes end the chain
								// silently, without arming the retry prompt.
								if (authType == AuthType.GOOGLE_PLUS)
								{
									bGuestLogin = true;
								}
								else
								{
									if (exception.getErrorCode() == -501)
									{
										return;
									}
									if (exception.getErrorCode() == -305)
									{
										return;
									}
									if (exception.getErrorCode() == -306)
									{
										return;
									}
								}
							}
							else
							{
								// Any other code shows the SDK's message and then goes on to the
								// fallback check.
								Singleton<GameManager>.instance.PopupManager.ShowMessage(exception.getErrorMessage(), "Dradevo Login Fail (" + exception.getErrorCode() + ")");
							}
						}
					}
				}
				// A failed GOOGLE_PLUS login is retried as guest even without a matching code.
				// Example: GOOGLE_PLUS failing with -11 reaches here with bGuestLogin false and
				// still retries as guest; NONE failing with -500 retries as guest through
				// bGuestLogin.
				if (authType == AuthType.GOOGLE_PLUS || bGuestLogin)
				{
					// authType is the captured parameter, so the guest callback's log lines report
					// GUEST.
					authType = AuthType.GUEST;
					DradevoSessionManager.Login(authType, delegate(SessionState guestloginstate, DradevoException guestloginexception)
					{
						Debug.Log("<== Login :: authType =" + authType + ", state =" + guestloginstate + ", exception =" + guestloginexception);
						strLog = strLog + "<== Login :: authType =" + authType + ", state =" + guestloginstate + ", exception =" + guestloginexception;
						// Unlike the first login, only OPEN counts as success here; TOKEN_REISSUED
						// follows the failure path.
						if (guestloginstate == SessionState.OPEN)
						{
							Debug.Log("Session Open!!!");
							ProfileInit();
						}
						else
						{
							if (guestloginexception != null)
							{
								Debug.Log("Login Exception error :: code =" + guestloginexception.getErrorCode() + ", errorMessage =" + guestloginexception.getErrorMessage());
								strLog = strLog + "Login Exception error :: code =" + guestloginexception.getErrorCode() + ", errorMessage =" + guestloginexception.getErrorMessage();
								if (!Singleton<GameManager>.instance.PopupManager.ShowMessageByCode("__expired_session", null, null, null, true))
								{
									// Connection-class errors end the chain and the four fallback
									// codes show nothing; any other code shows the message, and
									// then the retry prompt is armed if loading hasn't started.
									if (guestloginexception.getErrorCode() == 400 || guestloginexception.getErrorCode() == 401 || guestloginexception.getErrorCode() == 404 || (guestloginexception.getErrorCode() <= -1000 && guestloginexception.getErrorCode() >= -1020))
									{
										Singleton<GameManager>.instance.PopupManager.ShowMessageByBaseNetworkError(guestloginexception.getErrorMessage(), "Dradevo Login Fail (" + guestloginexception.getErrorCode() + ")");
										return;
									}
									else if (guestloginexception.getErrorCode() != -500 && guestloginexception.getErrorCode() != -501 && guestloginexception.getErrorCode() != -305 && guestloginexception.getErrorCode() != -306)
									{
										Singleton<GameManager>.instance.PopupManager.ShowMessage(guestloginexception.getErrorMessage(), "Dradevo Login Fail (" + guestloginexception.getErrorCode() + ")");
									}
								}
							}
							Debug.Log("Login::bLoadFirst state =" + bLoadFirst);
							strLog = strLog + "Login::bLoadFirst state =" + bLoadFirst;
							if (!bLoadFirst)
							{
								SetInputLogin();
							}
						}
					});
				}
				else
				{
					Debug.Log("Login::bLoadFirst state =" + bLoadFirst);
					strLog = strLog + "Login::bLoadFirst state =" + bLoadFirst;
					// Failures that don't fall back to guest arm the retry prompt, unless loading
					// has already begun.
					if (!bLoadFirst)
					{
						SetInputLogin();
					}
				}
			}
		});
	}

	/// <summary>
	/// Success continues to PushInit; failure arms the retry prompt if loading hasn't started.
	/// </summary>
	private void ProfileInit()
	{
		Debug.Log("==> Profile");
		strLog += "==> Profile";
		DradevoSessionManager.GetProfile(delegate(bool success, DradevoException exception)
		{
			Debug.Log("<== Profile : success =" + success + ", exception =" + exception);
			strLog = strLog + "<== Profile : success =" + success + ", exception =" + exception;
			if (success)
			{
				Debug.Log("User Key = " + DradevoUser.Instance.LocalUser.userKey);
				PushInit();
			}
			else
			{
				if (exception != null)
				{
					Debug.Log("GetProfile Exception error :: code =" + exception.getErrorCode() + ", errorMessage =" + exception.getErrorMessage());
					strLog = strLog + "GetProfile Exception error :: code =" + exception.getErrorCode() + ", errorMessage =" + exception.getErrorMessage();
				}
				Debug.Log("GetProfile::bLoadFirst state =" + bLoadFirst);
				strLog = strLog + "GetProfile::bLoadFirst state =" + bLoadFirst;
				if (!bLoadFirst)
				{
					SetInputLogin();
				}
			}
		});
	}

	/// <summary>
	/// Appends start and end markers for push setup and token registration to strLog, then
	/// continues to in-app setup.
	/// </summary>
	private void PushInit()
	{
		Debug.Log("PushInit Start");
		strLog += "PushInit Start";
		Debug.Log("PushInit End");
		strLog += "PushInit End";
		Debug.Log("RegisterPushToken Start");
		strLog += "RegisterPushToken Start";
		Debug.Log("RegisterPushToken End");
		strLog += "RegisterPushToken End";
		InAppInit();
	}

	/// <summary>
	/// A null local user returns before setup and before LoadNextLevel. Otherwise billing setup
	/// starts with the user's key, the result is stored in IsInAppInitSucceed, and loading proceeds
	/// either way.
	/// </summary>
	private void InAppInit()
	{
		LocalUser localUser = DradevoUser.Instance.LocalUser;
		if (localUser == null)
		{
			Debug.LogError("DradevoUser.Instance.LocalUser is null!!");
			return;
		}
		string strUserKey = localUser.userKey.ToString();
		Debug.Log("user Key2 = " + strUserKey);
		Debug.Log("==> InAppInit");
		strLog += "==> InAppInit";
		DradevoInAppManager.StartSetup(strUserKey, delegate(bool InAppSuccess, DradevoException InAppException)
		{
			Debug.Log("<== InAppInit :: InAppSuccess =" + InAppSuccess + ", InAppException =" + InAppException);
			strLog = strLog + "<== InAppInit :: InAppSuccess =" + InAppSuccess + ", InAppException =" + InAppException;
			if (InAppSuccess)
			{
				Singleton<GameManager>.instance.IsInAppInitSucceed = true;
				Debug.Log("Success Start Billing Service");
			}
			else
			{
				if (InAppException != null)
				{
					Debug.Log("InAppException error :: code =" + InAppException.getErrorCode() + ", errorMessage =" + InAppException.getErrorMessage());
				}
				Singleton<GameManager>.instance.IsInAppInitSucceed = false;
			}
			// Loading does not depend on billing success.
			LoadNextLevel();
		});
		Debug.Log("IAP StartSetup End");
		strLog += "IAP StartSetup End";
	}

	/// <summary>
	/// Escape does nothing until the automatic platform login has started; after that it hides the
	/// Dradevo start screen, shows the ending popup and arms the tap-to-retry prompt.
	/// </summary>
	public override void OnEscape()
	{
		base.OnEscape();
		if (!bUpdatePlatformLogin)
		{
			return;
		}
		DradevoSessionManager.HideDradevoStart();
		Singleton<GameManager>.instance.UIManager.ShowPanel(UI_PANEL.ENDING_POPUP_PANEL);
		SetInputLogin();
	}
}
