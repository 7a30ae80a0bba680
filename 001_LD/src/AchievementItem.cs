/*
 * Fills one row of the achievement list for an achievement type. It combines the player's progress
 * from NetdataManager with the table row for the player's current level. It shows a quick-move
 * button while progress is below the target, a reward button once the target is reached, or the
 * completed group, and renames the row's GameObject to match. SelectQuick passes the type's
 * direction data to UIManager.QuickMove, and SelectReward passes its ID to AchievementManager.
 */
using System;
using UnityEngine;

// Token: 0x020000CB RID: 203
public class AchievementItem : MonoBehaviour
{
	// Token: 0x04000745 RID: 1861
	public UILabel TitleLabel;

	// Token: 0x04000746 RID: 1862
	public UILabel DescLabel;

	// Token: 0x04000747 RID: 1863
	public UILabel ProgressLabel;

	// Token: 0x04000748 RID: 1864
	public UILabel LevelLabel;

	// Token: 0x04000749 RID: 1865
	public UISprite RewardIcon;

	// Token: 0x0400074A RID: 1866
	public UILabel RewardCountLabel;

	// Token: 0x0400074B RID: 1867
	public GameObject RewardButton;

	// Token: 0x0400074C RID: 1868
	public GameObject QuickButton;

	// Token: 0x0400074D RID: 1869
	public GameObject RewardButtonOver;

	// Token: 0x0400074E RID: 1870
	public UILabel RewardButtonLabel;

	// Token: 0x0400074F RID: 1871
	public UILabel QuickButtonLabel;

	// Token: 0x04000750 RID: 1872
	public GameObject CompleteGroup;

	// Token: 0x04000751 RID: 1873
	private RowDataContainer.AchievementType.DataSegment achievementTypeData;

	// Token: 0x060008AA RID: 2218
	private void Awake()
	{
		this.RewardButtonLabel.text = TableManager.ParseUICode("Achievement_UI_12", true);
		this.QuickButtonLabel.text = TableManager.ParseUICode("Achievement_UI_9", true);
	}

	// Token: 0x060008AB RID: 2219
	public void SetAchievement(RowDataContainer.AchievementType.DataSegment NewAchievementTypeData)
	{
		this.achievementTypeData = NewAchievementTypeData;
		// With no server record, the row is drawn for level 1 with zero progress.
		int achievementLevel = 1;
		// The custom format prints a literal leading digit and zero-pads the ID to four places. ID
		// 37 gives 20037 here, 10037 when claimable and 90037 when complete, so name order groups
		// rows by state.
		base.gameObject.name = string.Format("{0:20000}", this.achievementTypeData.ID);
		LD.Achievement achievement = Singleton<GameManager>.instance.NetdataManager.GetAchievement(this.achievementTypeData.ID);
		if (achievement != null)
		{
			achievementLevel = achievement.level;
		}
		RowDataContainer.Achievement.DataSegment achievementByMstID = TableManager.GetAchievementByMstID(this.achievementTypeData.ID, achievementLevel);
		// Everything starts hidden, and only the branches below turn parts back on.
		this.RewardButton.SetActive(false);
		this.RewardButtonOver.SetActive(false);
		this.QuickButton.SetActive(false);
		this.CompleteGroup.SetActive(false);
		// A table row whose Level is below the player's level marks the achievement as finished.
		if (achievementByMstID != null && achievementByMstID.Level < achievementLevel)
		{
			this.CompleteGroup.SetActive(true);
			base.gameObject.name = string.Format("{0:90000}", this.achievementTypeData.ID);
		}
		this.TitleLabel.text = LDStringWrapper.ParseAchievementString(this.achievementTypeData.Description, this.achievementTypeData);
		if (achievementByMstID != null)
		{
			this.LevelLabel.text = achievementByMstID.Level.ToString();
			this.DescLabel.text = LDStringWrapper.ParseAchievementString(achievementByMstID.Description, this.achievementTypeData);
			if (achievement != null)
			{
				this.ProgressLabel.text = string.Concat(new object[]
				{
					achievement.value,
					" / ",
					achievementByMstID.Value
				});
				// Example: a value of 3 against a target of 10 shows 3 / 10 and the quick button.
				if (achievement.value < achievementByMstID.Value)
				{
					this.QuickButton.SetActive(true);
					// DirectionType 0 leaves the button visible but without a collider and in its
					// disabled colour.
					if (this.achievementTypeData.DirectionType == 0)
					{
						this.QuickButton.collider.enabled = false;
						this.QuickButton.GetComponent<UIButton>().EnableColor(false);
					}
					else
					{
						this.QuickButton.collider.enabled = true;
						this.QuickButton.GetComponent<UIButton>().EnableColor(true);
					}
				}
				else if (!this.CompleteGroup.activeSelf)
				{
					// The target is reached and the achievement is not already complete, so the
					// reward is claimable.
					base.gameObject.name = string.Format("{0:10000}", this.achievementTypeData.ID);
					this.RewardButton.SetActive(true);
					this.RewardButtonOver.SetActive(true);
				}
			}
			else
			{
				this.ProgressLabel.text = "0 / " + achievementByMstID.Value;
				this.QuickButton.SetActive(true);
				if (this.achievementTypeData.DirectionType == 0)
				{
					this.QuickButton.collider.enabled = false;
					this.QuickButton.GetComponent<UIButton>().EnableColor(false);
				}
				else
				{
					this.QuickButton.collider.enabled = true;
					this.QuickButton.GetComponent<UIButton>().EnableColor(true);
				}
			}
			// Only the first reward entry is shown, as its icon and count.
			RowDataContainer.Reward.DataSegment[] rewardByRewardIndex = TableManager.GetRewardByRewardIndex(achievementByMstID.RewardID);
			if (rewardByRewardIndex != null)
			{
				Singleton<GameManager>.instance.UIManager.SetIcon(this.RewardIcon, Util.GetCurrencyIconSpriteName(rewardByRewardIndex[0].Type, rewardByRewardIndex[0].Value, false));
				this.RewardCountLabel.text = "X " + rewardByRewardIndex[0].Count;
			}
		}
		else
		{
			// With no table row for this level, the row is shown as completed with dashes.
			this.DescLabel.text = "-";
			this.ProgressLabel.text = "-";
			this.CompleteGroup.SetActive(true);
			base.gameObject.name = string.Format("{0:90000}", this.achievementTypeData.ID);
		}
	}

	// Token: 0x060008AC RID: 2220
	public void SelectQuick()
	{
		Singleton<GameManager>.instance.UIManager.QuickMove((QUICK_DIRECTION_TYPE)this.achievementTypeData.DirectionType, this.achievementTypeData.DirectionValue, this.achievementTypeData.DirectionValue2);
	}

	// Token: 0x060008AD RID: 2221
	public void SelectReward()
	{
		Singleton<GameManager>.instance.AchievementManager.RewardAchievement(this.achievementTypeData.ID);
	}
}
