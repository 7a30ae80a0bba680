/*
 * Static entry points for the session layer that keep no state of their own, looking up
 * DradevoManager.Instance.PluginManager anew on every call. Queries for open state, account, EULA
 * consent, login state and tokens return the plugin manager's answer directly. View and
 * EULA-setting calls forward to it and return nothing. Calls that finish later take a callback and
 * hand it, with any arguments, to a matching DradevoSessionRequest method, so nothing here waits
 * for or inspects the outcome.
 */
using Welmeza;
using Welmeza.Account;


/// <summary>
/// Static front end. Queries and screen calls go straight to the plugin manager. Requests that
/// report back go through DradevoSessionRequest, which receives the caller's callback.
/// </summary>
public class DradevoSessionManager
{
	public static bool isOpened()
	{
		return DradevoManager.Instance.PluginManager.IsOpened();
	}

	public static bool hasAccount()
	{
		return DradevoManager.Instance.PluginManager.HasAccount();
	}

    public static bool isAllowedEULA()
    {
        return DradevoManager.Instance.PluginManager.IsAllowedEULA();
    }

	public static string getAccessToken()
	{
		return DradevoManager.Instance.PluginManager.GetAccessToken();
	}

    public static string getRefreshToken()
    {
        return DradevoManager.Instance.PluginManager.GetRefreshToken();
    }

    /// <summary>
    /// authType is forwarded unchanged together with the callback; nothing here checks its value.
    /// </summary>
    public static void Login(AuthType authType, FenriDor.LDAction<SessionState, DradevoException> callback)
    {
        DradevoSessionRequest.RequestLogin(authType, callback);
    }

    public static void LoginByUI(FenriDor.LDAction<SessionState, DradevoException> callback)
    {
        DradevoSessionRequest.RequestLoginByUI(callback);
    }

    public static void Logout(FenriDor.LDAction<SessionState, DradevoException> callback)
    {
        DradevoSessionRequest.RequestLogout(callback);
    }

    public static void Withdraw(FenriDor.LDAction<SessionState, DradevoException> callback)
    {
        DradevoSessionRequest.RequestWithdraw(callback);
    }
    
	/// <summary>
	/// Unlike the login family, the callback carries a bool rather than a SessionState, as with
	/// ShowClickWrap and RequestMergeAccount.
	/// </summary>
	public static void GetProfile(FenriDor.LDAction<bool, DradevoException> callback)
	{
        DradevoSessionRequest.RequestProfile(callback);
	}

	public static void LinkServiceWithAuthType(AuthType authType, FenriDor.LDAction<SessionState, DradevoException> callback)
	{
        DradevoSessionRequest.RequestLinkService(authType, callback);
	}

    public static void ShowDradevoMain()
    {
        DradevoManager.Instance.PluginManager.ShowDradevoMain();
    }

    public static void ShowClickWrap(FenriDor.LDAction<bool, DradevoException> callback)
    {
        DradevoSessionRequest.RequestClickWrap(callback);
    }

    public static void ShowEULA()
    {
        DradevoManager.Instance.PluginManager.ShowEULA();
    }
    
    /// <summary>
    /// Writes the consent flag that isAllowedEULA queries through the same plugin manager.
    /// </summary>
    public static void SetAllowedEULA(bool isAllowedEULA)
    {
        DradevoManager.Instance.PluginManager.SetAllowedEULA(isAllowedEULA);
    }

	public static void ShowViewByType(DradevoProfileViewType type)
	{
		DradevoManager.Instance.PluginManager.ShowViewByType(type);
	}

    public static bool isAlreadyLogin()
    {
        return DradevoManager.Instance.PluginManager.IsAlreadyLogin();
    }
    
    public static void HideDradevoStart()
    {
        DradevoManager.Instance.PluginManager.HideDradevoStart();
    }

    /// <summary>
    /// userkey is passed through as given, with no null or empty check at this level.
    /// </summary>
    public static void RequestMergeAccount(string userkey, FenriDor.LDAction<bool, DradevoException> callback)
    {
        DradevoSessionRequest.RequestMergeAccount(userkey, callback);
    }
}
