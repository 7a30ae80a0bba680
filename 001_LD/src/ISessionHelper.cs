using UnityEngine;

/// <summary>
/// Calls that take a DradevoRequest report their result through that object rather than a return
/// value; the bool and string getters answer directly.
/// </summary>
public interface ISessionHelper {

	bool IsOpened();
	bool HasToken();
	bool IsAllowedEULA();
	string GetAccessToken();
	string GetRefreshToken();
	void Login(AuthType authType, DradevoRequest callbackObject);
	void LoginByUI(DradevoRequest callbackObject);
	void LinkServiceWithAuthType(AuthType authType, DradevoRequest callbackObject);
	void Logout(DradevoRequest callbackObject);
	void Withdraw(DradevoRequest callbackObject);
	void RequestProfile(DradevoRequest callbackObject);
	void ShowDradevoMain();
	void ShowClickWrap(DradevoRequest callbackObject);
	void ShowEULA();
	void ShowViewByType(DradevoProfileViewType viewType);
	//Login 이전에 EULA를 읽었는지 확인한다.
	void SetAllowedEULA(bool isAllowed);
	bool IsAlreadyLogin ();
	void SetGameLanguage(LanguageType languageType);
	void HideDradevoStart();
	//계정통합
	void RequestMergeAccount(string userkey, DradevoRequest callbackObject);
	
}
