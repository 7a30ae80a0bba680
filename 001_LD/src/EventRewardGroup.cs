/*
 * Displays one event's one-time reward block: a title describing progress toward the event's goal,
 * a grid of reward icons with counts, and a claim button whose state follows the event's state in
 * EventManager. Set must run first, because it stores the item that SelectReward sends and that
 * the reply handler redraws. After a claim, EventRewardAck applies the server's rewards and event
 * info, redraws the block through Set, and raises GetEventList so other listeners can refresh.
 * GetRewardString builds the title by category from table UI strings, the tracked progress value
 * and the first reward's num.
 */
using UnityEngine;
using System.Collections.Generic;

public class EventRewardGroup : BaseUIObject 
{
	public UILabel titleLabel;
	public UIScrollView scrollView;
	public UIGrid grid;
	public GameObject listItemPref;
	public UIButton rewardButton;
	public GameObject rewardEff;
	public UILabel rewardLabel;

	/// <summary>
	/// Last item passed to Set. SelectReward reads its idx and EventRewardAck passes it back to
	/// Set, so SelectReward must not run before Set has been called.
	/// </summary>
	private LD.Event.Item eventItem = null;

	/// <summary>
	/// Can be called again for the same item or a different one, and each call rebuilds the grid
	/// from scratch.
	/// </summary>
	public void Set(LD.Event.Item eventItem)
	{
		this.eventItem = eventItem;

        // Any reward type other than ONE_TIME hides the whole object and leaves its grid and
        // labels as they were.
        if (eventItem.rewardType == LD.Event.REWARD_TYPE.ONE_TIME)
        {
            this.gameObject.SetActive(true);

            titleLabel.text = GetRewardString(eventItem);

            // Old children are removed first so that a repeat call does not stack icons left over
            // from a previous item.
            NGUITools.RemoveAllChild(grid.gameObject);

            // Adds one grid entry for each reward across every array in the rewards dictionary;
            // for example, two arrays holding 2 and 3 rewards give 5 entries.
            foreach (LD.Event.Ary ary in eventItem.rewards.Values)
            {
                foreach (LD.Event.Reward reward in ary.iList)
                {
                    GameObject itemObj = NGUITools.AddChild(grid.gameObject, listItemPref);

                    // The prefab must have children named Icon (a UISprite) and Count (a UILabel).
                    // The icon sprite name comes from the reward's type and value.
                    Singleton<GameManager>.instance.UIManager.SetIcon(
                        itemObj.transform.FindChild("Icon").GetComponent<UISprite>(),
                        Util.GetCurrencyIconSpriteName(reward.type, reward.value)
                        );
                    // The grid shows the reward's count field, not num, which GetRewardString uses
                    // as the goal figure.
                    itemObj.transform.FindChild("Count").GetComponent<UILabel>().text = reward.count.ToString();

                }
            }

            // The scroll position is reset and the grid laid out at once, after all children
            // exist, so the new entries are placed from the start of the view.
            scrollView.ResetPosition();
            grid.Reposition();

            // State is read from EventManager by idx rather than from the item, so a redraw after
            // SetEventInfo shows the updated state. Only COMPLETE enables the button and effect,
            // and a state not listed here leaves the button, effect and label unchanged.
            switch (Singleton<GameManager>.instance.EventManager.GetEventState(eventItem.idx))
            {
                case EVENT_STATE.READY:
                    rewardButton.isEnabled = false;
                    rewardEff.SetActive(false);
                    rewardLabel.text = TableManager.ParseUICode("Event_UI_15");
                    break;
                case EVENT_STATE.ING:
                    rewardButton.isEnabled = false;
                    rewardEff.SetActive(false);
                    rewardLabel.text = TableManager.ParseUICode("Event_UI_16");
                    break;
                case EVENT_STATE.COMPLETE:
                    rewardButton.isEnabled = true;
                    rewardEff.SetActive(true);
                    rewardLabel.text = TableManager.ParseUICode("Event_UI_10");
                    break;
                // REWARD disables the button just as READY and ING do, and differs from them only
                // in its label text.
                case EVENT_STATE.REWARD:
                    rewardButton.isEnabled = false;
                    rewardEff.SetActive(false);
                    rewardLabel.text = TableManager.ParseUICode("Event_UI_17");
                    break;
            }
        }
        else
        {
            this.gameObject.SetActive(false);
        }
	}

	/// <summary>
	/// Sends the claim for the stored event's idx to the game server, and EventRewardAck handles
	/// the reply.
	/// </summary>
	public void SelectReward()
	{
		LD.EFEventReward.Req req = new LD.EFEventReward.Req ();
		req.idx = (int)(eventItem.idx);
		req.SetCallBack (EventRewardAck);
		Singleton<GameManager>.instance.NetworkManager.Send(NetworkManager.HTTPServerType.ServerType_Game, req, false);
	}
	
	/// <summary>
	/// The order matters here. Rewards and event info go into the shared managers before Set reads
	/// the event state back, so the button and label show the state after the claim. GetEventList
	/// is raised last, after this block has already been redrawn.
	/// </summary>
	private void EventRewardAck(string data)
	{
		LD.EFEventReward.Ack ack = NJson.Decode<LD.EFEventReward.Ack> (data);

        Singleton<GameManager>.instance.NetdataManager.SetGameRewardInfo(ack.rewards, REWARD_SOURCE.EVENT, 0, 0, 0);
		Singleton<GameManager>.instance.EventManager.SetEventInfo (ack.item);
        Set(eventItem);
        EventListener.TriggerEvent("GetEventList");
	}

    /// <summary>
    /// Returns the title text for the item's category. It returns an empty string for unlisted
    /// categories, for an empty rewards dictionary, and for stage or dungeon ids that the table
    /// lookup does not find.
    /// </summary>
    private string GetRewardString(LD.Event.Item eventItem)
    {
        string resultText = string.Empty;
        // Progress tracked by EventManager. It fills the progress slot of every format except
        // LEVEL, which uses the account level instead.
        int progressValue = Singleton<GameManager>.instance.EventManager.GetEventValue(eventItem.idx);

        switch (eventItem.category)
        {
            // LOGIN arguments are the currency name of type1, then type2, the progress, and type2
            // again as the goal.
            case LD.Event.CATEGORY.LOGIN:
                resultText = TextInterpretor.LDStringParser.Format(TableManager.ParseUICode("Event_UI_14", false),
                    new object[] { Util.GetCurrencyName((int)eventItem.type1),
                                                 eventItem.type2.ToString(),
                                                 progressValue.ToString(),
                                                 eventItem.type2.ToString() });
                break;
            // LEVEL arguments are the current account level and type2; no rewards are read in this
            // case.
            case LD.Event.CATEGORY.LEVEL:
                resultText = TextInterpretor.LDStringParser.Format(TableManager.ParseUICode("Event_Level_UI_1", false), new object[] { Singleton<GameManager>.instance.NetdataManager.GetAccLevel().ToString(), eventItem.type2.ToString() });
                break;
            // Stage clear chooses the name by priority. A non-zero type3 is a stage id; otherwise
            // a non-zero type2 is a dungeon id; otherwise a non-zero type1 is a dungeon type. For
            // example, type3 = 0 and type2 = 5 use dungeon 5's name even when type1 is also set.
            case LD.Event.CATEGORY.STAGE_CLEAR:
                // This guard keeps the enumerator from being read on an empty dictionary, where
                // Current would hold no entry.
                if (eventItem.rewards.Count > 0)
                {
                    // Only the first entry the dictionary enumerator yields is used, and its first
                    // reward's num is the goal count shown in the text.
                    Dictionary<string, LD.Event.Ary>.Enumerator enumerator = eventItem.rewards.GetEnumerator();
                    enumerator.MoveNext();
                    if (eventItem.type3 != 0)
                    {
                        RowDataContainer.StageInfo.DataSegment stageInfo = TableManager.GetStageInfoByStageID(eventItem.type3);
                        // A missing stage row leaves the text empty; the code does not fall
                        // through to the dungeon or type1 checks.
                        if (stageInfo != null)
                        {
                            // Arguments are name, progress and goal. For example, progress 3 and a
                            // goal num of 10 give the values "3" and "10".
                            resultText = TextInterpretor.LDStringParser.Format(TableManager.ParseUICode("Event_UI_21", false), new object[] { stageInfo.StageName, progressValue.ToString(), enumerator.Current.Value.iList[0].num.ToString() });
                        }
                    }
                    else if (eventItem.type2 != 0)
                    {
                        RowDataContainer.DungeonInfo.DataSegment dungenInfo = TableManager.GetDungeonInfoByDungeonID(eventItem.type2);
                        if (dungenInfo != null)
                        {
                            resultText = TextInterpretor.LDStringParser.Format(TableManager.ParseUICode("Event_UI_21", false), new object[] { dungenInfo.Name, progressValue.ToString(), enumerator.Current.Value.iList[0].num.ToString() });
                        }
                    }
                    else if (eventItem.type1 != 0)
                    {
                        // With only type1 set, a dungeon type string stands in for a specific
                        // stage or dungeon name.
                        resultText = TextInterpretor.LDStringParser.Format(TableManager.ParseUICode("Event_UI_21", false), new object[] { Util.GetDungeonTypeString((int)eventItem.type1), progressValue.ToString(), enumerator.Current.Value.iList[0].num.ToString() });
                    }
                }
                break;
            case LD.Event.CATEGORY.DUNGEON_ENTRANCE:
                if (eventItem.rewards.Count > 0)
                {
                    Dictionary<string, LD.Event.Ary>.Enumerator enumerator = eventItem.rewards.GetEnumerator();
                    enumerator.MoveNext();
                    // Arguments are a currency name built from type1 and type2, then the progress,
                    // then the first reward's num as the goal.
                    resultText = TextInterpretor.LDStringParser.Format(TableManager.ParseUICode("Event_UI_22", false), new object[] { Util.GetCurrencyName((int)eventItem.type1, eventItem.type2), progressValue.ToString(), enumerator.Current.Value.iList[0].num.ToString() });
                }
                break;
            case LD.Event.CATEGORY.DAILY_ATTENDANCE:
                if (eventItem.rewards.Count > 0)
                {
                    Dictionary<string, LD.Event.Ary>.Enumerator enumerator = eventItem.rewards.GetEnumerator();
                    enumerator.MoveNext();
                    // The first reward's num fills both the first and the last slots, with the
                    // progress between them.
                    resultText = TextInterpretor.LDStringParser.Format(TableManager.ParseUICode("Event_UI_25", false), new object[] { enumerator.Current.Value.iList[0].num.ToString(), progressValue.ToString(), enumerator.Current.Value.iList[0].num.ToString() });
                }
                break;
            case LD.Event.CATEGORY.DUNGEON_MAX_WAVE:
                if (eventItem.rewards.Count > 0)
                {
                    Dictionary<string, LD.Event.Ary>.Enumerator enumerator = eventItem.rewards.GetEnumerator();
                    enumerator.MoveNext();

                    // Uses the same stage, dungeon and dungeon-type priority as STAGE_CLEAR, but
                    // this format takes name, goal, progress, goal.
                    if (eventItem.type3 != 0)
                    {
                        RowDataContainer.StageInfo.DataSegment stageInfo = TableManager.GetStageInfoByStageID(eventItem.type3);
                        if (stageInfo != null)
                        {
                            resultText = TextInterpretor.LDStringParser.Format(TableManager.ParseUICode("Event_UI_26", false), new object[] { stageInfo.StageName, enumerator.Current.Value.iList[0].num.ToString(), progressValue.ToString(), enumerator.Current.Value.iList[0].num.ToString() });
                        }
                    }
                    else if (eventItem.type2 != 0)
                    {
                        // A dungeon id with no table row leaves the text empty, and type1 is not
                        // tried.
                        RowDataContainer.DungeonInfo.DataSegment dungenInfo = TableManager.GetDungeonInfoByDungeonID(eventItem.type2);
                        if (dungenInfo != null)
                        {
                            resultText = TextInterpretor.LDStringParser.Format(TableManager.ParseUICode("Event_UI_26", false), new object[] { dungenInfo.Name, enumerator.Current.Value.iList[0].num.ToString(), progressValue.ToString(), enumerator.Current.Value.iList[0].num.ToString() });
                        }
                    }
                    else if (eventItem.type1 != 0)
                    {
                        resultText = TextInterpretor.LDStringParser.Format(TableManager.ParseUICode("Event_UI_26", false), new object[] { Util.GetDungeonTypeString((int)eventItem.type1), enumerator.Current.Value.iList[0].num.ToString(), progressValue.ToString(), enumerator.Current.Value.iList[0].num.ToString() });
                    }
                }
                break;
            case LD.Event.CATEGORY.EQUIment_LEVEL_UP:
                if (eventItem.rewards.Count > 0)
                {
                    Dictionary<string, LD.Event.Ary>.Enumerator enumerator = eventItem.rewards.GetEnumerator();
                    enumerator.MoveNext();
                    // The equipment level-up cases share Event_UI_27 with the arguments label,
                    // goal, progress, goal; only the label code changes per category. For example,
                    // goal num 5 and progress 2 give the label, "5", "2", "5".
                    resultText = TextInterpretor.LDStringParser.Format(TableManager.ParseUICode("Event_UI_27", false), new object[] { TableManager.ParseUICode("Event_UI_28"), enumerator.Current.Value.iList[0].num.ToString(), progressValue.ToString(), enumerator.Current.Value.iList[0].num.ToString() });
                }
                break;
            case LD.Event.CATEGORY.NECKLACE_LEVEL_UP:
                if (eventItem.rewards.Count > 0)
                {
                    Dictionary<string, LD.Event.Ary>.Enumerator enumerator = eventItem.rewards.GetEnumerator();
                    enumerator.MoveNext();
                    resultText = TextInterpretor.LDStringParser.Format(TableManager.ParseUICode("Event_UI_27", false), new object[] { TableManager.ParseUICode("Event_UI_29"), enumerator.Current.Value.iList[0].num.ToString(), progressValue.ToString(), enumerator.Current.Value.iList[0].num.ToString() });
                }
                break;
            case LD.Event.CATEGORY.RINGS_LEVEL_UP:
                if (eventItem.rewards.Count > 0)
                {
                    Dictionary<string, LD.Event.Ary>.Enumerator enumerator = eventItem.rewards.GetEnumerator();
                    enumerator.MoveNext();
                    resultText = TextInterpretor.LDStringParser.Format(TableManager.ParseUICode("Event_UI_27", false), new object[] { TableManager.ParseUICode("Event_UI_30"), enumerator.Current.Value.iList[0].num.ToString(), progressValue.ToString(), enumerator.Current.Value.iList[0].num.ToString() });
                }
                break;
            case LD.Event.CATEGORY.HEAD_LEVEL_UP:
                if (eventItem.rewards.Count > 0)
                {
                    Dictionary<string, LD.Event.Ary>.Enumerator enumerator = eventItem.rewards.GetEnumerator();
                    enumerator.MoveNext();
                    resultText = TextInterpretor.LDStringParser.Format(TableManager.ParseUICode("Event_UI_27", false), new object[] { TableManager.ParseUICode("Event_UI_39"), enumerator.Current.Value.iList[0].num.ToString(), progressValue.ToString(), enumerator.Current.Value.iList[0].num.ToString() });
                }
                break;
            case LD.Event.CATEGORY.BOOTS_LEVEL_UP:
                if (eventItem.rewards.Count > 0)
                {
                    Dictionary<string, LD.Event.Ary>.Enumerator enumerator = eventItem.rewards.GetEnumerator();
                    enumerator.MoveNext();
                    resultText = TextInterpretor.LDStringParser.Format(TableManager.ParseUICode("Event_UI_27", false), new object[] { TableManager.ParseUICode("Event_UI_31"), enumerator.Current.Value.iList[0].num.ToString(), progressValue.ToString(), enumerator.Current.Value.iList[0].num.ToString() });
                }
                break;
            case LD.Event.CATEGORY.GLOVES_LEVEL_UP:
                if (eventItem.rewards.Count > 0)
                {
                    Dictionary<string, LD.Event.Ary>.Enumerator enumerator = eventItem.rewards.GetEnumerator();
                    enumerator.MoveNext();
                    resultText = TextInterpretor.LDStringParser.Format(TableManager.ParseUICode("Event_UI_27", false), new object[] { TableManager.ParseUICode("Event_UI_32"), enumerator.Current.Value.iList[0].num.ToString(), progressValue.ToString(), enumerator.Current.Value.iList[0].num.ToString() });
                }
                break;
            case LD.Event.CATEGORY.WAND_LEVEL_UP:
                if (eventItem.rewards.Count > 0)
                {
                    Dictionary<string, LD.Event.Ary>.Enumerator enumerator = eventItem.rewards.GetEnumerator();
                    enumerator.MoveNext();
                    resultText = TextInterpretor.LDStringParser.Format(TableManager.ParseUICode("Event_UI_27", false), new object[] { TableManager.ParseUICode("Event_UI_33"), enumerator.Current.Value.iList[0].num.ToString(), progressValue.ToString(), enumerator.Current.Value.iList[0].num.ToString() });
                }
                break;
            case LD.Event.CATEGORY.AMULET_LEVEL_UP:
                if (eventItem.rewards.Count > 0)
                {
                    Dictionary<string, LD.Event.Ary>.Enumerator enumerator = eventItem.rewards.GetEnumerator();
                    enumerator.MoveNext();
                    resultText = TextInterpretor.LDStringParser.Format(TableManager.ParseUICode("Event_UI_27", false), new object[] { TableManager.ParseUICode("Event_UI_34"), enumerator.Current.Value.iList[0].num.ToString(), progressValue.ToString(), enumerator.Current.Value.iList[0].num.ToString() });
                }
                break;
            case LD.Event.CATEGORY.BELT_LEVEL_UP:
                if (eventItem.rewards.Count > 0)
                {
                    Dictionary<string, LD.Event.Ary>.Enumerator enumerator = eventItem.rewards.GetEnumerator();
                    enumerator.MoveNext();
                    resultText = TextInterpretor.LDStringParser.Format(TableManager.ParseUICode("Event_UI_27", false), new object[] { TableManager.ParseUICode("Event_UI_35"), enumerator.Current.Value.iList[0].num.ToString(), progressValue.ToString(), enumerator.Current.Value.iList[0].num.ToString() });
                }
                break;
            // The legend-up categories use the same Event_UI_27 layout as the level-up cases
            // above, each with its own label code.
            case LD.Event.CATEGORY.NECKLACE_LEGEND_UP:
                if (eventItem.rewards.Count > 0)
                {
                    Dictionary<string, LD.Event.Ary>.Enumerator enumerator = eventItem.rewards.GetEnumerator();
                    enumerator.MoveNext();
                    resultText = TextInterpretor.LDStringParser.Format(TableManager.ParseUICode("Event_UI_27", false), new object[] { TableManager.ParseUICode("Event_UI_36"), enumerator.Current.Value.iList[0].num.ToString(), progressValue.ToString(), enumerator.Current.Value.iList[0].num.ToString() });
                }
                break;
            case LD.Event.CATEGORY.RING_LEGEND_UP:
                if (eventItem.rewards.Count > 0)
                {
                    Dictionary<string, LD.Event.Ary>.Enumerator enumerator = eventItem.rewards.GetEnumerator();
                    enumerator.MoveNext();
                    resultText = TextInterpretor.LDStringParser.Format(TableManager.ParseUICode("Event_UI_27", false), new object[] { TableManager.ParseUICode("Event_UI_37"), enumerator.Current.Value.iList[0].num.ToString(), progressValue.ToString(), enumerator.Current.Value.iList[0].num.ToString() });
                }
                break;
            case LD.Event.CATEGORY.HEAD_LEGEND_UP:
                if (eventItem.rewards.Count > 0)
                {
                    Dictionary<string, LD.Event.Ary>.Enumerator enumerator = eventItem.rewards.GetEnumerator();
                    enumerator.MoveNext();
                    resultText = TextInterpretor.LDStringParser.Format(TableManager.ParseUICode("Event_UI_27", false), new object[] { TableManager.ParseUICode("Event_UI_38"), enumerator.Current.Value.iList[0].num.ToString(), progressValue.ToString(), enumerator.Current.Value.iList[0].num.ToString() });
                }
                break;
            default:
                resultText = string.Empty;
                break;
        }

        return resultText;
    }
}
