/*
 * Store-info contract that returns a Market, a PaymentType and a mustConsumable flag.
 */
using UnityEngine;

namespace VoEMobileAds {
	public interface IStoreInfo {	
		PaymentType getPaymentType();
		bool mustConsumable();
		Market getMarket();
	}
}
