/*
 * Mailbox panel with two tabs, one for player mail and one for gifts. Each tab has its own scroll
 * view and a wrap content of 10 recycled rows. Tab toggles and a registered refresh event both
 * call RefreshView. RefreshView asks MailManager for fresh lists or uses its cached ones, and the
 * result goes to SetMailList or SetGiftList. Those methods sort the shared MailList, size the wrap
 * content and redraw rows through the OnInitialize callbacks. Init registers the refresh event and
 * Hide removes it.
 */
using UnityEngine;
using LD;
using System;
using System.Collections.Generic;

public class MailPanel : BasePanel
{
    public UIToggle MailTap;
    public UIToggle GiftTap;
    public enum MAILPANEL_VIEW_TYPE
    {
        TYPE_MAIL = 0,
        TYPE_GIFT = 1,
    }

    /// <summary>
    /// Defaults to TYPE_MAIL, so the first mail refresh skips the reset block in RefreshView.
    /// </summary>
    MAILPANEL_VIEW_TYPE CurType;

    public GameObject MailItemObj;
    public GameObject GifteItemObj;

    public GameObject EmptyMailItemObj;
    public GameObject EmptyGiftItemObj;

    public UIScrollView mailscrollView;
    public UIScrollView giftscrollView;

    public EFUIWrapContent mailWrapContent;
    public EFUIWrapContent giftWrapContent;

    public UIScrollBar scrollBar;

    public UILabel DescLabel;

    public GameObject AllReceiveButton;
    public GameObject WriteButton;

    /// <summary>
    /// Both dictionaries are only ever cleared here, never filled.
    /// </summary>
    Dictionary<long, GameObject> MailDic = new Dictionary<long, GameObject>();
    Dictionary<long, GameObject> GiftDic = new Dictionary<long, GameObject>();

    public GameObject mailEmptyLabel;
    public GameObject giftEmptyLabel;

    /// <summary>
    /// Set when the view must scroll back to the top. It is consumed by the next list fill whose
    /// item count changed, so a refresh that keeps the same count leaves the scroll position alone.
    /// </summary>
    bool bRefreshScroll = false;

    /// <summary>
    /// Holds whichever tab's entries are shown; both tabs share it, which is why a tab switch
    /// clears it.
    /// </summary>
    List<LD.EFMailBoxList.Ack.Inbox> MailList = new List<LD.EFMailBoxList.Ack.Inbox>();

    public override void Init(UI_PANEL panel, System.Object data)
    {
        base.Init(panel, data);

        AllReceiveButton.SetActive(false);
        WriteButton.SetActive(false);

        // The validators always return true, so every toggle change is allowed; only the toggle
        // being switched on refreshes.
        MailTap.validator = SelectMailTap;
        GiftTap.validator = SelectGiftTap;

        // Removed again in Hide; any raise of this event while the panel is shown refreshes the
        // current tab.
        EventListener.RegistEvent(RefreshMailList);
    }

    void NewMailCheck()
    {
        // NORMAL mail drives the badge on the mail tab and ADMIN mail drives the badge on the gift
        // tab.
        if (Singleton<GameManager>.instance.MailManager.NewMailCount((int)Util.MAIL_TYPE.NORMAL) > 0)
        {
            Singleton<GameManager>.instance.UIManager.AddNewObj(MailTap.gameObject, 0.8f, -70, 20);
        }
        else
        {
            Singleton<GameManager>.instance.UIManager.RemoveNewObj(MailTap.gameObject);
        }

        if (Singleton<GameManager>.instance.MailManager.NewMailCount((int)Util.MAIL_TYPE.ADMIN) > 0)
        {
            Singleton<GameManager>.instance.UIManager.AddNewObj(GiftTap.gameObject, 0.8f, -70, 20);
        }
        else
        {
            Singleton<GameManager>.instance.UIManager.RemoveNewObj(GiftTap.gameObject);
        }
    }

    /// <summary>
    /// The event argument is cast to bool: true asks the server again, false redraws from
    /// MailManager's cached lists.
    /// </summary>
    void RefreshMailList(object bRefreshReq)
    {
        RefreshView(CurType, (bool)bRefreshReq);
    }

    bool SelectMailTap(bool bState)
    {
        if (bState)
        {
            RefreshView(MAILPANEL_VIEW_TYPE.TYPE_MAIL);
        }
        return true;
    }

    bool SelectGiftTap(bool bState)
    {
        if (bState)
        {
            RefreshView(MAILPANEL_VIEW_TYPE.TYPE_GIFT);
        }

        return true;
    }

    /// <summary>
    /// Refreshes one tab and switches to it; bRefreshReq chooses between a server request and the
    /// cached lists.
    /// </summary>
    void RefreshView(MAILPANEL_VIEW_TYPE NewType, bool bRefreshReq = true)
    {
        bRefreshScroll = false;

        // On a tab switch, everything from the old tab is torn down so the new tab starts from an
        // empty list at the top.
        if (CurType != NewType)
        {
            MailDic.Clear();
            GiftDic.Clear();
            MailList.Clear();

            // Removing any SpringPanel stops a scroll motion still in progress on the view being
            // hidden.
            if (mailscrollView.GetComponent<SpringPanel>() != null)
            {
                Destroy(mailscrollView.GetComponent<SpringPanel>());
            }

            mailscrollView.gameObject.SetActive(false);

            if (giftscrollView.GetComponent<SpringPanel>() != null)
            {
                Destroy(giftscrollView.GetComponent<SpringPanel>());
            }

            giftscrollView.gameObject.SetActive(false);
            scrollBar.barSize = 1f;

            // Deleting the pooled rows makes the next fill rebuild its 10 rows and rebind
            // onInitializeItem.
            NGUITools.RemoveAllChild(mailWrapContent.gameObject);
            NGUITools.RemoveAllChild(giftWrapContent.gameObject);
            bRefreshScroll = true;
        }


        CurType = NewType;

        mailEmptyLabel.SetActive(false);
        giftEmptyLabel.SetActive(false);

        switch (NewType)
        {
            case MAILPANEL_VIEW_TYPE.TYPE_MAIL:
                if (bRefreshReq)
                {
                    Singleton<GameManager>.instance.MailManager.CheckMailInfo(SetMailList);
                }
                else
                {
                    // Cached path: a copy of the manager's list is passed to the same fill method
                    // the server callback uses.
                    SetMailList(Singleton<GameManager>.instance.MailManager.MailList.ToArray());
                }

                DescLabel.text = TableManager.ParseUICode("Mail_UI_10");
                break;

            case MAILPANEL_VIEW_TYPE.TYPE_GIFT:
                if (bRefreshReq)
                {
                    Singleton<GameManager>.instance.MailManager.CheckMailInfo(null, SetGiftList);
                }
                else
                {
                    SetGiftList(Singleton<GameManager>.instance.MailManager.GiftList.ToArray());
                }

                DescLabel.text = TableManager.ParseUICode("Mail_UI_4");
                break;
        }
    }

    void SetMailList(LD.EFMailBoxList.Ack.Inbox[] ResultArray)
    {
        NewMailCheck();

        mailscrollView.gameObject.SetActive(true);
        scrollBar.barSize = 1f;

        int beforeCnt = MailList.Count;
        MailList.Clear();
        MailList.AddRange(ResultArray);

        // Mail order: NEW entries first, then newer dates before older ones; equal state and date
        // compare as 0.
        MailList.Sort(new System.Comparison<EFMailBoxList.Ack.Inbox>
            ((x, y) => 
                {
                    if (x.state == (int)Util.MAIL_STATE.NEW && y.state != (int)Util.MAIL_STATE.NEW)
                    {
                        return -1;
                    }
                    else if (x.state != (int)Util.MAIL_STATE.NEW && y.state == (int)Util.MAIL_STATE.NEW)
                    {
                        return 1;
                    }
                    else if (x.date > y.date)
                    {
                        return -1;
                    }
                    else if (y.date > x.date)
                    {
                        return 1;
                    }
                    return 0;
                })
            );

        if (MailList.Count > 0)
        {
            // Only 10 row objects are made, and only once; the wrap content recycles them for any
            // number of entries.
            if (mailWrapContent.transform.childCount <= 0)
            {
                for (int i = 0; i < 10; i++)
                {
                    NGUITools.AddChild(mailWrapContent.gameObject, MailItemObj);
                }

                mailWrapContent.SortBasedOnScrollMovement();
                mailWrapContent.onInitializeItem = OnInitializeMailItem;
            }
        }
        else
        {
            mailEmptyLabel.SetActive(true);
        }

        AllReceiveButton.SetActive(false);
        WriteButton.SetActive(true);



        bool bUpdated = false;
        // Item count is set before UpdateChildren and WrapContent so rows outside the list range
        // are treated as empty.
        mailWrapContent.SetMinMaxIndex(MailList.Count);
        // Children are rebuilt only when the count changed; a same-size refresh just rewraps, so
        // the scroll position is kept.
        if (beforeCnt != MailList.Count)
        {
            mailWrapContent.UpdateChildren();
            if (bRefreshScroll)
            {
                mailscrollView.ResetPosition();
                mailWrapContent.ResetClipping();

                bRefreshScroll = false;
                bUpdated = true;
            }
        }

        // With an empty list WrapContent is skipped and the empty label set earlier is left
        // showing.
        if (MailList.Count > 0)
        {
            mailWrapContent.WrapContent();
        }

        //Reset Clipping 조건: 보이는 아이템 개수가 아이템이 생성되었거나 UpdateChildren으로 갱신된 상태아니고 보이는 개수가 1~2개 이하일 때
        if (!bUpdated && mailWrapContent.transform.childCount > 0)
        {
            int visibleCnt = 0;
            for (int i = 0; i < mailWrapContent.transform.childCount; i++)
            {
                if (mailWrapContent.transform.GetChild(i).gameObject.activeSelf
                    && mailscrollView.GetComponent<UIPanel>().IsVisible(mailWrapContent.transform.GetChild(i).position))
                {
                    visibleCnt++;
                }
            }
            // Example: after deletes leave only one row inside the clip area, the clipping is
            // reset so the list does not stay scrolled past its content.
            if (visibleCnt <= 1)
            {
                mailWrapContent.ResetClipping();
            }
        }
    }

    /// <summary>
    /// realIndex is used as its absolute value, so -3 binds MailList[3]; indexes past the end
    /// deactivate the row.
    /// </summary>
    public void OnInitializeMailItem(GameObject go, int wrapIndex, int realIndex)
    {
        if (MailList.Count > Mathf.Abs(realIndex))
        {
            go.SetActive(true);
            go.GetComponent<MailItem>().SetMail(MailList[Mathf.Abs(realIndex)]);
        }
        else
        {
            go.SetActive(false);
        }
    }

    /// <summary>
    /// Same flow as SetMailList, with gift rows, ascending date order, and the claim-all button
    /// shown only when gifts exist.
    /// </summary>
    void SetGiftList(LD.EFMailBoxList.Ack.Inbox[] ResultArray)
    {
        NewMailCheck();

        giftscrollView.gameObject.SetActive(true);
        scrollBar.barSize = 1f;

        // MailList is reused for gifts, so the count comparison below is against whatever it held
        // before this fill.
        int beforeCnt = MailList.Count;
        MailList.Clear();
        MailList.AddRange(ResultArray);

        WriteButton.SetActive(false);
        AllReceiveButton.SetActive(false);

        if (MailList.Count > 0)
        {
            // Sorted by SortGiftItem; since a gift's date is read as its expiry, the
            // soonest-expiring gift comes first.
            MailList.Sort(SortGiftItem);

            if (giftWrapContent.transform.childCount <= 0)
            {
                for (int i = 0; i < 10; i++)
                {
                    NGUITools.AddChild(giftWrapContent.gameObject, GifteItemObj);
                }

                giftWrapContent.SortBasedOnScrollMovement();
                giftWrapContent.onInitializeItem = OnInitializeGiftItem;
            }

            AllReceiveButton.SetActive(true);
        }
        else
        {
            giftEmptyLabel.SetActive(true);
        }

        bool bUpdated = false;
        giftWrapContent.SetMinMaxIndex(MailList.Count);
        if (beforeCnt != MailList.Count)
        {
            giftWrapContent.UpdateChildren();
            if(bRefreshScroll)
            {
                giftscrollView.ResetPosition();
                giftWrapContent.ResetClipping();

                bRefreshScroll = false;
                bUpdated = true;
            }
        }

        if (MailList.Count > 0)
        {
            giftWrapContent.WrapContent();
        }

        //Reset Clipping 조건: 보이는 아이템 개수가 아이템이 생성되었거나 UpdateChildren으로 갱신된 상태아니고 보이는 개수가 1~2개 이하일 때
        if (!bUpdated && giftWrapContent.transform.childCount > 0)
        {
            int visibleCnt = 0;
            for (int i = 0; i < giftWrapContent.transform.childCount; i++)
            {
                if (giftWrapContent.transform.GetChild(i).gameObject.activeSelf
                    && giftscrollView.GetComponent<UIPanel>().IsVisible(giftWrapContent.transform.GetChild(i).position))
                {
                    visibleCnt++;
                }
            }
            if (visibleCnt <= 1)
            {
                giftWrapContent.ResetClipping();
            }
        }
    }

    /// <summary>
    /// Gift counterpart of OnInitializeMailItem, binding entries to GiftItem rows.
    /// </summary>
    public void OnInitializeGiftItem(GameObject go, int wrapIndex, int realIndex)
    {
        if (MailList.Count > Mathf.Abs(realIndex))
        {
            go.SetActive(true);
            go.GetComponent<GiftItem>().SetGift(MailList[Mathf.Abs(realIndex)]);
        }
        else
        {
            go.SetActive(false);
        }
    }

    
    /// <summary>
    /// Marks the scroll for a reset so that, once claimed gifts drop out and the count changes, the
    /// list returns to the top.
    /// </summary>
    public void SelectAllReceive()
    {
        bRefreshScroll = true;

        Singleton<GameManager>.instance.MailManager.RewardAllGift();
    }

    public void SelectWriteMail()
    {
        FindUserPanel panel = Singleton<GameManager>.instance.UIManager.ShowPanel(UI_PANEL.FIND_USER_PANEL, null).GetComponent<FindUserPanel>();
        panel.SetType(FindUserPanel.FIND_TYPE.TYPE_MAIL);
    }
    
    public override void Hide()
    {
        base.Hide();

        EventListener.RemoveEvent(RefreshMailList);
    }

    /// <summary>
    /// Ascending by date; equal dates compare as 0.
    /// </summary>
    private int SortGiftItem(LD.EFMailBoxList.Ack.Inbox a, LD.EFMailBoxList.Ack.Inbox b)
    {
        if (a.date < b.date)
        {
            return -1;
        }
        else if (a.date > b.date)
        {
            return 1;
        }

        return 0;
    }
}
