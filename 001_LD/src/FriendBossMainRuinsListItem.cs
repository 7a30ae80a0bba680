/*
 * Shows one friend boss entry in the main panel's list: either an open card with name, attribute
 * icons, ruins count and status, or a closed card for finished bosses and the empty placeholder.
 * The status is derived from the player's own join count in the boss's joins table. A timer
 * created from the seconds left until ttl drives the countdown label. When it ends, the timer
 * fires the Callback_OnLimitTime event so the main panel can refresh its selection.
 */
using System;
using UnityEngine;
using RowDataContainer;
using TextInterpretor;
using LD;

public class FriendBossMainRuinsListItem : MonoBehaviour
{
	#region Public-Types.

	public enum DungeonStatus
	{
		Status_NotFound,
		Status_NotEnter,
		Status_NotRetry,
		Status_Finished,
	}

	#endregion

	#region Public-Members.

	public UISprite kBackgroundSprite;

	public UISprite kOpenAttributeSheetSprite;
	
	public UISprite kOpenRuinsBoxSprite;

	public UISprite kOpenAttributeSprite;

	public UILabel kLeftTimeLabel;

	public UILabel kOpenTopStatusLabel;

	public UILabel kOpenRuinsCountLabel;

	public UILabel kOpenNameLabel;

	public UILabel kCloseDescriptionLabel;
	
	public UILabel kCloseNameLabel;

	public GameObject kOpenStatusRoot;

	public GameObject kCloseStatusRoot;

	#endregion

	#region Protected-Members.

	protected UIWidget kBindedWidgetUtil;

	protected TimerLayer kTimerLayer;

	protected EFFriendBossList.Boss kSectionData;
	#endregion

	#region Public-Methods.

	public void Awake()
	{
		kBindedWidgetUtil = GetComponent<UIWidget>();
	}
	
	public void OnDestroy()
	{
		if (kTimerLayer != null && Singleton<GameManager>.instance.timeModulator != null)
			Singleton<GameManager>.instance.timeModulator.RemoveModulateLayer(TimeModulator.LayerType.Layer_Timer, kTimerLayer.strLayerName);
		
		kBindedWidgetUtil = null;
		kSectionData = null;
		kTimerLayer = null;
	}

	public EFFriendBossList.Boss GetSectionData()
	{
		return kSectionData;
	}

	/// <summary>
	/// Status depends only on the player's own join count: 0 gives NotEnter, 1 gives NotRetry, and
	/// more than 1 gives Finished. For example, a count of 2 shows the closed card.
	/// </summary>
	public DungeonStatus GetDungeonStatus()
	{
		if (kSectionData == null)
			return DungeonStatus.Status_NotFound;

		if (GetOwnerJoinCount() == 0)
			return DungeonStatus.Status_NotEnter;

		if (GetOwnerJoinCount() > 1)
			return DungeonStatus.Status_Finished;
		
		return DungeonStatus.Status_NotRetry;
	}

	public void InitPropertys(EFFriendBossList.Boss kDungeonData)
	{
		kCloseNameLabel.text = TableManager.ParseUICode(kCloseNameLabel.text, true);
		kSectionData = kDungeonData;
		// A null boss makes this item the closed placeholder with no timer and no description.
		if (kSectionData == null)
		{
			kOpenStatusRoot.SetActive(false);
			kCloseStatusRoot.SetActive(true);
			kLeftTimeLabel.gameObject.SetActive(false);
			kCloseDescriptionLabel.gameObject.SetActive(false);
			return;
		}
		
		StageInfo.DataSegment tStageInfo = TableManager.GetStageInfoByStageID(kDungeonData.idx);
		if (tStageInfo != null)
		{
			DungeonStatus enStatus = GetDungeonStatus();
			kOpenStatusRoot.SetActive(enStatus != DungeonStatus.Status_Finished ? true : false);
			kCloseStatusRoot.SetActive(enStatus == DungeonStatus.Status_Finished ? true : false);

			if (enStatus == DungeonStatus.Status_Finished)
			{
				kCloseNameLabel.text  = TableManager.ParseUICode("Friend_Dungeon_UI_29", true);
                kCloseDescriptionLabel.text = TextInterpretor.LDStringParser.Format(TableManager.ParseUICode("Friend_Dungeon_UI_5", false), GetRuinsCount().ToString());

				kLeftTimeLabel.gameObject.SetActive(false);
			}
			else
			{
				kLeftTimeLabel.gameObject.SetActive(true);
				
				kOpenNameLabel.text = tStageInfo.StageName;
				kOpenRuinsCountLabel.text = "+" + GetRuinsCount().ToString();
				Singleton<GameManager>.instance.UIManager.SetIcon(kOpenAttributeSprite.atlas, kOpenAttributeSprite, Util.GetAttributeIconName((ATTRIBUTE)tStageInfo.StageOrder));
				Singleton<GameManager>.instance.UIManager.SetIcon(kOpenAttributeSheetSprite.atlas, kOpenAttributeSheetSprite, Util.GetRuinsAttributeIconName((ATTRIBUTE)tStageInfo.StageOrder));
				
				// The top label is cleared and then set only for NotRetry or for NotEnter, which
				// shows "NEW".
				kOpenTopStatusLabel.text = string.Empty;
				if (enStatus == DungeonStatus.Status_NotRetry)
				{
					kOpenTopStatusLabel.text = TableManager.ParseUICode("Friend_Dungeon_UI_28", true);
				}
				else if (enStatus == DungeonStatus.Status_NotEnter)
				{
					kOpenTopStatusLabel.text = "NEW";
				}
			}

			// The timer key joins the stage idx and the owner UID, so it differs between bosses.
			// The duration is the seconds left until ttl, and a timer is created even for a
			// Finished boss.
			SetRemainTimeBySeconds(kDungeonData.idx.ToString() + "_" + kDungeonData.owner.uid, System.Convert.ToSingle((kDungeonData.ttl - Singleton<GameManager>.instance.NetdataManager.GetServerTime()).TotalSeconds));
		}
	}

	public int GetOwnerJoinCount()
	{
		if (kSectionData == null || kSectionData.joins == null)
			return 0;

		EFFriendBossList.Join kMyData = null;
		// Joins are keyed by the account UID as a string; if there is no entry for the player, the
		// count is 0.
		if (kSectionData.joins.TryGetValue(Singleton<GameManager>.instance.NetdataManager.GetAccountUID().ToString(), out kMyData) == false)
			return 0;
		
		return kMyData.num;
	}

	/// <summary>
	/// Sums num over all join entries. For example, entries with 1, 2 and 0 give 3.
	/// </summary>
	public int GetRuinsCount()
	{
		if (kSectionData == null || kSectionData.joins == null)
			return 0;
		
		int iTotalRuinsCount = 0;
        System.Collections.IDictionaryEnumerator kList = null;
        kList = (System.Collections.IDictionaryEnumerator)kSectionData.joins.GetEnumerator();
        while (kList.MoveNext())
        {
            EFFriendBossList.Join kInfo = kList.Value as EFFriendBossList.Join;
			if (kInfo == null)
				continue;

			iTotalRuinsCount += kInfo.num;
        }

		return iTotalRuinsCount;
	}

	public int GetChallengerCount(bool bRetryOnly = false)
	{
		if (kSectionData == null || kSectionData.joins == null)
			return 0;

		int iChallengerCounter = 0;
		System.Collections.IDictionaryEnumerator kList = null;
		kList = (System.Collections.IDictionaryEnumerator)kSectionData.joins.GetEnumerator();
		while (kList.MoveNext())
		{
			EFFriendBossList.Join kInfo = kList.Value as EFFriendBossList.Join;
			// Entries with num 0 or less are skipped; with bRetryOnly, entries with num 1 are
			// skipped as well. For example, 1, 2 and 0 give 2, or 1 with bRetryOnly.
			if (kInfo == null || (kInfo != null && (kInfo.num <= 0 || bRetryOnly && kInfo.num <= 1)))
				continue;
			
			++iChallengerCounter;
		}
		
		return iChallengerCounter;
	}
	
	public void SetRemainTimeBySeconds(string strTimerKey, float fSeconds)
	{
		// The returned layer is kept so Update can read the time left and OnDestroy can remove the
		// layer by name.
		kTimerLayer = Singleton<GameManager>.instance.timeModulator.CreateTimer(OnFinished_RemainTime, strTimerKey, fSeconds, false, false);
	}

	public void OnFinished_RemainTime(string strTimerKey)
	{
		// The event is raised before the labels change, so listeners still see the previous status
		// text.
		EventListener.TriggerEvent("Callback_OnLimitTime", this);

		kTimerLayer = null;
		kLeftTimeLabel.text = "00:00";
		kOpenTopStatusLabel.text = string.Empty;

	}

	public void Update()
	{
		if (kTimerLayer != null)
		{
			kLeftTimeLabel.text = kTimerLayer.BuildTimeFormatFromRemainSec(TimerLayer.FormatType.Format_HourMinute);
			// While the timer is running, "00:00" is shown as "00:01", so "00:00" appears only
			// after OnFinished_RemainTime has run.
			if (kLeftTimeLabel.text == "00:00")
				kLeftTimeLabel.text = "00:01";
		}
	}
	#endregion
}
