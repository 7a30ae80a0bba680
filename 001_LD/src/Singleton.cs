using UnityEngine;

/// <summary>
/// MonoBehaviour singleton. The first use of instance finds the object in the scene, or builds one
/// unless bNeverCreate is set, and calls Initialize on it once.
/// </summary>
public class Singleton<T> : MonoBehaviour where T : Singleton<T>
{
	private static T		kInstance		= null;
	protected static bool	bNeverCreate	= false;

	public static T instance
	{
		get
		{
			if (kInstance == null)
			{
				T kFound = (T)FindObjectOfType(typeof(T));
				if (kFound == null && bNeverCreate == false)
					kFound = new GameObject(typeof(T).Name).AddComponent<T>();

				if (kFound != null)
				{
					kInstance = kFound;
					kInstance.Initialize();
				}
			}

			return kInstance;
		}
	}

	/// <summary>
	/// True while an instance exists; unlike instance it never finds or builds one.
	/// </summary>
	public static bool HasReferences()
	{
		return kInstance != null;
	}

	public virtual void Initialize()
	{
	}

	public virtual void OnApplicationQuit()
	{
		kInstance = null;
	}
}
