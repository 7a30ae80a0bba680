/*
 * Fills one entry of the event list from an event record. Time-attack events get a green frame,
 * recolored date widgets and a visible item box, and the date label shows the end date for a
 * running event or the start date otherwise.
 */
using UnityEngine;

using LD;

public class EventMainListItem : BaseUIObject
{
	public UISprite background;
	public UILabel titleLabel;
	public UISprite itemBox;
	public UISprite dateLabelBack;
	public UILabel endDateLabel;

	public LD.Event.Item eventItem;

	public void Set (LD.Event.Item eventItem)
	{
		this.eventItem = eventItem;
        // Only the time-attack case changes colors; other reward types keep the prefab's sprite
        // and colors.
        if(eventItem.rewardType == LD.Event.REWARD_TYPE.TIME_ATTACK)
        {
            background.spriteName = "square_edge_green";
            dateLabelBack.color = Variable.GetColor(138 / 255f, 122 / 255f, 30 / 255f);
            endDateLabel.color = Variable.GetColor(1f, 242 / 255f, 136 / 255f);
        }

		titleLabel.text = GameManager.instance.EventManager.GetString (eventItem.title);
		itemBox.gameObject.SetActive (eventItem.rewardType == LD.Event.REWARD_TYPE.TIME_ATTACK);

		// A running event shows when it ends, and any other event shows when it starts.
		if (GameManager.instance.EventManager.IsCurrentEvent (eventItem.idx))
			endDateLabel.text = Util.ParseDateTimeEnd (eventItem.date.end);
		else
			endDateLabel.text = Util.ParseDateTimeStart (eventItem.date.start);
	}
}
