/*
 * Shows one mail in full: the sender's icon and name, plus the body. An EVENT mail's body is
 * rebuilt from its JSON message. When the mail is not yet READED, a read request is sent to
 * MailManager, and its callback reloads the entry and runs SetMailInfo again. Reply opens the
 * write panel for the same sender. Delete closes this panel once MailManager confirms the
 * deletion.
 */
using UnityEngine;
using LD;

public class MailReadPanel : BasePanel
{
    EFMailBoxList.Ack.Inbox mailInfo;

    public UISprite AccountBGColorSprite;
    public UISprite AccountImage;

    public UILabel NameLabel;
    public UILabel ContextLabel;

    public GameObject SendButton;

    public void SetMailInfo(LD.EFMailBoxList.Ack.Inbox NewMailInfo)
    {
        mailInfo = NewMailInfo;

        Singleton<GameManager>.instance.UIManager.SetAccountIcon(AccountImage, AccountBGColorSprite, mailInfo.delegatee);
        NameLabel.text = TableManager.ParseUICode("Mail_UI_11") + " " + mailInfo.nick;
        ContextLabel.text = Util.EncodingBase64(mailInfo.context);

        // UpdateMailInfo re-enters this method with the refetched entry; a read request is sent
        // only while the state is not READED.
        if (mailInfo.state != (int)Util.MAIL_STATE.READED)
        {
            Singleton<GameManager>.instance.MailManager.ReadMail(mailInfo.category, mailInfo.idx, UpdateMailInfo);
        }




        // Reply is offered only for NORMAL mail.
        SendButton.SetActive(NewMailInfo.category == (int)Util.MAIL_TYPE.NORMAL);

        // For EVENT mail, the body set above is overwritten by the formatted message decoded from
        // the context.
        if (NewMailInfo.category == (int)Util.MAIL_TYPE.EVENT)
        {
            EFMailBoxList.Ack.Msg msg = NJson.Decode<EFMailBoxList.Ack.Msg>(mailInfo.context);

            System.Collections.Generic.List<System.Object> parameterList = new System.Collections.Generic.List<System.Object>();

            for (int j = 0; j < msg.argv.Count; j++)
            {
                switch (msg.argv[j].type)
                {
                    case (int)Util.PARAMETER_TYPE.ID:
                        parameterList.Add(msg.argv[j].key);
                        break;

                    case (int)Util.PARAMETER_TYPE.STR:
                        parameterList.Add(TableManager.ParseUICode(msg.argv[j].key));
                        break;
                }
            }
            ContextLabel.text =  TextInterpretor.LDStringParser.Format(TableManager.ParseUICode(msg.code), parameterList.ToArray());
        }
    }

    /// <summary>
    /// Read-request callback: fetches the current entry by category and index from MailManager and
    /// redraws the panel.
    /// </summary>
    void UpdateMailInfo()
    {
        SetMailInfo(Singleton<GameManager>.instance.MailManager.GetMail(mailInfo.category, mailInfo.idx));
    }
    
    public void SelectReply()
    {
        MailWritePanel panel = Singleton<GameManager>.instance.UIManager.ShowPanel(UI_PANEL.MAIL_WRITE_PANEL, null).GetComponent<MailWritePanel>();
        panel.SetReceiver(mailInfo);
        CloseClick();
    }

    public void SelectDelete()
    {
        // The panel closes only in the delete callback, so it stays open until MailManager calls
        // back.
        Singleton<GameManager>.instance.MailManager.DeleteMail(mailInfo.idx, DeleteCallBack);
    }

    void DeleteCallBack()
    {
        CloseClick();
    }

    public override void OnEscape()
    {
        base.OnEscape();

        CloseClick();
    }
}
