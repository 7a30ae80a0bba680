/*
 * Shows a reward popup in one of two modes, chosen by the first element of the object[] passed to
 * Init. Type 1 fills a grid of item widgets inside normalGroup. Type 2 writes a text summary into
 * hideGroup's label and closes itself. Init stores type before calling AddReward, which copies the
 * GameReward, drops zero-count currency-21 assets and sets bMailReward when any asset is a random
 * select box. Hide then runs the account level-up check and, if bMailReward was set, shows the
 * mailbox message.
 */
using UnityEngine;

public class Common_RewardPanel : BasePanel
{
    public GameObject normalGroup;

    public UISprite rewardScrollBg;

    public UIScrollView rewardScrollView;

    public UIGrid rewardGrid;

    public GameObject rewardCommon_ItemObj;

    public GameObject okButton;

    public GameObject hideGroup;

    public UILabel hideRewardLabel;

    public UILabel hideMailRewardLabel;

    public GameObject hideCloseButton;

    /// <summary>
    /// Display mode read from data[0] in Init: 1 is the grid view and 2 the timed text view. Any
    /// other value leaves both groups hidden and AddReward is not called.
    /// </summary>
    int type;

    /// <summary>
    /// Set by AddReward when a reward asset is a random select box and read in Hide. Nothing in
    /// this class sets it back to false.
    /// </summary>
    bool bMailReward;

    /// <summary>
    /// Time.time when a type 2 panel was initialised; Update measures the 1.5 second auto-close
    /// from it.
    /// </summary>
    float panelOpenTime;

    /// <summary>
    /// Limits Update's checks to roughly one every 0.1 seconds.
    /// </summary>
    float LastUpdateTime;

    /// <summary>
    /// Shared by the close button handler and the auto-close timer, so whichever fires second does
    /// not call CloseClick again.
    /// </summary>
    bool isClose;

    public override void Init( UI_PANEL panel, object data )
    {
        base.Init( panel, data );

        // data must be an object[] holding a boxed int at index 0 and a LD.GameReward at index 1.
        // A null or differently shaped data makes the read of datas[0] throw.
        object[] datas = data as object[];

        NGUITools.PlaySound( Singleton<GameManager>.instance.UIManager.UISoundList[5] );

        // Both groups start hidden so that only the one matching type is turned on below.
        normalGroup.SetActive( false );
        hideGroup.SetActive( false );

        // type has to be set before AddReward, which branches on it.
        type = (int)datas[0];

        if( 1 == type )
        {
            normalGroup.SetActive( true );

            // Clears widgets left in the grid from an earlier use before it is filled again.
            Util.RemoveAllChild( rewardGrid.gameObject, false );

            AddReward( datas[1] as LD.GameReward );
        }
        else if( 2 == type )
        {
            hideGroup.SetActive( true );

            AddReward( datas[1] as LD.GameReward );

            panelOpenTime = Time.time;

            // Whichever of this button or the timer in Update comes first closes the panel.
            UIEventListener.Get( hideCloseButton ).onClick = delegate( GameObject go )
            {
                if( isClose == false )
                {
                    isClose = true;
                    CloseClick();
                }
            };
        }
    }

    void Update()
    {
        // Only type 2 panels close themselves. For example, a panel opened at 10.0 s is closed by
        // the first check at or after 11.5 s.
        if( Time.time - LastUpdateTime > 0.1f )
        {
            LastUpdateTime = Time.time;

            if( type == 2 )
            {
                if( Time.time - panelOpenTime >= 1.5f )
                {
                    if( isClose == false )
                    {
                        isClose = true;
                        CloseClick();
                    }
                }
            }
        }
    }

    /// <summary>
    /// Builds a new GameReward from the given one, so removing entries below leaves the caller's
    /// asset list unchanged. Both branches copy and filter the same way; type 1 then builds item
    /// widgets and type 2 writes text.
    /// </summary>
    public virtual void AddReward( LD.GameReward rewards )
    {
        LD.GameReward allReward = new LD.GameReward();

        if( 1 == type )
        {
            allReward.assets.AddRange( rewards.assets.ToArray() );
            allReward.spirit.AddRange( rewards.spirit.ToArray() );
            allReward.jewels.AddRange( rewards.jewels.ToArray() );
            allReward.items.AddRange( rewards.items.ToArray() );
            allReward.energy = rewards.energy;
            allReward.sanctumTicket = rewards.sanctumTicket;

            // Stepping i back after RemoveAt keeps the next entry from being skipped. With two
            // zero-count currency-21 assets in a row, the second shifts into index i and --i makes
            // the loop revisit that index.
            for( int i = 0 ; i < allReward.assets.Count ; ++i )
            {
                if( Util.IsRandomSelectBox( allReward.assets[i].currency ) == true )
                {
                    bMailReward = true;
                }

                if( allReward.assets[i].currency == 21 && allReward.assets[i].count == 0 )
                {
                    allReward.assets.RemoveAt( i );
                    --i;
                }
            }

            Util.AddChilGameReward( allReward, rewardGrid.gameObject, rewardCommon_ItemObj, 1f, null, Common_Item.AssetInfoOnPress );
            rewardGrid.Reposition();


            // With one widget or none the scroll background is hidden; two or more show it.
            if( rewardGrid.transform.childCount <= 1 )
            {
                rewardScrollBg.gameObject.SetActive( false );
            }
            else
            {
                rewardScrollBg.gameObject.SetActive( true );
            }

            // An empty reward closes the panel straight away instead of leaving an empty grid on
            // screen.
            if( rewardGrid.transform.childCount <= 0 )
            {
                CloseClick();
            }
        }
        else if( 2 == type )
        {
            allReward.assets.AddRange( rewards.assets.ToArray() );
            allReward.spirit.AddRange( rewards.spirit.ToArray() );
            allReward.jewels.AddRange( rewards.jewels.ToArray() );
            allReward.items.AddRange( rewards.items.ToArray() );
            allReward.energy = rewards.energy;
            allReward.sanctumTicket = rewards.sanctumTicket;

            for( int i = 0 ; i < allReward.assets.Count ; ++i )
            {
                if( Util.IsRandomSelectBox( allReward.assets[i].currency ) == true )
                {
                    bMailReward = true;
                }

                if( allReward.assets[i].currency == 21 && allReward.assets[i].count == 0 )
                {
                    allReward.assets.RemoveAt( i );
                    --i;
                }
            }

            hideRewardLabel.text = GetGameRewardString( allReward );
            // The mail label stays hidden in this mode; a random select box is still reported
            // later through Hide.
            hideMailRewardLabel.gameObject.SetActive( false );
        }
    }

    /// <summary>
    /// Builds one line per reward in the order assets, jewels, items, energy, sanctum ticket. Each
    /// line formats the Reward_Popup_01 UI string with a name and an amount, and the lines are
    /// joined with newlines.
    /// </summary>
    string GetGameRewardString( LD.GameReward rewards )
    {
        string outStr = string.Empty;

        // 犁拳
        for( int i = 0 ; i < rewards.assets.Count ; ++i )
        {
            string name = Util.GetCurrencyName( rewards.assets[i].currency, rewards.assets[i].value );
            string gain = rewards.assets[i].count.ToString();
            outStr += TextInterpretor.LDStringParser.Format( TableManager.ParseUICode( "Reward_Popup_01", false ), new object[] { name, gain } )
                + "\n";
        }

        // 焊戚
        for( int i = 0 ; i < rewards.jewels.Count ; ++i )
        {
            RowDataContainer.ItemList.DataSegment info = TableManager.GetItemListByItemID( rewards.jewels[i].idx );
            // Jewels and items not found in the item table are skipped, so no line is written for
            // them.
            if( info == null )
                continue;
            string name = info.Name;
            // Each jewel entry counts as a single unit.
            string gain = "1";
            outStr += TextInterpretor.LDStringParser.Format( TableManager.ParseUICode( "Reward_Popup_01", false ), new object[] { name, gain } )
                + "\n";
        }

        // 酒捞袍
        for( int i = 0 ; i < rewards.items.Count ; ++i )
        {
            RowDataContainer.ItemList.DataSegment info = TableManager.GetItemListByItemID( rewards.items[i].idx );
            if( info == null )
                continue;
            string name = info.Name;
            string gain = rewards.items[i].gain.ToString();
            outStr += TextInterpretor.LDStringParser.Format( TableManager.ParseUICode( "Reward_Popup_01", false ), new object[] { name, gain } )
                + "\n";
        }

        // 虚雀
        if( rewards.energy.gain > 0 )
        {
            // Energy, and the sanctum ticket below, get a line only when their gain is above zero.
            outStr += TextInterpretor.LDStringParser.Format( TableManager.ParseUICode( "Reward_Popup_01", false ), new object[] { Util.GetCurrencyName( CURRENCY_TYPE.ENERGY, 0 ), rewards.energy.gain.ToString() } )
                + "\n";
        }

        // 苞尝蔼捞侩鼻栏
        if( rewards.sanctumTicket.gain > 0 )
        {
            outStr += TextInterpretor.LDStringParser.Format( TableManager.ParseUICode( "Reward_Popup_01", false ), new object[] { Util.GetCurrencyName( 33, 0 ), rewards.sanctumTicket.gain.ToString() } )
                + "\n";
        }

        // Removes the trailing newline so the label has no empty last line. A reward with nothing
        // to list returns an empty string.
        if( outStr.Length > 0 )
        {
            outStr = outStr.Remove( outStr.Length - 1, 1 );
        }

        return outStr;
    }

    /// <summary>
    /// After the base hide, always runs the account level-up check, and shows the mailbox message
    /// only when AddReward saw a random select box.
    /// </summary>
    public override void Hide()
    {
        base.Hide();

        // 溅遍沥焊 眉农
        Singleton<GameManager>.instance.GamedataManager.CheckAccLevelUp();

        if( bMailReward == true )
        {
            Singleton<GameManager>.instance.PopupManager.ShowMessageByCode( "Send_Mailbox" );
        }
    }

    public override void OnEscape()
    {
        base.OnEscape();

        // Escape closes through the same CloseClick used by the button and the timer.
        CloseClick();
    }
}
