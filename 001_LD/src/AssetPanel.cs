using UnityEngine;

/// <summary>
/// Top bar over the lobby pages (a SUB_PAGE that UIManager opens with each listed page): page
/// title, back button and the player's currencies. Its data is the page it was opened for.
/// </summary>
public class AssetPanel : BasePanel
{
	public UILabel		TitleLabel;
	public UIGrid		TopGrid;
	public int[]		CurrencyTypes	= new int[0];
	public UILabel[]	CurrencyLabels	= new UILabel[0];

	/// <summary>
	/// The bar lies over its page (UIManager opens it after the page) and so is a sub page.
	/// </summary>
	public AssetPanel()
	{
		panelType = PANEL_TYPE.SUB_PAGE;
	}

	public override void Init(UI_PANEL panel, object data)
	{
		base.Init(panel, data);

		EventListener.RegistEvent(UpdateAccInfo);
		SetGroup();
	}

	public override void Destroy()
	{
		base.Destroy();

		EventListener.RemoveEvent(UpdateAccInfo);
	}

	public override void OnEscape()
	{
		base.OnEscape();

		// Over the lobby's main page there is nothing to go back to: the back key asks to quit, as on the other screens.
		if (Singleton<GameManager>.instance.UIManager.GetPanel(UI_PANEL.MAIN_PANEL) != null)
		{
			Singleton<GameManager>.instance.UIManager.ShowPanel(UI_PANEL.ENDING_POPUP_PANEL, this);
			return;
		}
		SelectBack();
	}

	/// <summary>
	/// The option button of the top bar opens the options.
	/// </summary>
	public void SelectOption()
	{
		Singleton<GameManager>.instance.UIManager.ShowPanel(UI_PANEL.OPTION_PANEL);
	}

	public void SetTitle(string strTitle)
	{
		if (TitleLabel != null)
			TitleLabel.text = strTitle;
	}

	/// <summary>
	/// Pages hook the back button through the "SelectBack" event; then the current page goes back.
	/// </summary>
	public void SelectBack()
	{
		EventListener.TriggerEvent("SelectBack");

		GameObject kPage = Singleton<GameManager>.instance.UIManager.GetCurPagePanel();
		if (kPage != null)
			kPage.GetComponent<BasePanel>().BackClick();
	}

	public void SelectMail()
	{
		Singleton<GameManager>.instance.UIManager.ShowPanel(UI_PANEL.MAIL_PANEL);
	}

	/// <summary>
	/// Refreshes every currency and lays the top group out again.
	/// </summary>
	public void SetGroup()
	{
		UpdateAccInfo();

		if (TopGrid != null)
			TopGrid.Reposition();
	}

	/// <summary>
	/// Sets one currency's amount straight away.
	/// </summary>
	public void SetNOAnimationEtcCurrencyLabel(int iCurrencyType)
	{
		for (int i = 0; i < CurrencyTypes.Length && i < CurrencyLabels.Length; ++i)
		{
			if (CurrencyTypes[i] == iCurrencyType && CurrencyLabels[i] != null)
				CurrencyLabels[i].text = Singleton<GameManager>.instance.NetdataManager.GetCurrency(iCurrencyType).ToString("###,##0");
		}
	}

	private void UpdateAccInfo()
	{
		foreach (int iCurrencyType in CurrencyTypes)
			SetNOAnimationEtcCurrencyLabel(iCurrencyType);
	}
}
