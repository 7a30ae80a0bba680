/*
 * Pre-battle screen for a chosen single-PvP opponent. The opponent comes through the static
 * selectPVPMember, not Init's data. It is located by reference in PVPBattleListPanel's list to set
 * listIndex, and left/right buttons cycle indices 0 to 3 with wraparound. SelectReady picks fixed
 * dungeon 1701 and stage 170101 and opens team setup.
 */
using UnityEngine;
using LD;

public class PVPReadyPanel : BasePanel
{
    public static EFPvPBattleList.Member selectPVPMember = null;

    public PVPOtherGroup readyOtherGroup;

    public UILabel ratingLabel;

    private int listIndex = 0;

    public override void Init(UI_PANEL panel, object data)
    {
        base.Init(panel, data);

        ShowPanel();
    }

    public void ShowPanel()
    {
        // If the member isn't found, listIndex keeps its previous value, which is 0 on first use.
        for (int i = 0; i < PVPBattleListPanel.pvpBattleList.members.Count; i++)
        {
            if (PVPBattleListPanel.pvpBattleList.members[i] == selectPVPMember)
            {
                listIndex = i;
                break;
            }
        }

        SetPVPMember(selectPVPMember);
    }

    private void SetPVPMember(EFPvPBattleList.Member selectPVPMember)
    {
        PVPReadyPanel.selectPVPMember = selectPVPMember;
        readyOtherGroup.Set(selectPVPMember);
        // Shows the rating gain computed from the player's own points and the opponent's points.
        ratingLabel.text = "+" + Util.GetPVPRatingPoint(GameManager.instance.NetdataManager.GetPvP().points, selectPVPMember.points).ToString() + TableManager.ParseUICode("PVP_UI_26", true);
    }

    public void SelectReady()
    {
        GameManager.instance.GamedataManager.SetSelectDungeonData(TableManager.GetDungeonInfoByDungeonID(1701));
        GameManager.instance.GamedataManager.SetSelectStageData(TableManager.GetStageInfoByStageID(170101));

        GameManager.instance.UIManager.ShowPanel(UI_PANEL.STAGE_ENTER_TEAM_SET_PANEL, 1701);
    }

    public void SelectHelp()
    {
        GameManager.instance.UIManager.ShowHelpPopup(14);
    }

    /// <summary>
    /// Wraps 0 to 3 (and 3 to 0 in SelectRight), so the battle list must hold at least four
    /// members.
    /// </summary>
    public void SelectLeft()
    {
        if (listIndex == 0) {
            listIndex = 3;
        }
        else {
            listIndex--;
        }
        
        SetPVPMember(PVPBattleListPanel.pvpBattleList.members[listIndex]);
    }

    public void SelectRight()
    {
        if (listIndex == 3) {
            listIndex = 0;
        }
        else {
            listIndex++;
        }
        SetPVPMember(PVPBattleListPanel.pvpBattleList.members[listIndex]);
    }
}
