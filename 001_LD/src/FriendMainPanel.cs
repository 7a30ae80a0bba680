/*
 * Drives the friend screen with four tabs: the friend list, incoming approvals, requests with
 * recommendations and search, and an invite tab that ShowPanel shows without filling. ShowPanel is
 * the redraw path. It rebuilds the chosen tab's grid from NetdataManager's friend list, updates
 * the tab markers and the reset countdown, and restarts a one-second timer coroutine. Network
 * actions share one pattern: build a request, send it to the game server, write the callback's
 * result into the shared friend data, and redraw. UpdateFriendTData is the resync entry used by
 * the list items; it either merges incremental data or refetches the whole list before calling
 * ShowPanel again.
 */
using System;
using UnityEngine;
using System.Collections;

public class FriendMainPanel : BasePanel
{
	/// <summary>
	/// Upper bound on recommendation rows. GetRecommendFriendAck checks the grid's child count
	/// before each add, so that method never grows the grid past 10.
	/// </summary>
	public const int RECOMMEND_MAX_COUT = 10;

    /// <summary>
    /// Values index tabButton and tabGroup and are parsed from the tab button names in SelectTab,
    /// so those buttons must be named 0 to 3. MAX only sizes the arrays.
    /// </summary>
    private enum TAB
    {
        MY_FRIEND = 0,

        FRIEND_APPROVE,
        FRIEND_REQUEST,
        FRIEND_INVITE,

        MAX,
    }

    /// <summary>
    /// Remembered so that resync callbacks redraw the tab the user is on.
    /// </summary>
    private TAB curTab = TAB.MY_FRIEND;

    public GameObject[] tabButton = new GameObject[(int)TAB.MAX];
    public GameObject[] tabGroup = new GameObject[(int)TAB.MAX];

    public UILabel friendCountLabel;

    public UILabel friendTimeLabel;
    public UILabel friendDescLabel;

    public UIButton heartButton;
    public UILabel heartButtonLabel;

    public UIScrollView friendScrollView;
    public GameObject friendListItemPrefab;
    public UIGrid friendGrid;
    public UILabel friendEmptyLabel;

    public UILabel approveCountLabel;
    public UIScrollView approveScrollView;
    public UIGrid approveGrid;
    public GameObject approveListItemPrefab;
    public UILabel approveEmptyLabel;

    public UILabel requestCountLabel;
    public UIScrollView requestScrollView;
    public UIGrid requestGrid;
    public GameObject requestListItemPrefab;
    public UILabel requestEmptyLabel;

    public UIScrollView recommendScrollView;
    public UIGrid recommendGrid;
    public GameObject recommendListItemPrefab;

    public GameObject refreshGroup;
    public GameObject recommendGroup;

    public UIInput findInput;

    /// <summary>
    /// Passes true, but the flag only matters for FRIEND_REQUEST; curTab starts at MY_FRIEND, so
    /// the first open just builds the friend list.
    /// </summary>
    public override void Init(UI_PANEL panel, object data)
    {
        base.Init(panel, data);

        ShowPanel(curTab, true);
    }

    /// <summary>
    /// Calls UpdateTime once a second by restarting itself by name after each wait. Starting it by
    /// string lets ShowPanel stop the chain with StopCoroutine before starting a new one, so
    /// repeated redraws keep a single chain.
    /// </summary>
    IEnumerator UpdatePerSecond()
    {
        yield return new WaitForSeconds(1f);
        UpdateTime();
        StartCoroutine("UpdatePerSecond");        
    }

    private void UpdateTime()
    {
        // Time left until the daily reset is the stored reset date plus one day minus server time.
        // Only the Hours, Minutes and Seconds parts are shown, so a reset date at midnight and a
        // server time of 21:30:15 display 2, 29 and 45.
        TimeSpan time = Singleton<GameManager>.instance.NetdataManager.GetResetDate().AddDays(1) - Singleton<GameManager>.instance.NetdataManager.GetServerTime();
       friendTimeLabel.text = TextInterpretor.LDStringParser.Format(TableManager.ParseUICode("Friend_UI_21", false), time.Hours.ToString(), time.Minutes.ToString(), time.Seconds.ToString());
    }

    private void ShowPanel(TAB tab, bool recommendFriend = false)
    {
        curTab = tab;

        // Every group is hidden first so only the selected tab's group stays active.
        for (int i = 0; i < (int)TAB.MAX; i++)
        {
            tabGroup[i].SetActive(false);
        }
        tabGroup[(int)tab].SetActive(true);

        switch (tab)
        {
            case TAB.MY_FRIEND:
                // Shows the current friend count over FRIENDS_COUNT_MAX, for example 7/30.
                friendCountLabel.text = Singleton<GameManager>.instance.NetdataManager.GetFriendsList().friends.Count.ToString() + "/" + TableManager.GetFixCByParameter("FRIENDS_COUNT_MAX").Value.ToString();
                friendDescLabel.text = TextInterpretor.LDStringParser.Format(TableManager.ParseUICode("Friend_UI_5", false), TableManager.GetFixCByParameter("CP_HOLD_MAX").Value.ToString("0"));

                SetHeartButton();

                // The grid is rebuilt from scratch on every redraw, so each row's Set recomputes
                // its buttons from the current data.
                NGUITools.RemoveAllChild(friendGrid.gameObject);
                foreach (LD.Friend friend in Singleton<GameManager>.instance.NetdataManager.GetFriendsList().friends.Values)
                {
                    FriendListItem item = NGUITools.AddChild(friendGrid.gameObject, friendListItemPrefab).GetComponent<FriendListItem>();
                    item.Set(friend);
                }
                friendScrollView.ResetPosition();
                friendGrid.Reposition();

                // The empty message is visible only when the grid has no children.
                friendEmptyLabel.gameObject.SetActive(friendGrid.transform.childCount == 0);
                break;

            case TAB.FRIEND_APPROVE:
                approveCountLabel.text = Singleton<GameManager>.instance.NetdataManager.GetFriendsList().receive.Count.ToString() + "/" + TableManager.GetFixCByParameter("FRIENDS_CONSENT_COUNT_MAX").Value.ToString();

                NGUITools.RemoveAllChild(approveGrid.gameObject);
                foreach (LD.FriendBase friend in Singleton<GameManager>.instance.NetdataManager.GetFriendsList().receive.Values)
                {
                    FriendApproveListItem item = NGUITools.AddChild(approveGrid.gameObject, approveListItemPrefab).GetComponent<FriendApproveListItem>();
                    item.Set(friend);
                }
                approveScrollView.ResetPosition();
                approveGrid.Reposition();

                approveEmptyLabel.gameObject.SetActive(approveGrid.transform.childCount == 0);
                break;

            case TAB.FRIEND_REQUEST:
                requestCountLabel.text = Singleton<GameManager>.instance.NetdataManager.GetFriendsList().request.Count.ToString() + "/" + TableManager.GetFixCByParameter("FRIENDS_REQUEST_COUNT_MAX").Value.ToString();

                NGUITools.RemoveAllChild(requestGrid.gameObject);
                foreach (LD.FriendBase friend in Singleton<GameManager>.instance.NetdataManager.GetFriendsList().request.Values)
                {
                    FriendRequestItem item = NGUITools.AddChild(requestGrid.gameObject, requestListItemPrefab).GetComponent<FriendRequestItem>();
                    item.Set(friend);
                }

                requestScrollView.ResetPosition();
                requestGrid.Reposition();

                requestEmptyLabel.gameObject.SetActive(requestGrid.transform.childCount == 0);

                refreshGroup.SetActive(true);
                recommendGroup.SetActive(false);

                // True on tab clicks and Init, which clears the recommendations and fetches a
                // fresh set. False on resync redraws, which keeps the current rows and drops only
                // those whose user now has a relation.
                if (recommendFriend)
                {
                    NGUITools.RemoveAllChild(recommendGrid.gameObject);

					LD.EFGetRecommendFriend.Req req = new LD.EFGetRecommendFriend.Req();
                    req.SetCallBack(GetRecommendFriendAck);
                    Singleton<GameManager>.instance.NetworkManager.Send(NetworkManager.HTTPServerType.ServerType_Game, req);
                }
                else
                {
                    // A row's uid comes from its recommendation data or, for a search result, from
                    // its found friend.
                    for (int i = 0; i < recommendGrid.transform.childCount; i++)
                    {
                        FriendRecommendItem item = recommendGrid.GetChild(i).GetComponent<FriendRecommendItem>();

                        string recommenduid = string.Empty;
                        if (item.data != null)
                        {
                            recommenduid = item.data.uid.ToString();
                        }
                        else if (item.findFriend != null)
                        {
                            recommenduid = item.findFriend.uid.ToString();
                        }

                        // The dictionaries are keyed by uid strings, so the uid is compared in its
                        // ToString form.
                        if (Singleton<GameManager>.instance.NetdataManager.GetFriendsList().friends.ContainsKey(recommenduid)
                            || Singleton<GameManager>.instance.NetdataManager.GetFriendsList().request.ContainsKey(recommenduid)
                            || Singleton<GameManager>.instance.NetdataManager.GetFriendsList().receive.ContainsKey(recommenduid))
                        {
                            // Detaching the row takes it out of the child list at once, so i is
                            // stepped back to read the child that moved into slot i.
                            recommendGrid.RemoveChild(item.transform);
                            item.transform.parent = null;
                            ResourceManager.Destroy(item.gameObject);
                            i--;
                        }
                    }
                    recommendScrollView.ResetPosition();
                    recommendGrid.Reposition();
                }
                break;

            case TAB.FRIEND_INVITE:
                break;
        }

        // Runs for every tab so that the markers and the countdown stay current and the timer
        // restarts cleanly.
        UpdateTabNewLabel();
        UpdateTime();
        StopCoroutine("UpdatePerSecond");
        StartCoroutine("UpdatePerSecond");
    }

    public void UpdateTabNewLabel()
    {
        // The marker is removed first and added back only if a friend has a send or receive action
        // open, so it clears when nothing is pending; the loop stops at the first match.
        Singleton<GameManager>.instance.UIManager.RemoveNewObj(tabButton[(int)TAB.MY_FRIEND]);
        foreach (LD.Friend friend in Singleton<GameManager>.instance.NetdataManager.GetFriendsList().friends.Values)
        {
            FRIEND_CP_STATE stat = Util.GetFriendCPState(friend);
            if (stat != FRIEND_CP_STATE.NONE)
            {
                Singleton<GameManager>.instance.UIManager.AddNewObj(tabButton[(int)TAB.MY_FRIEND], 0.8f);
                break;
            }
        }

        // 요청.
        if (Singleton<GameManager>.instance.NetdataManager.GetFriendsList().receive.Count > 0)
            Singleton<GameManager>.instance.UIManager.AddNewObj(tabButton[(int)TAB.FRIEND_APPROVE], 0.8f);
        else
            Singleton<GameManager>.instance.UIManager.RemoveNewObj(tabButton[(int)TAB.FRIEND_APPROVE]);
    }

    /// <summary>
    /// The label names the send action if any friend can still be sent to, and otherwise the
    /// receive action if any friend can be received from; with neither, the button is disabled.
    /// </summary>
    public void SetHeartButton()
    {
        // Enabled up front because both matching cases return early and only the fall-through
        // disables it.
        heartButton.isEnabled = true;
        // 친구에게 보내기가 우선.
        foreach (LD.Friend friend in Singleton<GameManager>.instance.NetdataManager.GetFriendsList().friends.Values)
        {
            FRIEND_CP_STATE stat = Util.GetFriendCPState(friend);
            if (stat == FRIEND_CP_STATE.SEND_AND_RECEIVE || stat == FRIEND_CP_STATE.SEND)
            {
                heartButtonLabel.text = TableManager.ParseUICode("Friend_UI_23", true);
                return;
            }
        }

        // 친구에게서 받기.
        foreach (LD.Friend friend in Singleton<GameManager>.instance.NetdataManager.GetFriendsList().friends.Values)
        {
            FRIEND_CP_STATE stat = Util.GetFriendCPState(friend);
            if (stat == FRIEND_CP_STATE.SEND_AND_RECEIVE || stat == FRIEND_CP_STATE.RECEIVE)
            {
                heartButtonLabel.text = TableManager.ParseUICode("Friend_UI_24", true);
                return;
            }
        }

        heartButton.isEnabled = false;
    }

    /// <summary>
    /// Resync entry used by the list items after an add or a delete. It sends the stored
    /// friend-list version, and FriendTDataAck decides from the reply whether to merge or reload.
    /// </summary>
    public void UpdateFriendTData()
    {
        LD.EFFriendTData.Req req = new LD.EFFriendTData.Req();
        req.version = Singleton<GameManager>.instance.NetdataManager.GetFriendsList().version;
        req.SetCallBack(FriendTDataAck);
        Singleton<GameManager>.instance.NetworkManager.Send(NetworkManager.HTTPServerType.ServerType_Game, req);                
    }

    private void FriendTDataAck(string data)
    {
        LD.EFFriendTData.Ack ack = NJson.Decode<LD.EFFriendTData.Ack>(data);

        // A request value of 1 triggers a full EFFriendsList fetch, whose callback replaces the
        // list; any other value merges the reply into NetdataManager.
        if (ack.request == 1)
        {
            LD.EFFriendsList.Req req = new LD.EFFriendsList.Req();
            req.SetCallBack(FriendsListAck);
            Singleton<GameManager>.instance.NetworkManager.Send(NetworkManager.HTTPServerType.ServerType_Game, req);
        }
        else
        {
            Singleton<GameManager>.instance.NetdataManager.UpdateFriendTData(ack);
            // Redraws with recommendFriend false, so the request tab prunes its existing
            // recommendations instead of fetching new ones.
            ShowPanel(curTab);
        }
    }

    private void FriendsListAck(string data)
    {
        LD.EFFriendsList.Ack ack = NJson.Decode<LD.EFFriendsList.Ack>(data);

        Singleton<GameManager>.instance.NetdataManager.SetFriendsList(ack);

        ShowPanel(curTab);
    }

    /// <summary>
    /// Skips users already in friends, request or receive, as well as the player's own uid, then
    /// adds rows until the grid holds RECOMMEND_MAX_COUT.
    /// </summary>
    private void GetRecommendFriendAck(string data)
    {
        LD.EFGetRecommendFriend.Ack ack = NJson.Decode<LD.EFGetRecommendFriend.Ack>(data);

        foreach (LD.EFGetRecommendFriend.Ack.Data recom in ack.iList)
        {
            if (Singleton<GameManager>.instance.NetdataManager.GetFriendsList().friends.ContainsKey(recom.uid.ToString()))
                continue;

            if (Singleton<GameManager>.instance.NetdataManager.GetFriendsList().request.ContainsKey(recom.uid.ToString()))
                continue;

            if (Singleton<GameManager>.instance.NetdataManager.GetFriendsList().receive.ContainsKey(recom.uid.ToString()))
                continue;

            if( recom.uid.Equals(Singleton<GameManager>.instance.NetdataManager.GetAccountUID()) )
                continue;

			// The limit is checked after the filters, so skipped entries use no slots. With 15
			// entries of which 3 are filtered, the first 10 of the other 12 are added.
			if (recommendGrid.transform.childCount >= RECOMMEND_MAX_COUT)
				break;

        
            FriendRecommendItem item = NGUITools.AddChild(recommendGrid.gameObject, recommendListItemPrefab).GetComponent<FriendRecommendItem>();
            item.Set(recom);
        }

        recommendScrollView.ResetPosition();
        recommendGrid.Reposition();

        // Shows the refresh controls and hides the re-search group that FriendFindAck turns on.
        refreshGroup.SetActive(true);
        recommendGroup.SetActive(false);
    }

    public void SelectTab(GameObject go)
    {
        // The tab index comes from the clicked button's name, so a name that is not an integer
        // makes int.Parse throw.
        TAB tab = (TAB)int.Parse(go.name);
        ShowPanel(tab, true);
    }

    /// <summary>
    /// Sends to everyone when any friend is still sendable; only when nothing is sendable does it
    /// try to receive from everyone.
    /// </summary>
    public void SelectHeart()
    {
        bool canSend = false;
        foreach (LD.Friend friend in Singleton<GameManager>.instance.NetdataManager.GetFriendsList().friends.Values)
        {
            FRIEND_CP_STATE stat = Util.GetFriendCPState(friend);
            if (stat == FRIEND_CP_STATE.SEND_AND_RECEIVE || stat == FRIEND_CP_STATE.SEND)
            {
                canSend = true;
            }
        }

        if (canSend)
        {
            // 보내기.
            LD.EFFriendCPAllSend.Req req = new LD.EFFriendCPAllSend.Req();
            req.SetCallBack(FriendCPAllSendAck);
            Singleton<GameManager>.instance.NetworkManager.Send(NetworkManager.HTTPServerType.ServerType_Game, req);
        }
        else
        {
			// Projects CP after collecting: current CP plus SEND_COMMUNITY_POINT_DEFAULT for each
			// receivable friend. With 90 CP, a default of 5 and 3 receivable friends the total is
			// 105, and against a MAX_ACCOUNT_CP of 100 the popup shows and no request is sent.
			int max = Singleton<GameManager>.instance.NetdataManager.GetCurrency(CURRENCY_TYPE.CP);
			foreach (LD.Friend friend in Singleton<GameManager>.instance.NetdataManager.GetFriendsList().friends.Values)
			{
				FRIEND_CP_STATE stat = Util.GetFriendCPState(friend);
				if (stat == FRIEND_CP_STATE.SEND_AND_RECEIVE || stat == FRIEND_CP_STATE.RECEIVE)
				{
					max += (int)TableManager.GetFixCByParameter("SEND_COMMUNITY_POINT_DEFAULT").Value;
				}
			}
			if( max > (int)TableManager.GetFixCByParameter("MAX_ACCOUNT_CP").Value )
			{
                Singleton<GameManager>.instance.PopupManager.ShowMessageByCode("__friend_max_cp");
			}
			else
			{
				// 받기.
				LD.EFFriendCPAllRecv.Req req = new LD.EFFriendCPAllRecv.Req();
				req.SetCallBack(FriendCPAllRecvAck);
				Singleton<GameManager>.instance.NetworkManager.Send(NetworkManager.HTTPServerType.ServerType_Game, req);            
			}
        }
    }

    /// <summary>
    /// Single-friend send reply. The row is found by its uid name and redrawn, and the sound plays
    /// only when the friend is still in the list.
    /// </summary>
    private void FriendCPSendAck(string data)
    {
        LD.EFFriendCPSend.Ack ack = NJson.Decode<LD.EFFriendCPSend.Ack>(data);

        Singleton<GameManager>.instance.NetdataManager.GetFriendsList().cpDaySend = ack.cpDaySend;

        if (Singleton<GameManager>.instance.NetdataManager.GetFriendsList().friends.ContainsKey(ack.uid.ToString()))
        {
            LD.Friend friend = Singleton<GameManager>.instance.NetdataManager.GetFriendsList().friends[ack.uid.ToString()];
            friend.sendDate = ack.sendDate;

            FriendListItem item = friendGrid.transform.FindChild(friend.uid.ToString()).GetComponent<FriendListItem>();
            item.Set(friend);
            NGUITools.PlaySound(Singleton<GameManager>.instance.UIManager.UISoundList[UISound.SmallButton]);
        }

        SetHeartButton();
        UpdateTabNewLabel();
    }

    /// <summary>
    /// Every uid in success gets the reply's single sendDate, uids no longer in the friend list are
    /// skipped, and the sound plays once for the batch.
    /// </summary>
    private void FriendCPAllSendAck(string data)
    {
        LD.EFFriendCPAllSend.Ack ack = NJson.Decode<LD.EFFriendCPAllSend.Ack>(data);

        Singleton<GameManager>.instance.NetdataManager.GetFriendsList().cpDaySend = ack.cpDaySend;

        foreach (long suid in ack.success)
        {
            if (Singleton<GameManager>.instance.NetdataManager.GetFriendsList().friends.ContainsKey(suid.ToString()))
            {
                LD.Friend friend = Singleton<GameManager>.instance.NetdataManager.GetFriendsList().friends[suid.ToString()];
                friend.sendDate = ack.sendDate;

                FriendListItem item = friendGrid.transform.FindChild(friend.uid.ToString()).GetComponent<FriendListItem>();
                item.Set(friend);
            }
        }
        NGUITools.PlaySound(Singleton<GameManager>.instance.UIManager.UISoundList[UISound.SmallButton]);

        SetHeartButton();
        UpdateTabNewLabel();
    }

    /// <summary>
    /// Single-friend receive reply. It applies the returned assets and day total, then resets that
    /// friend's pending count and receive date before redrawing the row.
    /// </summary>
    private void FriendCPRecvAck(string data)
    {
        LD.EFFriendCPRecv.Ack ack = NJson.Decode<LD.EFFriendCPRecv.Ack>(data);

        Singleton<GameManager>.instance.NetdataManager.SetAssetInfo(ack.asset, true);
        Singleton<GameManager>.instance.NetdataManager.GetFriendsList().cpDayRecv = ack.cpDayRecv;

        if (Singleton<GameManager>.instance.NetdataManager.GetFriendsList().friends.ContainsKey(ack.uid.ToString()))
        {
            LD.Friend friend = Singleton<GameManager>.instance.NetdataManager.GetFriendsList().friends[ack.uid.ToString()];
            friend.recvCnt = 0;
            friend.recvDate = ack.recvDate;

            FriendListItem item = friendGrid.transform.FindChild(friend.uid.ToString()).GetComponent<FriendListItem>();
            item.Set(friend);

            NGUITools.PlaySound(Singleton<GameManager>.instance.UIManager.UISoundList[UISound.SmallButton]);
        }

        SetHeartButton();
        UpdateTabNewLabel();
    }

    /// <summary>
    /// Applies the same per-uid update as FriendCPRecvAck to each uid in success, with one asset
    /// update and one sound for the whole batch.
    /// </summary>
    private void FriendCPAllRecvAck(string data)
    {
        LD.EFFriendCPAllRecv.Ack ack = NJson.Decode<LD.EFFriendCPAllRecv.Ack>(data);

        Singleton<GameManager>.instance.NetdataManager.SetAssetInfo(ack.asset, true);
        Singleton<GameManager>.instance.NetdataManager.GetFriendsList().cpDayRecv = ack.cpDayRecv;

        foreach (long suid in ack.success)
        {
            if (Singleton<GameManager>.instance.NetdataManager.GetFriendsList().friends.ContainsKey(suid.ToString()))
            {
                LD.Friend friend = Singleton<GameManager>.instance.NetdataManager.GetFriendsList().friends[suid.ToString()];
                friend.recvCnt = 0;
                friend.recvDate = ack.recvDate;

                FriendListItem item = friendGrid.transform.FindChild(friend.uid.ToString()).GetComponent<FriendListItem>();
                item.Set(friend);
            }
        }
        NGUITools.PlaySound(Singleton<GameManager>.instance.UIManager.UISoundList[UISound.SmallButton]);

        SetHeartButton();
        UpdateTabNewLabel();
    }

    /// <summary>
    /// Clears the recommendation grid before fetching so GetRecommendFriendAck fills it from empty.
    /// </summary>
    public void SelectRefresh()
    {
        NGUITools.RemoveAllChild(recommendGrid.gameObject);

		LD.EFGetRecommendFriend.Req req = new LD.EFGetRecommendFriend.Req();
        req.SetCallBack(GetRecommendFriendAck);
        Singleton<GameManager>.instance.NetworkManager.Send(NetworkManager.HTTPServerType.ServerType_Game, req);            
    }

    /// <summary>
    /// Cuts input longer than USER_MAX_NAME_LEN down to that length; with a limit of 12, a
    /// 15-character entry keeps its first 12 characters.
    /// </summary>
    public void FriendFindInputOnSubmit()
    {
        if (findInput.value.Length > (int)TableManager.GetFixCByParameter("USER_MAX_NAME_LEN").Value)
        { 
            findInput.value = findInput.value.Substring(0, (int)TableManager.GetFixCByParameter("USER_MAX_NAME_LEN").Value);
        }
    }

    /// <summary>
    /// Rejects input that TableManager.IsErrorLengthByApply flags, and the player's own nickname,
    /// before sending the search by nick.
    /// </summary>
    public void SelectFind()
    {
        if (TableManager.IsErrorLengthByApply(findInput.value, 1))
        {
            Singleton<GameManager>.instance.PopupManager.ShowMessageByCode("User_Letter_Count");
            return;
        }

        if (findInput.value.Equals(Singleton<GameManager>.instance.NetdataManager.GetNickName()))
        {
            Singleton<GameManager>.instance.PopupManager.ShowMessageByCode("Search_Myself");
            return;
        }

        LD.EFFriendFind.Req req = new LD.EFFriendFind.Req();
        req.nick = findInput.value;
        req.SetCallBack(FriendFindAck);
        Singleton<GameManager>.instance.NetworkManager.Send(NetworkManager.HTTPServerType.ServerType_Game, req);
    }

    private void FriendFindAck(string data)
    {
        LD.EFFriendFind.Ack ack = NJson.Decode<LD.EFFriendFind.Ack>(data);

        // On a bFlag of 1 the grid is replaced by the single found user, and the refresh controls
        // give way to the re-search group; any other value shows Search_Error.
        if (ack.bFlag == 1)
        { 
            NGUITools.RemoveAllChild(recommendGrid.gameObject);

            FriendRecommendItem item = NGUITools.AddChild(recommendGrid.gameObject, recommendListItemPrefab).GetComponent<FriendRecommendItem>();
            item.Set(ack.friend);
            recommendScrollView.ResetPosition();
            recommendGrid.Reposition();

            refreshGroup.SetActive(false);
            recommendGroup.SetActive(true); // 재검색 그룹 활성화
        }
        else
        {
            Singleton<GameManager>.instance.PopupManager.ShowMessageByCode("Search_Error");
        }
    }

}
