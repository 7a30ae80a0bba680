/*
 * Guild emblem panel whose Init calls an empty ShowPanel; SelectClose hides it through the UI
 * manager.
 */
using UnityEngine;

public class GuildEmblemPanel : BasePanel
{
    public override void Init(UI_PANEL panel, object data)
    {
        base.Init(panel, data);

        ShowPanel();
    }

    void ShowPanel()
    {
    }

    public void SelectClose()
    {
        Singleton<GameManager>.instance.UIManager.HidePanel(UI_PANEL.GUILD_EMBLEM_PANEL);
    }
}
