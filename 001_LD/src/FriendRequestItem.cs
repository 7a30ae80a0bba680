/*
 * Shows one entry of the friend list's request collection in the request tab and lets the player
 * cancel it. Cancelling sends EFFriendDel for the stored uid with no confirmation popup. The
 * callback stores the day delete count and resyncs the panel, which rebuilds the tab from the
 * reloaded data.
 */
using UnityEngine;

public class FriendRequestItem : BaseUIObject
{
    public UISprite accColorBgSprite;
    public UISprite accIconSprite;
    public UILabel accLevelLabel;
    public UILabel nameLabel;
    public UISprite guildIcon;

    private LD.FriendBase friend;

    public void Set(LD.FriendBase friend)
    {
        this.friend = friend;

        Singleton<GameManager>.instance.UIManager.SetAccountIcon(accIconSprite, accColorBgSprite, friend.delegatee);
        accLevelLabel.text = friend.level.ToString();
        nameLabel.text = friend.nick;
    }

    public void SelectCancel()
    {
        LD.EFFriendDel.Req req = new LD.EFFriendDel.Req();
        req.uid = friend.uid;
        req.SetCallBack(DelFriendAck);
        Singleton<GameManager>.instance.NetworkManager.Send(NetworkManager.HTTPServerType.ServerType_Game, req);
    }

    /// <summary>
    /// Stores the new day delete count before the resync.
    /// </summary>
    private void DelFriendAck(string data)
    {
        LD.EFFriendDel.Ack ack = NJson.Decode<LD.EFFriendDel.Ack>(data);

        Singleton<GameManager>.instance.NetdataManager.GetFriendsList().dayDelNum = ack.dayDelNum;

        FriendMainPanel panel = Singleton<GameManager>.instance.UIManager.GetPanel(UI_PANEL.FRIEND_MAIN_PANEL).GetComponent<FriendMainPanel>();
        panel.UpdateFriendTData();
    }
}
