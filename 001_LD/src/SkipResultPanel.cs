using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Rewards of several skipped runs, one row per run; each row's reward animation starts when the
/// one before ends (EndDirection, named by the row's index), then the OK button shows.
/// </summary>
public class SkipResultPanel : BasePanel
{
	public UIGrid		RewardGrid;
	public GameObject	RewardScrollItemPref;
	public GameObject	OkButton;

	private List<SkipRewardScrollItem> ltRewardItems = new List<SkipRewardScrollItem>();

	public override void Init(UI_PANEL panel, object data)
	{
		base.Init(panel, data);

		LD.EFGameSkip.Ack ack = data as LD.EFGameSkip.Ack;
		int iDepth = GetComponent<UIPanel>().depth + 1;

		OkButton.SetActive(false);
		UIEventListener.Get(OkButton).onClick = (GameObject go) => { CloseClick(); };

		ltRewardItems.Clear();
		for (int i = 0; ack != null && i < ack.rewards.Count; ++i)
		{
			SkipRewardScrollItem kItem = NGUITools.AddChild(RewardGrid.gameObject, RewardScrollItemPref).GetComponent<SkipRewardScrollItem>();
			kItem.name = i.ToString();
			kItem.SetReward(i + 1, ack.rewards[i], iDepth);
			ltRewardItems.Add(kItem);
		}
		RewardGrid.Reposition();

		EndDirection(-1);
	}

	/// <summary>
	/// The row iIndex finished its animation: the next row starts, or the OK button shows.
	/// </summary>
	public void EndDirection(int iIndex)
	{
		if (iIndex + 1 < ltRewardItems.Count)
			ltRewardItems[iIndex + 1].StartDirection();
		else
			OkButton.SetActive(true);
	}

	public override void OnEscape()
	{
		base.OnEscape();

		CloseClick();
	}
}
