// Stands in for the Kochava attribution SDK (outside code): events are logged, never sent.
using UnityEngine;

public class Kochava
{
	public delegate void AttributionCallback(string attributionData);

	public static void FireEvent(string eventName, string eventData = "")
	{
		Debug.Log("[Kochava] FireEvent " + eventName + " " + eventData);
	}

	public static void SetAttributionCallback(AttributionCallback callback)
	{
		Debug.Log("[Kochava] SetAttributionCallback: no attribution data here");
	}
}
