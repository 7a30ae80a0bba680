using UnityEngine;

/// <summary>
/// NGUI wrap content over a list of known length: SetMinMaxIndex limits it to the list, and the
/// other calls refill, reset or move the recycled rows. Real indexes follow NGUI: 0, 1, 2 … to the
/// right, 0, -1, -2 … downwards.
/// </summary>
public class EFUIWrapContent : UIWrapContent
{
	public void SetMinMaxIndex(int iCount)
	{
		CacheScrollView();

		// NGUI takes equal bounds as no limit, so a list of one or none still spans two indexes (the second past its end).
		int iLast = Mathf.Max(1, iCount - 1);
		minIndex = mHorizontal ? 0 : -iLast;
		maxIndex = mHorizontal ? iLast : 0;
	}

	/// <summary>
	/// Back to the start of the list: the scroll view returns to its origin and the rows are laid
	/// out and filled again from the first item.
	/// </summary>
	public void ResetClipping()
	{
		if (CacheScrollView())
			mScroll.ResetPosition();

		SortBasedOnScrollMovement();
		WrapContent();
	}

	/// <summary>
	/// Fills every row again where it stands (the list's data changed).
	/// </summary>
	public void UpdateChildren()
	{
		for (int i = 0; i < mChildren.Count; ++i)
		{
			if (mChildren[i] != null)
				UpdateItem(mChildren[i], i);
		}
	}

	/// <summary>
	/// Scrolls so the item of the given list index stands where the first item starts.
	/// </summary>
	public void SetFocus(int iIndex)
	{
		ResetClipping();
		if (mScroll == null)
			return;

		mScroll.MoveRelative(mHorizontal ? new Vector3(-iIndex * itemSize, 0.0f, 0.0f) : new Vector3(0.0f, iIndex * itemSize, 0.0f));
		WrapContent();
	}

	#region rank tooltip
	/// <summary>
	/// A tooltip that points at the row of one list index while that row is on screen and waits at
	/// the panel's edge otherwise.
	/// </summary>
	public GameObject			ToolTipPrefab;
	private Common_RankDescTooltip	kToolTip;
	private int					iToolTipIndex	= -1;

	public void SetToolTip(Common_RankDescTooltip.FollowPosType enPos, int iIndex, string strTitle, string strDesc, int iFollowPosX, int iFollowPosY, int iBotDetachDistance)
	{
		if (kToolTip == null)
		{
			if (ToolTipPrefab == null || CacheScrollView() == false)
				return;

			kToolTip = NGUITools.AddChild(mScroll.transform.parent.gameObject, ToolTipPrefab).GetComponent<Common_RankDescTooltip>();
		}

		iToolTipIndex = iIndex;
		kToolTip.Init(enPos, strTitle, strDesc, iFollowPosX, iFollowPosY, iBotDetachDistance);
	}

	public void DestoryToolTip()
	{
		if (kToolTip != null)
			Destroy(kToolTip.gameObject);

		kToolTip = null;
		iToolTipIndex = -1;
	}

	/// <summary>
	/// Sets the tooltip on the row now showing its index, or at the edge when none does.
	/// </summary>
	public void InitToolTip()
	{
		if (kToolTip == null || mPanel == null)
			return;

		foreach (Transform kItem in mChildren)
		{
			if (kItem != null && kItem.gameObject.activeSelf && Mathf.Abs(GetRealindex(kItem)) == iToolTipIndex)
			{
				kToolTip.SetFollowObject(kItem);
				return;
			}
		}

		kToolTip.DetachFollowObject(null, mPanel.worldCorners);
	}

	protected override void UpdateItem(Transform kItem, int iIndex)
	{
		base.UpdateItem(kItem, iIndex);

		if (kToolTip == null || mPanel == null)
			return;

		if (Mathf.Abs(GetRealindex(kItem)) == iToolTipIndex)
			kToolTip.SetFollowObject(kItem);
		else if (kToolTip.IsFollowObject(kItem))
			kToolTip.DetachFollowObject(kItem, mPanel.worldCorners);
	}
	#endregion

	public int GetRealindex(Transform kItem)
	{
		return Mathf.RoundToInt((mHorizontal ? kItem.localPosition.x : kItem.localPosition.y) / itemSize);
	}
}
