/*
 * Builds a stage's recommendation panel with two columns, tanker and dealer. Init stores the stage
 * row and calls Show. For each column, Show picks an attribute from the stage's link monsters with
 * GetAttribute, maps it through Util.GetStrongAttribute, and fills that column's colours, icon,
 * texts and a grid of character cards. The chosen attributes stay in tankerAttribute and
 * dealerAttribute, and the four Select handlers read them later, so Init must run before any
 * button is used.
 */
using System.Collections.Generic;
using UnityEngine;

public class RecommendCharacterPanel : BasePanel
{
	public UISprite tankerFlag;
	public UISprite tankerAttrigute;
	public UILabel tankerTitle;
	public UISprite tankerDescBack;
	public UILabel tankerDesc;
	
	public UIScrollView tankerScrollView;
	public UIGrid tankerGrid;
	public UILabel tankerRightTitle;
	public UILabel tankerTowerLabel;
	public UILabel tankerGachaLabel;
	
	public UISprite dealerFlag;
	public UISprite dealerAttrigute;
	public UILabel dealerTitle;
	public UISprite dealerDescBack;
	public UILabel dealerDesc;
	
	public UIScrollView dealerScrollView;
	public UIGrid dealerGrid;
	public UILabel dealerRightTitle;
	public UILabel dealerTowerLabel;
	public UILabel dealerGachaLabel;
	
	public GameObject commonCharacterPref;
	
	/// <summary>
	/// Set once in Init. SetTankgerGroup and SetDealerGroup read it again through GetAttribute to
	/// name the stage's own attribute in their description text.
	/// </summary>
	private RowDataContainer.StageInfo.DataSegment stageInfo;
	private ATTRIBUTE tankerAttribute;
	private ATTRIBUTE dealerAttribute;

	public override void Init(UI_PANEL panel, object data)
	{
		base.Init (panel, data);
		// data must be a stage info segment, because any other type makes this cast throw.
		stageInfo = (RowDataContainer.StageInfo.DataSegment)data;
		Show();
	}
	private void Show()
	{
		// Each column receives the strong attribute, not the stage's own one, and that strong
		// attribute drives every card and label in the column.
		SetTankgerGroup (Util.GetStrongAttribute(GetAttribute(1, stageInfo)));
		SetDealerGroup (Util.GetStrongAttribute(GetAttribute(2, stageInfo)));
		
		
	}
	
	/// <summary>
	/// Walks the stage's links in table order and returns the attribute of the first monster that
	/// passes both filters. For typeClass 2 only links with ColumnDistance 8 count; for typeClass 1
	/// only links with any other distance count. Monsters with attribute 5 or 6 are skipped in both
	/// cases. An empty link list, no match or any other typeClass returns LIGHT. Example: links
	/// with distances [3, 8] and attributes [6, 2] give LIGHT for typeClass 1, because the first
	/// link is skipped for attribute 6 and the second has distance 8.
	/// </summary>
	private ATTRIBUTE GetAttribute(int typeClass, RowDataContainer.StageInfo.DataSegment stageInfo)
	{
		ATTRIBUTE attribute = ATTRIBUTE.LIGHT;
		RowDataContainer.LinkInfo.DataSegment[] links = TableManager.GetLinkInfosByStageID(stageInfo.StageID);
		
		foreach(RowDataContainer.LinkInfo.DataSegment link in links)
		{
			// The property is built for every link, even for links the distance check then
			// rejects.
			LDCharacterProperty pawnProperty = new LDCharacterProperty(link.MonsterID);
			if(typeClass == 2)
			{
				if(link.ColumnDistance == 8)
				{
					if(pawnProperty.Attribute != 6 && pawnProperty.Attribute != 5)
					{
						attribute = (ATTRIBUTE)pawnProperty.Attribute;
						return attribute;
					}
				}
			}
			else if(typeClass == 1)
			{
				if(link.ColumnDistance != 8)
				{
					if(pawnProperty.Attribute != 6 && pawnProperty.Attribute != 5)
					{
						attribute = (ATTRIBUTE)pawnProperty.Attribute;
						return attribute;
					}
				}
			}
		}
		
		return attribute;
	}
	
	/// <summary>
	/// Fills the tanker column. The argument is stored for SelectTankerTower and SelectTankerGacha,
	/// and it sets the tint of the flag, title, description backdrop and right title.
	/// </summary>
	private void SetTankgerGroup(ATTRIBUTE attribute)
	{
		tankerAttribute = attribute;
		
		tankerFlag.color = Util.GetAttributeColor(attribute);
		GameManager.instance.UIManager.SetIcon(tankerAttrigute, Util.GetAttributeIconName(attribute));
		
		tankerTitle.text = "(" + TextInterpretor.LDStringParser.Format(TableManager.ParseUICode("Rcm_Character_UI_04", false), new object[]{
			Util.GetAttriduteString(attribute, false)
		}) + ")";
		tankerTitle.color = Util.GetAttributeColor(attribute);

		// Only the RGB of the attribute colour is copied, so the backdrop keeps the alpha set in
		// the scene.
		tankerDescBack.color = Variable.GetColor(Util.GetAttributeColor(attribute).r, Util.GetAttributeColor(attribute).g, Util.GetAttributeColor(attribute).b, tankerDescBack.color.a);
		// The description takes two values: the stage's own tanker attribute, recomputed by
		// GetAttribute(1, …), and the recommended attribute.
		tankerDesc.text = TextInterpretor.LDStringParser.Format(TableManager.ParseUICode("Rcm_Character_UI_07", false), new object[]{
			Util.GetAttriduteString(GetAttribute(1, stageInfo), true),
			Util.GetAttriduteString(attribute, true)
		});
		
		tankerRightTitle.color = Util.GetAttributeColor(attribute);
		
		// The candidates are soul stones of check type 1, and Value1 is used as the character
		// group index. A card is added only when that character's attribute equals the recommended
		// one and its type class is 2.
		RowDataContainer.SoulStone.DataSegment[] soulstones = TableManager.GetSoulStoneByCheckType(1);
		
		foreach(RowDataContainer.SoulStone.DataSegment soulstone in soulstones)
		{
			LDCharacterProperty Property = new LDCharacterProperty(soulstone.Value1, TableManager.GetChar_ListByCharGroupIndex(soulstone.Value1).Start_Grade);
			RowDataContainer.Char_List.DataSegment charInfo = TableManager.GetChar_ListByCharGroupIndex(soulstone.Value1);
			RowDataContainer.Char_Type_ID.DataSegment charTypeInfo = TableManager.GetCharTypeIDByTypeID(charInfo.TypeID);
			
			if(charInfo.Attribute == (int)attribute && charTypeInfo.Type_Class == 2)
			{
				// Cards are added to the grid without removing earlier children, so each call adds
				// a new set of cards.
				GameObject go = NGUITools.AddChild(tankerGrid.gameObject, commonCharacterPref);
				go.transform.localScale = Variable.GetVector3(0.7f, 0.7f, 0.7f);
				// Pressing a card is routed to the card's own CharInfoOnPress handler.
				UIEventListener.Get(go).onPress = go.GetComponent<Common_Character>().CharInfoOnPress;
				
				LD.Character character = GameManager.instance.NetdataManager.GetCharacter(soulstone.Value1);
				// Characters that are not owned, or are at level 0, are drawn from table data
				// alone and show the label group with the Spirit_UI_16 text.
				if(character == null || character.level == 0)
				{
					go.GetComponent<Common_Character>().SetAttribute_Grade_BotInfo(Property, null);
					go.GetComponent<Common_Character>().LabelGroup.SetActive(true);
					go.GetComponent<Common_Character>().LabelGroupLabel.text = TableManager.ParseUICode("Spirit_UI_16", true);
				}
				else
				{
					go.GetComponent<Common_Character>().SetAttribute_Grade_BotInfo(Property, character);
				}
			}
		}
		
		// Runs after every card is added, so the grid lays out the full set and the scroll view
		// starts from its reset position.
		tankerScrollView.ResetPosition();
		tankerGrid.Reposition();
		
		tankerRightTitle.text = TextInterpretor.LDStringParser.Format(TableManager.ParseUICode("Rcm_Character_UI_04", false), new object[]{
			Util.GetAttriduteString(attribute, false)
		});
		tankerTowerLabel.text = TextInterpretor.LDStringParser.Format(TableManager.ParseUICode("Rcm_Character_UI_09", false), new object[]{
			Util.GetAttriduteString(attribute, false)
		});
		tankerGachaLabel.text = TextInterpretor.LDStringParser.Format(TableManager.ParseUICode("Rcm_Character_UI_10", false), new object[]{
			Util.GetAttriduteString(attribute, false)
		});
	}
	
	/// <summary>
	/// Mirrors SetTankgerGroup for the dealer column, with UI codes 05 and 08, GetAttribute(2, …)
	/// and cards of type class 1.
	/// </summary>
	private void SetDealerGroup(ATTRIBUTE attribute)
	{
		dealerAttribute = attribute;
		dealerFlag.color = Util.GetAttributeColor(attribute);
		GameManager.instance.UIManager.SetIcon(dealerAttrigute, Util.GetAttributeIconName(attribute));
		
		dealerTitle.text = "(" + TextInterpretor.LDStringParser.Format(TableManager.ParseUICode("Rcm_Character_UI_05", false), new object[]{
			Util.GetAttriduteString(attribute, false)
		}) + ")";
		dealerTitle.color = Util.GetAttributeColor(attribute);
		
		dealerDescBack.color = Variable.GetColor(Util.GetAttributeColor(attribute).r, Util.GetAttributeColor(attribute).g, Util.GetAttributeColor(attribute).b, tankerDescBack.color.a);
		dealerDesc.text = TextInterpretor.LDStringParser.Format(TableManager.ParseUICode("Rcm_Character_UI_08", false), new object[]{
			Util.GetAttriduteString(GetAttribute(2, stageInfo), true),
			Util.GetAttriduteString(attribute, true)
		});
		
		dealerRightTitle.color = Util.GetAttributeColor(attribute);
		
		RowDataContainer.SoulStone.DataSegment[] soulstones = TableManager.GetSoulStoneByCheckType(1);
		
		foreach(RowDataContainer.SoulStone.DataSegment soulstone in soulstones)
		{
			LDCharacterProperty Property = new LDCharacterProperty(soulstone.Value1, TableManager.GetChar_ListByCharGroupIndex(soulstone.Value1).Start_Grade);
			RowDataContainer.Char_List.DataSegment charInfo = TableManager.GetChar_ListByCharGroupIndex(soulstone.Value1);
			RowDataContainer.Char_Type_ID.DataSegment charTypeInfo = TableManager.GetCharTypeIDByTypeID(charInfo.TypeID);
			
			if(charInfo.Attribute == (int)attribute && charTypeInfo.Type_Class == 1)
			{
				GameObject go = NGUITools.AddChild(dealerGrid.gameObject, commonCharacterPref);
				go.transform.localScale = Variable.GetVector3(0.7f, 0.7f, 0.7f);
				UIEventListener.Get(go).onPress = go.GetComponent<Common_Character>().CharInfoOnPress;
				
				LD.Character character = GameManager.instance.NetdataManager.GetCharacter(soulstone.Value1);
				if(character == null || character.level == 0)
				{
					go.GetComponent<Common_Character>().SetAttribute_Grade_BotInfo(Property, null);
					go.GetComponent<Common_Character>().LabelGroup.SetActive(true);
					go.GetComponent<Common_Character>().LabelGroupLabel.text = TableManager.ParseUICode("Spirit_UI_16", true);
				}
				else
				{
					go.GetComponent<Common_Character>().SetAttribute_Grade_BotInfo(Property, character);
				}
			}
		}
		
		dealerScrollView.ResetPosition();
		dealerGrid.Reposition();
		
		dealerRightTitle.text = TextInterpretor.LDStringParser.Format(TableManager.ParseUICode("Rcm_Character_UI_05", false), new object[]{
			Util.GetAttriduteString(attribute, false)
		});
		dealerTowerLabel.text = TextInterpretor.LDStringParser.Format(TableManager.ParseUICode("Rcm_Character_UI_09", false), new object[]{
			Util.GetAttriduteString(attribute, false)
		});
		dealerGachaLabel.text = TextInterpretor.LDStringParser.Format(TableManager.ParseUICode("Rcm_Character_UI_10", false), new object[]{
			Util.GetAttriduteString(attribute, false)
		});
	}
	
	/// <summary>
	/// Does nothing unless the tanker attribute is in today's daily stage attribute list. Otherwise
	/// it stores the attribute in GamedataManager and then opens the tower panel.
	/// </summary>
	public void SelectTankerTower()
	{
		List<int> attributes = Util.GetDailyStageAttributeList();
		
		if(attributes.Contains((int)tankerAttribute))
		{
			GameManager.instance.GamedataManager.SetSelectTowerAttribute((int)tankerAttribute);
			GameManager.instance.UIManager.ShowPanel(UI_PANEL.HEROES_TOWER_PANEL);
		}
	}
	
	public void SelectTankerGacha()
	{
		// 8 is the default for any attribute without a case below, and the index is passed as data
		// to the lucky box panel. Example: FIRE sends 43 and LIGHT sends 8.
		int selectedIndex = 8;
		
		switch(tankerAttribute)
		{
		case ATTRIBUTE.EARTH:
			selectedIndex = 41;
			break;
		case ATTRIBUTE.AQUA:
			selectedIndex = 42;
			break;
		case ATTRIBUTE.FIRE:
			selectedIndex = 43;
			break;
		case ATTRIBUTE.WIND:
			selectedIndex = 44;
			break;
		}
		
		GameManager.instance.UIManager.ShowPanel(UI_PANEL.LUCKY_BOX_PANEL, selectedIndex);
	}
	
	/// <summary>
	/// Same check as SelectTankerTower, using the dealer attribute.
	/// </summary>
	public void SelectDealerTower()
	{
		List<int> attributes = Util.GetDailyStageAttributeList();
		
		if(attributes.Contains((int)dealerAttribute))
		{
			GameManager.instance.GamedataManager.SetSelectTowerAttribute((int)dealerAttribute);
			GameManager.instance.UIManager.ShowPanel(UI_PANEL.HEROES_TOWER_PANEL);
		}
	}
	
	/// <summary>
	/// Same mapping as SelectTankerGacha, applied to the dealer attribute.
	/// </summary>
	public void SelectDealerGacha()
	{
		int selectedIndex = 8;
		
		switch(dealerAttribute)
		{
		case ATTRIBUTE.EARTH:
			selectedIndex = 41;
			break;
		case ATTRIBUTE.AQUA:
			selectedIndex = 42;
			break;
		case ATTRIBUTE.FIRE:
			selectedIndex = 43;
			break;
		case ATTRIBUTE.WIND:
			selectedIndex = 44;
			break;
		}
		
		GameManager.instance.UIManager.ShowPanel(UI_PANEL.LUCKY_BOX_PANEL, selectedIndex);
	}
}
