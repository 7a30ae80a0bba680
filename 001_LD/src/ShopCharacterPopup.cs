/*
 * Fills a popup for a character sold in the shop from a server goods entry: name, icon, attribute,
 * hero, position and range type, description, story and price. It also shows the player's soul
 * stone progress toward the next grade, read from the character stored for the character's
 * evolution group.
 */
using UnityEngine;
using LD;
using TextInterpretor;

public class ShopCharacterPopup : ShopBasePopup
{
	public UILabel nameLabel;
	public UISprite iconSprite;
	public UISprite attIconSprite;
	public UILabel attLabel;
	public UISprite heroTypeIconSprite;
	public UILabel heroTypeLabel;
	public UISprite posTypeIconSprite;
	public UILabel posTypeLabel;
	public UISprite rangeTypeIconSprite;
	public UILabel rangeTypeLabel;
	public LDGrade grade;
	public UILabel soulStoneValue;
	public UIProgressBar soulStoneProgressBar;
	public UILabel explainTitleLabel;
	public UILabel explainLabel;
	public UILabel storyTitleLabel;
	public UILabel storyLabel;
	public UILabel buyCountLabel;
	public UISprite currencyIconSprite;
	public UILabel currencyCountLabel;

	public override void SetShopItemPopup(EFShopGetGoods.Ack.Goods goodsInfo)
	{
		base.SetShopItemPopup(goodsInfo);

		// The entry's value is the character id and is used for the name, the icon and the
		// character properties.
		nameLabel.text = Util.GetCurrencyName(goodsInfo.type, goodsInfo.value);

		GameManager.instance.UIManager.SetIcon(iconSprite, Util.GetCurrencyIconSpriteName(goodsInfo.type, goodsInfo.value, false));

		LDCharacterProperty chProperty = new LDCharacterProperty(goodsInfo.value);

		GameManager.instance.UIManager.SetIcon(attIconSprite, Util.GetAttributeIconName((ATTRIBUTE)chProperty.Attribute));
		attLabel.text = Util.GetAttriduteString((ATTRIBUTE)chProperty.Attribute, false);

		GameManager.instance.UIManager.SetIcon(heroTypeIconSprite, Util.GetCharacterTypeIconSpriteName((CHARACTER_TYPE)chProperty.Hero));
		heroTypeLabel.text = Util.GetCharacterTypeString((CHARACTER_TYPE)chProperty.Hero);

		GameManager.instance.UIManager.SetIcon(posTypeIconSprite, Util.GetPositionIconSpriteName((CHARACTER_POSITION)chProperty.Position));
		posTypeLabel.text = Util.GetPositionString((CHARACTER_POSITION)chProperty.Position);

		GameManager.instance.UIManager.SetIcon(rangeTypeIconSprite, Util.GetCharacterRangeTypeSpriteName(chProperty.TypeID));
		rangeTypeLabel.text = Util.GetCharacterRangeTypeString(chProperty.TypeID);

		explainTitleLabel.text = TableManager.ParseUICode("Shop_UI_49", true);
		explainLabel.text = chProperty.Type_Explain;

		storyTitleLabel.text = TableManager.ParseUICode("Common_UI_16", true);
		storyLabel.text = chProperty.Character_Story;

		// The player's stored character for this evolution group is passed in, so grade and soul
		// stones reflect what the player holds.
		LD.Character chInfo = Util.GetDefaultCharacterInfo(chProperty.Evolution_Group_Index, GameManager.instance.NetdataManager.GetCharacter(chProperty.Evolution_Group_Index));

		int beforeGrade = chInfo.grade;
		int nextGrade = chInfo.grade + 1;

		// A grade of 0 is replaced by the start grade of the character group, and progress is
		// measured toward that same grade rather than the one above it.
		if (beforeGrade == 0)
		{
			beforeGrade = TableManager.GetChar_ListByCharGroupIndex(chInfo.charGrp).Start_Grade;
			nextGrade = beforeGrade;
		}

		// For example, grade 3 shows 3 and measures soul stones against the count needed for grade
		// 4.
		grade.SetGrade(beforeGrade, 1);

		int soulStoneRequire = TableManager.GetSoulStoneCount(chProperty.Evolution_Group_Index, nextGrade);

		// The bar fills by the share of required soul stones already held, for example 30 of 60
		// gives 0.5.
		soulStoneProgressBar.value = chInfo.soulStone / (float)soulStoneRequire;

		int maxGrade = TableManager.GetCharMaxGrade(chProperty.Evolution_Group_Index);

		// At the maximum grade the required count is replaced by a text from the UI table, though
		// the bar still uses the requirement computed above.
		if (beforeGrade == maxGrade)
		{
			soulStoneValue.text = chInfo.soulStone.ToString() + " / " + TableManager.ParseUICode("Hero_UI_82", true);
		}
		else
		{
			soulStoneValue.text = chInfo.soulStone.ToString() + " / " + soulStoneRequire.ToString();
		}

		buyCountLabel.text = LDStringParser.Format(TableManager.ParseUICode("Shop_UI_53"), goodsInfo.count.ToString());

		GameManager.instance.UIManager.SetIcon(currencyIconSprite, Util.GetCurrencyIconSpriteName(goodsInfo.currency, 0, false));
		GameManager.instance.UIManager.SetCurrencyCountLabel(currencyCountLabel, goodsInfo.currency, goodsInfo.price);
	}
}
