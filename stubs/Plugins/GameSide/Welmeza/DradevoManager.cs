// Stands in for the publisher's native platform SDK manager (outside code). It names the game's own SDK enums
// (LanguageType, Market, LogLevel, DradevoProfileViewType), so it is built with the game. Only a plain local guest
// session opens (DradevoSessionRequest), tokens are empty, screens only log; the zone lookup goes to this machine.
using System.Collections.Generic;
using FenriDor;
using UnityEngine;

namespace Welmeza
{
	public class DradevoPluginManager
	{
		bool bAllowedEULA = false;
		List<string> ltPromotionItems = new List<string>();

		public bool IsOpened() { return DradevoUser.Instance.LocalUser != null; }
		public bool HasAccount() { return false; }
		public bool IsAlreadyLogin() { return false; }
		public bool IsAllowedEULA() { return bAllowedEULA; }
		public void SetAllowedEULA(bool isAllowedEULA) { bAllowedEULA = isAllowedEULA; }
		public string GetAccessToken() { return string.Empty; }
		public string GetRefreshToken() { return string.Empty; }
		public void ShowDradevoMain() { Debug.Log("[Dradevo] ShowDradevoMain"); }
		public void ShowEULA() { Debug.Log("[Dradevo] ShowEULA"); }
		public void ShowViewByType(DradevoProfileViewType type) { Debug.Log("[Dradevo] ShowViewByType " + type); }
		public void HideDradevoStart() { Debug.Log("[Dradevo] HideDradevoStart"); }
		public void SetPromotionItems(List<string> skus) { ltPromotionItems = new List<string>(skus); }
		public List<string> GetPromotionItems() { return ltPromotionItems; }
	}

	public class DradevoManager
	{
		public delegate void DelegateNativeEvents(string strEventKey);

		static readonly DradevoManager kInstance = new DradevoManager();
		static LanguageType enGameLanguage = LanguageType.GAME_LANG_EN;
		static Market enMarket = Market.GOOGLE;

		public static DradevoManager Instance { get { return kInstance; } }

		public DradevoPluginManager PluginManager = new DradevoPluginManager();
		public DelegateNativeEvents onHandleNativeEvent;

		public static Market CurrentMarket { get { return enMarket; } }

		public static void ConfigurSDKWithGlobalInfo(string clientSecret, int gameCode, Market market, LogLevel logLevel)
		{
			enMarket = market;
			Debug.Log("[Dradevo] Configure game " + gameCode + ", market " + market + ", log " + logLevel);
		}

		public static void SetGameLanguage(LanguageType languageType) { enGameLanguage = languageType; }

		public static string GetCurrentLanguage() { return enGameLanguage.ToString().Substring("GAME_LANG_".Length).ToLower(); }

		public static string GetMCC() { return string.Empty; }

		public static string GetDeviceId() { return SystemInfo.deviceUniqueIdentifier; }

		// The zone lookup goes to BranchServer (host:port, the start's setting "branch": this machine) in place of the
		// branch host the game names; the path is the game's.
		public static string BranchServer = "127.0.0.1:8030";

		public static void GetGlobalServerInfo(string url, LDAction<bool, string> callback)
		{
			string strLocal = "http://" + BranchServer + new System.Uri(url).PathAndQuery;
			Debug.Log("[Dradevo] GetGlobalServerInfo " + url + " at " + strLocal);
			string strReply;
			try
			{
				using (System.Net.WebClient kClient = new System.Net.WebClient())
					strReply = kClient.DownloadString(strLocal);
			}
			catch (System.Net.WebException e)
			{
				Debug.Log("[Dradevo] GetGlobalServerInfo: " + e.Message);
				callback(false, string.Empty);
				return;
			}
			callback(true, strReply);
		}
	}
}
