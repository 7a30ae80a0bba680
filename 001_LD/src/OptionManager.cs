/*
 * Keeps the player's sound, push, graphics, frame-rate display and vibration settings, writing
 * each change to PlayerPrefs and applying it to the sound manager, the notification scheduler,
 * Unity quality settings or the game server. LoadEnvironmentSetting reads the stored values back
 * into the public fields, and the static ApplyLevelQualityOptions then applies the current graphic
 * level to the scene. The setters store 1 for on and 0 for off.
 */
using UnityEngine;

public class OptionManager
{
	public enum GraphicLevel
	{
		Level_Low,
		Level_Mid,
		Level_High
	}

	/// <summary>
	/// Starts at Mid; LoadEnvironmentSetting uses the current field values as fallbacks, so these
	/// initial values apply until something has been saved.
	/// </summary>
	public GraphicLevel enGraphicLevel = GraphicLevel.Level_Mid;

	// 배경음
	public bool bBGMStatus = true;

	// 환경음
	public bool bEFXSoundStatus = true;

	// 푸시
	public bool bPushStatus = true;
	
	/// <summary>
	/// Prefixed to every PlayerPrefs key in this class except the frame-rate key.
	/// </summary>
	public string strPrefsPrefix = "OptionManager_";

	/// <summary>
	/// 전체 배경음에 대한 온/오프 설정
	/// </summary>
	/// <param name="frag"></param>
	public void SetBGMOnOFF(bool frag)
	{
		bBGMStatus = frag;
		// The stored flag means "on", but SoundManager takes a mute flag, so the value is negated
		// before being passed on.
		PlayerPrefs.SetInt(strPrefsPrefix + "bBGMStatus", bBGMStatus ? 1 : 0);

		Singleton<SoundManager>.instance.SetMuteBGMSound(!bBGMStatus);
	}

	/// <summary>
	/// 전체 효과음에 대한 온/오프 설정
	/// </summary>
	/// <param name="frag"></param>
	public void SetEffectSoundOnOFF(bool frag)
	{
		bEFXSoundStatus = frag;
		PlayerPrefs.SetInt(strPrefsPrefix + "bEFXSoundStatus", bEFXSoundStatus ? 1 : 0);

		Singleton<SoundManager>.instance.SetMuteInstantSound(!bEFXSoundStatus);
	}

    public void SetPushOnOFF(bool frag)
    {
        bPushStatus = frag;
        // Compares against the stored value (default 1) rather than the field, because the field
        // has already been overwritten above.
        bool bBackupStatus = PlayerPrefs.GetInt(strPrefsPrefix + "bPushStatus", 1) == 1 ? true : false; 

        // When nothing changed, the method returns before rescheduling notifications, showing the
        // popup or telling the server; the field has still been set.
        if (bBackupStatus == bPushStatus)
            return;

        PlayerPrefs.SetInt(strPrefsPrefix + "bPushStatus", bPushStatus ? 1 : 0);

        if (frag)
        {
            // 2.1 푸시 ON 일때 로컬 푸시 설정하는 부분
            Singleton<GameManager>.instance.NetdataManager.SetLocalPushEnergy();
            Singleton<GameManager>.instance.NetdataManager.SetLocalPushTraining();
            Singleton<GameManager>.instance.NetdataManager.SetLocalPushJewelTree();

            // The VIP notification is only scheduled when its remaining time is positive.
            int iSecond = (int)Singleton<GameManager>.instance.NetdataManager.GetVipInfoLeftTime(9);

            if (iSecond > 0)
                Util.SetNoti(TableManager.ParseUICode("Local_Push_Title_4", true), TableManager.ParseUICode("Local_Push_Desc_4", true), iSecond, 2);

            // 3. 복귀 푸시
            int totalSecond = (int)TableManager.GetFixCByParameter("LOGIN_PUSH_TERM").Value * 24 * 60 * 60;
            Util.SetNoti(TableManager.ParseUICode("Local_Push_Title_3", true), TableManager.ParseUICode("Local_Push_Desc_3", true), totalSecond, 3);

            Singleton<GameManager>.instance.PopupManager.ShowMessageByCode("Push_Change_On", new object[]{Util.ParseDateTimeYMD(System.DateTime.Now)});
        }
        else
        {
            // Turning push off cancels each notification ID in turn and then clears the app badge.
            Util.RemoveNoti(1);
            Util.RemoveNoti(2);
            Util.RemoveNoti(3);
            Util.RemoveNoti(4);
            Util.RemoveNoti(6);

            // 2.1 배지 가리는 부분
            Util.RemoveAllBadge();

            Singleton<GameManager>.instance.PopupManager.ShowMessageByCode("Push_Change_Off", new object[]{Util.ParseDateTimeYMD(System.DateTime.Now)});
		}

        // The server is told only on this platform type; category is 1 for on and 0 for off.
        if(Singleton<GameManager>.instance.CurPlatformType == SDK_PLATFORM_TYPE.WELMEZA)
        {
            // 대항해시대 오리지널 서버에 전달
            LD.EFPushRecvSet.Req req = new LD.EFPushRecvSet.Req();
            req.category = (frag == true ? 1 : 0);
            req.SetLoading(3);
            Singleton<GameManager>.instance.NetworkManager.Send(NetworkManager.HTTPServerType.ServerType_Game, req, false);
        }
    }

	/// <summary>
	/// NGUIDebug 인터페이스에서 강제로 그래픽 옵션을 바꿨을 경우에 storage 까지 갱신한다.
	/// </summary>
	public void SetGraphicStep(int step)
	{
		// The step is cast without a range check: 0 is Low, 1 Mid, 2 High.
		enGraphicLevel = (GraphicLevel)step;
		PlayerPrefs.SetInt(strPrefsPrefix + "enGraphicLevel", step);
	}

	public void SetFPS(bool bSet)
	{
		// The key has no prefix, and GetFPS defaults to 0, so the display is off until it is set.
		PlayerPrefs.SetInt("SetFPS", bSet ? 1 : 0);
	}

	public bool GetFPS()
	{
		return PlayerPrefs.GetInt("SetFPS", 0) == 1 ? true : false;
	}

	/// <summary>
	/// 현재 그래픽 설정으로 추가 설정값 셋팅
	/// </summary>
	public static void ApplyLevelQualityOptions(bool bForceEnableFog = false)
	{
		// 캐릭터 사진 촬영 에셋에 포그 옵션이 설정되면서 다음번 실행때 포그가 켜지는 문제가 발생한다.
		// bForceEnableFog 여부를 추가하여, Photo 촬영 씬 진입이 아닐때만 강제로 True 하도록 변경
		
		RenderSettings.fog = bForceEnableFog || (int)Singleton<GameManager>.instance.OptionManager.enGraphicLevel >= (int)OptionManager.GraphicLevel.Level_Mid ? true : false;

		// Fog, set just above, is on for Mid and High or whenever it is forced; the texture limit
		// is reset first so that a Low setting from an earlier call does not carry over.
		QualitySettings.masterTextureLimit = 0;

		if (Singleton<GameManager>.instance.OptionManager.enGraphicLevel == OptionManager.GraphicLevel.Level_Low)
		{
			// A limit of 1 makes Unity drop the top mip level, so textures load at half
			// resolution; Low also turns off the level_eff object and the camera vignette if they
			// exist.
			QualitySettings.masterTextureLimit = 1;
			
			GameObject obj = GameObject.Find("level_eff");
			if(obj != null)
            {
				obj.SetActive(false);
			}
			
			//카메라 최적화 셋팅
			var vignette = Object.FindObjectOfType<IPS_Vignette>();
			if (vignette != null)
			{
				vignette.enabled = false;
			}
			
		}
	}

	/// <summary>
	/// 게임 클리어 진동
	/// </summary>
	/// <param name="bOnOff"></param>
	public void SetGameEndVibrate(bool bOnOff)
	{
		// This value goes through NetdataManager rather than PlayerPrefs; GetGameEndVibrate
		// defaults to 1, so vibration is on until turned off.
		Singleton<GameManager>.instance.NetdataManager.SetPlayerPref("SetGameEndVibrate", bOnOff == true ? 1 : 0);
	}

	public bool GetGameEndVibrate()
	{
		return Singleton<GameManager>.instance.NetdataManager.GetPlayerPref("SetGameEndVibrate", 1) == 1 ? true : false;
	}

	public void GameEndVibrate()
	{
		if (GetGameEndVibrate() == true)
		{
			Handheld.Vibrate();
		}
	}

	/// <summary>
	/// 환경설정값 로딩
	/// </summary>
	public void LoadEnvironmentSetting()
	{
		// Each value falls back to the current field, so on a first run the field initializers are
		// kept.
		bBGMStatus = PlayerPrefs.GetInt(strPrefsPrefix + "bBGMStatus", bBGMStatus ? 1 : 0) == 1 ? true : false;
		bEFXSoundStatus = PlayerPrefs.GetInt(strPrefsPrefix + "bEFXSoundStatus", bEFXSoundStatus ? 1 : 0) == 1 ? true : false;
		bPushStatus = PlayerPrefs.GetInt(strPrefsPrefix + "bPushStatus", bPushStatus ? 1 : 0) == 1 ? true : false;
		enGraphicLevel = (GraphicLevel)PlayerPrefs.GetInt(strPrefsPrefix + "enGraphicLevel", (int)enGraphicLevel);
		// Saves the loaded level back through SetGraphicStep, so that even a default level ends up
		// stored.
		SetGraphicStep((int)enGraphicLevel);
	}
}
