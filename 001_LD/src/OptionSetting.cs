using UnityEngine;
using System;
using Priority_Queue;
using LD;

public class OptionSetting : MonoBehaviour {
	public GameObject		 	GameInfoButton;
	public GameObject		 	GameOptionButton;
	public GameObject			GameOptionGroup;
	
	public UIPopupList 			languagePopupList;
	public GameObject		 	GameInfoGroup;
	public UISprite				WebCheckSprite;

	private float LastUpdateTime = 0f;

	#region 초기 셋팅 값
	public OptionManager.GraphicLevel	enGraphicLevel = OptionManager.GraphicLevel.Level_High;
	public bool 				bBGMStatus = true;
	public bool 				bEFXSoundStatus = true;
	public bool 				bPushStatus = true;
	public bool 				bGameEndVibrate = true;
	#endregion

	// Use this for initialization
	void Start () {
		GroupInit();
		GameOptionGroup.SetActive(true);

		// 게임 중에 옵션을 들어왔을때
		// 정보 탭은 못들어소고 옵션만 나오게 한다.
		if(Singleton<GameManager>.instance.UIManager.GetPanel(UI_PANEL.PAUSE_PANEL) != null) {
			GameOptionButton.collider.enabled = false;
			GameInfoButton.collider.enabled = false;
		}
	}

	void Update() {
		if(Time.time - LastUpdateTime > 1f) {
			LastUpdateTime = Time.time;
			if(Singleton<GameManager>.instance != null && Singleton<GameManager>.instance.NetworkManager != null && Singleton<GameManager>.instance.NetworkManager.networkMessenger != null) {
				WebCheckSprite.color = Singleton<GameManager>.instance.NetworkManager.networkMessenger.GetColorSocketState();
			}
		}
	}

/// <summary>
/// 옵션창 그룹의 초기 설정
/// </summary>
	private void GroupInit() {
		GameOptionGroup.SetActive(false);
		GameInfoGroup.SetActive(false);

		string[] languageTextArray = EnumUtility.GetEnumNamesToArray<LANGUAGE_TYPE>();
		if (!Singleton<GameManager>.instance.bGlobalLanguage) {
			languagePopupList.collider.enabled = false;
		}

		languagePopupList.Clear();
		for(int i = 0; i < languageTextArray.Length; i++) {
			languagePopupList.AddItem(
				Util.GetLanguageUIString(EnumUtility.GetEnumTypeByName<LANGUAGE_TYPE>(languageTextArray[i])));
		}

		startLanguageValue = Util.GetLanguageUIString(Util.GetLanguage());
		languagePopupList.value = Util.GetLanguageUIString(Util.GetLanguage());
		languagePopupList.onSelectionChange = PopupListChange;

		bBGMStatus = Singleton<GameManager>.instance.OptionManager.bBGMStatus;
		bEFXSoundStatus = Singleton<GameManager>.instance.OptionManager.bEFXSoundStatus;
		bPushStatus = Singleton<GameManager>.instance.OptionManager.bPushStatus;
		enGraphicLevel = Singleton<GameManager>.instance.OptionManager.enGraphicLevel;
		bGameEndVibrate = Singleton<GameManager>.instance.OptionManager.GetGameEndVibrate();

		EnableGameEndVibrate(bGameEndVibrate);
		EnableBGMSound(bBGMStatus);
		EnableEFXSound(bEFXSoundStatus);
		EnablePushEvent(bPushStatus);
		SetGraphicLevel((int)enGraphicLevel);
	}

/// <summary>
/// 게임 종료 진동 키고 끄기
/// </summary>
/// <param name="bEnable">If set to <c>true</c> b enable.</param>
	private void EnableGameEndVibrate(bool bEnable) {
		GameOptionGroup.transform.FindChild("GameOptionGroup/GameEndVibrateGroup/0").GetComponent<UIToggle>().Set(!bEnable);
		GameOptionGroup.transform.FindChild("GameOptionGroup/GameEndVibrateGroup/1").GetComponent<UIToggle>().Set(bEnable);
	}

/// <summary>
/// BGM 키고 끄기
/// </summary>
/// <param name="bEnable">If set to <c>true</c> b enable.</param>
	private void EnableBGMSound(bool bEnable) {
		GameOptionGroup.transform.FindChild("GameOptionGroup/BGMGroup/0").GetComponent<UIToggle>().Set(!bEnable);
		GameOptionGroup.transform.FindChild("GameOptionGroup/BGMGroup/1").GetComponent<UIToggle>().Set(bEnable);
	}
	
/// <summary>
/// 효과음 키고 끄기
/// </summary>
/// <param name="bEnable">If set to <c>true</c> b enable.</param>
	private void EnableEFXSound(bool bEnable) {
		GameOptionGroup.transform.FindChild("GameOptionGroup/EMGroup/0").GetComponent<UIToggle>().Set(!bEnable);
		GameOptionGroup.transform.FindChild("GameOptionGroup/EMGroup/1").GetComponent<UIToggle>().Set(bEnable);
	}
	
/// <summary>
/// 푸시 온오프
/// </summary>
/// <param name="bEnable">If set to <c>true</c> b enable.</param>
	private void EnablePushEvent(bool bEnable) {
		GameOptionGroup.transform.FindChild("GameOptionGroup/PushGroup/0").GetComponent<UIToggle>().Set(!bEnable);
		GameOptionGroup.transform.FindChild("GameOptionGroup/PushGroup/1").GetComponent<UIToggle>().Set(bEnable);

		// 게임 중에 옵션을 들어왔을때 색상 처리
		if(Singleton<GameManager>.instance.UIManager.GetPanel(UI_PANEL.BASE_GAME_PANEL) != null) {
			GameOptionGroup.transform.FindChild("GameOptionGroup/PushGroup/0").collider.enabled = false;
			GameOptionGroup.transform.FindChild("GameOptionGroup/PushGroup/1").collider.enabled = false;
			GameOptionGroup.transform.FindChild("GameOptionGroup/PushGroup/0/Background").GetComponent<UISprite>().color = (bEnable == true) ? new Color(0.5f, 0.5f, 0.5f, 0.5f) : Color.white;
			GameOptionGroup.transform.FindChild("GameOptionGroup/PushGroup/1/Background").GetComponent<UISprite>().color = (bEnable == false) ? new Color(0.5f, 0.5f, 0.5f, 0.5f) : Color.white;
		}
	}
	
/// <summary>
/// 그래픽 레벨
/// </summary>
/// <param name="iGraphicLevel">0 : High, 1 : Middle, 2 : Low</param>
	private void SetGraphicLevel(int iGraphicLevel) {
		GameOptionGroup.transform.FindChild("GraphicGroup/0").GetComponent<UIToggle>().Set(iGraphicLevel == 0 ? true : false);
		GameOptionGroup.transform.FindChild("GraphicGroup/1").GetComponent<UIToggle>().Set(iGraphicLevel == 1 ? true : false);
		GameOptionGroup.transform.FindChild("GraphicGroup/2").GetComponent<UIToggle>().Set(iGraphicLevel == 2 ? true : false);


		// 게임 중에 옵션을 들어왔을때 색상 처리
		if(Singleton<GameManager>.instance.UIManager.GetPanel(UI_PANEL.BASE_GAME_PANEL) != null) {
			GameOptionGroup.transform.FindChild("GraphicGroup/0").collider.enabled = false;
			GameOptionGroup.transform.FindChild("GraphicGroup/1").collider.enabled = false;
			GameOptionGroup.transform.FindChild("GraphicGroup/2").collider.enabled = false;
			GameOptionGroup.transform.FindChild("GraphicGroup/0/Background").GetComponent<UISprite>().color = (iGraphicLevel == 0) ? new Color(0.5f, 0.5f, 0.5f, 0.5f) : Color.white;
			GameOptionGroup.transform.FindChild("GraphicGroup/1/Background").GetComponent<UISprite>().color = (iGraphicLevel == 1) ? new Color(0.5f, 0.5f, 0.5f, 0.5f) : Color.white;
			GameOptionGroup.transform.FindChild("GraphicGroup/2/Background").GetComponent<UISprite>().color = (iGraphicLevel == 2) ? new Color(0.5f, 0.5f, 0.5f, 0.5f) : Color.white;
		}
	}

/// <summary>
/// 옵션창 탭 선택
/// </summary>
/// <param name="go">Go.</param>
	public void SelectTap(GameObject go) {
		GroupInit();
		
		switch(go.name) {
		case "GameOptionButton":
			GameOptionGroup.SetActive(true);
			break;

		case "GameInfoButton":
			GameInfoGroup.SetActive(true);
			break;
		}
	}

/// <summary>
/// 그래픽 세팅 선택
/// </summary>
/// <param name="go">Go.</param>
	public void SelectGraphicStep(GameObject go) {
		enGraphicLevel = (OptionManager.GraphicLevel)(int.Parse(go.name));
	}

/// <summary>
/// 게임 종료. 진동
/// </summary>
/// <param name="go">Go.</param>
	public void SelectGameEndVibrateOnOff(GameObject go) {
		bGameEndVibrate = (go.name == "1") ? true : false;
	}

/// <summary>
/// BGM 선택
/// </summary>
/// <param name="go">Go.</param>
	public void SelectBGMOnOff(GameObject go) {
		bBGMStatus = (go.name == "1") ? true : false;
	}

/// <summary>
/// EM 선택
/// </summary>
/// <param name="go">Go.</param>
	public void SelectEMOnOff(GameObject go) {
		bEFXSoundStatus = (go.name == "1") ? true : false;
	}

/// <summary>
/// Push 선택
/// </summary>
/// <param name="go">Go.</param>
	public void SelectPushOnOff(GameObject go) {
		bPushStatus = (go.name == "1") ? true : false;
	}

/// <summary>
/// 프로필.
/// </summary>
	public void ProfileButtonClick() {
		if (Singleton<GameManager>.instance.CurPlatformType == SDK_PLATFORM_TYPE.WELMEZA) {
			DradevoSessionManager.ShowDradevoMain();
		}
	}

/// <summary>
/// 약관.
/// </summary>
	public void TermsButtonClick() {
		#if !UNITY_EDITOR
		DradevoSessionManager.ShowEULA();
		#endif
	}

/// <summary>
/// 공지.
/// </summary>
	public void QuestionButtonClick() {
		Application.OpenURL("https://help.support.example/dradevo/FaqMain.jsp?serviceNodeId=NODE0000000583&pageType=faq");
	}

/// <summary>
/// 구글 계정.
/// </summary>
	public void GoogleButtonClick() {
	}

/// <summary>
/// 로그아웃.
/// </summary>
	public void LogoutButtonClick() {
		Singleton<GameManager>.instance.PopupManager.ShowMessageByCode("LogOut_Question", new Action(() => {
			if (Singleton<GameManager>.instance.CurPlatformType == SDK_PLATFORM_TYPE.WELMEZA) {
				Util.DradevoLogout(true);
			} else {
				Singleton<GameManager>.instance.SceneManager.LoadLevel("ReStart");
			}
		}), true );
	}
	
/// <summary>
/// 탈퇴.
/// </summary>
	public void WithDrawButtonClick() {
		Singleton<GameManager>.instance.PopupManager.ShowMessageByCode("Game_Drop_Out", new Action(() => {
			EFUserWithDraw.Req req = new EFUserWithDraw.Req();
			req.SetCallBack(UserWithDrawAck);
			Singleton<GameManager>.instance.NetworkManager.Send(NetworkManager.HTTPServerType.ServerType_Game, req);
		}), true);
	}
	
/// <summary>
/// 유저 탈퇴 리턴.
/// </summary>
/// <param name="data">Data.</param>
	public void UserWithDrawAck(string data) {
		Singleton<GameManager>.instance.PopupManager.ShowMessageByCode("Game_Drop_Out_Ok", new Action(()=>{
			if (Singleton<GameManager>.instance.CurPlatformType == SDK_PLATFORM_TYPE.WELMEZA) {
				Util.DradevoLogout(true);
			} else {
				Singleton<GameManager>.instance.SceneManager.LoadLevel("ReStart");
			}
		}), true);
	}

/// <summary>
/// 입력.
/// </summary>
	public void SelectEnter() {
		Singleton<GameManager>.instance.OptionManager.SetGraphicStep((int)enGraphicLevel);
		Singleton<GameManager>.instance.OptionManager.SetBGMOnOFF(bBGMStatus);
		Singleton<GameManager>.instance.OptionManager.SetEffectSoundOnOFF(bEFXSoundStatus);
		Singleton<GameManager>.instance.OptionManager.SetPushOnOFF(bPushStatus);
		Singleton<GameManager>.instance.OptionManager.SetGameEndVibrate(bGameEndVibrate);

		Singleton<GameManager>.instance.UIManager.HidePanel(UI_PANEL.OPTION_PANEL);
	}

/// <summary>
/// 팝업 리스트로 체인저할때.
/// </summary>
/// <param name="val">Value.</param>
	private string startLanguageValue = string.Empty;
	private void PopupListChange(string val) {
		if (!string.IsNullOrEmpty(startLanguageValue) && languagePopupList.value != startLanguageValue) {
			Singleton<GameManager>.instance.PopupManager.ShowMessageByCode("Warning_Change_Language", null, new Action(() => {
				startLanguageValue = languagePopupList.value;
				Util.SetLanguage(Util.GetLanguageByUIString(languagePopupList.value));
				Time.timeScale = 1f; Singleton<GameManager>.instance.SceneManager.LoadLevel("ReStart"); }), new Action(() => { languagePopupList.value = startLanguageValue; }), true);
		}
	}
}
