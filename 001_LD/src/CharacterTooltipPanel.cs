/*
 * Fills a read-only tooltip that describes one character. Init expects data as an object array
 * holding the character's group and index as ints, and builds the character property from them. It
 * then sets the name and square icon, the attribute, hero type, position and range type icons with
 * their labels, and the type description under a title read from the UI text table. Nothing
 * changes after Init, and Escape closes the panel.
 */
using UnityEngine;

public class CharacterTooltipPanel : BasePanel {
    public UILabel nameLabel;

    public UISprite charIconSprite;
    public UISprite attIconSprite;
    public UILabel attLabel;

    public UISprite heroTypeIconSprite;
    public UILabel heroTypeLabel;

    public UISprite posTypeIconSprite;
    public UILabel posTypeLabel;

    public UISprite rangeTypeIconSprite;
    public UILabel rangeTypeLabel;

    public UILabel descTitleLabel;
    public UILabel descLabel;

    public GameObject backColliderButton;

    public override void Init(UI_PANEL panel, object data) {
        base.Init(panel, data);
        object[] param = data as object[];

        int group = (int)param[0];
        int index = (int)param[1];

        LDCharacterProperty prop = new LDCharacterProperty(group, index);

        nameLabel.text = Util.GetCharacterName(prop);
        Singleton<GameManager>.instance.UIManager.SetIcon(charIconSprite, prop.CharacterIcon_Sq);

        Singleton<GameManager>.instance.UIManager.SetIcon(attIconSprite, Util.GetAttributeIconName((ATTRIBUTE)prop.Attribute));
        attLabel.text = Util.GetAttriduteString((ATTRIBUTE)prop.Attribute);

        Singleton<GameManager>.instance.UIManager.SetIcon(heroTypeIconSprite, Util.GetCharacterTypeIconSpriteName((CHARACTER_TYPE)prop.Hero));
        heroTypeLabel.text = Util.GetCharacterTypeString((CHARACTER_TYPE)prop.Hero);

        Singleton<GameManager>.instance.UIManager.SetIcon(posTypeIconSprite, Util.GetPositionIconSpriteName((CHARACTER_POSITION)prop.Position));
        posTypeLabel.text = Util.GetPositionString((CHARACTER_POSITION)prop.Position);

        Singleton<GameManager>.instance.UIManager.SetIcon(rangeTypeIconSprite, Util.GetCharacterRangeTypeSpriteName(prop.TypeID));
        rangeTypeLabel.text = Util.GetCharacterRangeTypeString(prop.TypeID);

        descLabel.text = prop.Type_Explain;
        
        descTitleLabel.text = TableManager.ParseUICode("Spirit_UI_13");
    }

    public override void OnEscape() {
        CloseClick();
    }
}
