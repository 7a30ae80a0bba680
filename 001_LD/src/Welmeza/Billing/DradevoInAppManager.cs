/*
 * Static entry point for in-app billing, in which each call hands its callback to
 * DradevoInAppRequest and the result or a DradevoException arrives through it. When the configured
 * store uses the AGENCY payment type, inventory queries skip the request and invoke the callback
 * at once with both arguments null. Purchases and presents share a single request method,
 * differing only in the recipient key that is passed.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using Welmeza;
using FenriDor;

namespace Welmeza.Billing
{
    public class DradevoInAppManager
    {
        public static void StartSetup(string userKey, LDAction<bool, DradevoException> funcCallback)
        {
            DradevoInAppRequest.RequestStartSetup(userKey, funcCallback);
        }

        public static void QueryInventory(List<string> skus, LDAction<List<string>, DradevoException> funcCallback)
        {
            // In AGENCY mode the result and the error are both null, so callers cannot read a null
            // error as meaning that data is present.
            if (DradevoConfig.getStroe().getPaymentType() == PaymentType.AGENCY)
            {
                funcCallback(null, null);
            }
            else
            {
                DradevoInAppRequest.RequestQueryInventory(skus, funcCallback);
            }
        }

        /// <summary>
        /// The callback's result type is the only thing that decides which request overload runs: a
        /// list of strings or a parsed DradevoInventory.
        /// </summary>
        public static void QueryInventory(List<string> skus, LDAction<DradevoInventory, DradevoException> funcCallback)
        {
            if (DradevoConfig.getStroe().getPaymentType() == PaymentType.AGENCY)
            {
                funcCallback(null, null);
            }
            else
            {
                DradevoInAppRequest.RequestQueryInventory(skus, funcCallback);
            }
        }

        /// <summary>
        /// Because the error flag is set to true, any call to this overload fails to compile. It
        /// used to send the fixed item info "inapp".
        /// </summary>
        [Obsolete("this method is deprecated!!!", true)]
        public static void BuyItem(string sku, int price, LDAction<String, DradevoException> funcCallback)
        {
            DradevoInAppRequest.RequestBuyItem(sku, price, "inapp", string.Empty, funcCallback);
        }

        public static void BuyItem(string sku, int price, string itemInfo, LDAction<String, DradevoException> funcCallback)
        {
            // The recipient key is empty here, whereas SendPresent passes toUserKey in this same
            // position.
            DradevoInAppRequest.RequestBuyItem(sku, price, itemInfo, string.Empty, funcCallback);
        }

        public static void SendPresent(string sku, int price, string itemName, string toUserKey, LDAction<String, DradevoException> funcCallback)
        {
            // itemName is passed in the itemInfo slot that BuyItem uses.
            DradevoInAppRequest.RequestBuyItem(sku, price, itemName, toUserKey, funcCallback);
        }

        public static void RestoreItems(LDAction<List<string>, DradevoException> funcCallback)
        {
            DradevoInAppRequest.RequestRestoreItems(funcCallback);
        }

        public static void SetPromotionItems(List<string> skus)
        {
            // Unlike the other methods, this goes to the plugin manager of the DradevoManager
            // instance rather than to a request, and it reports nothing back.
            DradevoManager.Instance.PluginManager.SetPromotionItems(skus);
        }

        /**
         * [19.09.27] promotionItemKeyList 중 구매 가능한 상품이 있는지 확인하여 가장 앞의 상품 ItemKey 반환
         * @param funCallback (String itemKey, DradevoException error)
         */
        public static void GetPromotionItem(string userKey, LDAction<string, DradevoException> funCallback)
        {
            DradevoInAppRequest.RequestPromotionItem(userKey, funCallback);
        }
    }
}
