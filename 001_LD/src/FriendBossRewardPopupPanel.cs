/*
 * Popup listing rank rewards for one rank-type value passed in as the panel data. Init loads the
 * matching records and builds five pooled rows under a wrap-content component. The wrap content
 * then calls OnInitializeItem with a real index to fill or hide each row as the list scrolls. The
 * shortcut button closes this popup before opening the ruins panel.
 */
using UnityEngine;
using System.Collections.Generic;

public class FriendBossRewardPopupPanel : BasePanel
{
	// 친구 보스 폐허 기간 종료 등수별 보상 정보 패널

	public UILabel kRewardTitleLabel;
	public UILabel kDescriptionLabel;
	public UILabel kGotoRuinsDepotButtonLabel;
	public GameObject kCloseButtonObject;
	public GameObject kShortCutButtonObject;
	public GameObject kRewardRoot;
	public GameObject kpfRewardListItem;

	private List<RowDataContainer.RankReward.DataSegment> ltRewardData;


	public override void Init(UI_PANEL panel, object data)
	{
		base.Init(panel, data);

		UIEventListener.Get(kCloseButtonObject).onClick = delegate(GameObject go)
		{
			CloseClick();
		};

		UIEventListener.Get(kShortCutButtonObject).onClick = ShortCutButtonClick;

		// Unboxing needs the exact type, so data must be a boxed long; a boxed int here throws.
		// The value is narrowed to int for the lookup with reward class 4.
		long longValue = (long)data;

		ltRewardData = TableManager.GetRankRewardByRewardClassNRankTypeValue(4, (int)longValue);

		Util.RemoveAllChild(kRewardRoot);

		// 폐허 종료 보상 List 초기 초기화
		for (int i = 0; i < 5; i++)
		{
			// The five rows are reused by the wrap content whatever the record count is. Rows with
			// no record behind them are hidden in OnInitializeItem.
			NGUITools.AddChild(kRewardRoot, kpfRewardListItem);
		}

		kRewardRoot.GetComponent<EFUIWrapContent>().onInitializeItem = OnInitializeItem;
		// The record count bounds the scrollable index range, and the calls after it lay out and
		// position the pooled rows from that range.
		kRewardRoot.GetComponent<EFUIWrapContent>().SetMinMaxIndex(ltRewardData.Count);
		kRewardRoot.GetComponent<EFUIWrapContent>().UpdateChildren();
		kRewardRoot.GetComponent<EFUIWrapContent>().ResetClipping();
		kRewardRoot.GetComponent<EFUIWrapContent>().SortBasedOnScrollMovement();
	}

	public void OnInitializeItem(GameObject go, int wrapIndex, int realIndex)
	{
		// A real index past the data hides the row. For example, with 3 records, two of the five
		// pooled rows are hidden.
		if (realIndex < ltRewardData.Count)
		{
			go.SetActive(true);
			go.GetComponent<FriendBossRewardListItem>().UpdateFirendBossRewardListItem(ltRewardData[realIndex]);
		}
		else
		{
			go.SetActive(false);
		}
	}

	void ShortCutButtonClick(GameObject go)
	{
		CloseClick();
		// The popup is closed first, then the ruins panel is opened with no data.
		Singleton<GameManager>.instance.UIManager.ShowPanel(UI_PANEL.FRIENDBOSS_RUINS_PANEL, null);
	}

	public override void OnEscape()
	{
		CloseClick();
	}
}
