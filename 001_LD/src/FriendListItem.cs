/*
 * Renders one row of the friend list for a single friend and runs the per-friend point send, point
 * receive, profile and delete actions. Set stores the friend, names the row's GameObject after the
 * uid and fills the labels, then SetButton derives the button states from Util.GetFriendCPState.
 * The send and receive handlers post a request, and their callbacks write the server's answer into
 * the friend object and the friend-list day totals, redraw the row through Set, and refresh the
 * main panel's heart button and tab marker. Deleting goes through a confirmation popup and ends
 * with a friend-data resync on the panel.
 */
using System;
using UnityEngine;

public class FriendListItem : BaseUIObject
{
    public UISprite accColorBgSprite;
    public UISprite accIconSprite;
    public UILabel accLevelLabel;
    public UILabel nameLabel;
    public UILabel dateLabel;

    public UISprite guildIcon;

    public UIButton sendButton;
    public UILabel sendLabel;
    public GameObject sendSelect;

    public UIButton receiveButton;
    public UISprite receiveBack;
    public UISprite receiveIcon;
    public UILabel receiveLabel;
    public GameObject receiveSelect;

    /// <summary>
    /// Kept from Set so the action methods can read the uid and the callbacks can write the
    /// server's dates back before redrawing.
    /// </summary>
    private LD.Friend friend;

    public void Set(LD.Friend friend)
    {
        this.friend = friend;
        // FriendMainPanel finds this row with FindChild on the uid string, so the name must stay
        // equal to friend.uid.ToString().
        gameObject.name = friend.uid.ToString();

        Singleton<GameManager>.instance.UIManager.SetAccountIcon(accIconSprite, accColorBgSprite, friend.delegatee);
        accLevelLabel.text = friend.level.ToString();
        nameLabel.text = friend.nick;
        dateLabel.text = Util.ParseDateTimeLastAccess(friend.accessTime);
        
        SetButton();
    }

    private void SetButton()
    {
        // Each branch disables only the side that cannot be used; SEND_AND_RECEIVE changes
        // nothing, so both buttons keep the state they already have.
        FRIEND_CP_STATE stat = Util.GetFriendCPState(friend);

        switch (stat)
        {
            // Nothing can be sent or received, so both sides are locked and the receive side shows
            // the last receive time instead of an action.
            case FRIEND_CP_STATE.NONE:
                sendButton.isEnabled = false;
                sendLabel.text = TableManager.ParseUICode("Friend_UI_20", true);
                sendSelect.SetActive(false);

                receiveButton.isEnabled = false;
                receiveIcon.spriteName = "icon_sandclock";
                TimeSpan ts = Singleton<GameManager>.instance.NetdataManager.GetServerTime() - friend.recvDate;
                // The receive background turns red when the hours since the last receive exceed
                // HEART_BREAKER_TIME, cast to int. With a limit of 24 and a recvDate 30 hours
                // before server time, 30 > 24, so the sprite becomes button_yred.
                if (ts.TotalHours > (int)TableManager.GetFixCByParameter("HEART_BREAKER_TIME").Value)
                    receiveBack.spriteName = "button_yred";
                receiveLabel.text = Util.ParseDateTimeLastAccess(friend.recvDate);
                receiveSelect.SetActive(false);
                break;

            case FRIEND_CP_STATE.SEND_AND_RECEIVE:
                break;

            // Only sending is open, so just the receive side is locked, with the same
            // red-background check as NONE.
            case FRIEND_CP_STATE.SEND:
                receiveButton.isEnabled = false;
                receiveIcon.spriteName = "icon_sandclock";
                TimeSpan timeSinceReceive = Singleton<GameManager>.instance.NetdataManager.GetServerTime() - friend.recvDate;
                if (timeSinceReceive.TotalHours > (int)TableManager.GetFixCByParameter("HEART_BREAKER_TIME").Value)
                    receiveBack.spriteName = "button_yred";
                receiveLabel.text = Util.ParseDateTimeLastAccess(friend.recvDate);
                receiveSelect.SetActive(false);
                break;

            // Only receiving is open, so just the send side is locked.
            case FRIEND_CP_STATE.RECEIVE:
                sendButton.isEnabled = false;
                sendLabel.text = TableManager.ParseUICode("Friend_UI_20", true);
                sendSelect.SetActive(false);
                break;
        }
    }

    /// <summary>
    /// Sends points to this one friend; the reply is handled by FriendCPSendAck.
    /// </summary>
    public void SelectSend()
    {
        LD.EFFriendCPSend.Req req = new LD.EFFriendCPSend.Req();
        req.uid = friend.uid;
        req.SetCallBack(FriendCPSendAck);
        Singleton<GameManager>.instance.NetworkManager.Send(NetworkManager.HTTPServerType.ServerType_Game, req);
    }

    private void FriendCPSendAck(string data)
    {
        LD.EFFriendCPSend.Ack ack = NJson.Decode<LD.EFFriendCPSend.Ack>(data);

        // Both values are stored before Set, so SetButton sees the new send date when it
        // recomputes the state.
        friend.sendDate = ack.sendDate;
        Singleton<GameManager>.instance.NetdataManager.GetFriendsList().cpDaySend = ack.cpDaySend;

        NGUITools.PlaySound(Singleton<GameManager>.instance.UIManager.UISoundList[UISound.SmallButton]);

        Set(friend);

        // Keeps the panel's heart button and friend tab marker in step with this single change.
        FriendMainPanel panel = Singleton<GameManager>.instance.UIManager.GetPanel(UI_PANEL.FRIEND_MAIN_PANEL).GetComponent<FriendMainPanel>();
        if (panel != null)
        {
            panel.SetHeartButton();
            panel.UpdateTabNewLabel();
        }
    }

    /// <summary>
    /// Collects points from this one friend; the reply is handled by FriendCPRecvAck.
    /// </summary>
    public void SelectReceive()
    {
        LD.EFFriendCPRecv.Req req = new LD.EFFriendCPRecv.Req();
        req.uid = friend.uid;
        req.SetCallBack(FriendCPRecvAck);
        Singleton<GameManager>.instance.NetworkManager.Send(NetworkManager.HTTPServerType.ServerType_Game, req);
    }

    private void FriendCPRecvAck(string data)
    {
        LD.EFFriendCPRecv.Ack ack = NJson.Decode<LD.EFFriendCPRecv.Ack>(data);

        // Applies the returned assets and the day total, then resets this friend's pending count
        // and receive date so the redraw shows the receive side as used.
        Singleton<GameManager>.instance.NetdataManager.SetAssetInfo(ack.asset, true);
        Singleton<GameManager>.instance.NetdataManager.GetFriendsList().cpDayRecv = ack.cpDayRecv;
        friend.recvDate = ack.recvDate;
        friend.recvCnt = 0;

        NGUITools.PlaySound(Singleton<GameManager>.instance.UIManager.UISoundList[UISound.SmallButton]);

        Set(friend);

        FriendMainPanel panel = Singleton<GameManager>.instance.UIManager.GetPanel(UI_PANEL.FRIEND_MAIN_PANEL).GetComponent<FriendMainPanel>();
        if (panel != null)
        {
            panel.SetHeartButton();
            panel.UpdateTabNewLabel();
        }
    }

    public void SelectSummary()
    {
        Singleton<GameManager>.instance.UIManager.ShowUserSummaryPanel(friend.uid);
    }

    /// <summary>
    /// Shows a confirmation first, passing today's delete count and FRIENDS_CANCEL_COUNT_MAX as
    /// message arguments; the delete request is sent only from the popup callback.
    /// </summary>
    public void SelectButton2()
    {
        Singleton<GameManager>.instance.PopupManager.ShowMessageByCode("Delete_Friend",
            new object[]{ 
                Singleton<GameManager>.instance.NetdataManager.GetFriendsList().dayDelNum.ToString(),
                TableManager.GetFixCByParameter("FRIENDS_CANCEL_COUNT_MAX").Value.ToString()
            },
            delegate()
            {
                LD.EFFriendDel.Req req = new LD.EFFriendDel.Req();
                req.uid = friend.uid;
                req.SetCallBack(DelFriendAck);
                Singleton<GameManager>.instance.NetworkManager.Send(NetworkManager.HTTPServerType.ServerType_Game, req);            
            });
    }

    private void DelFriendAck(string data)
    {
        // Stores the new day delete count, then resyncs through the panel, which redraws the
        // current tab from the reloaded data.
        LD.EFFriendDel.Ack ack = NJson.Decode<LD.EFFriendDel.Ack>(data);

        Singleton<GameManager>.instance.NetdataManager.GetFriendsList().dayDelNum = ack.dayDelNum;

        FriendMainPanel panel = Singleton<GameManager>.instance.UIManager.GetPanel(UI_PANEL.FRIEND_MAIN_PANEL).GetComponent<FriendMainPanel>();
        panel.UpdateFriendTData();
    }
}
