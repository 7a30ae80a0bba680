/*
 * Fills a popup that describes a character given as an event reward. Init takes the reward from
 * its data argument, and ShowPanel writes the reward name, attendance day, icon and count. It then
 * builds an LDCharacterProperty from the reward value to fill the attribute, hero type, position,
 * explanation and story fields.
 */
using LD;
using UnityEngine;

public class RewardCharacterPopup : BasePanel
{
    public UILabel nameLabel;
    public UILabel dayCountLabel;
    public UISprite iconSprite;
    public UILabel countLabel;
    public UISprite attIconSprite;
    public UILabel attLabel;
    public UISprite heroTypeIconSprite;
    public UILabel heroTypeLabel;
    public UISprite posTypeIconSprite;
    public UILabel posTypeLabel;
    public UILabel explainTitleLabel;
    public UILabel explainLabel;
    public UILabel storyTitleLabel;
    public UILabel storyLabel;

    LD.Event.Reward reward;

    public override void Init(UI_PANEL panel, object data)
    {
        base.Init(panel, data);

        // The data must be an LD.Event.Reward; any other type throws InvalidCastException here,
        // before anything is shown.
        this.reward = (LD.Event.Reward)data;

        ShowPanel();
    }

    public override void OnEscape()
    {
        // Escape goes through CloseClick, while the close button uses SelectClose, which hides the
        // panel by its UI_PANEL id.
        CloseClick();
    }

    public void ShowPanel()
    {
        nameLabel.text = Util.GetCurrencyName(reward.type, reward.value);
        dayCountLabel.text = TextInterpretor.LDStringParser.Format(TableManager.ParseUICode( "Event_UI_19", false ), new object[] { Singleton<GameManager>.instance.EventManager.GetAttendanceRewardDay(this.reward).ToString() });
        Singleton<GameManager>.instance.UIManager.SetIcon(iconSprite, Util.GetCurrencyIconSpriteName(reward.type, reward.value));
        // Passing 0 as the value gives the bare currency name, followed by the count and a UI
        // suffix.
        countLabel.text = Util.GetCurrencyName(reward.type, 0) + " " + reward.count.ToString() + TableManager.ParseUICode( "Event_UI_20" );

        // reward.value serves as the character key here, the same value used above for the name
        // and the icon.
        LDCharacterProperty property = new LDCharacterProperty(reward.value);

        Singleton<GameManager>.instance.UIManager.SetIcon(attIconSprite, Util.GetAttributeIconName((ATTRIBUTE)property.Attribute));
        attLabel.text = Util.GetAttriduteString((ATTRIBUTE)property.Attribute);

        Singleton<GameManager>.instance.UIManager.SetIcon(heroTypeIconSprite, Util.GetCharacterTypeIconSpriteName((CHARACTER_TYPE)property.Hero));
        heroTypeLabel.text = Util.GetCharacterTypeString((CHARACTER_TYPE)property.Hero);

        Singleton<GameManager>.instance.UIManager.SetIcon(posTypeIconSprite, Util.GetPositionIconSpriteName((CHARACTER_POSITION)property.Position));
        posTypeLabel.text = Util.GetPositionString((CHARACTER_POSITION)property.Position);

        explainTitleLabel.text = TableManager.ParseUICode("Shop_UI_49");
        explainLabel.text = property.Type_Explain;
        storyTitleLabel.text = TableManager.ParseUICode( "Common_UI_16" );
        storyLabel.text = property.Character_Story;
    }

    public void SelectClose()
    {
        Singleton<GameManager>.instance.UIManager.HidePanel(UI_PANEL.REWARD_CHARACTER_POPUP);
    }
}
