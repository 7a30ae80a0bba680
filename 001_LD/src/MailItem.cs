/*
 * One reusable row in the mail list. SetMail shows the sender, the received date, the account icon
 * and a new-mail marker. SelectRead opens the read panel for the stored entry.
 */
using UnityEngine;
using LD;

public class MailItem : MonoBehaviour
{
    public UISprite AccountBGColorSprite;
    public UISprite AccountImage;
    public UILabel ReceiveDateLabel;
    public UILabel SenderLabel;
    public UILabel ReadButtonLabel;
    public GameObject NewGroup;

    private EFMailBoxList.Ack.Inbox mailinfo;

	void Awake () 
    {
        ReadButtonLabel.text = TableManager.ParseUICode("Mail_UI_9");
	}
	
	public void SetMail(EFMailBoxList.Ack.Inbox NewMailInfo)
    {
        mailinfo = NewMailInfo;
        SenderLabel.text = TableManager.ParseUICode("Mail_UI_32") + mailinfo.nick;
        ReceiveDateLabel.text = TableManager.ParseUICode("Mail_UI_31") + Util.ParseDateTimeYMD(mailinfo.date);

        Singleton<GameManager>.instance.UIManager.SetAccountIcon(AccountImage, AccountBGColorSprite, mailinfo.delegatee);

        // The marker shows only while the entry's state is NEW.
        NewGroup.SetActive(NewMailInfo.state == (int)Util.MAIL_STATE.NEW);
    }

    public void SelectRead()
    {
        // The marker is hidden locally at once; the stored entry's state is left unchanged, so a
        // later SetMail with the same data would show it again.
        Singleton<GameManager>.instance.UIManager.ShowPanel(UI_PANEL.MAIL_READ_PANEL, null).GetComponent<MailReadPanel>().SetMailInfo(mailinfo);

        NewGroup.SetActive(false);
    }
}
