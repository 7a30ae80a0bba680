// Stands in for the publisher's native platform SDK (outside code), the parts that name no game type:
// errors, auth types, the native callback object, the signed-in user (a local guest, or none),
// in-app items and the Android bridge base. Native calls do not reach any device here.
using System.Collections.Generic;
using SimpleJSON;
using UnityEngine;

public enum AuthType
{
	NONE = 0,
	GUEST = 1,
	GOOGLE_PLUS = 2,
	Default = 99,
}

public class DradevoException : System.Exception
{
	readonly int iErrorCode;

	public DradevoException(int errorCode, string errorMessage) : base(errorMessage)
	{
		iErrorCode = errorCode;
	}

	public int getErrorCode() { return iErrorCode; }
	public string getErrorMessage() { return Message; }

	public override string ToString() { return "DradevoException(" + iErrorCode + ", " + Message + ")"; }
}

public class DradevoRequest : MonoBehaviour
{
	public string GetCallbackGameObjectName() { return gameObject.name; }
}

public class DradevoUser
{
	public enum FriendStatus
	{
	}

	static readonly DradevoUser kInstance = new DradevoUser();
	public static DradevoUser Instance { get { return kInstance; } }

	public Welmeza.LocalUser LocalUser { get; set; }	// set by the sign-in stand-in
	public List<string> Services { get; private set; }

	DradevoUser()
	{
		Services = new List<string>();
	}
}

namespace Welmeza
{
	public class LocalUser
	{
		public long userKey;
	}
}

public class DradevoInAppItem
{
	public string productId;
	public string price;
	public string currency;
	public string currency_symbol;

	public DradevoInAppItem(JSONNode item)
	{
		productId = item["productId"].Value;
		price = item["price"].Value;
		currency = item["currency"].Value;
		currency_symbol = item["currency_symbol"].Value;
	}

	public override string ToString() { return productId + " " + currency_symbol + price + " " + currency; }
}

public class DradevoAndroidHelper
{
	static AndroidJavaObject kUnityActivity;

	protected static AndroidJavaObject UnityActivity
	{
		get
		{
			if (kUnityActivity == null)
				kUnityActivity = new AndroidJavaObject("com.unity3d.player.UnityPlayerActivity");
			return kUnityActivity;
		}
	}
}

namespace Welmeza.PlayGameService
{
	public enum ResponseStatus
	{
		Success = 1,
		SuccessWithStale = 2,
		NotAuthorized = -3,
	}

	public enum QuestUiResult
	{
		UserCanceled = 4,
		NotAuthorized = 5,
	}
}
