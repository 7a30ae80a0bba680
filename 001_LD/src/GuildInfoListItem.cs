/*
 * Fills one clan row from a summary and keeps the summary. The visit button then sends a clan find
 * request by that clan's name and opens the guild main panel with the clan in the reply.
 */
using UnityEngine;

public class GuildInfoListItem : BaseUIObject
{
    public UISprite             icon;
    public UILabel              level;
    public UILabel              nameLabel;
    public UILabel              mastName;
    public UILabel              memberCount;
    public UILabel              joinType;

    /// <summary>
    /// Set must run before SelectVisit, which reads the name from this stored summary.
    /// </summary>
    LD.ClanSummary              clanSummary = null;
    
    public void Set(LD.ClanSummary clanSummary)
    {
        this.clanSummary = clanSummary;

        level.text = "Lv." + clanSummary.level.ToString();
        nameLabel.text = clanSummary.name;
        mastName.text = clanSummary.master;
        // Shows the joined count followed by a UI table suffix; unlike the dungeon ranking panel,
        // no member cap is shown.
        memberCount.text = clanSummary.joinNum.ToString() + TableManager.ParseUICode("Guild_UI_37", true);
        joinType.text = Util.GetGuildJoinTypeString(clanSummary.joinType);
    }

    public void SelectVisit()
    {
        LD.EFClanFind.Req req = new LD.EFClanFind.Req();
        req.name = clanSummary.name;
        req.SetCallBack(FindClanAck);
        Singleton<GameManager>.instance.NetworkManager.Send(NetworkManager.HTTPServerType.ServerType_Game, req, false);
    }

    void FindClanAck(string data)
    {
        var ack = NJson.Decode<LD.EFClanFind.Ack>(data);

        Singleton<GameManager>.instance.UIManager.ShowPanel(UI_PANEL.GUILD_MAIN_PANEL, ack.clan);
    }
}
