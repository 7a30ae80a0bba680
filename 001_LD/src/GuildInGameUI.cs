/*
 * Variant of the in-game UI that shows a total-point counter starting at zero and lets the
 * boss-appear display run only once per instance.
 */
using UnityEngine;

public class GuildInGameUI : BaseInGameUI
{
    int ShowBossAppearCount = 0;
    public override void InitInGameUI(BaseGamePanel _panel)
    {
        base.InitInGameUI(_panel);
    }

    protected override void InitTopRightButton()
    {
        base.InitTopRightButton();

        panel.TotalPointGroup.SetActive(true);
        panel.TotalPointLabel.text = "0" + TableManager.ParseUICode("PVP_UI_26");
    }

    public override void ShowBossAppear()
    {
        // The counter rises only after an appearance has been shown, so every later call returns
        // early.
        if (ShowBossAppearCount > 0)
            return;

        base.ShowBossAppear();

        ShowBossAppearCount++;
    }
}
