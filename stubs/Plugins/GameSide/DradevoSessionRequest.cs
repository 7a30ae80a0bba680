// Stands in for the publisher SDK's sign-in requests (outside code). It names the game's SessionState and
// FenriDor delegates, so it is built with the game. Only a guest signs in, to a plain local session.
using FenriDor;
using UnityEngine;

public class DradevoSessionRequest
{
	const int NOT_SIGNED_IN = 401;
	const int NOT_LINKED = -501;
	const long LOCAL_GUEST_KEY = 1;

	static DradevoException NotSignedIn(string request)
	{
		Debug.Log("[Dradevo] " + request + ": not signed in");
		return new DradevoException(NOT_SIGNED_IN, "not signed in");
	}

	// A guest login opens a plain local session (one local user key); no other account signs in, and the game then
	// tries a guest login (-501).
	public static void RequestLogin(AuthType authType, LDAction<SessionState, DradevoException> callback)
	{
		if (authType != AuthType.GUEST)
		{
			callback(SessionState.ACCESS_FAILED, new DradevoException(NOT_LINKED, "only a local guest signs in here"));
			return;
		}
		DradevoUser.Instance.LocalUser = new Welmeza.LocalUser { userKey = LOCAL_GUEST_KEY };
		Debug.Log("[Dradevo] Login GUEST: local guest session");
		callback(SessionState.OPEN, null);
	}

	public static void RequestLoginByUI(LDAction<SessionState, DradevoException> callback) { callback(SessionState.ACCESS_FAILED, NotSignedIn("LoginByUI")); }
	public static void RequestLinkService(AuthType authType, LDAction<SessionState, DradevoException> callback) { callback(SessionState.ACCESS_FAILED, NotSignedIn("LinkService " + authType)); }
	public static void RequestLogout(LDAction<SessionState, DradevoException> callback) { DradevoUser.Instance.LocalUser = null; callback(SessionState.CLOSED, null); }
	public static void RequestWithdraw(LDAction<SessionState, DradevoException> callback) { callback(SessionState.CLOSED, NotSignedIn("Withdraw")); }
	public static void RequestProfile(LDAction<bool, DradevoException> callback)
	{
		if (DradevoUser.Instance.LocalUser != null) callback(true, null);
		else callback(false, NotSignedIn("Profile"));
	}
	public static void RequestClickWrap(LDAction<bool, DradevoException> callback) { callback(false, NotSignedIn("ClickWrap")); }
	public static void RequestMergeAccount(string userkey, LDAction<bool, DradevoException> callback) { callback(false, NotSignedIn("MergeAccount")); }
}
