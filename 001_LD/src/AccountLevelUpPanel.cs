/*
 * Shows the account level-up popup from the level-check Ack handed to Init. It lists the reward
 * items, draws the player's account image, fills the level labels and writes the new level, total
 * exp and rewards into NetdataManager. When the popup hides, Hide picks what runs next: either
 * another level-up check or the pending state-entry check.
 */
using TextInterpretor;
using UnityEngine;

// Token: 0x0200003F RID: 63
public class AccountLevelUpPanel : BasePanel
{
	// Token: 0x0400024A RID: 586
	public GameObject charRoot;

	// Token: 0x0400024B RID: 587
	public GameObject accountPref;

	// Token: 0x0400024C RID: 588
	public UILabel levelLabel;

	// Token: 0x0400024D RID: 589
	public UILabel levelRewardLabel;

	// Token: 0x0400024E RID: 590
	public UIScrollView rewardScrollView;

	// Token: 0x0400024F RID: 591
	public UIGrid rewardGrid;

	// Token: 0x04000250 RID: 592
	public GameObject rewardCommon_ItemObj;

	// Token: 0x04000251 RID: 593
	public GameObject okButton;

	// Token: 0x04000252 RID: 594
	public GameObject effectRoot;

	// Token: 0x04000254 RID: 596
	public GameObject effectPref;

	// Token: 0x04000255 RID: 597
	private LD.EFAccountLvlCheck.Ack ack;

	// Token: 0x060001B1 RID: 433
	public override void Init(UI_PANEL panel, object data)
	{
		base.Init(panel, data);
		NGUITools.PlaySound(Singleton<GameManager>.instance.UIManager.UISoundList[4]);
		// Init's data must be this Ack. SetRewardScrollView, the labels below and Hide all read
		// this field, so it is assigned before any of them runs.
		this.ack = (data as LD.EFAccountLvlCheck.Ack);
		this.SetRewardScrollView();
		GameObject accountImageObject = NGUITools.AddChild(this.charRoot, this.accountPref);
		accountImageObject.GetComponent<Common_AccountImage>().Set((int)Singleton<GameManager>.instance.NetdataManager.GetDelegatee().idx, false);
		accountImageObject.GetComponent<Common_AccountImage>().SetBgColor(Singleton<GameManager>.instance.NetdataManager.GetDelegatee().bg);
		// The level label appends the bare number to its UI text. The reward label instead passes
		// the level as the first format argument.
		this.levelLabel.text = TableManager.ParseUICode("Acc_Level_Up_3", true) + this.ack.level.ToString();
		this.levelRewardLabel.text = LDStringParser.Format(TableManager.ParseUICode("Acc_Level_Up_2", false), new object[]
		{
			this.ack.level.ToString()
		});
		// Local account data is updated from the ack only after the display is built, and exp is
		// stored as the total, cast to int.
		Singleton<GameManager>.instance.NetdataManager.SetGameRewardInfo(this.ack.rewards, 0, 0, 0, 0);
		Singleton<GameManager>.instance.NetdataManager.SetAccLevel(this.ack.level);
		Singleton<GameManager>.instance.NetdataManager.SetAccTotalExp((int)this.ack.exp);
		NGUITools.AddChild(this.effectRoot, this.effectPref);
	}

	// Token: 0x060001B2 RID: 434
	protected virtual void SetRewardScrollView()
	{
		Util.AddChilGameReward(this.ack.rewards, this.rewardGrid.gameObject, this.rewardCommon_ItemObj, 1f, null, null, null, null, null, false);
		this.rewardGrid.Reposition();
		Singleton<GameManager>.instance.UIManager.CheckShowGetDirection(this.ack.rewards, null);
	}

	// Token: 0x060001B3 RID: 435
	public override void Hide()
	{
		base.Hide();
		// With bFlag 1, control goes to GamedataManager for another level-up check. Only otherwise
		// is the state-entry flag handled.
		if (this.ack.bFlag == 1)
		{
			Singleton<GameManager>.instance.GamedataManager.CheckAccLevelUp();
		}
		else if (Singleton<GameManager>.instance.GamedataManager.IsStateEnterCheck)
		{
			// The flag is cleared before the follow-up calls, so this branch runs once each time
			// the flag is set. With a main panel loaded, its start checks resume; without one, the
			// lobby tutorial check runs only when CheckMainQuest returns false.
			Singleton<GameManager>.instance.GamedataManager.IsStateEnterCheck = false;
			if (Singleton<GameManager>.instance.UIManager.GetPanel(UI_PANEL.MAIN_PANEL) != null)
			{
				Singleton<GameManager>.instance.UIManager.GetPanel(UI_PANEL.MAIN_PANEL).GetComponent<MainPanel>().CheckStart();
			}
			else if (!Singleton<GameManager>.instance.QuestManager.CheckMainQuest())
			{
				Singleton<GameManager>.instance.TutorialManager.CheckTutorial(TutorialCheckType.CHECK_LOBBY, 0L, 0, 0);
			}
		}
	}

	// Token: 0x060001B4 RID: 436
	public override void OnEscape()
	{
		this.CloseClick();
	}
}
