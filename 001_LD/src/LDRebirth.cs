using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Rebirth wings of a hero portrait: SetRebirth shows as many wings as rebirths.
/// </summary>
public class LDRebirth : MonoBehaviour
{
	public List<UISprite> WingList = new List<UISprite>();

	public void SetRebirth(int iRebirthCount)
	{
		for (int i = 0; i < WingList.Count; ++i)
		{
			if (WingList[i] != null)
				WingList[i].gameObject.SetActive(i < iRebirthCount);
		}
	}
}
