/*
 * Shows one daily quest row. SetDailyQuest stores the table row, fills the icon, reward
 * description and a value/Count title, and uses the server state to show the quick-move button,
 * the reward button or the completed marker. SelectQuick jumps to the quest's destination and
 * StartDirection replays a fade on DirectionBack. SelectReward claims the reward after checking
 * each reward against the currency maximum.
 */
using UnityEngine;

public class DailyQuestItem : MonoBehaviour
{
	public UILabel TitleLabel;
    public UILabel RewardLabel;
    public UISprite IconImage;

    public GameObject RewardButton;
    public GameObject QuickButton;
    public UILabel ReweardButtonLabel;
    public UILabel QuickButtonLabel;

    public GameObject RewardImage;
    public GameObject CompleteImage;

    public GameObject CompleteBack;

    public GameObject DirectionBack;

    /// <summary>
    /// Set by SetDailyQuest; SelectQuick and SelectReward read it, so both need SetDailyQuest to
    /// have run first.
    /// </summary>
    public RowDataContainer.DailyQuest.DataSegment dailyQuestItem;

    void Awake()
    {
        ReweardButtonLabel.text = TableManager.ParseUICode( "Daily_Quest_UI_5" );
        QuickButtonLabel.text = TableManager.ParseUICode( "Daily_Quest_UI_3" );
    }

	public void SetDailyQuest( RowDataContainer.DailyQuest.DataSegment NewDailyQuestItem )
	{
        dailyQuestItem = NewDailyQuestItem;

        Singleton<GameManager>.instance.UIManager.SetIcon( IconImage, dailyQuestItem.Icon );

        RowDataContainer.DailyQuestReward.DataSegment rewardInfo = Singleton<GameManager>.instance.QuestManager.GetDailyQuestReward( dailyQuestItem.DailyReward );

        // Shows a dash when the reward table has no entry for this quest.
        RewardLabel.text = "-";
        if( rewardInfo != null )
        {
            RewardLabel.text = rewardInfo.Description;
        }

        // All state widgets are hidden first, so a reused row keeps none of its earlier look.
        CompleteImage.SetActive( false );
        CompleteBack.SetActive( false );
        RewardImage.SetActive( false );
        RewardButton.SetActive( false );
        QuickButton.SetActive( false );
        DirectionBack.SetActive( false );

        LD.DailyQuest questData = Singleton<GameManager>.instance.NetdataManager.GetDailyQuest( dailyQuestItem.Index );

        if( questData != null )
        {
            // Count is shown directly as the target. For example, value 2 and Count 5 give
            // Title(2/5).
            TitleLabel.text = dailyQuestItem.Title + "(" + questData.value + "/" + dailyQuestItem.Count + ")";

            switch( questData.state )
            {
                case 0:

                    QuickButton.SetActive( true );

                    break;
                case 1:

                    RewardButton.SetActive( true );
                    RewardImage.SetActive( true );

                    break;
                case 2:

                    CompleteImage.SetActive( true );
                    CompleteBack.SetActive( true );

                    break;
            }
        }
        else
        {
            // No server record is treated as not started: zero progress, with the quick-move
            // button shown.
            TitleLabel.text = dailyQuestItem.Title + "(0" + "/" + dailyQuestItem.Count + ")";
            
            QuickButton.SetActive( true );
        }
	}

    public void StartDirection()
    {
        DirectionBack.SetActive( true );

        // The tween is enabled and rewound, so each call plays the fade from its first frame.
        DirectionBack.GetComponent<TweenAlpha>().enabled = true;
        DirectionBack.GetComponent<TweenAlpha>().ResetToBeginning();
    }

    public void SelectQuick()
    {
        Singleton<GameManager>.instance.UIManager.QuickMove( (QUICK_DIRECTION_TYPE)dailyQuestItem.DirectionType, dailyQuestItem.DirectionValue, dailyQuestItem.DirectionValue2 );
    }

    public void SelectReward()
    {
        RowDataContainer.DailyQuestReward.DataSegment rewardInfo = Singleton<GameManager>.instance.QuestManager.GetDailyQuestReward( dailyQuestItem.DailyReward );
        RowDataContainer.Reward.DataSegment[] rewardArray = TableManager.GetRewardByRewardIndex( rewardInfo.RewardID );

        for( int i = 0 ; i < rewardArray.Length ; ++i )
        {
            // The same claim is passed to CheckMaxCurrencyPopup as a callback. The first reward
            // for which it returns false ends this method and leaves the claim to that callback;
            // the claim is made here only when every reward passes.
            if( Singleton<GameManager>.instance.NetdataManager.CheckMaxCurrencyPopup( rewardArray[i].Type, rewardArray[i].Count, delegate(){ Singleton<GameManager>.instance.QuestManager.DailyQuestReward( dailyQuestItem.Index );} ) == false )
            {
                return;
            }
        }

        Singleton<GameManager>.instance.QuestManager.DailyQuestReward( dailyQuestItem.Index );
    }
}
