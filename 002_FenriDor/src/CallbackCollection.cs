/*
 * Keeps a two-level registry of string-keyed callbacks: the component maps layer names to layers,
 * and each layer maps identifiers to one Action<string>. A layer must be registered before
 * callbacks can be added to it or invoked through it. Lookups that miss return false or null
 * instead of throwing. Clear empties each layer's registry before dropping the layers themselves.
 */
using System.Collections.Generic;
using UnityEngine;

public class CallbackCollection : MonoBehaviour {

	/// <summary>
	/// Entries are keyed by strLayerName as it was at registration, so renaming a layer afterwards
	/// does not re-key it.
	/// </summary>
	public Dictionary<string, LayerProperty> dicLayerPropertys = new Dictionary<string, LayerProperty>();
	
	public class LayerProperty {

		public string strLayerName;
		public Dictionary<string, System.Action<string>> dicCallbackRegistry = new Dictionary<string, System.Action<string>>();

		public LayerProperty(string _strLayerName) {
			strLayerName	= _strLayerName;
		}

		/// <summary>
		/// The first registration wins: a duplicate identifier returns false and keeps the existing
		/// callback. A null callback is stored, but lookups then treat it as missing.
		/// </summary>
		public virtual bool SetCallbackMethod(string strIdentifier, System.Action<string> kCallbackFunc) {
			if (dicCallbackRegistry.ContainsKey(strIdentifier) )
				return false;

			dicCallbackRegistry.Add(strIdentifier, kCallbackFunc);
			return true;
		}

		public virtual bool InvokeByKey(string strIdentifier, string strEventKey)
		{
			System.Action<string> kCbEvent = GetCalbackFunc(strIdentifier);
			if (kCbEvent == null)
				return false;

			kCbEvent(strEventKey);
			return true;
		}

		public virtual System.Action<string> GetCalbackFunc(string strIdentifier)
		{
			System.Action<string> kCbEvent	= null;
			if (dicCallbackRegistry.TryGetValue(strIdentifier, out kCbEvent) == false)
				return null;

			return kCbEvent;
		}

		public virtual void Clear() {
			dicCallbackRegistry.Clear();
		}
	}


	/// <summary>
	/// A null layer or a null layer name throws, because Dictionary rejects null keys.
	/// </summary>
	public bool RegisterEventLayer(LayerProperty kProperty) {
		if (dicLayerPropertys.ContainsKey(kProperty.strLayerName) )
			return false;

		dicLayerPropertys.Add(kProperty.strLayerName, kProperty);
		return true;
	}

	public bool RegisterCallbackMethod(string strLayerName, string strIdentifier, System.Action<string> kCallbackFunc) {
		LayerProperty kProperty	= null;
		if (dicLayerPropertys.TryGetValue(strLayerName, out kProperty) == false)
			return false;

		return kProperty.SetCallbackMethod(strIdentifier, kCallbackFunc);
	}

	public bool InvokeByKey(string strLayerName, string strIdentifier, string strEventKey)
	{
		LayerProperty kProperty	= null;
		if (dicLayerPropertys.TryGetValue(strLayerName, out kProperty) == false)
			return false;

		return kProperty.InvokeByKey(strIdentifier, strEventKey);
	}

	public bool HasLayerProperty(string strLayerName) {
		if (dicLayerPropertys.ContainsKey(strLayerName) == false)
			return false;

		return true;
	}

	public bool HasCallbackFunc(string strLayerName, string strIdentifier) {
		LayerProperty	kProperty	= null;
		if (dicLayerPropertys.TryGetValue(strLayerName, out kProperty) == false)
			return false;

		// This is also false when the identifier was registered with a null callback.
		return kProperty.GetCalbackFunc(strIdentifier) != null ? true : false;
	}

	public void Clear() {
		// Null layer values, which can only arrive through the public dictionary, are skipped.
		foreach(KeyValuePair<string, LayerProperty> kEntry in dicLayerPropertys )
		{
			LayerProperty kProperty	= kEntry.Value;
			if (kProperty == null)
				continue;

			kProperty.Clear();
		}

		dicLayerPropertys.Clear();
	}
}
