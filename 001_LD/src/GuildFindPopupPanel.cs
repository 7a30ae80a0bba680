/*
 * Lets the player search for a clan by name. On submit, the typed text is cut to the table's name
 * length limit. It is then sent as a clan find request, and the reply closes this popup and opens
 * the guild main panel with the found clan.
 */
using UnityEngine;

public class GuildFindPopupPanel : BasePanel
{
    public UIInput input;

    public override void Init(UI_PANEL panel, object data)
    {
        base.Init(panel, data);
    }

    public override void OnEscape()
    {
        CloseClick();
    }

    public void SelectClose()
    {
        Singleton<GameManager>.instance.UIManager.HidePanel(UI_PANEL.GUILD_FIND_POPUP_PANEL);
    }

    public void OnSubmit()
    {
        // The limit is read from the fixed table on each check; e.g. a limit of 12 cuts a 15
        // character name to its first 12.
        if( input.value.Length > (int)TableManager.GetFixCByParameter("GUILD_MAX_NAME_LEN").Value )
            input.value = input.value.Substring(0, (int)TableManager.GetFixCByParameter("GUILD_MAX_NAME_LEN").Value);
    }

    public void SelectFind()
    {
        LD.EFClanFind.Req req = new LD.EFClanFind.Req();
        req.name = input.value;
        req.SetCallBack(FindClanAck);
        Singleton<GameManager>.instance.NetworkManager.Send(NetworkManager.HTTPServerType.ServerType_Game, req, false);
    }

    void FindClanAck(string data)
    {
        var ack = NJson.Decode<LD.EFClanFind.Ack>(data);

        Singleton<GameManager>.instance.UIManager.HidePanel(UI_PANEL.GUILD_FIND_POPUP_PANEL);

        Singleton<GameManager>.instance.UIManager.ShowPanel(UI_PANEL.GUILD_MAIN_PANEL, ack.clan);
    }
}
