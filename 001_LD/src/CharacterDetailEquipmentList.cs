/*
 * Fills a six-slot equipment grid for one character in the detail panel and keeps one slot
 * selected. SetData creates the slots on first use and maps each part row to a slot by its
 * category. It then looks up the equipped item in the character's item map. Clicks route back into
 * CharacterDetailEquipmentClicked, which passes the chosen part to the parent panel. The static
 * LastPartsData keeps the last chosen category between calls, so a rebuild selects it again. The
 * update methods read CharInfo and the slots, so SetData must run before them.
 */
using UnityEngine;
using System.Collections.Generic;
using ProtoBuf;

public class CharacterDetailEquipmentList : MonoBehaviour {

	public UIGrid					EquipmentGrid;
	public GameObject				EquipmentPrefab;


	//클릭한 오브젝트 체크
	public CharacterDetailEquipmentItem SelectEquipmentItem;
	//장비 변경시 마지막 위치로
	public static RowDataContainer.Char_BasicParts.DataSegment LastPartsData;

	//CharacterDetailPanel
	public CharacterDetailPanel	ParentObject;

	public LDCharacterProperty	CharData;
	public LD.Character			CharInfo;

	/// <summary>
	/// Slots are indexed by part category minus one, so index 0 holds category 1.
	/// </summary>
	public List<CharacterDetailEquipmentItem>	EquipmentItemList = new List<CharacterDetailEquipmentItem>();

	//장착한 장비를 셋팅한다.
	public void SetData(LDCharacterProperty charData, LD.Character charInfo)
	{
		ParentObject	= Singleton<GameManager>.instance.UIManager.GetPanel(UI_PANEL.CHARACTER_DETAIL_PANEL).GetComponent<CharacterDetailPanel>();
		CharData		= charData;
		CharInfo		= charInfo;
		// Slots are built only on the first call; later calls reuse them and only rebind their
		// data.
		if(EquipmentItemList.Count == 0)
		{
			for(int i = 0; i < 6; ++i)
			{
				GameObject equipmentItemObject = NGUITools.AddChild(EquipmentGrid.gameObject, EquipmentPrefab);
				CharacterDetailEquipmentItem com = equipmentItemObject.GetComponent<CharacterDetailEquipmentItem>();
				UIEventTrigger trigger = equipmentItemObject.GetComponent<UIEventTrigger>();
				if(null != trigger && null != com)
				{
					EventDelegate ed = new EventDelegate();
					// The handler is bound by method name, with the slot component as its single
					// argument, so renaming CharacterDetailEquipmentClicked stops clicks from
					// arriving.
					ed.Set(this.gameObject.GetComponent<CharacterDetailEquipmentList>(), "CharacterDetailEquipmentClicked");
					EventDelegate.Parameter psd = new EventDelegate.Parameter(com, string.Empty);
					ed.parameters[0] = psd;
					trigger.onClick.Add(ed);
				}
				EquipmentItemList.Add(com);
			}
		}

		if(CharData.Hero == 1)
		{
			var list = TableManager.GetCharBasicPartsByGroupID(CharData.Evolution_Group_Index);
			foreach(RowDataContainer.Char_BasicParts.DataSegment partsData in list)
			{
				// For category 3, this takes EquipmentItemList[2], renames the object "3" and
				// searches the item map with the key "3".
				CharacterDetailEquipmentItem itemCom = EquipmentItemList[partsData.PartsCategory - 1];
				itemCom.gameObject.name = partsData.PartsCategory.ToString();
				LD.Character.Equip equipData = null;
				if(null != CharInfo.items)
				{
					CharInfo.items.TryGetValue(partsData.PartsCategory.ToString(), out equipData);
				}
				// A slot with no equipped item counts as grade 1 when checking whether it can be
				// advanced.
				int grade = equipData == null ? 1 : equipData.grade;
				bool isAbleAdvance = Singleton<GameManager>.instance.NetdataManager.IsAbleAdvanceEquipment(grade, CharInfo.itemAdvance);
				itemCom.SetData(CharData, partsData, equipData, isAbleAdvance);
				// Slots accept clicks only while the parent panel's IsSummon is true.
				itemCom.collider.enabled = ParentObject.IsSummon;//작은 setdata로 콜라이더 상태를 유지합니다.
			}
		}
		else if(CharData.Hero == 2)//장비도 코스튬이 적용되려면 해킹으로 구지 이렇게 해줍니다.장비의 파츠인덱스를 강제설정하여 제일먼저 정렬되게
		{//장비의 캐릭터 파츠가 Costume의 타입에 해당하는 파츠를 슬롯 0에 표시시켜야합니다.
			var list = TableManager.GetEquipmentPartsArray();
			foreach(RowDataContainer.Equipment_Parts.DataSegment partsData in list)
			{
				if(100 < partsData.Parts) continue;
				// The basic part row comes from the equipment part ID plus the character's stat
				// value for StatC, and its category then picks the slot.
				RowDataContainer.Char_BasicParts.DataSegment tempPartsData = TableManager.GetCharBasicPartsByPartID(partsData.Parts, Util.GetEquipPartDataStatValue(charData, partsData.StatC));
				CharacterDetailEquipmentItem itemCom = EquipmentItemList[tempPartsData.PartsCategory - 1];
				itemCom.gameObject.name = tempPartsData.PartsCategory.ToString();
				LD.Character.Equip equipData = null;
				if(null != CharInfo.items)
				{
					CharInfo.items.TryGetValue(tempPartsData.PartsCategory.ToString(), out equipData);
				}
				int grade = equipData == null ? 1 : equipData.grade;
				bool isAbleAdvance = Singleton<GameManager>.instance.NetdataManager.IsAbleAdvanceEquipment(grade, CharInfo.itemAdvance);
				itemCom.SetData(CharData, tempPartsData, equipData, isAbleAdvance);
				itemCom.collider.enabled = ParentObject.IsSummon;//작은 setdata로 콜라이더 상태를 유지합니다.
			}
		}
		
		EquipmentGrid.Reposition();


		if (null != SelectEquipmentItem)//선택 된 포인터가 있다면 슬롯 유지
		{
			UpdateSelectObject();
		}

		// This also runs when nothing was selected before, so a freshly filled grid opens on the
		// last chosen category. LastPartsData is static, so it outlives this instance and the
		// character shown.
		if (LastPartsData != null)
		{
			foreach (CharacterDetailEquipmentItem equipItem in EquipmentItemList)
			{
				if (equipItem.PartsData.PartsCategory == LastPartsData.PartsCategory)
				{
					CharacterDetailEquipmentClicked(equipItem);
					break;
				}
			}
		}
	}

	public void CharacterDetailEquipmentClicked(CharacterDetailEquipmentItem com)
	{
		if(null != SelectEquipmentItem)//이전 포이터 선택 Off
		{
			SelectEquipmentItem.SelectObjectOnOff(false);
		}
		SelectEquipmentItem = com;
		// A null argument clears the selection but still rechecks the level alarm, and it leaves
		// LastPartsData unchanged.
		if(null != com)
		{
			com.SelectObjectOnOff(true);
			LastPartsData = com.PartsData;
			ParentObject.SetRightEquipment(com.PartsData, com.EquipInfo);

			// The alarm state is reset before it is checked again for the newly shown part.
			ParentObject.InitLevelInfoArlam();
			ParentObject.CheckLevelInfoArlam();
		}
		else
		{
			ParentObject.CheckLevelInfoArlam();
		}
	}

	//선택된 슬롯을 갱신한다.
	public void UpdateSelectObject()
	{
		//New 레이블 갱신해주기위해

		foreach (CharacterDetailEquipmentItem equipItem in EquipmentItemList)
		{
			equipItem.UpdateNewLabel();

			// With no remembered category, this loop only refreshes the New labels.
			if (LastPartsData != null)
			{
				if (equipItem.PartsData.PartsCategory == LastPartsData.PartsCategory)
				{
					CharacterDetailEquipmentClicked(equipItem);
				}
			}
		}		
	}


	//각 정보를 갱신한다.
	public void UpdateAllObject()
	{
		//1. 현재4성 숫자를 세서 인스턴스 유지
		CharInfo.itemAdvance = Singleton<GameManager>.instance.NetdataManager.GetItemAdvanceCount(CharInfo.charGrp);

		//2. 각 장비 슬롯 전부 갱신
		foreach (CharacterDetailEquipmentItem equipItem in EquipmentItemList)
		{
			// Each slot is rebound with its own part and item, so only the advance flag and labels
			// can change.
			int grade = equipItem.EquipInfo == null ? 1 : equipItem.EquipInfo.grade;
			bool isAbleAdvance = Singleton<GameManager>.instance.NetdataManager.IsAbleAdvanceEquipment(grade, CharInfo.itemAdvance);
			equipItem.UpdateNewLabel();
			equipItem.SetData(CharData, equipItem.PartsData, equipItem.EquipInfo, isAbleAdvance);
		}
	}

	//선택된 슬롯을 갱신한다.
	public void UpdateSelectObject(RowDataContainer.Char_BasicParts.DataSegment partsData, LD.Character.Equip equipData)
	{
		// With no selected slot, nothing is updated, not even the advance count.
		if (null == SelectEquipmentItem) return;

		//1. 현재4성 숫자를 세서 인스턴스 유지
		CharInfo.itemAdvance = Singleton<GameManager>.instance.NetdataManager.GetItemAdvanceCount(CharInfo.charGrp);

		int grade = equipData == null ? 1 : equipData.grade;
		bool isAbleAdvance = Singleton<GameManager>.instance.NetdataManager.IsAbleAdvanceEquipment(grade, CharInfo.itemAdvance);
		SelectEquipmentItem.SetData(CharData, partsData, equipData, isAbleAdvance, true);


		// Clicking the same slot again sends the new part and item to the parent panel.
		CharacterDetailEquipmentClicked(SelectEquipmentItem);


		//최고아이템 해체후 갱신 할 경우 버그 방지 제일 적은 부하의 코드
		foreach (CharacterDetailEquipmentItem equipItem in EquipmentItemList)
		{
			equipItem.UpdateNewLabel();
		}
	}

	public void ReforgeUpdate(int partType, LD.Character.Equip equipInfo)
	{
		CharInfo.itemAdvance = Singleton<GameManager>.instance.NetdataManager.GetItemAdvanceCount(CharInfo.charGrp);
		foreach (CharacterDetailEquipmentItem equipItem in EquipmentItemList)
		{
			equipItem.UpdateNewLabel();
			if (partType == equipItem.PartsData.PartsCategory)
			{
				// Grade comes from the slot's previous EquipInfo, which is read before SetData
				// swaps in equipInfo.
				int grade = equipItem.EquipInfo == null ? 1 : equipItem.EquipInfo.grade;
				bool isAbleAdvance = Singleton<GameManager>.instance.NetdataManager.IsAbleAdvanceEquipment(grade, CharInfo.itemAdvance);
				equipItem.SetData(CharData, equipItem.PartsData, equipInfo, isAbleAdvance);

				// The effect is placed at the slot's local position, shifted by 50 on x, 210 on y
				// and -200 on z.
				UIDirectionManager.ShowGetUpgradeEff(Singleton<GameManager>.instance.UIManager.UIRoot, equipItem.transform.localPosition.x + 50, equipItem.transform.localPosition.y + 210, equipItem.transform.localPosition.z - 200,
													TableManager.ParseUICode("Hero_UI_62", true), 1500);
			}
		}
	}
}
