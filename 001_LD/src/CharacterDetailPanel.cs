/*
 * Shows one hero's detail screen and switches its left, center and right sub-panels between five
 * tabs. Init collects the evolution-group ids of owned heroes (grade above 0) into
 * CharacterInfoList, which the arrow buttons cycle through. SetData(object) turns the many payload
 * shapes into CharData and CharInfo, then the typed SetData picks the sub-panels for CurrentType.
 * The static LastCharacterInfo lets a later SetData(null) reopen the last hero shown. Hide
 * rewrites the stored page data so the panel reopens on the skill tab or the level tab.
 */
using LD;
using RowDataContainer;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class CharacterDetailPanel : BasePanel
{
	/// <summary>
	/// Each value selects one branch of the switch in the typed SetData, which decides which
	/// sub-panels are active.
	/// </summary>
	public enum CharacterDetailPanelType
	{
		LevelInfo,
		SkillInfo,
		EvolutionInfo,
		SoulStoneSearch,
		SettingSpirit
	}

	/// <summary>
	/// Left and center hero view; its isLoadDone flag gates both arrow handlers, and its
	/// ChangeInfoButton holds the "NewObject" child used for flashing.
	/// </summary>
	public CharacterDetailBasic Basic;

	public CharacterDetailEvolution EvolutionObject;

	public CharacterDetailEquipmentList EquipmentList;

	public CharacterDetailSkillList SkillList;

	public CharacterDetailLevelInfo LevelInfo;

	public CharacterDetailEquipment Equipment;

	public CharacterDetailSkillInfo SkillInfo;

	public CharacterDetailSoulStoneSearch SoulStoneSearch;

	public CharacterDetailSettingSpirit SettingSpirit;

	public GameObject LeftArrow;

	public GameObject RightArrow;

	public CharacterDetailPanelType CurrentType;

	public LDCharacterProperty CharData;

	public LD.Character CharInfo;

	/// <summary>
	/// True only when CharInfo is non-null with a nonzero grade; only SetData(object) sets it.
	/// </summary>
	public bool IsSummon;

	/// <summary>
	/// Static, so it outlives this panel instance; the LevelInfo branch of SetData sets it to null
	/// before the flashing is reset and checked again.
	/// </summary>
	public static GameObject arlamNewObject;

	/// <summary>
	/// Static fallback for SetData(object) when it is given null data.
	/// </summary>
	public static LD.Character LastCharacterInfo = null;

	/// <summary>
	/// Evolution-group ids of owned heroes, in the order of
	/// CharacterListPanel.CurrentCharacterInfoList; both arrows step through it and it decides
	/// whether they show.
	/// </summary>
	public List<int> CharacterInfoList = new List<int>();

	/// <summary>
	/// Lets SetRightSkillInfo skip the skill animation on its first call only; once set it stays
	/// true.
	/// </summary>
	public bool bFirstSetData;

	public override void Init(UI_PANEL panel, object data)
	{
		base.Init(panel, data);
		// The UI-group notice goes out before the list is built and the data is set.
		Singleton<GameManager>.instance.AppStateManager.GetAppStateBase().Notify("SetUIGroup");
		foreach (LDCharacterProperty item in CharacterListPanel.CurrentCharacterInfoList)
		{
			if (item != null)
			{
				LD.Character character = Singleton<GameManager>.instance.NetdataManager.GetCharacter(item.Evolution_Group_Index);
				// Only heroes with a record and a grade above 0 join the arrow cycle; unowned
				// heroes are left out.
				if (character != null && character.grade > 0)
				{
					CharacterInfoList.Add(character.charGrp);
				}
			}
		}
		Singleton<GameManager>.instance.GamedataManager.GetGameData().materialData = null;
		// SetData runs last because its arrow check reads the CharacterInfoList built above.
		SetData(data);
	}

	/// <summary>
	/// Takes a Character, an LDCharacterProperty, an evolution Ack, or an object[] of {hero, tab,
	/// extra parameters…}. Each type check uses exact GetType, so subclasses match no branch, and
	/// CharData and CharInfo then keep their previous values.
	/// </summary>
	public void SetData(object data)
	{
		CharacterDetailPanelType type = CharacterDetailPanelType.LevelInfo;
		List<object> list = new List<object>();
		if (data == null)
		{
			data = LastCharacterInfo;
		}
		if (data.GetType() == typeof(LD.Character))
		{
			CharInfo = (LD.Character)data;
			CharData = new LDCharacterProperty(CharInfo.charGrp, CharInfo.grade);
		}
		else if (data.GetType() == typeof(LDCharacterProperty))
		{
			CharData = (LDCharacterProperty)data;
			CharInfo = Singleton<GameManager>.instance.NetdataManager.GetCharacter(CharData.Evolution_Group_Index);
		}
		else if (data.GetType() == typeof(LD.EFCharacterEvol.Ack))
		{
			LD.EFCharacterEvol.Ack ack = data as LD.EFCharacterEvol.Ack;
			CharData = new LDCharacterProperty(ack.character.charGrp, ack.character.grade);
			CharInfo = ack.character;
		}
		else if (data is object[])
		{
			object[] array = data as object[];
			// Inside the array, slot 0 takes the same hero shapes as a bare payload, except the
			// Ack.
			if (array.Length > 0 && array[0] != null)
			{
				if (array[0].GetType() == typeof(LD.Character))
				{
					CharInfo = (LD.Character)array[0];
					CharData = new LDCharacterProperty(CharInfo.charGrp, CharInfo.grade);
				}
				else if (array[0].GetType() == typeof(LDCharacterProperty))
				{
					CharData = (LDCharacterProperty)array[0];
					CharInfo = Singleton<GameManager>.instance.NetdataManager.GetCharacter(CharData.Evolution_Group_Index);
				}
			}
			// The tab stays LevelInfo unless slot 1 holds a CharacterDetailPanelType.
			if (array.Length > 1 && array[1] != null && array[1] is CharacterDetailPanelType)
			{
				type = (CharacterDetailPanelType)array[1];
			}
			// For {hero, SkillInfo, a, b}, list becomes {a, b}; these reach SetCenterSkillList
			// only on the SkillInfo tab.
			if (array.Length > 2)
			{
				for (int i = 2; i < array.Length; i++)
				{
					list.Add(array[i]);
				}
			}
		}
		if (CharInfo == null || CharInfo.grade == 0)
		{
			IsSummon = false;
		}
		else
		{
			IsSummon = true;
		}
		SetData(CharData, CharInfo, type, list.ToArray());
	}

	/// <summary>
	/// Checks for the change panel, stores the state, sets the arrows, then lays out the sub-panels
	/// for the tab. Every tab switch and arrow step goes through here.
	/// </summary>
	public void SetData(LDCharacterProperty charData, LD.Character charInfo, CharacterDetailPanelType type, object[] parameters = null)
	{
		ShowCharChangePanel(charData);
		LastCharacterInfo = charInfo ?? Util.GetDefaultCharacterInfo(charData.Evolution_Group_Index, charInfo);
		CurrentType = type;
		CharData = charData;
		// CharInfo may be null for an unowned hero, so a default record is filled in from the
		// evolution group; LastCharacterInfo keeps the raw value unless it is null.
		CharInfo = Util.GetDefaultCharacterInfo(charData.Evolution_Group_Index, charInfo);
		// The arrows show only when the hero is in the owned cycle list, so an unowned hero shows
		// no arrows.
		bool isInCycleList = false;
		foreach (int charGrp in CharacterInfoList)
		{
			if (charData.Evolution_Group_Index == charGrp)
			{
				isInCycleList = true;
				break;
			}
		}
		LeftArrow.SetActive(isInCycleList);
		RightArrow.SetActive(isInCycleList);
		switch (CurrentType)
		{
		// Flashing is cleared before the sub-panels fill and checked after, because
		// CheckLevelInfoArlam reads EquipmentList.SelectEquipmentItem, which
		// SetCenterEquipmentList sets up.
		case CharacterDetailPanelType.LevelInfo:
			arlamNewObject = null;
			InitLevelInfoArlam();
			SetLeftBasic();
			SetRightLevelInfo();
			SetCenterEquipmentList();
			CheckLevelInfoArlam();
			break;
		case CharacterDetailPanelType.SkillInfo:
			SetLeftBasic();
			SetCenterSkillList(parameters);
			break;
		case CharacterDetailPanelType.EvolutionInfo:
			SetLeftEvolution();
			// The evolution view hides both arrows even for a hero in the cycle list.
			LeftArrow.SetActive(value: false);
			RightArrow.SetActive(value: false);
			break;
		case CharacterDetailPanelType.SoulStoneSearch:
			SetLeftBasic();
			SetRightSoulStoneSearch();
			break;
		case CharacterDetailPanelType.SettingSpirit:
			// Only Basic's left and center parts are hidden. Basic itself, EquipmentList and
			// SkillList keep their previous state.
			GameObjectOnOff(Basic.LeftObject, isOn: false);
			GameObjectOnOff(Basic.CenterObject, isOn: false);
			SetRightSpiritSetting();
			break;
		}
	}

	/// <summary>
	/// Opens the character-change panel on top when the hero's group has a new-label change entry;
	/// the detail panel still fills as normal.
	/// </summary>
	private void ShowCharChangePanel(LDCharacterProperty charData)
	{
		if (Util.CheckCharacterChangeNewLabel(charData.Evolution_Group_Index))
		{
			Singleton<GameManager>.instance.UIManager.ShowPanel(UI_PANEL.CHARACTER_CHANGE_PANEL, TableManager.GetChar_ChangeByEvolution_Group_Index(charData.Evolution_Group_Index));
		}
	}

	/// <summary>
	/// Re-runs the current tab with the stored hero and no extra parameters, so the skill list gets
	/// null.
	/// </summary>
	public void UpdateInfo()
	{
		SetData(CharData, CharInfo, CurrentType);
	}

	public void ChangeType(CharacterDetailPanelType type)
	{
		SetData(CharData, CharInfo, type);
	}

	// The hero part's ChangeInfo button: the skill tab, and from it the level tab again.
	public void ChangeInfoClicked()
	{
		ChangeType(CurrentType == CharacterDetailPanelType.SkillInfo ? CharacterDetailPanelType.LevelInfo : CharacterDetailPanelType.SkillInfo);
	}

	/// <summary>
	/// Moves to the next owned hero without changing the tab; it does nothing until Basic reports
	/// its load is done.
	/// </summary>
	public void RightArrowClicked()
	{
		if (Basic.isLoadDone)
		{
			Singleton<GameManager>.instance.UIManager.RemoveAllCurrencyCountLabel();
			int nextIndex = 0;
			// The loop leaves nextIndex one past the current hero's index, or at Count when the current
			// hero is not in the list; both cases then wrap to index 0.
			for (nextIndex = 0; nextIndex < CharacterInfoList.Count; nextIndex++)
			{
				if (CharacterInfoList[nextIndex] == CharInfo.charGrp)
				{
					nextIndex++;
					break;
				}
			}
			// Wrap from the last owned hero back to the first. With Count 3 and the current hero
			// at index 2, nextIndex becomes 3 and is reset to 0.
			if (CharacterInfoList.Count <= nextIndex)
			{
				nextIndex = 0;
			}
			// The next hero is fetched by its group id, and CharData is rebuilt from that record's
			// group and grade.
			CharInfo = Singleton<GameManager>.instance.NetdataManager.GetCharacter(CharacterInfoList[nextIndex]);
			CharData = new LDCharacterProperty(CharInfo.charGrp, CharInfo.grade);
			// The equipment list's remembered part is cleared only when the level-info sub-panel
			// is showing.
			if (LevelInfo.gameObject.activeSelf)
			{
				CharacterDetailEquipmentList.LastPartsData = null;
			}
			SetData(CharData, CharInfo, CurrentType);
			// The page data becomes the bare LDCharacterProperty, so Hide later finds no object[]
			// and leaves it unchanged.
			Singleton<GameManager>.instance.UIManager.SetPagePanelData(UI_PANEL.CHARACTER_DETAIL_PANEL, CharData);
		}
	}

	/// <summary>
	/// Mirror of RightArrowClicked, stepping back one hero.
	/// </summary>
	public void LeftArrowClicked()
	{
		if (Basic.isLoadDone)
		{
			Singleton<GameManager>.instance.UIManager.RemoveAllCurrencyCountLabel();
			int prevIndex = 0;
			// The loop leaves prevIndex one before the current hero's index; -1 means the current hero
			// was first, so it wraps to the last entry. If the hero is absent, prevIndex ends at Count
			// and the lookup below reads past the list.
			for (prevIndex = 0; prevIndex < CharacterInfoList.Count; prevIndex++)
			{
				if (CharacterInfoList[prevIndex] == CharInfo.charGrp)
				{
					prevIndex--;
					break;
				}
			}
			// With Count 3 and the current hero at index 0, prevIndex becomes -1 and is reset to 2.
			if (prevIndex == -1)
			{
				prevIndex = CharacterInfoList.Count - 1;
			}
			CharInfo = Singleton<GameManager>.instance.NetdataManager.GetCharacter(CharacterInfoList[prevIndex]);
			CharData = new LDCharacterProperty(CharInfo.charGrp, CharInfo.grade);
			if (LevelInfo.gameObject.activeSelf)
			{
				CharacterDetailEquipmentList.LastPartsData = null;
			}
			SetData(CharData, CharInfo, CurrentType);
			Singleton<GameManager>.instance.UIManager.SetPagePanelData(UI_PANEL.CHARACTER_DETAIL_PANEL, CharData);
		}
	}

	private void GameObjectOnOff(MonoBehaviour mono, bool isOn)
	{
		// Uses Unity's overloaded null comparison, so a destroyed component counts as null and is
		// skipped.
		if (null != mono)
		{
			GameObjectOnOff(mono.gameObject, isOn);
		}
	}

	private void GameObjectOnOff(GameObject gob, bool isOn)
	{
		if (null != gob)
		{
			gob.SetActive(isOn);
		}
	}

	/// <summary>
	/// Hides the object after half a second; StopAllCoroutines in SetRightLevelInfo and
	/// SetRightEquipment cancels any pending run.
	/// </summary>
	private IEnumerator delay(GameObject gg)
	{
		yield return new WaitForSeconds(0.5f);
		gg.SetActive(value: false);
	}

	/// <summary>
	/// Shows Basic with its parts and hides EvolutionObject, so the two left views never show
	/// together.
	/// </summary>
	private void SetLeftBasic()
	{
		GameObjectOnOff(Basic, isOn: true);
		GameObjectOnOff(Basic.LeftObject, isOn: true);
		GameObjectOnOff(Basic.CenterObject, isOn: true);
		Basic.SetData(CharData, CharInfo);
		GameObjectOnOff(EvolutionObject, isOn: false);
	}

	/// <summary>
	/// Swaps Basic for the evolution view and clears the equipment list's remembered part.
	/// </summary>
	public void SetLeftEvolution()
	{
		GameObjectOnOff(EvolutionObject, isOn: true);
		EvolutionObject.SetData(CharInfo);
		GameObjectOnOff(Basic, isOn: false);
		CharacterDetailEquipmentList.LastPartsData = null;
	}

	private void SetCenterEquipmentList()
	{
		GameObjectOnOff(EquipmentList, isOn: true);
		EquipmentList.SetData(CharData, CharInfo);
		GameObjectOnOff(SkillList, isOn: false);
	}

	public void InitLevelInfoArlam()
	{
		// Flashing is only managed for accounts below the ITEM_ALARM_FLICKERING_LEVEL table value;
		// at or above it this method does nothing.
		if (Singleton<GameManager>.instance.NetdataManager.GetAccount().level >= TableManager.GetFixCByParameter("ITEM_ALARM_FLICKERING_LEVEL").Value)
		{
			return;
		}
		if (arlamNewObject != null)
		{
			Singleton<GameManager>.instance.UIManager.RemovePointObj(arlamNewObject);
		}
		if (Basic.ChangeInfoButton.transform.FindChild("NewObject") != null)
		{
			Singleton<GameManager>.instance.UIManager.RemovePointObj(Basic.ChangeInfoButton.transform.FindChild("NewObject").gameObject);
		}
	}

	public void CheckLevelInfoArlam()
	{
		// Skips when the account is at or above the level threshold, when the selected equipment's
		// NewObject is already the stored alarm object, or when the equipment view is in LevelUp,
		// Evolution or Make state.
		if (Singleton<GameManager>.instance.NetdataManager.GetAccount().level >= TableManager.GetFixCByParameter("ITEM_ALARM_FLICKERING_LEVEL").Value || (EquipmentList.SelectEquipmentItem != null && arlamNewObject != null && EquipmentList.SelectEquipmentItem.transform.FindChild("NewObject") == arlamNewObject.transform) || CharacterDetailEquipment.CurrentEquipmentInfoState == CharacterDetailEquipment.EquipmentInfoState.LevelUp || CharacterDetailEquipment.CurrentEquipmentInfoState == CharacterDetailEquipment.EquipmentInfoState.Evolution || CharacterDetailEquipment.CurrentEquipmentInfoState == CharacterDetailEquipment.EquipmentInfoState.Make)
		{
			return;
		}
		// The stored alarm object flashes first; the ChangeInfoButton's NewObject flashes only
		// when there is none and the hero has a skill to level.
		if (arlamNewObject != null)
		{
			Singleton<GameManager>.instance.UIManager.AddPointObj(arlamNewObject, 1f, 0f, 0f);
		}
		else if (Util.HasLevelUpSkill(CharInfo) && Basic.ChangeInfoButton.transform.FindChild("NewObject") != null)
		{
			Singleton<GameManager>.instance.UIManager.AddPointObj(Basic.ChangeInfoButton.transform.FindChild("NewObject").gameObject, 1f, 0f, 0f);
		}
	}

	public void ClearEquipmentListSelectItem()
	{
		EquipmentList.CharacterDetailEquipmentClicked(null);
	}

	private void SetCenterSkillList(object[] parameters = null)
	{
		GameObjectOnOff(SkillList, isOn: true);
		SkillList.SetData(CharData, CharInfo, parameters);
		GameObjectOnOff(EquipmentList, isOn: false);
	}

	/// <summary>
	/// Each right-side setter turns on one of the five right sub-panels and turns off the other
	/// four.
	/// </summary>
	public void SetRightLevelInfo()
	{
		StopAllCoroutines();
		GameObjectOnOff(LevelInfo, isOn: true);
		LevelInfo.SetData(CharData, CharInfo);
		GameObjectOnOff(Equipment, isOn: false);
		GameObjectOnOff(SkillInfo, isOn: false);
		GameObjectOnOff(SoulStoneSearch, isOn: false);
		GameObjectOnOff(SettingSpirit, isOn: false);
	}

	public void SetRightEquipment(Char_BasicParts.DataSegment partsData, LD.Character.Equip equipData)
	{
		StopAllCoroutines();
		GameObjectOnOff(Equipment, isOn: true);
		Equipment.SetData(CharData, partsData, equipData);
		GameObjectOnOff(LevelInfo, isOn: false);
		GameObjectOnOff(SkillInfo, isOn: false);
		GameObjectOnOff(SoulStoneSearch, isOn: false);
		GameObjectOnOff(SettingSpirit, isOn: false);
	}

	public void SetRightSkillInfo(long skillID, int charSkillType, Common_SkillUI selectCom)
	{
		GameObjectOnOff(SkillInfo, isOn: true);
		SkillInfo.SetData(CharData, CharInfo, skillID, charSkillType, selectCom);
		GameObjectOnOff(LevelInfo, isOn: false);
		GameObjectOnOff(Equipment, isOn: false);
		GameObjectOnOff(SoulStoneSearch, isOn: false);
		GameObjectOnOff(SettingSpirit, isOn: false);
		// The first call only sets the flag. Later calls with charSkillType 1 swap the skill's
		// cast and action clips into the 3D model and start the cast state, with Basic's
		// cast-finished callback.
		if (!bFirstSetData)
		{
			bFirstSetData = true;
		}
		else if (charSkillType == 1)
		{
			Skills.DataSegment skillBySkillID = TableManager.GetSkillBySkillID(skillID);
			if (skillBySkillID != null && Basic.Common3dChar != null && Basic.Common3dChar.modelPawn != null)
			{
				Basic.Common3dChar.modelPawn.ReplaceOverrideClip(LDControlState.AnimationState.State_SkillCast, skillBySkillID.Skills_Casting);
				Basic.Common3dChar.modelPawn.ReplaceOverrideClip(LDControlState.AnimationState.State_SkillAction, skillBySkillID.Skill_Anim);
				Basic.Common3dChar.modelPawn.SetAnimationState(0, LDControlState.ConvAnimStateToString(LDControlState.AnimationState.State_SkillCast), Basic.Common3dChar.OnAnimFinished_SkillCast);
			}
		}
	}

	public void SetRightSoulStoneSearch()
	{
		GameObjectOnOff(SoulStoneSearch, isOn: true);
		SoulStoneSearch.SetData(CharData, CharInfo);
		GameObjectOnOff(LevelInfo, isOn: false);
		GameObjectOnOff(Equipment, isOn: false);
		GameObjectOnOff(SkillInfo, isOn: false);
		GameObjectOnOff(SettingSpirit, isOn: false);
	}

	/// <summary>
	/// The spirit panel is turned on last, after the other four are off, then filled.
	/// </summary>
	public void SetRightSpiritSetting()
	{
		GameObjectOnOff(SoulStoneSearch, isOn: false);
		GameObjectOnOff(LevelInfo, isOn: false);
		GameObjectOnOff(Equipment, isOn: false);
		GameObjectOnOff(SkillInfo, isOn: false);
		GameObjectOnOff(SettingSpirit, isOn: true);
		SettingSpirit.SetData(CharData, CharInfo);
	}

	public void ItemAdvanceUp()
	{
		Basic.ItemAdvanceUp();
	}

	public void BattlePointUp(int PrevBattlePoint, int PlusBattlePoint)
	{
		Basic.ChangeBattlePoint(PrevBattlePoint, PlusBattlePoint);
	}

	public override void Hide()
	{
		base.Hide();
		object pagePanelData = Singleton<GameManager>.instance.UIManager.GetPagePanelData(GetPanel());
		// Acts only when the stored page data is an object[] whose slot 1 holds a tab; other
		// shapes are left as they are.
		if (pagePanelData == null || !(pagePanelData is object[]) || !(pagePanelData is object[] array) || array.Length <= 1 || array[1] == null || !(array[1] is CharacterDetailPanelType))
		{
			return;
		}
		// The value is written into the array that GetPagePanelData returned. For example, leaving
		// on SkillInfo stores SkillInfo there, while EvolutionInfo stores LevelInfo.
		switch (CurrentType)
		{
		case CharacterDetailPanelType.SkillInfo:
			array[1] = CurrentType;
			break;
		default:
			array[1] = CharacterDetailPanelType.LevelInfo;
			break;
		}
	}
}
