using UnityEngine;

/// <summary>
/// A visited player's hero (UI/Visit/VisitCharacterDetailPanel, opened from VisitCharacterListPanel with his
/// LD.Character): its name and level, and the hero's support board.
/// </summary>
public class VisitCharacterDetailPanel : BasePanel
{
	public UILabel CharacterName;

	private LDCharacterProperty charData;

	public override void Init(UI_PANEL panel, object data)
	{
		base.Init(panel, data);

		LD.Character character = (LD.Character)data;
		charData = new LDCharacterProperty(character.charGrp, character.grade);
		CharacterName.text = Util.GetCharacterName(charData) + " " + TableManager.ParseUICode("Acc_Level_Up_3") + character.level;
	}

	public void SelectSupportBoard()
	{
		Singleton<GameManager>.instance.UIManager.ShowPanel(UI_PANEL.SUPPORT_BOARD_PANEL, charData);
	}

	public override void OnEscape()
	{
		CloseClick();
	}
}
