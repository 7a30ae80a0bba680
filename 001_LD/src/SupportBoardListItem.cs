/*
 * Renders one row of the support board, either a guest book message from Set or a placeholder from
 * SetEmpty that offers more entries or marks the end. Message rows can request the writer's
 * summary, delete the message or recommend it. The replies open a visit popup, tell
 * SupportBoardPanel to drop the message, or update the recommend count. Set must run first, since
 * the handlers read bookData and charGrp.
 */
using UnityEngine;

public class SupportBoardListItem : MonoBehaviour
{
    public UILabel levelLabel;
    public UILabel nickLabel;
    public UILabel descLabel;
    public UILabel recommandCountLabel;
    public GameObject bestIcon;
    public GameObject deleteButton;
    public GameObject messageRoot;
    public GameObject moreRoot;
    public GameObject lastRoot;

    private LD.GuestBook bookData;
    /// <summary>
    /// Board group sent with the delete and recommend requests.
    /// </summary>
    private int charGrp;

    public void GameObjectInit()
    {
        // Hides all three roots so that Set or SetEmpty can turn on just one.
        messageRoot.SetActive( false );
        moreRoot.SetActive( false );
        lastRoot.SetActive( false );
    }

    public void Set( LD.GuestBook _bookData, int _charGrp )
    {
        bookData = _bookData;
        charGrp = _charGrp;
        GameObjectInit();

        messageRoot.SetActive( true );

        levelLabel.text = TableManager.ParseUICode( "Acc_Level_Up_3", true ) + bookData.level;
        nickLabel.text = bookData.nick;
        descLabel.text = bookData.context;
        recommandCountLabel.text = bookData.recommend.ToString();

        // The best icon needs strictly more recommendations than BBS_BEST_LIKE; a count equal to
        // it is not enough.
        bestIcon.SetActive( bookData.recommend > TableManager.GetFixCByParameter( "BBS_BEST_LIKE" ).Value );

        // The delete button appears only on the player's own messages.
        deleteButton.SetActive( _bookData.uid == Singleton<GameManager>.instance.NetdataManager.GetAccountUID() );
    }

    public void SetEmpty( bool checkLast = false )
    {
        GameObjectInit();

        // checkLast true shows the end-of-list text, and false shows the more entry.
        moreRoot.SetActive( !checkLast );
        lastRoot.SetActive( checkLast );

        if( checkLast )
        {
            lastRoot.transform.FindChild( "ContentLabel" ).GetComponent<UILabel>().text = TableManager.ParseUICode( "BBS_UI_07" );
        }
        else
        {
            moreRoot.transform.FindChild( "ContentLabel" ).GetComponent<UILabel>().text = TableManager.ParseUICode( "BBS_UI_06" );
        }
    }

    public void SelectNick()
    {
        // Tapping one's own nick sends no request.
        if( bookData.uid == Singleton<GameManager>.instance.NetdataManager.GetAccountUID() )
        {
            return;
        }

        LD.EFUserSummary.Req req = new LD.EFUserSummary.Req();
        req.uid = bookData.uid;
        req.SetCallBack( UserSummaryAck );

        Singleton<GameManager>.instance.NetworkManager.Send( NetworkManager.HTTPServerType.ServerType_Game, req );
    }

    void UserSummaryAck( string data )
    {
        LD.EFUserSummary.Ack ack = NJson.Decode<LD.EFUserSummary.Ack>( data );

        // The callback given to the visit popup hides the support board panel.
        Singleton<GameManager>.instance.PopupManager.ShowUserVisitAndFreind( ack.summary.delegatee, ack.summary.nick, ack.summary.uid, delegate()
        {
            Singleton<GameManager>.instance.UIManager.HidePanel( UI_PANEL.SUPPORT_BOARD_PANEL );
        } );
    }

    public void SelectMore()
    {
        Singleton<GameManager>.instance.UIManager.GetPanel( UI_PANEL.SUPPORT_BOARD_PANEL ).GetComponent<SupportBoardPanel>().MoreBook();
    }

    public void SelectDelete()
    {
        // The delete request goes to the guest book server only from the confirm callback of the
        // Bbs_Info_Delete message.
        Singleton<GameManager>.instance.PopupManager.ShowMessageByCode( "Bbs_Info_Delete", delegate()
        {
            LD.EFGuestBookDel.Req req = new LD.EFGuestBookDel.Req();
            req.charGrp = charGrp;
            req.seqNo = bookData.seqNo;
            req.SetCallBack( DelecteAck );

            Singleton<GameManager>.instance.NetworkManager.Send( NetworkManager.HTTPServerType.ServerType_GuestBook, req );
        }, true );
    }

    void DelecteAck( string data )
    {
        LD.EFGuestBookDel.Ack ack = NJson.Decode<LD.EFGuestBookDel.Ack>( data );

        // The list entry is removed by the seqNo returned in the reply.
        Singleton<GameManager>.instance.UIManager.GetPanel( UI_PANEL.SUPPORT_BOARD_PANEL ).GetComponent<SupportBoardPanel>().DelecteBook( ack.seqNo );
    }

    public void SelectRecommand()
    {
        if( bookData.uid == Singleton<GameManager>.instance.NetdataManager.GetAccountUID() )
        {
            Singleton<GameManager>.instance.PopupManager.ShowMessageByCode( "Bbs_Self_Like" );
            return;
        }

        LD.EFGuestBookRecommend.Req req = new LD.EFGuestBookRecommend.Req();
        req.charGrp = charGrp;
        req.seqNo = bookData.seqNo;
        req.SetCallBack( RecommandAck );

        Singleton<GameManager>.instance.NetworkManager.Send( NetworkManager.HTTPServerType.ServerType_GuestBook, req );
    }

    void RecommandAck( string data )
    {
        LD.EFGuestBookRecommend.Ack ack = NJson.Decode<LD.EFGuestBookRecommend.Ack>( data );

        // The count comes from the server reply, not from a local increment.
        bookData.recommend = ack.recommend;
        recommandCountLabel.text = bookData.recommend.ToString();

        // Uses the same threshold as Set; the icon is only turned on here, never off.
        if( bookData.recommend > TableManager.GetFixCByParameter( "BBS_BEST_LIKE" ).Value )
        {
            bestIcon.SetActive( true );
        }
    }
}
