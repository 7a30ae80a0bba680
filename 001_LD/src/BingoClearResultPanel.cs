/*
 * Shows the rewards for clearing a bingo. Init takes a GameReward as the panel data, plays a UI
 * sound, empties the reward grid and fills it through AddReward. AddReward works on a copy, so
 * zero-count bingo-coin entries can be dropped without changing the caller's reward. If the grid
 * ends up empty, the panel closes itself. Set separately fills one icon and label from an
 * acknowledgement's clear reward.
 */
using System.Collections.Generic;
using LD;
using UnityEngine;

public class BingoClearResultPanel : BasePanel
{	
	public UIScrollView rewardScrollView;
	public UIGrid rewardGrid;
	public GameObject rewardCommon_ItemObj;
	public UISprite rewardIcon;
	public UILabel rewardLabel;
	
	public BingoClearResultPanel()
		:base()
	{
	}
	
	public override void Init( UI_PANEL panel, object data )
	{
		base.Init(panel, data);

		LD.GameReward reward = (LD.GameReward)data;

		NGUITools.PlaySound(Singleton<GameManager>.instance.UIManager.UISoundList[5]);
		
		// Clearing first keeps rewards from an earlier showing of this panel from piling up in the
		// grid.
		Util.RemoveAllChild(rewardGrid.gameObject, false);
		AddReward(reward);
	}
	
	public void Set( LD.EFBingoInfo.Ack ack )
	{
    	Singleton<GameManager>.instance.UIManager.SetIcon(rewardIcon, Util.GetCurrencyIconSpriteName(ack.clearRewardType, (int)ack.clearReward, true));
    	rewardLabel.text = Util.GetCurrencyName(ack.clearRewardType, (int)ack.clearReward);		
	}
	
	public virtual void AddReward( GameReward rewards )
	{
		// The lists are copied into a new reward so the removals below do not touch the object
		// passed in as panel data.
		GameReward cloneRewards = new GameReward();
		cloneRewards.assets.AddRange(rewards.assets.ToArray());
		cloneRewards.jewels.AddRange(rewards.jewels.ToArray());
		cloneRewards.items.AddRange(rewards.items.ToArray());
		cloneRewards.energy = rewards.energy;
		cloneRewards.sanctumTicket = rewards.sanctumTicket;
		
		for( var i = 0; i < cloneRewards.assets.Count; ++i )
		{
			if( cloneRewards.assets[i].currency == CURRENCY_TYPE.BINGO_COIN && cloneRewards.assets[i].count == 0 )
			{
				cloneRewards.assets.RemoveAt(i);
				// Stepping back rechecks the index that the next entry slid into. For example,
				// zero-count coins at indexes 2 and 3 are both removed.
				--i;
				continue;
			}
		}
		
		Util.AddChilGameReward( cloneRewards, rewardGrid.gameObject, rewardCommon_ItemObj, 1f, null, Common_Item.AssetInfoOnPress, null, null, null, false );
		
		rewardGrid.Reposition();
		// If every entry was filtered out or nothing was added, there is nothing to show, so the
		// panel is closed right away.
		if(rewardGrid.transform.childCount <= 0)
			CloseClick();
    }
	
	public void SelectClose()
	{
		Singleton<GameManager>.instance.UIManager.HidePanel(UI_PANEL.BINGO_CLEAR_RESULT_PANEL);
	}
}
