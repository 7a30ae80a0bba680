/*
 * Shows one daily quest row in its completion view. Awake sets the reward button caption, and
 * SetDailyCompleteQuest reads the quest's server state from NetdataManager to show progress text,
 * the reward button with its notice, or the completed marker. Clicking the icon lists the quest's
 * rewards in the item preview panel, and SelectReward asks QuestManager to grant the reward for
 * the stored quest.
 */
using UnityEngine;

public class DailyCompleteItem : MonoBehaviour
{
    public UILabel TitleLabel;
    public UILabel ProgressLabel;
    public UILabel CompleteRewardLabel;
    public UISprite IconImage;

    public UISprite BackImage;
    public GameObject CompleteObj;
    public GameObject CompleteBack;
    public GameObject RewardNoticeObj;
    public GameObject RewardButton;
    public UILabel RewardButtonLabel;

    /// <summary>
    /// Table row stored by SetDailyCompleteQuest. OnIconClick checks it for null, while
    /// SelectReward uses it directly.
    /// </summary>
    private RowDataContainer.DailyQuest.DataSegment dailyQuestItem;

    void Awake()
    {
        RewardButtonLabel.text = TableManager.ParseUICode( "Daily_Quest_UI_5" );
    }

	public void SetDailyCompleteQuest( RowDataContainer.DailyQuest.DataSegment NewDailyQuestItem )
	{
        dailyQuestItem = NewDailyQuestItem;

        TitleLabel.text = dailyQuestItem.Title;
        Singleton<GameManager>.instance.UIManager.SetIcon( IconImage, dailyQuestItem.Icon );

        LD.DailyQuest questData = Singleton<GameManager>.instance.NetdataManager.GetDailyQuest( dailyQuestItem.Index );

        // Every state-dependent widget is hidden first, so a reused row shows only what the
        // current state turns on.
        CompleteBack.SetActive( false );
        CompleteObj.SetActive( false );
        ProgressLabel.gameObject.SetActive( false );
        CompleteRewardLabel.gameObject.SetActive( false );
        RewardButton.SetActive( false );
        RewardNoticeObj.SetActive( false );

        if( questData != null )
        {
            // State 0 shows progress, 1 the claimable reward button and notice, and 2 the
            // completed marker. Any other state leaves all of these hidden.
            switch( questData.state )
            {

                case 0:

                    ProgressLabel.gameObject.SetActive( true );
            
                    // The target is DailyQuestMaxCount scaled by Count in units of 1/10000,
                    // rounded down. For example, a maximum of 7 and Count 5000 give floor(3.5) =
                    // 3.
                    ProgressLabel.text = TableManager.ParseUICode( "Daily_Quest_UI_2" ) + " (" + questData.value + "/" + Mathf.FloorToInt( Singleton<GameManager>.instance.QuestManager.DailyQuestMaxCount * ( dailyQuestItem.Count / 10000f ) ) + ")";
                    break;
                case 1:

                    RewardButton.SetActive( true );
                    RewardNoticeObj.SetActive( true );
                    break;
                case 2:
                    CompleteObj.SetActive( true );
                    CompleteBack.SetActive( true );
                    CompleteRewardLabel.gameObject.SetActive( true );
                    CompleteRewardLabel.text = TableManager.ParseUICode( "Daily_Quest_UI_6" );
                    break;
            }
        }
        else
        {
            // With no server record, progress shows 0 over the same target.
            ProgressLabel.gameObject.SetActive( true );
            ProgressLabel.text = TableManager.ParseUICode( "Daily_Quest_UI_2" ) + " (" + "0" + "/" + Mathf.FloorToInt( Singleton<GameManager>.instance.QuestManager.DailyQuestMaxCount * ( dailyQuestItem.Count / 10000f ) ) + ")";
        }
	}

    public void OnIconClick( GameObject go )
    {
        if( dailyQuestItem != null )
        {
            RowDataContainer.DailyQuestReward.DataSegment rewardInfo = Singleton<GameManager>.instance.QuestManager.GetDailyQuestReward( dailyQuestItem.DailyReward );
            RowDataContainer.Reward.DataSegment[] rewardArray = TableManager.GetRewardByRewardIndex( rewardInfo.RewardID );


            // Reuses the preview panel if it is already open, otherwise opens it, then adds one
            // entry per reward row.
            GameObject panelOb = Singleton<GameManager>.instance.UIManager.GetPanel( UI_PANEL.ITEM_PREVIEW_PANEL );
            if( panelOb == null )
            {
                panelOb = Singleton<GameManager>.instance.UIManager.ShowPanel( UI_PANEL.ITEM_PREVIEW_PANEL );
            }

            for( int i = 0 ; i < rewardArray.Length ; ++i )
            {
                panelOb.GetComponent<ItemPreviewPanel>().SetItemInfo( rewardArray[i].Type, rewardArray[i].Value, (int)rewardArray[i].Count );
            }
        }
    }

    public void SelectReward()
    {
        Singleton<GameManager>.instance.QuestManager.DailyQuestReward( dailyQuestItem.Index );
    }
}
