using UnityEngine;

/// <summary>
/// Base of list items and groups inside panels. Like BasePanel.InitParseText, Start turns label
/// texts that are UI codes into their text from the UI table.
/// </summary>
public class BaseUIObject : MonoBehaviour
{
	public virtual void Start()
	{
		if (Singleton<GameManager>.instance.LDRepository == null || Singleton<GameManager>.instance.LDRepository.isLoadDone == false)
			return;

		foreach (UILabel kLabel in GetComponentsInChildren<UILabel>(true))
		{
			if (string.IsNullOrEmpty(kLabel.text) == false)
				kLabel.text = TableManager.ParseUICode(kLabel.text);
		}
	}
}
