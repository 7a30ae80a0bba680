/*
 * Shows one friend row with accept, visit and delete actions, each aimed at the uid of the record
 * given to Set. Both server replies refresh the friend main panel through UpdateFriendTData.
 */
using UnityEngine;

public class FriendApproveListItem : BaseUIObject
{
	public UISprite			accColorBgSprite;
	public UISprite			accIconSprite;
	public UILabel			accLevelLabel;
	public UILabel			nameLabel;
	public UILabel			dateLabel;
	public UISprite			guildIcon;

	/// <summary>
	/// Record from the last Set call. Every button handler reads its uid, so Set must run before
	/// any of them.
	/// </summary>
	private LD.FriendBase receive;
	public void Set(LD.FriendBase receive)
	{
		this.receive = receive;

		Singleton<GameManager>.instance.UIManager.SetAccountIcon(accIconSprite, accColorBgSprite, receive.delegatee);

		accLevelLabel.text = receive.level.ToString();
		nameLabel.text = receive.nick;
		dateLabel.text = Util.ParseDateTimeLastAccess(receive.accessTime); 
	}

	public void SelectApprove()
	{
		LD.EFFriendAccept.Req req = new LD.EFFriendAccept.Req ();
		req.uid = receive.uid;
		req.SetCallBack (FriendAcceptAck);
		Singleton<GameManager>.instance.NetworkManager.Send(NetworkManager.HTTPServerType.ServerType_Game, req);
	}

	/// <summary>
	/// The reply body is not read here; the friend panel simply reloads.
	/// </summary>
	private void FriendAcceptAck(string data)
	{
		FriendMainPanel friendMainPanel = Singleton<GameManager>.instance.UIManager.GetPanel(UI_PANEL.FRIEND_MAIN_PANEL).GetComponent<FriendMainPanel>();
		friendMainPanel.UpdateFriendTData();
	}

	public void SelectVisit()
	{
		Singleton<GameManager>.instance.UIManager.ShowVisitPanel(receive.uid);
	}

	public void SelectDelete()
	{
		LD.EFFriendDel.Req req = new LD.EFFriendDel.Req ();
		req.uid = receive.uid;
		req.SetCallBack (DelFriendAck);
		Singleton<GameManager>.instance.NetworkManager.Send(NetworkManager.HTTPServerType.ServerType_Game, req);
	}
	
	/// <summary>
	/// The returned dayDelNum is stored on the shared friends list before the panel refreshes, so
	/// the refresh sees the new count.
	/// </summary>
	private void DelFriendAck(string data)
	{
		LD.EFFriendDel.Ack ack = NJson.Decode<LD.EFFriendDel.Ack> (data);		
		Singleton<GameManager>.instance.NetdataManager.GetFriendsList().dayDelNum = ack.dayDelNum;
		
		FriendMainPanel friendMainPanel = Singleton<GameManager>.instance.UIManager.GetPanel(UI_PANEL.FRIEND_MAIN_PANEL).GetComponent<FriendMainPanel>();
		friendMainPanel.UpdateFriendTData();
	}
}
