/*
 * Shows the outcome of a gain-exp response in a popup. TrainingResultPanel receives the character
 * dictionary from the training panel, adds one TrainingResultListItem per character and a count
 * line. On destroy it makes the training panel play its slot upgrade animations.
 */
using UnityEngine;
using System.Collections.Generic;
using LitJson;
using System.Collections.Generic;

public class TrainingResultListItem: MonoBehaviour {

	public UISprite		characterIcon;
	public GameObject	levelUpSprite;
	public UILabel		characterNameLabel;
	public UILabel		expLabel;
	public UILabel		levelLabel;
	public GameObject	levelMaxLabel;	


	void Init()
	{
		levelUpSprite.SetActive(false);
		levelMaxLabel.SetActive(false);
	}

	/// <summary>
	/// Hides both markers first, because the item is set up from a fresh state. charInfo supplies
	/// the stored level, compared with the acked level to show the level-up sprite and the
	/// old-to-new label.
	/// </summary>
	public void	Set(LD.EFTrainGainExp.Ack.Character	charData)
	{
		Init();
		
		LD.Character	charInfo = Singleton<GameManager>.instance.NetdataManager.GetCharacter(charData.charGrp);
		LDCharacterProperty ldCharacterProperty = new LDCharacterProperty(charInfo.charGrp, charInfo.grade);

		Singleton<GameManager>.instance.UIManager.SetIcon(characterIcon, ldCharacterProperty.CharacterIcon_Sq);
		characterNameLabel.text = Util.GetCharacterName(ldCharacterProperty);
		expLabel.text = TextInterpretor.LDStringParser.Format(TableManager.ParseUICode("Training_UI_23"), charData.gainExp.ToString());
		levelLabel.text = TextInterpretor.LDStringParser.Format(TableManager.ParseUICode("Training_UI_24"), charInfo.level.ToString(), charData.level.ToString());

		// Level UP 처리
		if (charData.level != charInfo.level)
			levelUpSprite.SetActive(true);

		RowDataContainer.Char_EXP.DataSegment	charExpData = TableManager.GetCharExpData(ldCharacterProperty.EXPGroup, charInfo.level+1);
		// The max label shows when the stored level equals the account level and the exp equals
		// AccEXP of the next level's row.
		if (charInfo.level == Singleton<GameManager>.instance.NetdataManager.GetAccLevel() && charExpData.AccEXP == charInfo.exp)
		{
			levelMaxLabel.SetActive(true);
			levelMaxLabel.GetComponent<UILabel>().text = TableManager.ParseUICode("Training_UI_34", true);
		}
	}
}

public class TrainingResultPanel : BasePanel {
	public GameObject		CharacterPref;
	public GameObject		CharacterListRoot;

	public UILabel descLabel;

	public override void Init(UI_PANEL panel, object data)
	{
		base.Init(panel, data);

		Dictionary<string, LD.EFTrainGainExp.Ack.Character>	dicCharacters = (Dictionary<string, LD.EFTrainGainExp.Ack.Character>)data;

		foreach (LD.EFTrainGainExp.Ack.Character charData in dicCharacters.Values)
		{
			GameObject	trainingResult = NGUITools.AddChild(CharacterListRoot, CharacterPref);
			trainingResult.GetComponent<TrainingResultListItem>().Set(charData);
		}
		descLabel.text = TextInterpretor.LDStringParser.Format(TableManager.ParseUICode("Training_UI_38", true), dicCharacters.Count.ToString());
	}

	
	public override void OnEscape()
	{
		CloseClick();
	}

	public override void Destroy()
	{
		base.Destroy();

		// Skips the callback when no GameManager singleton exists.
		if (!Singleton<GameManager>.HasReferences())
			return;

		GameObject	trainingObj = Singleton<GameManager>.instance.UIManager.GetPanel(UI_PANEL.TRAINING_PANEL);

		if (trainingObj != null)
			trainingObj.GetComponent<TrainingPanel_N>().StartUpgradeAni();
	}
}
