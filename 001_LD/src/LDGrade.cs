using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A row of grade stars: the first children of the grid are the stars, and as many as the grade
/// are shown (more are copied from the first one when needed).
/// </summary>
public class LDGrade : MonoBehaviour
{
	public UIGrid		grid;
	public UIScrollView	scrollView;
	public float		fAniInterval = 0.1f;

	/// <summary>
	/// Shows iGrade stars at fScale; bCenter centres the row on this object.
	/// </summary>
	public void SetGrade(int iGrade, float fScale = 1.0f, bool bCenter = false)
	{
		List<GameObject> ltStars = GetStars(iGrade);
		for (int i = 0; i < ltStars.Count; ++i)
			ltStars[i].SetActive(i < iGrade);

		transform.localScale = Vector3.one * fScale;

		if (grid != null)
		{
			grid.Reposition();
			if (bCenter)
			{
				Vector3 vPos = grid.transform.localPosition;
				grid.transform.localPosition = new Vector3(-grid.cellWidth * (iGrade - 1) * 0.5f, vPos.y, vPos.z);
			}
		}
	}

	/// <summary>
	/// Up to five stars use iMaxCellWidth; more stars share the same width, down to iMinCellWidth.
	/// Grade 0 hides the row unless isShow is set.
	/// </summary>
	public void SetGradeAutoCellWidth(int iGrade, int iMinCellWidth, int iMaxCellWidth, float fScale, bool isShow = false)
	{
		if (grid != null)
			grid.cellWidth = Mathf.Clamp(iMaxCellWidth * 5.0f / Mathf.Max(5, iGrade), iMinCellWidth, iMaxCellWidth);

		SetGrade(iGrade, fScale, true);
		gameObject.SetActive(iGrade > 0 || isShow);
	}

	/// <summary>
	/// Like SetGrade, with the stars' widget depths counting up from iStartDepth.
	/// </summary>
	public void SetGradeStartDepth(int iGrade, float fScale, int iStartDepth)
	{
		SetGrade(iGrade, fScale);

		int iDepth = iStartDepth;
		foreach (GameObject kStar in GetStars(iGrade))
		{
			foreach (UIWidget kWidget in kStar.GetComponentsInChildren<UIWidget>(true))
				kWidget.depth = iDepth++;
		}
	}

	/// <summary>
	/// Shows the stars one after another.
	/// </summary>
	public void SetAniGrade(int iGrade)
	{
		SetGrade(iGrade);
		if (gameObject.activeInHierarchy == false)
			return;

		foreach (GameObject kStar in GetStars(iGrade))
			kStar.SetActive(false);

		StartCoroutine(ShowStars(iGrade));
	}

	private IEnumerator ShowStars(int iGrade)
	{
		List<GameObject> ltStars = GetStars(iGrade);
		for (int i = 0; i < iGrade && i < ltStars.Count; ++i)
		{
			yield return new WaitForSeconds(fAniInterval);
			ltStars[i].SetActive(true);
		}
	}

	private List<GameObject> GetStars(int iNeedCount)
	{
		Transform kRoot = grid != null ? grid.transform : transform;
		List<GameObject> ltStars = new List<GameObject>();
		foreach (Transform kChild in kRoot)
			ltStars.Add(kChild.gameObject);

		while (ltStars.Count > 0 && ltStars.Count < iNeedCount)
			ltStars.Add(NGUITools.AddChild(kRoot.gameObject, ltStars[0]));

		return ltStars;
	}
}
