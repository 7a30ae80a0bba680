/*
 * Fills one row of PvP match history from either a single-PvP or a multi-PvP result. The row shows
 * a win or defeat group, the opponent's icon, level and nickname, and a line with the match date
 * and point change. The result is kept so the stats and visit buttons can open panels for that
 * match or opponent.
 */
using UnityEngine;
using LD;

public class PVPRecordListItem : BaseUIObject
{
    public GameObject winGroup;
    public GameObject defeatGroup;
    public UISprite accColorBgSprite;
    public UISprite accIconSprite;
    public UILabel accLevelLabel;
    public UILabel topLabel;
    public UILabel botLabel;
    public UISprite clanIconSprite;

    /// <summary>
    /// The two Set overloads each fill only their own field. The handlers check the single-PvP
    /// result first, so a row given both keeps using that one.
    /// </summary>
    EFPvPHistory.Result result;
    EFMultiPvPHistory.Result multiresult;
    

    public override void Start()
    {
        base.Start();
    }

    public void Set(EFPvPHistory.Result result)
    {
        this.result = result;
        // A bWin value other than 0 or 1 hides both groups.
        winGroup.SetActive(result.bWin == 1);
        defeatGroup.SetActive(result.bWin == 0);
        GameManager.instance.UIManager.SetAccountIcon(accIconSprite, accColorBgSprite, result.delegatee);
        accLevelLabel.text = result.opLevel.ToString();
        topLabel.text = result.opNick;
        if (result.bWin == 1)
        {
            // A win prints the points with an explicit "+" inside an NGUI color tag closed by
            // "[-]". A loss prints the value as-is, so any minus sign comes from the value itself.
            botLabel.text = Util.ParseDateTimeLastAccess(result.joinDate) + " : [99FA00]+" + result.points.ToString() + TableManager.ParseUICode("PVP_UI_26", true) + "[-]";
        }
        else
        {
            botLabel.text = Util.ParseDateTimeLastAccess(result.joinDate) + " : " + result.points.ToString() + TableManager.ParseUICode("PVP_UI_26", true);
        }
    }

    public void Set(EFMultiPvPHistory.Result result)
    {
        multiresult = result;

        winGroup.SetActive(result.bWin == 1);
        defeatGroup.SetActive(result.bWin == 0);
        GameManager.instance.UIManager.SetAccountIcon(accIconSprite, accColorBgSprite, result.delegatee);
        accLevelLabel.text = result.opLevel.ToString();
        topLabel.text = result.opNick;
        if (result.bWin == 1)
        {
            botLabel.text = Util.ParseDateTimeLastAccess(result.joinDate) + " : [99FA00]+" + result.points.ToString() + TableManager.ParseUICode("PVP_UI_26", true) + "[-]";
        }
        else
        {
            botLabel.text = Util.ParseDateTimeLastAccess(result.joinDate) + " : " + result.points.ToString() + TableManager.ParseUICode("PVP_UI_26", true);
        }
    }

    public void SelectBattleStats()
    {
        if(result != null)
        {
            GameManager.instance.UIManager.ShowPanel(UI_PANEL.BATTLE_STATS_PANEL, result);
        }
        else if(multiresult != null)
        {
            GameManager.instance.UIManager.ShowPanel(UI_PANEL.BATTLE_STATS_PANEL, multiresult);
        }
    }

    public void SelectVisit()
    {
        if(result != null)
        {
            GameManager.instance.UIManager.ShowVisitPanel(result.opUid);
        }
        else if(multiresult != null)
        {
            GameManager.instance.UIManager.ShowVisitPanel(multiresult.opUid);
        }
    }

}
