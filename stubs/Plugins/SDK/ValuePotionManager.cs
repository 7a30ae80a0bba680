// Stands in for the ValuePotion analytics SDK (outside code): events are logged, never sent.
using UnityEngine;

public class ValuePotionManager
{
	public static void Initialize()
	{
		Debug.Log("[ValuePotion] Initialize");
	}

	public static void TrackEvent(string eventName)
	{
		Debug.Log("[ValuePotion] TrackEvent " + eventName);
	}

	public static void TrackEvent(string eventName, double value)
	{
		Debug.Log("[ValuePotion] TrackEvent " + eventName + " " + value);
	}

	public static void TrackPurchaseEvent(string eventName, double revenue, string currency, string orderId, string productId)
	{
		Debug.Log("[ValuePotion] TrackPurchaseEvent " + eventName + " " + revenue + " " + currency + " " + orderId + " " + productId);
	}
}
