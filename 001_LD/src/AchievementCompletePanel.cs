using UnityEngine;

// Token: 0x02000035 RID: 53
public class AchievementCompletePanel : BasePanel
{
	// Token: 0x04000210 RID: 528
	public UILabel DescLabel;

	// Token: 0x04000211 RID: 529
	private int AchievementIdx;

	// Token: 0x0600017A RID: 378
	public override void Init(UI_PANEL panel, object data)
	{
		base.Init(panel, data);
		// Data must be a boxed int achievement index.
		this.AchievementIdx = (int)data;
		this.SetPopup();
	}

	// Token: 0x0600017B RID: 379
	public void SetPopup()
	{
		LD.Achievement achievement = Singleton<GameManager>.instance.NetdataManager.GetAchievement(this.AchievementIdx);
		// Assumes the achievement record exists; a null record throws here.
		RowDataContainer.Achievement.DataSegment achievementByMstID = TableManager.GetAchievementByMstID(achievement.idx, achievement.level);
		this.DescLabel.text = TextInterpretor.LDStringParser.Format(achievementByMstID.PopupString, new object[0]);
	}

	// Token: 0x0600017C RID: 380
	public void SelectMove()
	{
		Singleton<GameManager>.instance.UIManager.ShowPanel(UI_PANEL.ACHIEVEMENT_PANEL, null);
	}
}
