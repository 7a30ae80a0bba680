/// <summary>
/// Fills one row of a PVP reward list. Set writes a rank or percentage range into rankLabel, then
/// passes the reward IDs to one of the static SetReward overloads. Each overload looks up reward
/// rows through TableManager and fills up to two icon-and-count slots. Because the SetReward
/// overloads only touch the widgets passed in, other rows can reuse them. Every SetReward call
/// hides all four widgets first and then shows only the slots that have data.
/// </summary>
public class PVPRewardListItem : BaseUIObject
{
	public UISprite background0;
	public UILabel rankLabel;
	public UILabel rewardTypeLabel;
	public UISprite rewardIcon0;
	public UILabel rewardLabel0;
	public UISprite rewardIcon1;
	public UILabel rewardLabel1;

	/// <summary>
	/// Set reads only rankReward[0] and rankReward[1], and it reads element 0 in every case, so at
	/// least one element is required and any extra elements are ignored. The rank type, range and
	/// label style all come from element 0.
	/// </summary>
	public void Set(params RowDataContainer.RankReward.DataSegment[] rankReward)
	{
		if (rankReward[0].RankType == RANK_TYPE.PVP_RANK)
		{
			this.rewardTypeLabel.text = TableManager.ParseUICode("PVP_UI_14", true);
			this.background0.color = Variable.GetColor(0.11764706f, 0.78039217f, 1f);
			this.rankLabel.gradientBottom = Variable.GetColor(0.24705882f, 0.8392157f, 0.83137256f);
			// A single rank prints as one value: Min 4 and Max 4 give "4" plus its Util.GetOrdinal
			// suffix. Otherwise both ends are joined by "~" and a line break.
			if (rankReward[0].Min == rankReward[0].Max)
			{
				this.rankLabel.text = rankReward[0].Min.ToString() + Util.GetOrdinal(rankReward[0].Min);
			}
			else
			{
				this.rankLabel.text = string.Concat(new string[]
				{
					rankReward[0].Min.ToString(),
					Util.GetOrdinal(rankReward[0].Min),
					"~\n",
					rankReward[0].Max.ToString(),
					Util.GetOrdinal(rankReward[0].Max)
				});
			}
		}
		else
		{
			this.rewardTypeLabel.text = TableManager.ParseUICode("PVP_UI_13", true);
			// Any other rank type is shown as a percentage band. For example, Min 10 and Max 20
			// give "10%~" on one line and "20%" on the next.
			this.rankLabel.text = rankReward[0].Min.ToString() + "%~\n" + rankReward[0].Max.ToString() + "%";
		}
		// With two entries, the first reward of each ID fills one slot. With one entry, the first
		// two reward rows of that single ID fill both slots.
		if (rankReward.Length > 1)
		{
			PVPRewardListItem.SetReward(rankReward[0].RewardID, rankReward[1].RewardID, this.rewardIcon0, this.rewardLabel0, this.rewardIcon1, this.rewardLabel1);
		}
		else
		{
			PVPRewardListItem.SetReward(rankReward[0].RewardID, this.rewardIcon0, this.rewardLabel0, this.rewardIcon1, this.rewardLabel1);
		}
	}

	public static void SetReward(int rewardID1, int rewardID2, UISprite rewardIcon0, UILabel rewardLabel0, UISprite rewardIcon1, UILabel rewardLabel1)
	{
		// Hiding everything first stops a slot from keeping a previous row's reward when the
		// lookup returns null or an empty array.
		rewardIcon0.gameObject.SetActive(false);
		rewardLabel0.gameObject.SetActive(false);
		rewardIcon1.gameObject.SetActive(false);
		rewardLabel1.gameObject.SetActive(false);
		RowDataContainer.Reward.DataSegment[] rewardByRewardIndex = TableManager.GetRewardByRewardIndex(rewardID1);
		if (rewardByRewardIndex != null && rewardByRewardIndex.Length > 0)
		{
			rewardIcon0.gameObject.SetActive(true);
			rewardLabel0.gameObject.SetActive(true);
			Singleton<GameManager>.instance.UIManager.SetIcon(rewardIcon0, Util.GetCurrencyIconSpriteName(rewardByRewardIndex[0].Type, rewardByRewardIndex[0].Value, false));
			rewardLabel0.text = "X " + rewardByRewardIndex[0].Count;
		}
		rewardByRewardIndex = TableManager.GetRewardByRewardIndex(rewardID2);
		if (rewardByRewardIndex != null && rewardByRewardIndex.Length > 0)
		{
			rewardIcon1.gameObject.SetActive(true);
			rewardLabel1.gameObject.SetActive(true);
			Singleton<GameManager>.instance.UIManager.SetIcon(rewardIcon1, Util.GetCurrencyIconSpriteName(rewardByRewardIndex[0].Type, rewardByRewardIndex[0].Value, false));
			rewardLabel1.text = "X " + rewardByRewardIndex[0].Count;
		}
	}

	public static void SetReward(int rewardID, UISprite rewardIcon0, UILabel rewardLabel0, UISprite rewardIcon1, UILabel rewardLabel1)
	{
		rewardIcon0.gameObject.SetActive(false);
		rewardLabel0.gameObject.SetActive(false);
		rewardIcon1.gameObject.SetActive(false);
		rewardLabel1.gameObject.SetActive(false);
		RowDataContainer.Reward.DataSegment[] rewardByRewardIndex = TableManager.GetRewardByRewardIndex(rewardID);
		if (rewardByRewardIndex != null)
		{
			if (rewardByRewardIndex.Length > 0)
			{
				rewardIcon0.gameObject.SetActive(true);
				rewardLabel0.gameObject.SetActive(true);
				Singleton<GameManager>.instance.UIManager.SetIcon(rewardIcon0, Util.GetCurrencyIconSpriteName(rewardByRewardIndex[0].Type, rewardByRewardIndex[0].Value, false));
				rewardLabel0.text = "X " + rewardByRewardIndex[0].Count;
			}
			// The second slot is shown only when this reward ID has at least two rows; rows beyond
			// index 1 are never displayed.
			if (rewardByRewardIndex.Length > 1)
			{
				rewardIcon1.gameObject.SetActive(true);
				rewardLabel1.gameObject.SetActive(true);
				Singleton<GameManager>.instance.UIManager.SetIcon(rewardIcon1, Util.GetCurrencyIconSpriteName(rewardByRewardIndex[1].Type, rewardByRewardIndex[1].Value, false));
				rewardLabel1.text = "X " + rewardByRewardIndex[1].Count;
			}
		}
	}
}
