// Stands in for the publisher SDK's sign-in requests (outside code). It names the game's SessionState and
// FenriDor delegates, so it is built with the game. Sign-in answers not signed in.
using FenriDor;
using UnityEngine;

public class DradevoSessionRequest
{
	const int NOT_SIGNED_IN = 401;

	static DradevoException NotSignedIn(string request)
	{
		Debug.Log("[Dradevo] " + request + ": not signed in");
		return new DradevoException(NOT_SIGNED_IN, "not signed in");
	}

	public static void RequestLogin(AuthType authType, LDAction<SessionState, DradevoException> callback) { callback(SessionState.ACCESS_FAILED, NotSignedIn("Login " + authType)); }
	public static void RequestLoginByUI(LDAction<SessionState, DradevoException> callback) { callback(SessionState.ACCESS_FAILED, NotSignedIn("LoginByUI")); }
	public static void RequestLinkService(AuthType authType, LDAction<SessionState, DradevoException> callback) { callback(SessionState.ACCESS_FAILED, NotSignedIn("LinkService " + authType)); }
	public static void RequestLogout(LDAction<SessionState, DradevoException> callback) { callback(SessionState.CLOSED, null); }
	public static void RequestWithdraw(LDAction<SessionState, DradevoException> callback) { callback(SessionState.CLOSED, NotSignedIn("Withdraw")); }
	public static void RequestProfile(LDAction<bool, DradevoException> callback) { callback(false, NotSignedIn("Profile")); }
	public static void RequestClickWrap(LDAction<bool, DradevoException> callback) { callback(false, NotSignedIn("ClickWrap")); }
	public static void RequestMergeAccount(string userkey, LDAction<bool, DradevoException> callback) { callback(false, NotSignedIn("MergeAccount")); }
}
