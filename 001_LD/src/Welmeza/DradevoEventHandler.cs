/*
 * Declares an event type enum and an interface for objects filled from a parsed JSON node.
 */
using UnityEngine;
using SimpleJSON;

namespace Welmeza{
	public enum DradevoEventType{
		AUTHORIZATION,
		PROFILE,
		FRIENDS,
		APPLICATION
	}

	public interface IDradevoObject {
		void parseJSON(JSONNode root);
	}
}
