/*
 * Shows one chat line as a nickname label and a message label, and stores the source message in
 * the same object's ExtraObjectScript so later taps can act on it. SetChat fills both labels
 * through Util, and SetEmtpy clears them along with the stored message. SelectNick and SelectChat
 * branch on the stored message's exact runtime type. For heartbeat notices they also branch on
 * currency, type and placeType codes, then open the sender's user summary or a character tooltip.
 * Drag and press events on either label are re-sent to this GameObject as OnDrag and OnPress
 * messages.
 */
using System;
using LD;
using UnityEngine;
using RowDataContainer;

public class Common_ChatLabel : MonoBehaviour
{
    public UILabel NickLabel;
    public UILabel ChatLabel;

    /// <summary>
    /// Both labels share one drag handler and one press handler, so either label forwards the same
    /// way.
    /// </summary>
    void Awake()
    {
        UIEventListener.Get(this.NickLabel.gameObject).onDrag = this.ObjDrag;
        UIEventListener.Get(this.ChatLabel.gameObject).onDrag = this.ObjDrag;
        
        UIEventListener.Get(this.NickLabel.gameObject).onPress = this.ObjPress;
        UIEventListener.Get(this.ChatLabel.gameObject).onPress = this.ObjPress;
    }

    /// <summary>
    /// Requires an ExtraObjectScript on this GameObject and a non-null Msg, because IsEncoding
    /// calls GetType on it.
    /// </summary>
    public void SetChat(object Msg)
    {
        NickLabel.text = Util.GetChatNickMessage(Msg);
        ChatLabel.text  = Util.GetEncodingChatMessage(Msg);

        gameObject.GetComponent<ExtraObjectScript>().data = Msg;

        // Only the message types accepted by IsEncoding have NGUI inline markup interpreted. Other
        // text is shown literally.
        ChatLabel.supportEncoding = IsEncoding(Msg);
    }

    public void SetEmtpy()
    {
        NickLabel.text = string.Empty;
        ChatLabel.text = string.Empty;

        gameObject.GetComponent<ExtraObjectScript>().data = null;
    }

    /// <summary>
    /// Opens the summary only for a positive uid that differs from the local account's, so a tap on
    /// one's own name or on a message without a uid does nothing.
    /// </summary>
    void ASelectNick(LD.Account.Delegatee delegatee, string nick, Int64 uid)
    {
        if (uid > 0 && uid != GameManager.instance.NetdataManager.GetAccountUID())
        {
            GameManager.instance.UIManager.ShowUserSummaryPanel(uid);
        }
    }

    /// <summary>
    /// Types are compared exactly, so a subclass of one of these message types matches no branch.
    /// </summary>
    public void SelectNick()
    {
        if (gameObject.GetComponent<ExtraObjectScript>().data != null)
        {
            object Msg = gameObject.GetComponent<ExtraObjectScript>().data;
            if (Msg != null)
            {
                if (Msg.GetType() == typeof(EFChannelMsgRecv))
                {
                    EFChannelMsgRecv mr = (EFChannelMsgRecv)Msg;
                    ASelectNick(mr.delegatee, mr.nick, mr.uid);
                }
                else if (Msg.GetType() == typeof(EFHeartBeat.Notify))
                {
                    EFHeartBeat.Notify hn = (EFHeartBeat.Notify)Msg;
                    // Only currency 21 with the listed type and placeType pairs, or currency 13
                    // with any type, opens a summary. Every other combination does nothing.
                    switch (hn.currency)
                    {
                        case 21:
                            switch (hn.type)
                            {
                                case 1:
                                    switch (hn.placeType)
                                    {
                                        case 1:
                                        case 3:
                                        case 4:
                                        case 5:
                                            this.ASelectNick(hn.delegatee, hn.nick, hn.uid);
                                            break;
                                    }
                                    break;
                                case 2:
                                    switch (hn.placeType)
                                    {
                                        case 0:
                                            this.ASelectNick(hn.delegatee, hn.nick, hn.uid);
                                            break;
                                    }
                                    break;
                                case 3:
                                    switch (hn.placeType)
                                    {
                                        case 0:
                                            this.ASelectNick(hn.delegatee, hn.nick, hn.uid);
                                            break;
                                    }
                                    break;
                                default:
                                    break;
                            }
                            break;
                        case 13:
                            this.ASelectNick(hn.delegatee, hn.nick, hn.uid);
                            break;
                    }
                }
                else if (Msg.GetType() == typeof(EFClanMsgList.Ack.Msg))
                {
                    EFClanMsgList.Ack.Msg m = (EFClanMsgList.Ack.Msg)Msg;
                    // Own clan lines are skipped by nickname, and ASelectNick then checks the uid
                    // as well.
                    if (m.nick != GameManager.instance.NetdataManager.GetAccount().nick)
                        this.ASelectNick(m.delegatee, m.nick, m.uid);
                }
            }
        }
    }

    /// <summary>
    /// Mirrors the currency 21 branches of SelectNick, but opens a character tooltip. hn.idx is
    /// looked up as a class ID, and the panel gets its group index, evolution grade and 1. Currency
    /// 13 and every non-heartbeat type do nothing here.
    /// </summary>
    public void SelectChat()
    {
        if (gameObject.GetComponent<ExtraObjectScript>().data != null)
        {
            object Msg = gameObject.GetComponent<ExtraObjectScript>().data;

            if (Msg.GetType() == typeof(EFHeartBeat.Notify))
            {
                EFHeartBeat.Notify hn = (EFHeartBeat.Notify)Msg;
                switch (hn.currency)
                {
                    case 21:
                        switch (hn.type)
                        {
                            case 1:
                                switch (hn.placeType)
                                {
                                    case 1:
                                    case 3:
                                    case 4:
                                    case 5:
                                        Char_Evol_List.DataSegment characterEvolInfo = TableManager.GetChar_Evol_ListByClassID(hn.idx);
                                        GameManager.instance.UIManager.ShowPanel(UI_PANEL.CHARACTER_TOOLTIP_PANEL, new object[] { characterEvolInfo.Evolution_Group_Index, characterEvolInfo.Evolution_Grade, 1 });
                                        break;
                              
                                }
                                break;
                            case 2:
                                switch (hn.placeType)
                                {
                                    case 0:
                                        Char_Evol_List.DataSegment characterEvolInfo = TableManager.GetChar_Evol_ListByClassID(hn.idx);
                                        GameManager.instance.UIManager.ShowPanel(UI_PANEL.CHARACTER_TOOLTIP_PANEL, new object[] { characterEvolInfo.Evolution_Group_Index, characterEvolInfo.Evolution_Grade, 1 });
                                        break;
                                }
                                break;
                            case 3:
                                switch (hn.placeType)
                                {
                                    case 0:
                                        Char_Evol_List.DataSegment characterEvolInfo = TableManager.GetChar_Evol_ListByClassID(hn.idx);
                                        GameManager.instance.UIManager.ShowPanel(UI_PANEL.CHARACTER_TOOLTIP_PANEL, new object[] { characterEvolInfo.Evolution_Group_Index, characterEvolInfo.Evolution_Grade, 1 });
                                        break;
                                }
                                break;
                            default:
                                break;
                        }
                        break;
                }
            }
        }
    }

    /// <summary>
    /// Matches four types exactly. Everything else returns false, including EFChannelMsgRecv and
    /// EFClanMsgList.Ack.Msg.
    /// </summary>
    public static bool IsEncoding(object Msg)
    {
        if (Msg.GetType() == typeof(EFChannelJoin.Ack))
        {
            return true;
        }
        else if (Msg.GetType() == typeof(EFHeartBeat.Notify))
        {
            return true;
        }
        else if (Msg.GetType() == typeof(LD.Event.Item))
        {
            return true;
        }
        else if (Msg.GetType() == typeof(LD.AckBase.FNty))
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// DontRequireReceiver lets the message go out without error when nothing on this object
    /// handles OnDrag.
    /// </summary>
    void ObjDrag(GameObject GO, Vector2 delta)
    {
        this.gameObject.SendMessage("OnDrag", delta, SendMessageOptions.DontRequireReceiver);
    }

    /// <summary>
    /// Forwards press state the same way as drags, so a handler on this object sees presses that
    /// start on either label.
    /// </summary>
    void ObjPress(GameObject GO, bool pressed)
    {
        gameObject.SendMessage("OnPress", pressed, SendMessageOptions.DontRequireReceiver);
    }
}
