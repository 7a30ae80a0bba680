/*
 * A help popup with three buttons: close, a shortcut to the daily quest panel and a shortcut to
 * the diamond shop. Each shortcut closes this popup instead when its target panel is already open.
 */
using UnityEngine;

public class MileageHelpPopupPanel : BasePanel
{
	public GameObject CloseButton;

	public GameObject DailyButton;

	public GameObject DiaShopButton;


	public override void Init(UI_PANEL panel, object data)
	{
		base.Init(panel, data);

		UIEventListener.Get(CloseButton).onClick = delegate(GameObject go)
		{
			CloseClick();
		};

		UIEventListener.Get(DailyButton).onClick = delegate(GameObject go)
		{
			// The daily quest panel opens only once the current quest index or the last quest
			// index exceeds the DAILYQUEST_OPEN_EPISODE value; otherwise a locked message is
			// shown.
			if (Singleton<GameManager>.instance.NetdataManager.GetQuest().idx > (int)TableManager.GetFixCByParameter("DAILYQUEST_OPEN_EPISODE").Value || Singleton<GameManager>.instance.NetdataManager.GetLastQuestIndex() > (int)TableManager.GetFixCByParameter("DAILYQUEST_OPEN_EPISODE").Value)
			{
				if (Singleton<GameManager>.instance.UIManager.GetPanel(UI_PANEL.DAILY_QUEST_PANEL) == null)
					Singleton<GameManager>.instance.UIManager.ShowPanel(UI_PANEL.DAILY_QUEST_PANEL, null);
				else
					CloseClick();
			}
			else
				Singleton<GameManager>.instance.PopupManager.ShowMessageByCode("Need_Clear_Episode_DailyQuest", null, null, null, true);
		};

		UIEventListener.Get(DiaShopButton).onClick = delegate(GameObject go)
		{
			if (Singleton<GameManager>.instance.UIManager.GetPanel(UI_PANEL.SHOP_PANEL) == null)
                Util.ShowCurrencyShop(CURRENCY_TYPE.DIA);
			else
				CloseClick();
		};
	}

	public override void OnEscape()
	{
		CloseClick();
	}
}
