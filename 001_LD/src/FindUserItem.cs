/*
 * Shows one user row, filled from either a friend record or a clan member record. Pressing its
 * button opens the mail-write panel addressed to that same record, then calls OnAction if one is
 * set.
 */
using UnityEngine;
using System;

public class FindUserItem : MonoBehaviour
{
	public UISprite BGImg;
	public UISprite UserIcon;
	public UILabel		NameLabel = null;
	public UILabel		DateLabel = null;
	public UILabel		ButtonLabel = null;
	public Action	OnAction = null;

	object Data = null;
	public void SetUserInfo(object NewData)
	{
		Data = NewData;

		ButtonLabel.text = TableManager.ParseUICode("Mail_UI_23");
		// For any other data type, the name, icon and date stay as they were, and only the button
		// label is set.
		if(Data is LD.Friend)
		{
			LD.Friend item = Data as LD.Friend;
			NameLabel.text = item.nick;
			Singleton<GameManager>.instance.UIManager.SetAccountIcon(UserIcon, BGImg,item.delegatee);
			DateLabel.text = Util.ParseDateTimeLastAccess(item.accessTime);
		}
		else if(Data is LD.ClanMember)
		{
			LD.ClanMember item = Data as LD.ClanMember;
			NameLabel.text = item.nick;
			Singleton<GameManager>.instance.UIManager.SetAccountIcon(UserIcon, BGImg,item.delegatee);
			DateLabel.text = Util.ParseDateTimeLastAccess(item.lastAccess);
		}
	}
	public void SelectButton()
	{
		Singleton<GameManager>.instance.UIManager.ShowPanel(UI_PANEL.MAIL_WRITE_PANEL).GetComponent<MailWritePanel>().SetReceiver(Data);
		if(OnAction != null)OnAction();
	}
}
