/*
 * Shows a popup for one friend boss stage, whose stage ID arrives as the panel data, and lets the
 * player jump to the friend boss main panel. Init fills the labels from the stage table. It also
 * picks the attribute icon, the inner status icon and the effect prefab from the stage's
 * StageOrder cast to ATTRIBUTE. The move button passes the account UID as panel data, which
 * FriendBossMainPanel keeps as the owner UID to focus in its list. From the game state it goes
 * through the GameLoading scene instead of opening the panel directly.
 */
using UnityEngine;
using System;

public class FriendBossFoundPopupPanel : BasePanel
{
	#region Public-Members.

	public UILabel kTitleNoticeLabel;

	public UILabel kDungeonNameLabel;

	public UILabel kDungeonDescLabel;

	public UILabel kGotoRuinsDepotButtonLabel;

	public UISprite kInnerStatusSprite;

	public GameObject kEffRoot;

	public UISprite kAttributeSprite;

	#endregion

	#region Public-Methods.

	public FriendBossFoundPopupPanel() : base()
	{

	}

	public override void Init(UI_PANEL panel, object data)
	{
		base.Init(panel, data);

		// A missing or non-positive ID returns early, so the labels keep their authored text and
		// no icon or effect is set.
		Int64 iFocusStageID = Convert.ToInt64(data);
		if (iFocusStageID <= 0)
			return;

		RowDataContainer.StageInfo.DataSegment tStageInfo = TableManager.GetStageInfoByStageID(iFocusStageID);
		if (tStageInfo != null)
		{
			kDungeonNameLabel.text = tStageInfo.StageName;
			// The button and description labels hold UI codes as their authored text; each is
			// resolved and formatted, and the description receives the stage name as its format
			// argument.
			kGotoRuinsDepotButtonLabel.text = TextInterpretor.LDStringParser.Format(TableManager.ParseUICode(kGotoRuinsDepotButtonLabel.text));
			kDungeonDescLabel.text = TextInterpretor.LDStringParser.Format(TableManager.ParseUICode(kDungeonDescLabel.text), tStageInfo.StageName);
			Singleton<GameManager>.instance.UIManager.SetIcon(kAttributeSprite.atlas, kAttributeSprite, Util.GetAttributeIconName((ATTRIBUTE)tStageInfo.StageOrder));
		}
		else
		{
			return;
		}

		Singleton<GameManager>.instance.UIManager.SetIcon(kInnerStatusSprite, Util.GetRuinsAttributeIconName((ATTRIBUTE)tStageInfo.StageOrder));
		// The effect prefab name is built from the stage attribute and shown under kEffRoot,
		// offset to z -100.
		UIDirectionManager.ShowUIEff(kEffRoot, ResourceManager.LoadPrefap("UI/Effect/" + Util.GetRuinsAttributeEffName((ATTRIBUTE)tStageInfo.StageOrder)), Variable.GetVector3(0, 0, -100), Vector3.zero, 1, 10);
	}

	public virtual void OnClick_MoveToRuinsDepot()
	{
		// The effect is hidden first so it does not stay visible while the scene loads or the main
		// panel opens.
		kEffRoot.SetActive(false);

		if (Singleton<GameManager>.instance.AppStateManager.GetAppState() == AppStateManager.APP_STATE.APP_STATE_GAME)
		{
			// While a game is running, the loading state is reserved with arguments that return to
			// the Lobby and then open the main panel with the account UID.
			Singleton<GameManager>.instance.AppStateManager.SetReserve(AppStateManager.APP_STATE.APP_STATE_GAMELOADING, new object[] {"Lobby", UI_PANEL.FRIENDBOSS_MAIN_PANEL, GameLoadingPanel.LoadType.TYPE_LOBBY, null, Singleton<GameManager>.instance.NetdataManager.GetAccountUID()});
			Singleton<GameManager>.instance.SceneManager.LoadLevel("GameLoading");
		}
		else
		{
			Singleton<GameManager>.instance.UIManager.ShowPanel(UI_PANEL.FRIENDBOSS_MAIN_PANEL, Singleton<GameManager>.instance.NetdataManager.GetAccountUID());
		}
	}

	public override void OnEscape()
	{
		base.OnEscape();

		CloseClick();
	}

	#endregion
}
