using UnityEngine;
using Xunit;

// Panels opened through UIManager: a PAGE is put on the page stack when it opens, and BackClick
// leaves it for the page before, which opens again with the data it had.
public class FrameworkTests
{
	[Fact]
	public void BackClickReopensThePreviousPageWithItsData()
	{
		World.Start();
		UIManager kUIManager = Singleton<GameManager>.instance.UIManager;
		kUIManager.pagePanelStack.Clear();

		kUIManager.ShowPanel(UI_PANEL.CHARACTER_SIMPLE_INFO_PANEL, "first page");
		GameObject kSecond = kUIManager.ShowPanel(UI_PANEL.CHARACTER_DETAIL_SPIRIT_PANEL, "second page");

		// Opening a page hides the page that was open.
		Assert.Null(kUIManager.GetPanel(UI_PANEL.CHARACTER_SIMPLE_INFO_PANEL));
		Assert.Equal(2, kUIManager.pagePanelStack.Count);

		kSecond.GetComponent<BasePanel>().BackClick();

		Assert.Null(kUIManager.GetPanel(UI_PANEL.CHARACTER_DETAIL_SPIRIT_PANEL));
		GameObject kFirst = kUIManager.GetPanel(UI_PANEL.CHARACTER_SIMPLE_INFO_PANEL);
		Assert.NotNull(kFirst);
		Assert.Equal("first page", kFirst.GetComponent<BasePanel>().GetPanelData());
		Assert.Equal(UI_PANEL.CHARACTER_SIMPLE_INFO_PANEL, kUIManager.curPagePanel);
		Assert.Single(kUIManager.pagePanelStack);
	}
}
