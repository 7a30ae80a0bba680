/*
 * Shows one user in the recommendation grid, built either from a recommendation entry or from a
 * search result, and offers visiting that user or sending a friend request. Each Set overload
 * fills one of two fields, and the action methods read data first and findFriend second to get the
 * uid. After a request, the callback resyncs the main panel, whose redraw removes rows for users
 * who now have a friend relation.
 */
using UnityEngine;

public class FriendRecommendItem : BaseUIObject
{
    public UISprite accColorBgSprite;
    public UISprite accIconSprite;
    public UILabel accLevelLabel;
    public UILabel nameLabel;
    public UISprite guildIcon;

    /// <summary>
    /// Read by FriendMainPanel when pruning rows; null on rows built from a search result.
    /// </summary>
    [HideInInspector]
    public LD.EFGetRecommendFriend.Ack.Data data;

    /// <summary>
    /// Filled only by the search-result overload; null on rows built from a recommendation.
    /// </summary>
    [HideInInspector]
    public LD.FriendBase findFriend;

    public void Set(LD.EFGetRecommendFriend.Ack.Data data)
    {
        this.data = data;

        Singleton<GameManager>.instance.UIManager.SetAccountIcon(accIconSprite, accColorBgSprite, data.delegatee);
        accLevelLabel.text = data.level.ToString();
        nameLabel.text = data.nick;
    }


    public void Set(LD.FriendBase friend)
    {
        findFriend = friend;

        Singleton<GameManager>.instance.UIManager.SetAccountIcon(accIconSprite, accColorBgSprite, friend.delegatee);
        accLevelLabel.text = friend.level.ToString();
        nameLabel.text = friend.nick;
    }

    public void SelectVisit()
    {
        if (data != null)
        {
            Singleton<GameManager>.instance.UIManager.ShowVisitPanel(data.uid);
        }
        else if (findFriend != null)
        {
            Singleton<GameManager>.instance.UIManager.ShowVisitPanel(findFriend.uid);
        }

    }

    public void SelectRequest()
    {
        LD.EFFriendAdd.Req req = new LD.EFFriendAdd.Req();
        
        if (data != null)
        {
            req.uid = data.uid;
        }
        else if (findFriend != null)
        {
            req.uid = findFriend.uid;
        }
        req.SetCallBack(FriendAddAck);
        Singleton<GameManager>.instance.NetworkManager.Send(NetworkManager.HTTPServerType.ServerType_Game, req);
    }

    /// <summary>
    /// The reply body is not read. UpdateFriendTData reloads the friend data, and the following
    /// ShowPanel drops this row once its user appears in request.
    /// </summary>
    private void FriendAddAck(string data)
    {
        FriendMainPanel panel = Singleton<GameManager>.instance.UIManager.GetPanel(UI_PANEL.FRIEND_MAIN_PANEL).GetComponent<FriendMainPanel>();

        panel.UpdateFriendTData();
    }
}
