/*
 * Customises the shared in-game HUD for weekly dungeon stages. It picks a help message from the
 * selected stage's Level_Theme and applies the speed override after the base button setup.
 */
using UnityEngine;

public class WeeklyDungeonInGameUI : BaseInGameUI
{
	public WeeklyDungeonInGameUI()
		: base()
	{
	}

	protected override void InitTopCenter()
	{
		base.InitTopCenter();
		this.panel.HelpMessageLabel.text = string.Empty;
		int level_Theme = Singleton<GameManager>.instance.GamedataManager.GetLastSelectDungeonStageData().StageData.Level_Theme;
		// Themes 3, 2 and 1 map to messages 01, 02 and 03 in reverse order. Any other theme leaves
		// the help text empty.
		if (level_Theme == 3)
		{
			this.panel.HelpMessageLabel.text = TableManager.ParseUICode("Weekly_Stage_01", true);
		}
		else if (level_Theme == 2)
		{
			this.panel.HelpMessageLabel.text = TableManager.ParseUICode("Weekly_Stage_02", true);
		}
		else if (level_Theme == 1)
		{
			this.panel.HelpMessageLabel.text = TableManager.ParseUICode("Weekly_Stage_03", true);
		}
	}

	protected override void InitBottomLeftButton()
	{
		base.InitBottomLeftButton();
		// With GAMEPLAY_ONOFF at 0, this resets to normal speed after the base setup, and then the
		// speed button is refreshed.
		if ((int)TableManager.GetFixCByParameter("GAMEPLAY_ONOFF").Value == 0)
		{
			Singleton<GameManager>.instance.GamedataManager.SetGameSpeed(0);
			Time.timeScale = 1f;
		}
		base.UpdateGameSpeedButton();
	}
}
