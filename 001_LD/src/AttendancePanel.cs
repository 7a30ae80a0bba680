/*
 * Builds a 28-day attendance calendar for the current attendance event. AttendancePanel clears its
 * grid and adds one AttendanceListItem for each day, passing the event and a 1-based day number.
 * Each item asks the event manager for that day's reward and for the player's progress value, and
 * it marks every day up to that value as done. The panel then shows the event's time window and
 * the progress count, or blank labels when no event is active.
 */
using UnityEngine;

using LD;

public class AttendanceListItem : BaseUIObject
{
	public UISprite background;
	public UISprite emptySprite;
	public UILabel dayLabel;
	public UISprite icon;
    public UISprite soulStoneIcon;
	public UILabel countLabel;
    public GameObject completeGroup;

	public LD.Event.Reward reward;

	/// <summary>
	/// The day label is set before the null check, so with no event each cell still shows its day
	/// number while the other widgets keep their prefab state.
	/// </summary>
	public void Set (LD.Event.Item eventItem, int day)
	{
		dayLabel.text = TextInterpretor.LDStringParser.Format (TableManager.ParseUICode ("Event_UI_23", false), day.ToString ());

		if (eventItem == null)
			return;

		reward = GameManager.instance.EventManager.GetAttendanceReward (eventItem, day);

		LD.EFEventList.Item eventInfo = GameManager.instance.EventManager.GetEventInfo (eventItem.idx);

		// A day with no reward shows only the empty sprite, and every other widget in the cell is
		// hidden.
		if (reward == null)
		{
			background.gameObject.SetActive (false);
			emptySprite.gameObject.SetActive (true);
			dayLabel.gameObject.SetActive (false);
			icon.gameObject.SetActive (false);
            soulStoneIcon.gameObject.SetActive(false);
			countLabel.gameObject.SetActive (false);
            completeGroup.gameObject.SetActive(false);
		}
		else if (eventItem != null && reward != null)
		{
			emptySprite.gameObject.SetActive (false);

			GameManager.instance.UIManager.SetIcon (icon, Util.GetCurrencyIconSpriteName (reward.type, reward.value, true));
            soulStoneIcon.gameObject.SetActive(reward.type == CURRENCY_TYPE.SOUL_STONE);
			countLabel.text = "X" + reward.count.ToString ();

			// eventInfo.value works as the number of completed days: with a value of 5, days 1 to
			// 5 show the complete group. If there is no info record, the group is left as it was.
			if (eventInfo != null)
				completeGroup.gameObject.SetActive (day <= eventInfo.value);
		}
	}
}

public class AttendancePanel : BasePanel
{
	public UIScrollView scrollView;
	public UIGrid grid;
	public GameObject listItemPref;

	public UILabel eventIngTimeLabel;
	public UILabel descLabel;

	private bool cellSizeScaled = false;

	public override void Init (UI_PANEL panel, object data)
	{
		base.Init (panel, data);

		ShowPanel ();
	}

	public override void OnEscape ()
	{
		SelectClose ();
	}

	void ShowPanel ()
	{
		// Clearing the old children first stops repeated calls from stacking a second set of 28
		// cells.
		NGUITools.RemoveAllChild (grid.gameObject);

		LD.Event.Item eventItem = GameManager.instance.EventManager.GetCurAttendanceEvent ();

		for (int i = 0; i < 28; i++)
		{
			GameObject itemObj = NGUITools.AddChild (grid.gameObject, listItemPref);
			itemObj.transform.localScale = Vector3.one * 1.1f;

			itemObj.GetComponent <AttendanceListItem> ().Set (eventItem, i + 1);
		}

		// The cells were scaled by 1.1, so the spacing is scaled to match. This is applied only
		// once per instance.
		if (!cellSizeScaled)
		{
			grid.cellWidth *= 1.1f;
			grid.cellHeight *= 1.1f;
			cellSizeScaled = true;
		}
		scrollView.ResetPosition ();

		grid.Reposition ();

		// The list items allow a null event; in that case the labels are cleared.
		if (eventItem == null)
		{
			eventIngTimeLabel.text = string.Empty;
			descLabel.text = string.Empty;
			return;
		}

		// Both the start and the end are shifted by the same server time offset in hours before
		// formatting, so the two ends of the range use one adjusted clock.
		eventIngTimeLabel.text = TableManager.ParseUICode ("Event_UI_03", true) +
							 	 Util.ParseDateTimeYMDHM (eventItem.date.start.AddHours (GameManager.instance.NetdataManager.GetTimeOffset ())) + 
								 " ~ " +
								 Util.ParseDateTimeYMDHM (eventItem.date.end.AddHours (GameManager.instance.NetdataManager.GetTimeOffset ()));

		// A missing event info record is shown as zero progress.
		if (GameManager.instance.EventManager.GetEventInfo (eventItem.idx) == null)
			descLabel.text = TextInterpretor.LDStringParser.Format (TableManager.ParseUICode ("Event_UI_04", false), "0");
		else
			descLabel.text = TextInterpretor.LDStringParser.Format (TableManager.ParseUICode ("Event_UI_04", false), GameManager.instance.EventManager.GetEventInfo (eventItem.idx).value.ToString ());
	}

	public void SelectClose ()
	{
		GameManager.instance.UIManager.HidePanel (UI_PANEL.ATTENDANCE_PANEL);
	}
}
