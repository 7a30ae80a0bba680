using UnityEngine;

// Token: 0x0200003D RID: 61
public class AccountInfoPanel : BasePanel
{
	// Token: 0x0400023B RID: 571
	public UISprite accountImgSprite;

	// Token: 0x0400023C RID: 572
	public GameObject imageChangeButton;

	// Token: 0x0400023D RID: 573
	public GameObject nickChangeButton;

	// Token: 0x0400023E RID: 574
	public UILabel nickLabel;

	// Token: 0x0400023F RID: 575
	public UILabel accuontInfoLabel;

	// Token: 0x04000240 RID: 576
	public UILabel clanInfoLabel;

	// Token: 0x04000241 RID: 577
	public GameObject clanChangeButton;

	// Token: 0x06000194 RID: 404
	public override void Init(UI_PANEL panel, object data)
	{
		base.Init(panel, data);
		// The panel closes before the image-select panel opens.
		UIEventListener.Get(this.imageChangeButton).onClick = delegate(GameObject go)
		{
			this.CloseClick();
			Singleton<GameManager>.instance.UIManager.ShowPanel(UI_PANEL.ACCOUNT_IMG_SELECT_PANEL, null);
		};
	}
}
