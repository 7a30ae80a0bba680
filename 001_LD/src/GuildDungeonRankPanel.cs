/*
 * Shows a dungeon stage's clan ranking. Init casts the panel data to the ranking response and
 * stores it, then Show fills the stage title, the top clan's card and up to ten ranked rows from
 * that response. The visit button sends a clan find request using the top clan's name, and its
 * callback opens the guild main panel with the clan that comes back.
 */
using UnityEngine;

public class GuildDungeonRankPanel : BasePanel
{
    public UIScrollView  scrollView;
    public UIGrid        grid;
    public GameObject    scrollListItemPref;

    public UILabel       titleLabel;

    public UILabel       guildName;
    public UILabel       guildMasterName;
    public UILabel       guildCount;
    public UIButton      visitButton;

    /// <summary>
    /// Holds the response passed to Init; Show and SelectVisit both read it, so Init must run
    /// first.
    /// </summary>
    LD.EFClanRankerList.Ack ack = null;

    public override void Init(UI_PANEL panel, object data)
    {
        base.Init(panel, data);

        ack = (LD.EFClanRankerList.Ack)data;

        Show();
    }

    void Show()
    {
        titleLabel.text = TableManager.GetStageInfoByStageID(ack.subKey).StageName;

        // With no top clan or no master, both labels show the same placeholder text and the visit
        // button is disabled, so SelectVisit is not reached for a missing first entry.
        if (ack.first == null || ack.first.master == null)
        {
            guildName.text = TableManager.ParseUICode("Guild_D_Ranking_UI_07", true);
            guildMasterName.text = TableManager.ParseUICode("Guild_D_Ranking_UI_07", true);
            guildCount.text = string.Empty;

            visitButton.isEnabled = false;
        }
        else
        {
            guildName.text = ack.first.name;
            guildMasterName.text = ack.first.master.nick;
            guildCount.text = ack.first.joinNum.ToString() + "/" + ((int)TableManager.GetFixCByParameter("GUILD_MAX_MEMBER").Value).ToString();

            visitButton.isEnabled = true;
        }

        // Sorts the response's list in place by score, highest first, so that i + 1 is the rank;
        // e.g. scores 50, 90, 70 become 90 (1), 70 (2), 50 (3).
        ack.ranker.Sort((a, b) => { return b.score.CompareTo(a.score); });

        NGUITools.RemoveAllChild(grid.gameObject);
        for (int i = 0; i < ack.ranker.Count; ++i)
        {
            if (i >= 10)
                break;

            var obj = NGUITools.AddChild(grid.gameObject, scrollListItemPref);
            obj.GetComponent<GuildDungeonRankListItem>().Set(ack.ranker[i], i + 1);
        }

        scrollView.ResetPosition();
        grid.Reposition();
    }

    public void SelectVisit()
    {
        LD.EFClanFind.Req req = new LD.EFClanFind.Req();
        req.name = ack.first.name;
        req.SetCallBack(FindClanAck);
        Singleton<GameManager>.instance.NetworkManager.Send(NetworkManager.HTTPServerType.ServerType_Game, req, false);
    }

    void FindClanAck(string data)
    {
        // This local shadows the stored ranking response, which stays unchanged.
        var ack = NJson.Decode<LD.EFClanFind.Ack>(data);

        Singleton<GameManager>.instance.UIManager.ShowPanel(UI_PANEL.GUILD_MAIN_PANEL, ack.clan);
    }

    public void SelectClose()
    {
        Singleton<GameManager>.instance.UIManager.HidePanel(UI_PANEL.GUILD_DUNGEON_RANK_PANEL);
    }

    public override void OnEscape()
    {
        CloseClick();
    }
}
