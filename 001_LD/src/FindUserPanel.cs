/*
 * Panel for choosing a mail recipient from one of three tabs: the friends list, the clan's
 * members, or a nickname search sent to the server. Toggle handlers set curType and call
 * UpdateType, which rebuilds the visible group. A successful search stores the result in
 * FindedFriend, and SelectWriteMail opens the mail-write panel for it and closes this panel.
 */
using UnityEngine;

public class FindUserPanel : BasePanel
{
	public enum TAB_TYPE
	{
		TAB_FRIEND,
		TAB_GUILD,
		TAB_FIND,
	}
	public enum FIND_TYPE
	{
		TYPE_MAIL,
	}
	public UILabel			TitleLabel = null;
	public GameObject		ListGroup = null;
	public UIScrollView		ListScrollView = null;
	public UIGrid			ListGrid = null;
	public GameObject		UserObj = null;
	public UILabel			EmptyLabel = null;
	public GameObject		ETCFindGroup = null;
	public UIInput			ETCNickInput = null;
	public UILabel			ETCNickResultLabel = null;
	public UIToggle			FriendToggle = null;
	public UIToggle			GuildToggle = null;
	public UIToggle			ETCToggle = null;
	
	TAB_TYPE			curType = TAB_TYPE.TAB_FIND;
	/// <summary>
	/// Result of the last successful search. It is cleared on each input edit and before each new
	/// request.
	/// </summary>
	LD.FriendBase		FindedFriend = null;

	/// <summary>
	/// Toggle and input events are wired here, and nothing is built until a toggle turns on.
	/// </summary>
	public override void Init(UI_PANEL panel, object data)
	{
		base.Init(panel, data);
		FriendToggle.onChange.Add (new EventDelegate(SetFriendList));
		GuildToggle.onChange.Add (new EventDelegate(SetGuildList));
		ETCToggle.onChange.Add (new EventDelegate(SetETCList));
		ETCNickInput.onSubmit.Add (new EventDelegate(OnSubmit));
		ETCNickInput.onChange.Add (new EventDelegate(OnNickChanged));
	}
		/// <summary>
		/// Each toggle handler checks its own toggle's value, so only the tab being switched on
		/// sets curType and rebuilds.
		/// </summary>
		void SetFriendList()
		{
		if( FriendToggle.value == true )
		{
			curType = TAB_TYPE.TAB_FRIEND;
			UpdateType();
		}
		}
		void SetGuildList()
		{
		if( GuildToggle.value == true )
		{
			curType = TAB_TYPE.TAB_GUILD;
			UpdateType();
		}
		}
		void SetETCList()
		{
		if( ETCToggle.value == true )
		{
			curType = TAB_TYPE.TAB_FIND;
			UpdateType();
		}
		}
	public void SetType(FIND_TYPE newType)
	{
		switch( newType )
		{
		case FIND_TYPE.TYPE_MAIL :
			TitleLabel.text = TableManager.ParseUICode("Mail_UI_19");
			ETCToggle.Set(true);
			break;
		}
	}
	public void UpdateType()
	{
		switch( curType )
		{
		case TAB_TYPE.TAB_FIND:
			ListGroup.SetActive(false);
			ETCFindGroup.SetActive(true);
			ETCNickInput.defaultText = TableManager.ParseUICode("Mail_UI_25");
			ETCNickResultLabel.text = TableManager.ParseUICode("Mail_UI_26");
			break;
		case TAB_TYPE.TAB_FRIEND:
			ETCFindGroup.SetActive(false);
			ListGroup.SetActive(true);
			NGUITools.RemoveAllChild(ListGrid.gameObject);
			EmptyLabel.text = TableManager.ParseUICode("Mail_UI_34");
			foreach(LD.Friend item in Singleton<GameManager>.instance.NetdataManager.GetFriendsList().friends.Values)
			{
				GameObject tempObj = NGUITools.AddChild(ListGrid.gameObject, UserObj);
				tempObj.GetComponent<FindUserItem>().SetUserInfo(item);
				tempObj.GetComponent<FindUserItem>().OnAction = OnAction;
				// Each list tab sets EmptyLabel before adding rows, and every added row blanks it,
				// so the label stays visible only when no row was added.
				EmptyLabel.text = string.Empty;
			}
			ListScrollView.ResetPosition();
			// repositionNow makes the grid lay itself out on its next update rather than at once.
			ListGrid.repositionNow = true;
			break;
		case TAB_TYPE.TAB_GUILD:
			ETCFindGroup.SetActive(false);
			ListGroup.SetActive(true);
			NGUITools.RemoveAllChild(ListGrid.gameObject);
			EmptyLabel.text = TableManager.ParseUICode("Mail_UI_35");
				// A loaded clan with a non-zero gid lists its members. Otherwise, if the joined
				// clan has a non-zero gid and a grade below MEMBER, the clan info is requested,
				// and GetClanInfoAck reruns UpdateType once the clan is stored.
				if( Singleton<GameManager>.instance.NetdataManager.GetClan() != null && Singleton<GameManager>.instance.NetdataManager.GetClan().gid != 0)
				{
					EmptyLabel.text = TableManager.ParseUICode("Mail_UI_36");
					foreach(LD.ClanMember item in Singleton<GameManager>.instance.NetdataManager.GetClan().members.Values)
					{
						// The player's own entry is skipped, so a clan with only the player in it
						// leaves the empty text shown.
						if( item.uid == Singleton<GameManager>.instance.NetdataManager.GetAccountUID() )continue;

						GameObject tempObj = NGUITools.AddChild(ListGrid.gameObject, UserObj);
						tempObj.GetComponent<FindUserItem>().SetUserInfo(item);
						tempObj.GetComponent<FindUserItem>().OnAction = OnAction;
						EmptyLabel.text = string.Empty;
					}
				}
				else if(Singleton<GameManager>.instance.NetdataManager.GetJoinClan().gid != 0 && Singleton<GameManager>.instance.NetdataManager.GetJoinClan().grade < (int)LD.ClanMRank.MEMBER)
				{
					LD.EFClanInfoGet.Req req = new LD.EFClanInfoGet.Req();
					req.clanGid = Singleton<GameManager>.instance.NetdataManager.GetJoinClan().gid;
					req.SetCallBack(GetClanInfoAck);
					Singleton<GameManager>.instance.NetworkManager.Send(NetworkManager.HTTPServerType.ServerType_Game, req);
				}
			ListScrollView.ResetPosition();
			ListGrid.repositionNow = true;
			break;
		}
	}
	void GetClanInfoAck(string data)
	{
		LD.EFClanInfoGet.Ack ack = NJson.Decode<LD.EFClanInfoGet.Ack> (data);
		Singleton<GameManager>.instance.NetdataManager.SetClan(ack.clan);

		UpdateType();
	}
		void OnAction()
		{

		}
		private void OnNickChanged()
		{
			FindedFriend = null;
		}
		/// <summary>
		/// Input longer than USER_MAX_NAME_LEN is cut to that length in place, and a request goes
		/// out only for 2 or more characters. For example, a limit of 12 and a 15-character entry
		/// sends the first 12 characters.
		/// </summary>
		void OnSubmit()
		{
			if( ETCNickInput.value.Length > (int)TableManager.GetFixCByParameter("USER_MAX_NAME_LEN").Value )
			{
				ETCNickInput.value = ETCNickInput.value.Substring(0, (int)TableManager.GetFixCByParameter("USER_MAX_NAME_LEN").Value);
			}

			if(string.IsNullOrEmpty(ETCNickInput.value) == false && ETCNickInput.value.Length >= 2 )
			{
			LD.EFFriendFind.Req req = new LD.EFFriendFind.Req ();
			req.nick = ETCNickInput.value;
			FindedFriend = null;
			req.SetCallBack(ReceiveFindResult);
			Singleton<GameManager>.instance.NetworkManager.Send(NetworkManager.HTTPServerType.ServerType_Game, req);
			}
		}
      /// <summary>
      /// Not_In_DB shows the not-found text. Any other flag stores the returned friend and leaves
      /// the label unchanged.
      /// </summary>
      void ReceiveFindResult(string data)
        {
			LD.EFFriendFind.Ack ack = NJson.Decode<LD.EFFriendFind.Ack> (data);
			if(ack.bFlag == (int)LD.FriendBFlag.Not_In_DB )
			{
				ETCNickResultLabel.text = TableManager.ParseUICode("Mail_UI_28");
			}
			else
			{
				
				FindedFriend = ack.friend;
			}
        }
		/// <summary>
		/// The checks run in order: empty input, the player's own nickname, then no search result.
		/// Each shows its own message and stops.
		/// </summary>
		public void SelectWriteMail()
		{
		if (string.IsNullOrEmpty (ETCNickInput.value)) {
			ETCNickResultLabel.text = TableManager.ParseUICode ("Mail_UI_27");
			return;
		}
		if (ETCNickInput.value == Singleton<GameManager>.instance.NetdataManager.GetNickName ()) {
			ETCNickResultLabel.text = TableManager.ParseUICode ("Mail_UI_29");
			return;

		}
		if (FindedFriend == null) {
			ETCNickResultLabel.text = TableManager.ParseUICode ("Mail_UI_28");
			return;
		}

		Singleton<GameManager>.instance.UIManager.ShowPanel(UI_PANEL.MAIL_WRITE_PANEL).GetComponent<MailWritePanel>().SetReceiver(FindedFriend);
		CloseClick();
		}
		public override void OnEscape()
		{
			base.OnEscape ();
			CloseClick ();
		}
}
