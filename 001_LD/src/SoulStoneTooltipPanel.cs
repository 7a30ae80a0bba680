/*
 * Fills a tooltip for a character's soul-stone currency from an object[] whose element 0 is the
 * currency type and element 2 is the character index. It sets the name and icon, the attribute,
 * hero type, position and range icons with their labels, the explanation and story texts, and the
 * grade. It also shows progress toward the soul stones needed for the next grade. The close
 * button, the outline and escape all close the panel.
 */
using UnityEngine;

public class SoulStoneTooltipPanel : BasePanel
{
	public GameObject closeButton;
	public GameObject outlineButton;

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

	public override void Init (UI_PANEL panel, object data)
	{
		base.Init (panel, data);
 
		object[] objData = data as object[];
		// Element 1 of the array is not read here.
		int currencyType = (int)objData[0];
		int charIndex = (int)objData[2];

		nameLabel.text = Util.GetCurrencyName(currencyType, charIndex);
		Singleton<GameManager>.instance.UIManager.SetIcon(iconSprite, Util.GetCurrencyIconSpriteName(currencyType, charIndex, false));
		
		LDCharacterProperty charData = new LDCharacterProperty (charIndex);
		Singleton<GameManager>.instance.UIManager.SetIcon(attIconSprite, Util.GetAttributeIconName((ATTRIBUTE)charData.Attribute));
		attLabel.text = Util.GetAttriduteString((ATTRIBUTE)charData.Attribute);
		Singleton<GameManager>.instance.UIManager.SetIcon(heroTypeIconSprite, Util.GetCharacterTypeIconSpriteName((CHARACTER_TYPE)charData.Hero));
		heroTypeLabel.text = Util.GetCharacterTypeString((CHARACTER_TYPE)charData.Hero);
		Singleton<GameManager>.instance.UIManager.SetIcon(posTypeIconSprite, Util.GetPositionIconSpriteName((CHARACTER_POSITION)charData.Position));
		posTypeLabel.text = Util.GetPositionString((CHARACTER_POSITION)charData.Position);
		Singleton<GameManager>.instance.UIManager.SetIcon(rangeTypeIconSprite, Util.GetCharacterRangeTypeSpriteName(charData.TypeID));
		rangeTypeLabel.text = Util.GetCharacterRangeTypeString(charData.TypeID);

		explainTitleLabel.text = TableManager.ParseUICode("Shop_UI_49");
		explainLabel.text = charData.Type_Explain;
		storyTitleLabel.text = TableManager.ParseUICode("Common_UI_16");
        
        storyLabel.text = charData.Character_Story;

		// The player's own character record for the evolution group is passed to
		// GetDefaultCharacterInfo, and the grade and soul stones below come from its result.
		LD.Character charInfo = Util.GetDefaultCharacterInfo (charData.Evolution_Group_Index, Singleton<GameManager>.instance.NetdataManager.GetCharacter (charData.Evolution_Group_Index));
		int curGrade = charInfo.grade;
		int nextGrade = charInfo.grade + 1;
		
		// Grade 0 switches to the table's start grade. Next grade then equals that start grade, so
		// the bar measures the stones needed for it instead of the grade after it.
		if (curGrade == 0) {
			curGrade = TableManager.GetChar_ListByCharGroupIndex (charInfo.charGrp).Start_Grade;
			nextGrade = curGrade;
		}
		grade.SetGrade (curGrade, 1, false);

		int maxSoulStoneCount = TableManager.GetSoulStoneCount (charData.Evolution_Group_Index, nextGrade);
		// This is the ratio of held stones to needed stones; for example, 15 of 30 gives 0.5.
		soulStoneProgressBar.value = (float)charInfo.soulStone / (float)maxSoulStoneCount;
		// At the maximum grade the text shows the held count followed by the Hero_UI_82 text
		// instead of a needed amount.
		if (curGrade == TableManager.GetCharMaxGrade (charData.Evolution_Group_Index)) {
			soulStoneValue.text = charInfo.soulStone.ToString () + " / " + TableManager.ParseUICode("Hero_UI_82");
		} else {
            // The custom format " / 0" prints the literal " / " before the number, so 12 held of
            // 30 needed reads "12 / 30".
            soulStoneValue.text = charInfo.soulStone + maxSoulStoneCount.ToString(" / 0");
		}

		UIEventListener.Get (closeButton).onClick = delegate(GameObject go) {
			CloseClick();
		};
		
		UIEventListener.Get (outlineButton).onClick = delegate(GameObject go) {
			CloseClick();
		};
	}

	public override void OnEscape ()
	{
		CloseClick();
	}
}
