/*
 * StageClearTeamPanel takes a stage data segment in Init and sends a clear-deck request for that
 * stage ID to the game server. When the JSON reply arrives, StageClearDeckCallBack rebuilds the
 * grid with one StageClearTeamListItem per returned entry. Each list item fills in the account
 * icon, level, grade, nickname and clan text. It then builds a row of character cells at 0.7 scale
 * from the entry's team slots.
 */
using UnityEngine;
using LD;
using TextInterpretor;

public class StageClearTeamListItem : BaseUIObject 
{
    public UISprite accColorBgSprite;
    public UISprite accIconSprite;
    public UILabel accLevelLabel;
    public LDGrade grade;

    public UILabel nickNameLabel;
    public UILabel guildNameLabel;

    public UIScrollView scrollView;
    public UIGrid grid;
    public GameObject commonCharacterPref;

    public void Set(LD.EFStageClearDeck.Item item)
    {
        Singleton<GameManager>.instance.UIManager.SetAccountIcon(accIconSprite, accColorBgSprite, item.delegatee);
        accLevelLabel.text = item.level.ToString();
        grade.SetGrade(item.stars);
        nickNameLabel.text = item.nick;

        // With no clan name the label is blanked, so a reused item never keeps an earlier clan;
        // otherwise the clan name is followed by a space and a UI text.
        if (string.IsNullOrEmpty(item.joinClan.name))
        {
            guildNameLabel.text = string.Empty;
        }
        else
        {
            guildNameLabel.text = item.joinClan.name + " " + TableManager.ParseUICode("Main_UI_9", true);
        }

        // Old cells are cleared first, so calling Set again on the same item replaces the team row
        // instead of appending to it.
        NGUITools.RemoveAllChild(grid.gameObject);

        foreach (LD.Account.Team.Character c in item.team.slots)
        {
            Common_Character go = NGUITools.AddChild(grid.gameObject, commonCharacterPref).GetComponent<Common_Character>();
            go.gameObject.transform.localScale = Variable.GetVector3(0.7f, 0.7f, 0.7f);
            go.SetAttribute_Name_Grade_BotInfo_Skill(c);
            UIEventListener.Get(go.gameObject).onPress = go.CharInfoOnPress;
        }
        scrollView.ResetPosition();
        grid.Reposition();
    }
    
}

public class StageClearTeamPanel : BasePanel
{
    public GameObject emptyLabel;
    public UIScrollView scrollView;
    public UIGrid grid;
    public GameObject listItemPref;
    RowDataContainer.StageInfo.DataSegment stageInfo;
    public override void Init(UI_PANEL panel, object data)
    {
        base.Init(panel, data);

        emptyLabel.SetActive(false);
        // data must be a StageInfo.DataSegment; any other object makes this cast throw.
        stageInfo = (RowDataContainer.StageInfo.DataSegment)data;

        LD.EFStageClearDeck.Req req = new EFStageClearDeck.Req();
        req.stageIdx = stageInfo.StageID;
        req.SetCallBack(StageClearDeckCallBack);
        Singleton<GameManager>.instance.NetworkManager.Send(NetworkManager.HTTPServerType.ServerType_Game, req, false);
    }

    void StageClearDeckCallBack(string data)
    {
        LD.EFStageClearDeck.Ack ack = NJson.Decode<LD.EFStageClearDeck.Ack>(data);
        // The grid is cleared before the reply's entries are added, so a repeated reply does not
        // duplicate rows.
        NGUITools.RemoveAllChild(grid.gameObject);
        foreach (LD.EFStageClearDeck.Item item in ack.list)
        {
            GameObject go = NGUITools.AddChild(grid.gameObject, listItemPref);
            go.GetComponent<StageClearTeamListItem>().Set(item);
        }

        scrollView.ResetPosition();
        grid.Reposition();
        // The empty label appears only when the grid holds no children after the rebuild.
        emptyLabel.SetActive(grid.transform.childCount == 0);
    }


    public void SelectClose()
    {
        Singleton<GameManager>.instance.UIManager.HidePanel(UI_PANEL.STAGE_CLEAR_TEAM_PANEL);
    }

    public override void OnEscape()
    {
        CloseClick();
    }
}
