/*
 * Lists the friend boss dungeons the player can still enter, as a horizontally scrolled grid of
 * FriendBossMainRuinsListItem children, and shows either a description sheet or a member sheet for
 * the selected one. Init sends the list request; Callback_FriendBossListRecv filters and sorts the
 * bosses, builds one item per boss, and then selects either the first item or the item whose owner
 * UID was passed as panel data. iSelectedDungeonListIndex is the shared selection state. Scroll
 * stops, clicks and expired item timers all route through SetSelectedDungeonIndex, which picks the
 * sheet, refreshes the start button and publishes the selected boss to NetdataManager.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using LD;
using UnityEngine;
using RowDataContainer;
using TextInterpretor;

public class FriendBossMainPanel : BasePanel
{
	#region Public-Members.
	public enum SheetType
	{
		Sheet_Description,
		Sheet_MemberList,
	}

	public enum StartButtonState
	{
		State_NormalEnter,
		State_RetryEnter,
		State_CloseEnter,
	}

	public GameObject kLeftGroup;

	public UIScrollView kRuinsScrollView;

	public UIGrid kRuinsGrid;

	public UILabel kDungeonNameLabel;

	public UILabel kTopInfomationButtonLabel;

	public UILabel kTopMemberButtonLabel;

	public UILabel kTopRewardListButtonLabel;

	public UILabel kBottomArtifactDepotButtonNameLabel;

	public UILabel kBottomArtifactDepotButtonCountLabel;

	public UILabel kBottomReadyToStartButtonNameLabel;

	public UILabel kStatusMessageLabel;

	public UIButton kBottomReadyToStartButton;

	public MainInfomationSheet kInfomationSheet;

	public MainMemberSheet kMemberSheet;

	public SheetType enActivateSheet;
	
	public GameObject kBackgroundPanningObject;
	
	public GameObject kpfRuinsMainListItem;

	/// <summary>
	/// Owner UID of the boss to focus after the list arrives; 0 means no focus, and the first item
	/// is selected.
	/// </summary>
	private Int64 strFocusUID;

	#endregion

	#region Private-Members.

	/// <summary>
	/// Index into the grid's child list; -1 means no selection. GetCurrentDungeonListIndex clamps
	/// it back into range before use.
	/// </summary>
	protected int iSelectedDungeonListIndex = -1;
	#endregion

	#region Public-Methods.

	public FriendBossMainPanel() : base()
	{
	}

	public override void Init(UI_PANEL panel, object data)
	{
		base.Init(panel, data);
		
		kTopInfomationButtonLabel.text = TableManager.ParseUICode(kTopInfomationButtonLabel.text, true);
		kTopMemberButtonLabel.text = TableManager.ParseUICode(kTopMemberButtonLabel.text, true);
		kTopRewardListButtonLabel.text = TableManager.ParseUICode(kTopRewardListButtonLabel.text, true);

		kBottomArtifactDepotButtonNameLabel.text = TableManager.ParseUICode(kBottomArtifactDepotButtonNameLabel.text, true);
		kStatusMessageLabel.text = TableManager.ParseUICode(kStatusMessageLabel.text, true);
		// The dungeon name starts from a fixed dungeon row and is replaced by the selected stage
		// name once an item is shown.
		kDungeonNameLabel.text = TableManager.GetDungeonInfoByDungeonID(1401L).Name;
		kBottomReadyToStartButtonNameLabel.text = TableManager.ParseUICode("N_D_UI_3", true);
		// Dragging hides the background panning object, and stopping re-selects the item closest
		// to kLeftGroup, then shows it again.
		kRuinsScrollView.onDragStarted = UpdateScrollEff;
		kRuinsScrollView.onStoppedMoving = UpdateSelectScroll;
		// The start button stays disabled until a selectable dungeon with time left is shown.
		SetStartButtonState(StartButtonState.State_CloseEnter);

		EFFriendBossList.Req kRequest = new EFFriendBossList.Req();
		if (kRequest != null)
		{
			kRequest.SetCallBack(Callback_FriendBossListRecv);
			Singleton<GameManager>.instance.NetworkManager.Send(NetworkManager.HTTPServerType.ServerType_Game, kRequest);
		}

		if (data != null)
		{
			// The panel data is expected to be a boxed Int64 owner UID, as
			// FriendBossFoundPopupPanel passes.
			strFocusUID = (Int64)data;
        }
	}

	public override void Start()
	{
		base.Start();

		// The list items trigger an event of this name with themselves when their countdown ends;
		// the registration is removed in OnDestroy.
		EventListener.RegistEvent(Callback_OnLimitTime);
	}

	public override void OnDestroy()
	{
		base.OnDestroy();

		EventListener.RemoveEvent(Callback_OnLimitTime);
	}

	public void Callback_OnLimitTime(object kInstigator)
	{
		FriendBossMainRuinsListItem kRuinsListItem = kInstigator as FriendBossMainRuinsListItem;
		if (kRuinsListItem == null)
			return;
		
		// When an item's time runs out, the current selection is applied again so the sheets and
		// the start button are refreshed.
		SetSelectedDungeonIndex(GetCurrentDungeonListIndex());
	}
	
	private void UpdateScrollEff()
	{
		kBackgroundPanningObject.gameObject.SetActive(false);
	}
	
	/// <summary>
	/// Picks the grid child nearest to kLeftGroup in world space. It highlights that child and
	/// selects it, and dims and shrinks all other children.
	/// </summary>
	private void UpdateSelectScroll()
	{
		if (GetDungeonListItemCount() == 0)
			return;
		
		SortedDictionary<float, Transform> kSortedRuinsItems = new SortedDictionary<float, Transform>();
		for (int i = 0; i < kRuinsGrid.transform.childCount; i++)
		{
			kRuinsGrid.GetChild(i).transform.localScale = Variable.GetVector3(0.8f, 0.8f, 0.8f);
			kRuinsGrid.GetChild(i).transform.GetComponent<UIWidget>().alpha = 0.5f;
			
			// Distance keys sort ascending, so the first entry of the SortedDictionary is the
			// nearest child. If two children have exactly the same distance, only the first one is
			// kept.
			float fRange = (kLeftGroup.transform.position - kRuinsGrid.GetChild(i).position).magnitude;
			if (kSortedRuinsItems.ContainsKey(fRange) == false)
			{
				kSortedRuinsItems.Add(Mathf.Abs(fRange), kRuinsGrid.GetChild(i));
			}
		}
		
		foreach (KeyValuePair<float, Transform> kInfo in kSortedRuinsItems)
		{
			kInfo.Value.transform.localScale = Vector3.one;
			kInfo.Value.transform.GetComponent<UIWidget>().alpha = 1.0f;
			
			SetSelectedDungeonIndex(GetDungeonListIndexByDungeonItem(kInfo.Value.GetComponent<FriendBossMainRuinsListItem>()));
			// Only the nearest entry is used; the loop exists just to read the first element.
			break;
		}
		
		kBackgroundPanningObject.gameObject.SetActive(true);
	}

	public static bool IsEnterFriendBossDungeon(DateTime ttl)
	{
		// A boss counts as enterable only while more than 90 seconds remain before its ttl. For
		// example, 91 seconds left passes and 90 seconds left is filtered out.
		if ((ttl - Singleton<GameManager>.instance.NetdataManager.GetServerTime()).TotalSeconds <= 90.0)
			return false;

		return true;
	}

	public void Callback_FriendBossListRecv(string data)
	{
		EFFriendBossList.Ack kResult = NJson.Decode<EFFriendBossList.Ack>(data);
		// The reply may arrive after the panel was destroyed; in that case the list is not built.
		if (bDestroy == true)
			return;

		List<EFFriendBossList.Boss> kToAddData = new List<EFFriendBossList.Boss>(kResult.iList.ToArray());
		kToAddData.RemoveAll(x => !IsEnterFriendBossDungeon(x.ttl));
		// The sort is ascending on tries times 1000000 plus (1000000 minus server-time-minus-ttl
		// in seconds). Because kept bosses have ttl in the future, the second term is 1000000 plus
		// the seconds left. Bosses the player has tried fewer times come first, and among equal
		// tries the one ending sooner comes first. For example, 0 tries with 100 s left gives
		// 1000100, and 1 try with 50 s left gives 2000050.
		kToAddData.Sort((EFFriendBossList.Boss a, EFFriendBossList.Boss b) => 
		{
			int iLeftA = (int)(Singleton<GameManager>.instance.NetdataManager.GetServerTime() - a.ttl).TotalSeconds;
			int iLeftB = (int)(Singleton<GameManager>.instance.NetdataManager.GetServerTime() - b.ttl).TotalSeconds;
			int iResultA = GetDungeonTryCount(a) * 1000000 + (1000000 - iLeftA);
			int iResultB = GetDungeonTryCount(b) * 1000000 + (1000000 - iLeftB);
			return iResultA.CompareTo(iResultB);
		});
		foreach (EFFriendBossList.Boss kInfo in kToAddData.ToArray())
		{
			AddDungeonListItem(kInfo);
		}
		
		// The depot count shows the sum of currencies 26 and 25 against the RELIC_LIMIT table
		// value, the same values Callback_GotoAdventure compares.
		kBottomArtifactDepotButtonCountLabel.text = TextInterpretor.LDStringParser.Format(TableManager.ParseUICode("Friend_Dungeon_UI_9", false), (Singleton<GameManager>.instance.NetdataManager.GetCurrency(26) + Singleton<GameManager>.instance.NetdataManager.GetCurrency(25)).ToString(), System.Convert.ToInt32(TableManager.GetFixCByParameter("RELIC_LIMIT").Value).ToString());
		kBackgroundPanningObject.SetActive(kToAddData.Count > 0 ? true : false);
		
		// With exactly one item, dragging is turned off when the content fits the view.
		kRuinsScrollView.disableDragIfFits = (kToAddData.Count == 1);
		if (kToAddData.Count <= 0)
		{
			// The empty placeholder is parented to the scroll view and not to the grid, so
			// GetDungeonListItemCount stays 0. That keeps the info sheet hidden and the status
			// message shown.
			AddDungeonListItem(null);
		}
		
		kRuinsScrollView.ResetPosition();
		kRuinsGrid.Reposition();

		if (strFocusUID == 0)
		{
			SetSelectedDungeonIndex(0);
		}
		else 
		{
			// Walks the sorted list to the first boss whose owner UID matches the focus UID; the
			// grid children were added in this same order.
			Int32 iFocusIndex = 0;
            foreach (EFFriendBossList.Boss kInfo in kToAddData.ToArray())
			{
				if (kInfo.owner.uid == strFocusUID)
					break;

				++iFocusIndex;
			}

            SetSelectedDungeonIndex(iFocusIndex);

            kRuinsScrollView.currentMomentum = kRuinsScrollView.currentMomentum;
            kRuinsGrid.GetComponent<UICenterOnChild>().CenterOn(kRuinsGrid.GetChild(iFocusIndex));

            // After centering on the focused child finishes, the nearest-item highlight and
            // selection are recomputed.
            kRuinsGrid.GetComponent<UICenterOnChild>().onFinished = delegate()  
            {
                UpdateSelectScroll();
            };
        }

        // The info sheet is opened explicitly after selection, so the description sheet is active
        // when the list first appears.
        Callback_OpenInfoSheet();

		UpdateSelectScroll();
	}
	
	public void SetTopSheetToggleStatus(bool bEnableInfomation)
	{
		UIToggle kInfoToggle = kTopInfomationButtonLabel.transform.parent.GetComponent<UIToggle>();
		if (kInfoToggle != null)
			kInfoToggle.Set(bEnableInfomation);
		
		UIToggle kMemberToggle = kTopMemberButtonLabel.transform.parent.GetComponent<UIToggle>();
		if (kMemberToggle != null)
			kMemberToggle.Set(!bEnableInfomation);
	}

	public void Callback_OpenInfoSheet()
	{
		// With no real items, the info sheet is hidden and the status message label is shown
		// instead.
		kInfomationSheet.gameObject.SetActive(GetDungeonListItemCount() > 0 ? true : false);
		kStatusMessageLabel.enabled = (GetDungeonListItemCount() <= 0 ? true : false);

		SetTopSheetToggleStatus(true);
		enActivateSheet = SheetType.Sheet_Description;
		kMemberSheet.gameObject.SetActive(false);
		
		SetDungeonDescriptionSheetByListIndex(GetCurrentDungeonListIndex());
	}

	public void Callback_OpenMemberSheet()
	{
		kMemberSheet.gameObject.SetActive(GetDungeonListItemCount() > 0 ? true : false);
		SetTopSheetToggleStatus(false);
		enActivateSheet = SheetType.Sheet_MemberList;
		kInfomationSheet.gameObject.SetActive(false);
		
		SetDungeonMemberByListIndex(GetCurrentDungeonListIndex());
	}

	public void Callback_GotoRuinsDepot()
	{
		Singleton<GameManager>.instance.UIManager.ShowPanel(UI_PANEL.FRIENDBOSS_RUINS_PANEL);
	}

	public void Callback_GotoAdventure()
	{
		// Entering is refused with a message once the two currencies together reach the
		// RELIC_LIMIT value.
		if (Singleton<GameManager>.instance.NetdataManager.GetCurrency(26) + Singleton<GameManager>.instance.NetdataManager.GetCurrency(25) >=
		    System.Convert.ToInt32(TableManager.GetFixCByParameter("RELIC_LIMIT").Value))
		{
			Singleton<GameManager>.instance.PopupManager.ShowMessageByCode("Not_Enough_Friend_Box");
			return;
		}

		// The team set panel opens only when an item is selected. The boss itself is not passed;
		// SetSelectedDungeonIndex has already stored it in NetdataManager.
		if (GetCurrentDungeonListIndex() >= 0)
		{
			Singleton<GameManager>.instance.UIManager.ShowPanel(UI_PANEL.STAGE_ENTER_TEAM_SET_PANEL, GAME_MODE.FRIEND_BOSS);
		}
	}

	public void Callback_GotoRewardList()
	{
		if (GetCurrentDungeonListIndex() >= 0)
		{
			// The reward popup receives the stage idx of the selected boss.
			Singleton<GameManager>.instance.UIManager.ShowPanel(UI_PANEL.FRIENDBOSS_REWARD_POPUP_PANEL, GetDungeonListItemByIndex(GetCurrentDungeonListIndex()).GetSectionData().idx);
		}
	}

	/// <summary>
	/// Click handler for list items: finds the clicked object's index among the grid children and
	/// centers the grid on it. The last match wins, and the handler does nothing if the object is
	/// not a grid child, such as the empty placeholder.
	/// </summary>
	private void SetSelectedDungeon(GameObject go)
	{
		int iFindIndex = -1;
		List<Transform> kSelectList = kRuinsGrid.GetChildList();
		for (int i = 0; i < kSelectList.Count; i++)
		{
			if (go == kSelectList[i].gameObject)
				iFindIndex = i;
		}
		
		if (iFindIndex != -1)
		{
			SetSelectedDungeonIndex(iFindIndex);

            kRuinsScrollView.currentMomentum = kRuinsScrollView.currentMomentum;
            kRuinsGrid.GetComponent<UICenterOnChild>().CenterOn(kRuinsGrid.GetChild(iFindIndex));

            kRuinsGrid.GetComponent<UICenterOnChild>().onFinished = delegate()  
		    {
			    UpdateSelectScroll();
		    };
			
			Callback_OpenInfoSheet();
		}
	}

	public void SetSelectedDungeonIndex(int iDungeonListIndex)
	{
		iSelectedDungeonListIndex = iDungeonListIndex;
		// With an empty grid, any requested index is replaced by -1, so GetDungeonListItemByIndex
		// returns null below.
		if (GetDungeonListItemCount() <= 0)
			iSelectedDungeonListIndex = -1;

		FriendBossMainRuinsListItem kRuinsListItem = GetDungeonListItemByIndex(iSelectedDungeonListIndex);
		// Bosses the player has not joined open on the description sheet, and joined ones open on
		// the member sheet.
		if (kRuinsListItem == null || kRuinsListItem != null && kRuinsListItem.GetOwnerJoinCount() <= 0)
			Callback_OpenInfoSheet();
		else
			Callback_OpenMemberSheet();

		// The stored selection becomes null when the index is out of range or the list is empty.
		Singleton<GameManager>.instance.NetdataManager.SetSelectedFriendDungeonData(GetDungeonDataByListIndex(iSelectedDungeonListIndex));

		// The sheet that is active after the switch above is filled for the stored index.
		if (enActivateSheet == SheetType.Sheet_Description)
			SetDungeonDescriptionSheetByListIndex(iSelectedDungeonListIndex);
		else
			SetDungeonMemberByListIndex(iSelectedDungeonListIndex);
	}

	public int GetDungeonListIndexByDungeonItem(FriendBossMainRuinsListItem kSelectedRuinsItems)
	{
		List<Transform> kRuinsList = kRuinsGrid.GetChildList();
		for (int i = 0; i < kRuinsList.Count; i++)
		{
			if (kSelectedRuinsItems == kRuinsList[i].GetComponent<FriendBossMainRuinsListItem>())
				return i;
		}

		return -1;
	}

	/// <summary>
	/// Returns a valid selection or -1. An out-of-range index on a non-empty grid is reset to 0,
	/// and an empty grid resets the field to -1.
	/// </summary>
	public int GetCurrentDungeonListIndex()
	{
        List<Transform> kRuinsList = kRuinsGrid.GetChildList();
        if (kRuinsList.Count <= 0)
		{
			iSelectedDungeonListIndex = -1;
			return -1;
		}

			if (iSelectedDungeonListIndex < 0 || iSelectedDungeonListIndex >= kRuinsList.Count)
			iSelectedDungeonListIndex = 0;

		return iSelectedDungeonListIndex;
	}

	public int GetDungeonListItemCount()
	{
		return kRuinsGrid.GetChildList().Count;
	}

	public FriendBossMainRuinsListItem GetDungeonListItemByIndex(int iIndex)
	{
		if (iIndex < 0 || GetDungeonListItemCount() <= iIndex)
			return null;

		return kRuinsGrid.GetChildList()[iIndex].GetComponent<FriendBossMainRuinsListItem>();
	}

	public EFFriendBossList.Boss GetDungeonDataByListIndex(int iIndex)
	{
		FriendBossMainRuinsListItem kTarget = GetDungeonListItemByIndex(iIndex);
		if (kTarget == null)
			return null;

		return kTarget.GetSectionData();
	}

	public FriendBossMainRuinsListItem[] GetDungeonListItemsToArray()
	{
		if (GetDungeonListItemCount() <= 0)
			return null;

		List<Transform> kRuinsList = kRuinsGrid.GetChildList();
		List<FriendBossMainRuinsListItem> kRuinsListItem = new List<FriendBossMainRuinsListItem>();
		foreach (Transform kInfo in kRuinsList.ToArray())
		{
			FriendBossMainRuinsListItem kTarget = kInfo.GetComponent<FriendBossMainRuinsListItem>();
			if (kTarget != null)
			{
				kRuinsListItem.Add(kTarget);
			}
		}

		return kRuinsListItem.ToArray();
	}

	public int GetDungeonTryCount(EFFriendBossList.Boss kSectionData)
	{
		Int64 iAccountUID = Singleton<GameManager>.instance.NetdataManager.GetAccountUID();
		// A negative account UID or a boss with no join table counts as zero tries.
		if (kSectionData.joins == null || iAccountUID < 0)
			return 0;

        IDictionaryEnumerator kList = null;
		// The joins collection is walked through its non-generic dictionary enumerator. The try
		// count is the num of the entry whose uid equals the account UID, or 0 if there is none.
		kList = (IDictionaryEnumerator)kSectionData.joins.GetEnumerator();
        while (kList.MoveNext())
        {
			EFFriendBossList.Join kInfo = kList.Value as EFFriendBossList.Join;
			if (kInfo == null)
				continue;

            if (kInfo.uid == iAccountUID)
return kInfo.num;

        }

		return 0;
	}

	public void SetDungeonDescriptionSheetByListIndex(int iIndex)
	{
		SetDungeonDescriptionByDungeonData(GetDungeonListItemByIndex(iIndex));
	}

	/// <summary>
	/// The button is always disabled first and keeps the default label. Only NormalEnter and
	/// RetryEnter enable it, and RetryEnter uses the retry label.
	/// </summary>
	public void SetStartButtonState(StartButtonState enButtonState)
	{
		kBottomReadyToStartButtonNameLabel.text = TableManager.ParseUICode("N_D_UI_3", true);
		
		Util.SetButtonStatus(kBottomReadyToStartButton, false, true);
		if (enButtonState != StartButtonState.State_CloseEnter)
		{
			Util.SetButtonStatus(kBottomReadyToStartButton, true, true);
			kBottomReadyToStartButtonNameLabel.text = TableManager.ParseUICode(enButtonState == StartButtonState.State_RetryEnter ? "Friend_Dungeon_UI_33" : "N_D_UI_3", true);
		}
	}

	public void SetDungeonDescriptionByDungeonData(FriendBossMainRuinsListItem kRuinsListItem)
	{
		SetStartButtonState(StartButtonState.State_CloseEnter);

		if (kRuinsListItem == null)
			return;

		FriendBossMainRuinsListItem.DungeonStatus enStatus = kRuinsListItem.GetDungeonStatus();
		EFFriendBossList.Boss kSectionData = kRuinsListItem.GetSectionData();

		if (kSectionData != null)
		{
			kInfomationSheet.InitPropertys(kRuinsListItem);

			StageInfo.DataSegment tStageInfo = TableManager.GetStageInfoByStageID(kSectionData.idx);
			kDungeonNameLabel.text = tStageInfo.StageName;

			// The start button is enabled only for a boss that is not Finished and whose ttl is
			// still after server time; no prior tries gives NormalEnter, otherwise RetryEnter.
			if (enStatus != FriendBossMainRuinsListItem.DungeonStatus.Status_Finished && kSectionData.ttl > Singleton<GameManager>.instance.NetdataManager.GetServerTime())
				SetStartButtonState(GetDungeonTryCount(kSectionData) == 0 ? StartButtonState.State_NormalEnter : StartButtonState.State_RetryEnter);
		}
 	}

	public void SetDungeonMemberByListIndex(int iIndex)
	{
		// The dungeon name is updated here because the member sheet path, unlike the description
		// path, does not set it.
		FriendBossMainRuinsListItem kRuinsListItem = GetDungeonListItemByIndex(iIndex);
		if (kRuinsListItem != null && kRuinsListItem.GetSectionData() != null)
		{
			StageInfo.DataSegment tStageInfo = TableManager.GetStageInfoByStageID(kRuinsListItem.GetSectionData().idx);
			kDungeonNameLabel.text = tStageInfo.StageName;
		}
		
		SetDungeonMemberSheetByDungeonData(GetDungeonListItemByIndex(iIndex));
	}
	
	public void SetDungeonMemberSheetByDungeonData(FriendBossMainRuinsListItem kRuinsListItem)
	{
		SetStartButtonState(StartButtonState.State_CloseEnter);
		
		if (kRuinsListItem == null)
			return;
		
		FriendBossMainRuinsListItem.DungeonStatus enStatus = kRuinsListItem.GetDungeonStatus();
		EFFriendBossList.Boss kSectionData = kRuinsListItem.GetSectionData();

		if (kSectionData != null)
		{
			kMemberSheet.InitPropertys(kRuinsListItem);

			if (enStatus != FriendBossMainRuinsListItem.DungeonStatus.Status_Finished && kSectionData.ttl > Singleton<GameManager>.instance.NetdataManager.GetServerTime())
				SetStartButtonState(GetDungeonTryCount(kSectionData) == 0 ? StartButtonState.State_NormalEnter : StartButtonState.State_RetryEnter);
		}
	}

	public int GetOwnRuinsCountFromAllDungeons()
	{
		// Sums GetRuinsCount over every real list item; an empty grid gives 0.
		FriendBossMainRuinsListItem[] kRuinsListItems = GetDungeonListItemsToArray();
		if (kRuinsListItems == null)
			return 0;

		int iOwnRuinsItemCounter = 0;
		foreach (FriendBossMainRuinsListItem kInfo in kRuinsListItems)
		{
			if (kInfo == null)
				continue;

			iOwnRuinsItemCounter += kInfo.GetRuinsCount();
		}
		
		return iOwnRuinsItemCounter;
	}

	public void AddDungeonListItem(EFFriendBossList.Boss kDungeonData)
	{
		// A null boss becomes the empty placeholder under the scroll view, outside the grid, and
		// it always disables dragging when the content fits.
		GameObject kNewLabel = NGUITools.AddChild( (kDungeonData == null ? kRuinsScrollView.gameObject : kRuinsGrid.gameObject) , kpfRuinsMainListItem);
		
		if (kDungeonData == null)
			kRuinsScrollView.disableDragIfFits = true;

		if (kNewLabel != null)
		{
			FriendBossMainRuinsListItem kNewLabelScript = kNewLabel.GetComponent<FriendBossMainRuinsListItem>();
			// Every item, the placeholder included, routes clicks to SetSelectedDungeon.
			UIEventListener.Get(kNewLabel).onClick = SetSelectedDungeon;
			
			if (kNewLabelScript != null)
			{
				kNewLabelScript.InitPropertys(kDungeonData);
			}
		}
	}
	#endregion
}
