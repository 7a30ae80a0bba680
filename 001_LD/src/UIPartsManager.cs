using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Stacks a popup's parts (title, message, buttons) from top to bottom in the order they were
/// added, fInterval apart, centred on the popup. A part's height comes from its GroupSizeHelper,
/// else from its widget.
/// </summary>
public class UIPartsManager : MonoBehaviour
{
	public float fInterval = 20.0f;

	private List<GameObject> ltParts = new List<GameObject>();

	public void AddParts(GameObject kPart)
	{
		if (kPart != null && ltParts.Contains(kPart) == false)
			ltParts.Add(kPart);
	}

	public void RePosition()
	{
		ltParts.RemoveAll(x => x == null);

		List<float> ltHeights = new List<float>();
		float fTotal = 0.0f;
		foreach (GameObject kPart in ltParts)
		{
			float fHeight = GetHeight(kPart);
			ltHeights.Add(fHeight);
			fTotal += fHeight;
		}
		fTotal += fInterval * Mathf.Max(0, ltParts.Count - 1);

		float fTop = fTotal * 0.5f;
		for (int i = 0; i < ltParts.Count; ++i)
		{
			Vector3 vPos = ltParts[i].transform.localPosition;
			ltParts[i].transform.localPosition = new Vector3(vPos.x, fTop - ltHeights[i] * 0.5f, vPos.z);
			fTop -= ltHeights[i] + fInterval;
		}
	}

	private float GetHeight(GameObject kPart)
	{
		GroupSizeHelper kSizeHelper = kPart.GetComponent<GroupSizeHelper>();
		if (kSizeHelper != null)
			return kSizeHelper.Size.y;

		UIWidget kWidget = kPart.GetComponent<UIWidget>();
		return kWidget != null ? kWidget.height : 0.0f;
	}
}
