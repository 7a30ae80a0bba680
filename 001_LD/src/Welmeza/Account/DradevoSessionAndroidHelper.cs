/*
 * Implements ISessionHelper on Android by calling static methods, by name, on a single Java plugin
 * class through Unity's JNI bridge. Queries, SetAllowedEULA and SetGameLanguage run on the calling
 * thread and return the Java result directly. Login, logout, withdrawal, profile, linking, merge
 * and the screen commands instead post a runnable to the Android UI thread via UnityActivity and
 * return at once. Those that report back pass only the request's callback GameObject name, so any
 * result reaches the game later by that name rather than through a return value. The Java class
 * handle is created on first use and shared by all instances.
 */
using UnityEngine;

namespace Welmeza.Account
{
    public class DradevoSessionAndroidHelper : DradevoAndroidHelper, ISessionHelper
    {
        /// <summary>
        /// Fully qualified Java class name; it must match the class shipped in the Android plugin,
        /// or the first access through AndroidSessionHelper fails.
        /// </summary>
        private static readonly string NATIVE_SESSION_CLASS_PACKAGE = "com.welmeza.platform.unity.AuthorizationPlugin";

        /// <summary>
        /// Java method names; each must match the plugin's static method exactly, because a
        /// mismatch only shows up when the call is made.
        /// </summary>
        private static readonly string GET_HAS_TOKEN = "hasToken";
        private static readonly string GET_IS_OPENED = "isOpened";
        private static readonly string GET_ACCESS_TOKEN = "getAccessToken";
        private static readonly string GET_REFRESH_TOKEN = "getRefreshToken";
        private static readonly string GET_ALLOWED_EULA = "isAllowedEULA";
        private static readonly string SET_ALLOWED_EULA = "setAllowedEULA";
        private static readonly string GET_IS_ALREAD_LOGIN = "isAlreadyLogin";

        private static readonly string DRADEVO_GAME_LANGUAGE = "setGameLanguage";

        // SessionHelper 공유
        private static AndroidJavaClass _androidSessionHelper;
        public DradevoSessionAndroidHelper() : base() { }

        /// <summary>
        /// Creates the AndroidJavaClass on first access and reuses it afterwards, so every instance
        /// and every call share one handle.
        /// </summary>
        private static AndroidJavaClass AndroidSessionHelper
        {
            get
            {
                if (_androidSessionHelper == null)
                {
                    _androidSessionHelper = new AndroidJavaClass(NATIVE_SESSION_CLASS_PACKAGE);
                }
                return _androidSessionHelper;
            }
        }

        public bool IsOpened()
        {
            return AndroidSessionHelper.CallStatic<bool>(GET_IS_OPENED);
        }
        
        public bool IsAllowedEULA()
        {
            return AndroidSessionHelper.CallStatic<bool>(GET_ALLOWED_EULA);
        }
        
        /// <summary>
        /// Runs immediately on the calling thread, unlike the screen and request methods below,
        /// which are queued to the UI thread.
        /// </summary>
        public void SetAllowedEULA(bool isAllowed)
        {
            AndroidSessionHelper.CallStatic(SET_ALLOWED_EULA, isAllowed);
            
        }
        
        public bool IsAlreadyLogin()
        {
            return AndroidSessionHelper.CallStatic<bool>(GET_IS_ALREAD_LOGIN);
        }

        public bool HasToken()
        {
            return AndroidSessionHelper.CallStatic<bool>(GET_HAS_TOKEN);
        }

        public string GetAccessToken()
        {
            string token;
            token = AndroidSessionHelper.CallStatic<string>(GET_ACCESS_TOKEN);
            return token;
        }

        public string GetRefreshToken()
        {
            return AndroidSessionHelper.CallStatic<string>(GET_REFRESH_TOKEN);
        }
        
        public void Login(AuthType authType, DradevoRequest callbackObject)
        {
			// The lambda captures authType and callbackObject and runs later on the UI thread,
			// after Login has returned. AuthType.Default selects the Java Login method with only
			// the callback name. Any other value selects LoginWithType and sends the enum's
			// integer value first.
			UnityActivity.Call("runOnUiThread", new AndroidJavaRunnable(() =>
			{
                if (authType == AuthType.Default)
                {
                    AndroidSessionHelper.CallStatic("Login", callbackObject.GetCallbackGameObjectName());
                }
                else
                {
                    AndroidSessionHelper.CallStatic("LoginWithType", (int)authType, callbackObject.GetCallbackGameObjectName());
                }
			}));
        }
        
        public void LoginByUI(DradevoRequest callbackObject)
        {
			UnityActivity.Call("runOnUiThread", new AndroidJavaRunnable(() =>
			{
				
				AndroidSessionHelper.CallStatic("LoginByUI", callbackObject.GetCallbackGameObjectName());
			}));
        }

        public void LinkServiceWithAuthType(AuthType authType, DradevoRequest callbackObject)
        {
            UnityActivity.Call("runOnUiThread", new AndroidJavaRunnable(() =>
            {
                AndroidSessionHelper.CallStatic("LinkServiceWithAuthType", (int)authType, callbackObject.GetCallbackGameObjectName());
            }));
        }

        public void Logout(DradevoRequest callbackObject)
        {
			UnityActivity.Call("runOnUiThread", new AndroidJavaRunnable(() =>
			{
				AndroidSessionHelper.CallStatic("Logout", callbackObject.GetCallbackGameObjectName());
			}));
        }

        public void Withdraw(DradevoRequest callbackObject)
        {
			UnityActivity.Call("runOnUiThread", new AndroidJavaRunnable(() =>
			{
				AndroidSessionHelper.CallStatic("Withdraw", callbackObject.GetCallbackGameObjectName());
			}));
        }

        public void RequestProfile(DradevoRequest callbackObject)
        {
			UnityActivity.Call("runOnUiThread", new AndroidJavaRunnable(() =>
			{
				AndroidSessionHelper.CallStatic("RequestProfile", callbackObject.GetCallbackGameObjectName());
			}));
        }

        /// <summary>
        /// No callback name is passed here, unlike the request methods.
        /// </summary>
        public void ShowDradevoMain()
        {
			UnityActivity.Call("runOnUiThread", new AndroidJavaRunnable(() =>
			{
				AndroidSessionHelper.CallStatic("ShowDradevoMain");
			}));
        }

        public void ShowClickWrap(DradevoRequest callbackObject)
        {
			UnityActivity.Call("runOnUiThread", new AndroidJavaRunnable(() =>
			{
				AndroidSessionHelper.CallStatic("ShowClickWrap", callbackObject.GetCallbackGameObjectName());
			}));
        }

        public void HideDradevoStart()
        {
			UnityActivity.Call("runOnUiThread", new AndroidJavaRunnable(() =>
			{
				AndroidSessionHelper.CallStatic("HideDradevoStart");
			}));
        }

        public void ShowEULA()
        {
			UnityActivity.Call("runOnUiThread", new AndroidJavaRunnable(() =>
			{
				AndroidSessionHelper.CallStatic("ShowEULA");
			}));
        }

        public void ShowViewByType(DradevoProfileViewType viewType)
        {
			UnityActivity.Call("runOnUiThread", new AndroidJavaRunnable(() =>
			{
				
				// Sent as the enum's integer, so reordering DradevoProfileViewType changes which
				// view opens.
				AndroidSessionHelper.CallStatic("ShowViewByType", (int)viewType);
			}));
        }

        /// <summary>
        /// Called synchronously and sent as the enum's integer, so the Java side depends on
        /// LanguageType's numeric values.
        /// </summary>
        public void SetGameLanguage(LanguageType type)
        {
            AndroidSessionHelper.CallStatic(DRADEVO_GAME_LANGUAGE, (int)type);
        }

        /// <summary>
        /// userkey is captured by the lambda and sent before the callback name; this order must
        /// match the Java method's parameters.
        /// </summary>
        public void RequestMergeAccount(string userkey, DradevoRequest callbackObject)
        {
            UnityActivity.Call("runOnUiThread", new AndroidJavaRunnable(() =>
            {
                AndroidSessionHelper.CallStatic("RequestMergeAccount", userkey, callbackObject.GetCallbackGameObjectName());
            }));
        }
    }

}
