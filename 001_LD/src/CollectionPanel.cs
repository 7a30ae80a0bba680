using UnityEngine;

/// <summary>
/// The collection (UI/Collection/CollectionPanel, opened from the lobby with its tab index; tab 0: the heroes): every
/// hero of the game (the soul stone rows of check type 1, as the hero list builds them), owned or not, at its grade;
/// a hero opens its detail.
/// </summary>
public class CollectionPanel : BasePanel
{
	public UIGrid listGrid;
	public GameObject characterPref;

	public override void Init(UI_PANEL panel, object data)
	{
		base.Init(panel, data);

		NGUITools.RemoveAllChild(listGrid.gameObject);
		if ((int)data != 0)
			return;

		foreach (RowDataContainer.SoulStone.DataSegment soulStone in TableManager.GetSoulStoneByCheckType(1))
		{
			LD.Character hero = Singleton<GameManager>.instance.NetdataManager.GetCharacter(soulStone.Value1);
			int grade = hero == null || hero.grade == 0 ? TableManager.GetChar_ListByCharGroupIndex(soulStone.Value1).Start_Grade : hero.grade;
			GameObject card = NGUITools.AddChild(listGrid.gameObject, characterPref);
			card.GetComponent<Common_CharacterSimple>().SetData(new LDCharacterProperty(soulStone.Value1, grade));
			UIEventListener.Get(card).onClick = SelectCharacter;
		}
		listGrid.Reposition();
	}

	void SelectCharacter(GameObject card)
	{
		Singleton<GameManager>.instance.UIManager.ShowPanel(UI_PANEL.COLLECTION_DETAIL_PANEL, card.GetComponent<Common_CharacterSimple>().CharTableData);
	}

	public override void OnEscape()
	{
		BackClick();
	}
}
