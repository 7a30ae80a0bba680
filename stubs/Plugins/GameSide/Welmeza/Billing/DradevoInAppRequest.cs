// Stands in for the publisher SDK's billing requests (outside code). It names the game's DradevoInventory,
// IStoreInfo and FenriDor delegates, so it is built with the game. Billing answers unpaid: every purchase is
// cancelled.
using System.Collections.Generic;
using FenriDor;
using SimpleJSON;
using UnityEngine;
using VoEMobileAds;

namespace Welmeza.Billing
{
	public class DradevoConfig
	{
		class StoreInfo : IStoreInfo
		{
			public PaymentType getPaymentType() { return DradevoManager.CurrentMarket == Market.MYCARD ? PaymentType.AGENCY : PaymentType.STORE; }
			public bool mustConsumable() { return true; }
			public Market getMarket() { return DradevoManager.CurrentMarket; }
		}

		static readonly IStoreInfo kStore = new StoreInfo();

		public static IStoreInfo getStroe() { return kStore; }
	}

	public class DradevoInAppRequest
	{
		const int PURCHASE_CANCELLED = -1005;

		public static void RequestStartSetup(string userKey, LDAction<bool, DradevoException> callback)
		{
			Debug.Log("[Dradevo] StartSetup " + userKey);
			callback(true, null);
		}

		public static void RequestQueryInventory(List<string> skus, LDAction<List<string>, DradevoException> callback)
		{
			callback(new List<string>(), null);
		}

		public static void RequestQueryInventory(List<string> skus, LDAction<DradevoInventory, DradevoException> callback)
		{
			callback(new DradevoInventory(JSON.Parse("{\"count\":0}")), null);
		}

		public static void RequestBuyItem(string sku, int price, string itemInfo, string toUserKey, LDAction<string, DradevoException> callback)
		{
			Debug.Log("[Dradevo] BuyItem " + sku + ": cancelled, no payment here");
			callback(null, new DradevoException(PURCHASE_CANCELLED, "purchase cancelled"));
		}

		public static void RequestRestoreItems(LDAction<List<string>, DradevoException> callback)
		{
			callback(new List<string>(), null);
		}

		public static void RequestPromotionItem(string userKey, LDAction<string, DradevoException> callback)
		{
			List<string> ltItems = DradevoManager.Instance.PluginManager.GetPromotionItems();
			callback(ltItems.Count > 0 ? ltItems[0] : null, null);
		}
	}
}
