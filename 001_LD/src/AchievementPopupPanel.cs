/*
 * Shows a popup for one achievement, passed as an int, with its title, description and reward
 * preview, and sends the server request to claim that achievement's reward. The reply callback
 * updates achievement and reward data, fires the RefreshAchievementList event and records whether
 * any reward is a random select box, in which case Hide shows a mailbox notice.
 */
using System;
using UnityEngine;
using LD;

public class AchievementPopupPanel : BasePanel
{
    public UILabel TitleLabel;
    public UILabel DescLabel;

    public UIGrid PreviewRewardGrid;
    public GameObject Common_ItemObj;

    private int AchievementIdx;
    private bool bMailReward;

    public override void Init(UI_PANEL panel, object data)
    {
        base.Init(panel, data);

        // data must be a boxed int; any other type makes this cast throw.
        AchievementIdx = (int)data;
        SetPopup();
    }

    public void SetPopup()
    {
        // The claim request is sent before the labels are filled, so the text below comes from the
        // achievement record NetdataManager holds at this point.
        RewardAchievementReq();

        LD.Achievement NetUserAchieve = Singleton<GameManager>.instance.NetdataManager.GetAchievement(AchievementIdx);
        RowDataContainer.Achievement.DataSegment CurAchieve = null;
        // With no server record the achievement is shown at level 1.
        if (NetUserAchieve == null)
        {
            CurAchieve = TableManager.GetAchievementByMstID(AchievementIdx, 1);
        }
        else
        {
            CurAchieve = TableManager.GetAchievementByMstID(NetUserAchieve.idx, NetUserAchieve.level);
        }
        RowDataContainer.AchievementType.DataSegment CurAchieType = TableManager.GetAchievementTypeByID( AchievementIdx);
        TitleLabel.text = LDStringWrapper.ParseAchievementString(CurAchieType.Description, CurAchieType);
        DescLabel.text = LDStringWrapper.ParseAchievementString(CurAchieve.PopupString, CurAchieType);

        RowDataContainer.Reward.DataSegment[] Rewards = TableManager.GetRewardByRewardIndex(CurAchieve.RewardID);
        // With no reward rows the grid stays empty and is not repositioned.
        if (Rewards == null)
            return;

        foreach ( RowDataContainer.Reward.DataSegment rd in Rewards)
        {            
            GameObject Common_Item = NGUITools.AddChild(PreviewRewardGrid.gameObject, Common_ItemObj);
            Common_Item.transform.localScale *= 1f;
            Common_Item.GetComponent<Common_Item>().SetCurrency(rd.Type, (int)rd.Count, rd.Value);            
        }
        PreviewRewardGrid.Reposition();
    }
    private void RewardAchievementReq()
    {
        EFAchieveReward.Req req = new EFAchieveReward.Req();
        req.idx = AchievementIdx;
        req.SetCallBack(this.ReceiveAchevementReward);
		Singleton<GameManager>.instance.NetworkManager.Send( NetworkManager.HTTPServerType.ServerType_Game, req );
    }

    private void ReceiveAchevementReward(string data)
    {
        EFAchieveReward.Ack ack = NJson.Decode<EFAchieveReward.Ack>(data);
        foreach (LD.Achievement item in ack.items.Values)
        {
            Singleton<GameManager>.instance.AchievementManager.SetAchieveInfoByReceiveAchevementReward(item);
        }
        Singleton<GameManager>.instance.NetdataManager.SetGameRewardInfo(ack.rewards);
        for (int i = 0; i < ack.rewards.assets.Count; i++)
        {
            // One random select box among the assets is enough to set the flag, so the loop stops
            // at the first.
            if (Util.IsRandomSelectBox(ack.rewards.assets[i].currency))
            {
                bMailReward = true;
                break;
            }
        }
        EventListener.TriggerEvent("RefreshAchievementList");
    }

    public override void Hide()
    {
        base.Hide();

        if (bMailReward)
            Singleton<GameManager>.instance.PopupManager.ShowMessageByCode("Send_Mailbox");
    }

    public override void OnEscape()
    {
        base.OnEscape();

        CloseClick();
    }
}
