using UnityEngine;

/// <summary>
/// Another player's summary (UI/UserSummaryPopupPanel, opened by UIManager.ShowUserSummaryPanel with the
/// EFUserSummary's summary): account icon, nick and level; visit him, or ask him to be a friend when he is not one.
/// </summary>
public class UserSummaryPopupPanel : BasePanel
{
	public UISprite accountIcon;
	public UISprite accountBgSprite;
	public UILabel nameLabel;
	public UILabel levelLabel;
	public GameObject addFriendButton;

	private LD.UserSummary userSummary;

	public override void Init(UI_PANEL panel, object data)
	{
		base.Init(panel, data);

		userSummary = (LD.UserSummary)data;
		Singleton<GameManager>.instance.UIManager.SetAccountIcon(accountIcon, accountBgSprite, userSummary.delegatee);
		nameLabel.text = userSummary.nick;
		levelLabel.text = userSummary.level.ToString();
		addFriendButton.SetActive(!Singleton<GameManager>.instance.NetdataManager.GetFriendsList().friends.ContainsKey(userSummary.uid.ToString()));
	}

	public void SelectVisit()
	{
		CloseClick();
		Singleton<GameManager>.instance.UIManager.ShowVisitPanel(userSummary.uid);
	}

	public void SelectAddFriend()
	{
		CloseClick();
		Singleton<GameManager>.instance.UIManager.FriendAddRequest(userSummary.uid);
	}

	public override void OnEscape()
	{
		CloseClick();
	}
}
