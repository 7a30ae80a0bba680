/*
 * Fills one row of the clan dungeon kill ranking. Set stores the ranker item, then fills the rank
 * label, account icon, level, nickname, score and guild name, and rebuilds the team character
 * grid. SelectVisit reads the stored item's uid, so Set must run before it.
 */
using UnityEngine;

public class GuildDungeonRankListItem : BaseUIObject
{
    public GameObject commonCharacterPref;

    public UILabel rankFrontLabel;
    public UILabel rankBackLabel;
    public GameObject accGroup;
    public UISprite accColorBgSprite;
    public UISprite accIconSprite;
    public UILabel accLevelLabel;
    public UILabel nickLabel;
    public UILabel scoreLabel;
    public UILabel guildNameLabel;
    public UIButton visitButton;
    public UIScrollView scrollView;
    public UIGrid grid;

    LD.EFClanRankerList.Item item;

    public void Set(LD.EFClanRankerList.Item item, int rank)
    {
        this.item = item;

        SetRankLabel(rank);

        Singleton<GameManager>.instance.UIManager.SetAccountIcon(accIconSprite, accColorBgSprite, item.delegatee);
        accLevelLabel.text = item.level.ToString();
        nickLabel.text = item.nick;
        scoreLabel.text = item.score.ToString();
        guildNameLabel.text = item.joinClan.name + " " + TableManager.ParseUICode("Main_UI_9", true);

        // The visit button is disabled on the player's own row, found by comparing the item uid
        // with the account UID.
        visitButton.isEnabled = !(item.uid.Equals(Singleton<GameManager>.instance.NetdataManager.GetAccountUID()));

        // The grid is emptied before the team slots are added, so calling Set again does not stack
        // characters.
        NGUITools.RemoveAllChild(grid.gameObject);
        foreach (LD.Account.Team.Character slot in item.team.slots)
        {
            Common_Character _slot = NGUITools.AddChild(grid.gameObject, commonCharacterPref).GetComponent<Common_Character>();
            _slot.gameObject.transform.localScale = Variable.GetVector3(0.55f, 0.55f, 0.55f);
            _slot.SetAttribute_Grade_BotInfo(slot);
            // Slots with level 0 get no press handler, so pressing them opens no character info.
            if (slot.level != 0)
            {
                UIEventListener.Get(_slot.gameObject).onPress = _slot.CharInfoOnPress;
            }
        }

        scrollView.ResetPosition();
        grid.Reposition();
    }

    /// <summary>
    /// Text, gradient, color and width are reset first, so styling from a previous rank does not
    /// carry into this call. Rank 0 shows "-". Ranks 1 to 3 put the digit in the front label and
    /// Util.GetOrdinal's suffix in the back label, each with its own gradient color.
    /// </summary>
    void SetRankLabel(int rank)
    {
        rankFrontLabel.text = string.Empty;
        rankBackLabel.applyGradient = false;
        rankBackLabel.color = Variable.GetColor(253,204,137);
        rankBackLabel.width = 40;
        if (rank == 0) 
        {
            rankBackLabel.text = "-";            
        }
        else if (rank == 1)
        {
            rankFrontLabel.gradientBottom = Variable.GetColor(216,127,38);
            rankBackLabel.applyGradient = true;
            rankBackLabel.color = Variable.GetColor(255, 255, 255);
            rankBackLabel.gradientBottom = Variable.GetColor(216,127,38);
            rankFrontLabel.text = "1";
            rankBackLabel.text = Util.GetOrdinal(rank);
        }
        else if (rank == 2)
        {
            rankFrontLabel.gradientBottom = Variable.GetColor(186, 186, 186);
            rankBackLabel.applyGradient = true;
            rankBackLabel.color = Variable.GetColor(255, 255, 255);
            rankBackLabel.gradientBottom = Variable.GetColor(186, 186, 186);
            rankFrontLabel.text = "2";
            rankBackLabel.text = Util.GetOrdinal(rank);
        }
        else if(rank == 3)
        {
            rankFrontLabel.gradientBottom = Variable.GetColor(57,132,255);
            rankBackLabel.applyGradient = true;
            rankBackLabel.color = Variable.GetColor(255, 255, 255);
            rankBackLabel.gradientBottom = Variable.GetColor(57,132,255);
            rankFrontLabel.text = "3";
            rankBackLabel.text = Util.GetOrdinal(rank);
        }
        else
        {
            // Ranks above 3 join the number and Util.GetOrdinal's suffix in the back label, which
            // is widened from 40 to 80 to fit them.
            rankBackLabel.text = rank.ToString() + Util.GetOrdinal(rank);
            rankBackLabel.width = 80;
        }

        
    }

    public void SelectVisit()
    {
        Singleton<GameManager>.instance.UIManager.ShowUserSummaryPanel(item.uid);
    }

}
