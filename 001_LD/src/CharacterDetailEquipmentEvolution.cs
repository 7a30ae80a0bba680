/*
 * Drives an NGUI view that shows one equipment part's next grade for a character, with the
 * materials it needs and the actions that are possible. SetData reads the part, grade and
 * improvement table rows, fills the before and after names and stats, lays out up to three reused
 * material slots, and picks one of three states. SetActionButtonLabel turns that state into a
 * center button, or into a left and right pair when the batch list is non-empty. Each button
 * handler sends an Advance, Evol, AutoEvol or Enchant request through NetworkManager. Each reply
 * stores its result in NetdataManager, refreshes CharacterDetailPanel and reports the stat
 * strength gain. In a batch run, AllEvolutionSend handles the first listed part and each reply
 * calls it again until the list is empty.
 */
using System.Collections.Generic;
using UnityEngine;

public class CharacterDetailEquipmentEvolution : MonoBehaviour
{
	/// <summary>
	/// The three layouts SetActionButtonLabel can build. SetData tests them in the order listed:
	/// Advance when NetdataManager says this part can take the advance step, EvolutionAble when
	/// Util's check passes for the cached grade and level, and EvolUnAble otherwise. Advance
	/// therefore wins whenever both tests hold.
	/// </summary>
	public enum EvolutionState
	{
		Advance,
		EvolutionAble,
		EvolUnAble
	}

	public GameObject CloseButton;
	/// <summary>
	/// SetData shows this only when the part's level is below the improvement row's
	/// NeedUpgradeValue; otherwise it is hidden.
	/// </summary>
	public GameObject LevelAlert;

	public UILabel LevelAlertLabel;

	public UISprite EquipmentIcon;

	public UISprite EquipmentBG;

	public UILabel BeforeName;

	public UILabel BeforeStat;

	public UILabel AfterName;

	public UILabel AfterStat;

	/// <summary>
	/// Holds the next-grade value minus the current one with a plus sign in front. The difference
	/// is not clamped, so a drop of 3 would read "+-3".
	/// </summary>
	public UILabel AfterPlusStat;

	/// <summary>
	/// Parent for the material slots that the current recipe uses. Unused slots are moved out from
	/// under it, so Reposition lays out only the live ones.
	/// </summary>
	public UIGrid MaterialItemGrid;

	public GameObject MaterialItemPrefab;

	public UILabel SelectMaterialItemName;

	public GameObject CenterButton;

	public GameObject LeftButton;

	public GameObject RightButton;

	public UILabel CommonEquipmentTitle;

	public UILabel CommonEquipmentName;

	/// <summary>
	/// Written only by SetData. SetActionButtonLabel reads it, and so does the flicker-mark test in
	/// the material loop.
	/// </summary>
	public CharacterDetailEquipmentEvolution.EvolutionState CurrentEvolutionState;

	/// <summary>
	/// Filled once with three slots built from MaterialItemPrefab on the first SetData, then reused
	/// on every later call. Slot order matches the order of the recipe's non-zero material keys.
	/// </summary>
	public List<Common_Item> MaterialItemList = new List<Common_Item>();

	public Common_Item SelectMaterialItem;

	/// <summary>
	/// Looked up again from the character detail panel on every SetData. CommonItemClicked asks it
	/// to switch to its Search or Make view.
	/// </summary>
	public CharacterDetailEquipment ParentObject;

	public LDCharacterProperty CharData;

	/// <summary>
	/// PartsCategory keys the table lookups and requests. Converted to a string, it is also the key
	/// into character.items.
	/// </summary>
	public RowDataContainer.Char_BasicParts.DataSegment PartsData;

	public LD.Character.Equip EquipInfo;

	/// <summary>
	/// Applied to every material slot on each SetData, 0.72 on each axis.
	/// </summary>
	private Vector3 UnSelectMaterialItemScale = new Vector3(0.72f, 0.72f, 0.72f);

	/// <summary>
	/// Copied from EquipInfo by SetData, or 1 when there is no equip record. The click handlers and
	/// ItemFastEvolRecieve use these cached values, not a fresh server copy.
	/// </summary>
	private int Grade;

	private int Level;

	/// <summary>
	/// True while a batch run started by AllEvolutioButtonClicked is in progress. The reply
	/// handlers then refresh every list entry instead of reselecting one part, and AllEvolutionSend
	/// clears the flag when the list runs out.
	/// </summary>
	[HideInInspector]
	public bool IsAllEvolAni;

	/// <summary>
	/// When true, ItemFastEvolRecieve applies the reply at once and skips the MakeDirectionPanel
	/// animation. This class itself only ever sets it to false.
	/// </summary>
	[HideInInspector]
	public bool IsAllEvolAniSkip;

	/// <summary>
	/// Static, so it is shared by every instance. It holds the one "new" mark picked to flicker for
	/// a low-level account, and SetData resets it first so a mark from an earlier part never
	/// carries over.
	/// </summary>
	public static GameObject arlamNewObject = null;

	/// <summary>
	/// Fills the whole view for one part. It must run before any button handler, because they all
	/// read CharData, PartsData, Grade and Level as set here. AllEvolutionSend also calls it for
	/// each part during a batch run.
	/// </summary>
	public void SetData(LDCharacterProperty charData, RowDataContainer.Char_BasicParts.DataSegment partsData, LD.Character.Equip equipInfo)
	{
        arlamNewObject = null;
        ParentObject = Singleton<GameManager>.instance.UIManager.GetPanel(UI_PANEL.CHARACTER_DETAIL_PANEL).GetComponent<CharacterDetailPanel>().Equipment;
		CharData = charData;
		PartsData = partsData;
		EquipInfo = equipInfo;
		// A missing equip record is treated as grade 1, level 1 for every lookup below.
		Grade = ((EquipInfo != null) ? EquipInfo.grade : 1);
		Level = ((EquipInfo != null) ? EquipInfo.level : 1);
		RowDataContainer.ItemList.DataSegment itemListByItemID = TableManager.GetItemListByItemID(PartsData.PartsID);
		RowDataContainer.Equipment_Parts.DataSegment equipmentPartsByPartID = TableManager.GetEquipmentPartsByPartID(PartsData.PartsCategory);
		RowDataContainer.Equipment_Grade.DataSegment equipmentGradeByGrade = TableManager.GetEquipmentGradeByGrade(Grade);
		// The next grade row is fetched unconditionally. The header, the After name and color, and
		// the background color all come from Grade + 1.
		RowDataContainer.Equipment_Grade.DataSegment nextEquipmentGrade = TableManager.GetEquipmentGradeByGrade(Grade + 1);
		Color itemColor = Util.GetItemColor(TableManager.GetItemColorByID(equipmentGradeByGrade.BGColor));
		Color nextItemColor = Util.GetItemColor(TableManager.GetItemColorByID(nextEquipmentGrade.BGColor));
		int equipPartDataStatValue = Util.GetEquipPartDataStatValue(CharData, equipmentPartsByPartID.StatC);
		// The header shows the next grade's part name followed by the Hero_UI_12 text, in the next
		// grade's color.
		SetCommon(TextInterpretor.LDStringParser.Format(TableManager.ParseUICode("Text_Paramater_Equipment", false), new object[2]
		{
			nextEquipmentGrade.GradeText,
			equipmentPartsByPartID.PartsText
		}) + " " + TableManager.ParseUICode("Hero_UI_12"), nextItemColor, TableManager.ParseUICode("Hero_UI_12"));
		EquipmentBG.color = nextItemColor;
		Singleton<GameManager>.instance.UIManager.SetIcon(EquipmentIcon, itemListByItemID.Image);
		// The before and after values use the same base stat, upgrade index and Level, and differ
		// only in the grade argument. The plus value therefore shows only what the grade step
		// adds.
		float equipPartDataResultValue = Util.GetEquipPartDataResultValue(equipmentPartsByPartID.Parts, equipPartDataStatValue, equipmentPartsByPartID.UpgradeIndex, Grade, Level);
		BeforeName.text = TextInterpretor.LDStringParser.Format(TableManager.ParseUICode("Text_Paramater_Equipment", false), new object[2]
		{
			equipmentGradeByGrade.GradeText,
			equipmentPartsByPartID.PartsText
		});
		BeforeName.color = itemColor;
		BeforeStat.text = Util.GetStatValueString(equipmentPartsByPartID.StatC) + ": " + equipPartDataResultValue;
		float nextEquipPartDataResultValue = Util.GetEquipPartDataResultValue(equipmentPartsByPartID.Parts, equipPartDataStatValue, equipmentPartsByPartID.UpgradeIndex, Grade + 1, Level);
		AfterName.text = TextInterpretor.LDStringParser.Format(TableManager.ParseUICode("Text_Paramater_Equipment", false), new object[2]
		{
			nextEquipmentGrade.GradeText,
			equipmentPartsByPartID.PartsText
		});
		AfterName.color = nextItemColor;
		AfterStat.text = Util.GetStatValueString(equipmentPartsByPartID.StatC) + ": " + nextEquipPartDataResultValue;
		AfterPlusStat.text = "+" + (nextEquipPartDataResultValue - equipPartDataResultValue);
		SelectMaterialItem = null;
		// Slots are created only while the list is empty, so repeated SetData calls reuse the same
		// three objects.
		if (MaterialItemList.Count == 0)
		{
			for (int i = 0; i < 3; i++)
			{
				GameObject slotObject = NGUITools.AddChild(MaterialItemGrid.gameObject, MaterialItemPrefab);
				Common_Item materialItem = slotObject.GetComponent<Common_Item>();
				UIEventTrigger eventTrigger = slotObject.GetComponent<UIEventTrigger>();
				if (null != eventTrigger && null != materialItem)
				{
					EventDelegate eventDelegate = new EventDelegate();
					// Binds each slot's click by method name to CommonItemClicked, passing that
					// slot's own Common_Item as the single argument.
					eventDelegate.Set(base.gameObject.GetComponent<CharacterDetailEquipmentEvolution>(), "CommonItemClicked");
					EventDelegate.Parameter parameter = new EventDelegate.Parameter(materialItem, string.Empty);
					eventDelegate.parameters[0] = parameter;
					eventTrigger.onClick.Add(eventDelegate);
				}
				// The slot is added to the list even when the click binding above was skipped.
				MaterialItemList.Add(materialItem);
			}
		}
		// Resets every slot to hidden, shrunk and parented under this object. Only the slots the
		// recipe needs are moved back under the grid below, so a recipe with fewer materials
		// leaves no stale slot visible.
		foreach (Common_Item materialItemList in MaterialItemList)
		{
			materialItemList.gameObject.SetActive(false);
			materialItemList.transform.localScale = UnSelectMaterialItemScale;
			materialItemList.transform.parent = base.gameObject.transform;
		}
		// The recipe for raising this character group's part from the current grade. When no row
		// exists, there is no level alert and no material slot is shown.
		RowDataContainer.Equipment_Improvement.DataSegment equipmentImprovement = TableManager.GetEquipmentImprovement(CharData.Evolution_Group_Index, PartsData.PartsCategory, Grade);
		if (equipmentImprovement != null && Level < equipmentImprovement.NeedUpgradeValue)
		{
			LevelAlert.SetActive(true);
			LevelAlertLabel.text = TextInterpretor.LDStringParser.Format(TableManager.ParseUICode("Hero_UI_69"), new object[1]
			{
				equipmentImprovement.NeedUpgradeValue.ToString()
			});
		}
		else
		{
			LevelAlert.SetActive(false);
		}
		// The group-wide advance test comes first, so a part that could also evolve still shows
		// the Advance layout.
		if (Singleton<GameManager>.instance.NetdataManager.IsAbleAdvanceEquipmentOne(CharData.Evolution_Group_Index, PartsData.PartsCategory))
		{
			CurrentEvolutionState = EvolutionState.Advance;
		}
		else if (Util.EquipmentEvolutionAbleCheack(CharData.Evolution_Group_Index, PartsData.PartsCategory, Grade, Level))
		{
			CurrentEvolutionState = EvolutionState.EvolutionAble;
		}
		else
		{
			CurrentEvolutionState = EvolutionState.EvolUnAble;
		}
		// The buttons are built before the material loop, so the layout never depends on slot
		// contents.
		SetActionButtonLabel();
		int slotIndex = 0;
		// Key 0 marks an empty recipe entry and is skipped; slotIndex counts only real materials, so a
		// recipe can fill at most the three slots built above.
		if (equipmentImprovement != null)
		foreach (long key in equipmentImprovement.Material.Keys)
		{
			if (key != 0)
			{
				// For example, needing 5 and owning 3 gives the label "[FF2626]3 [FFFFFF]/ 5",
				// with the owned count in red. Owning 5 or more gives "5 [FFFFFF]/ 5".
				int needCount = equipmentImprovement.Material[key];
				LD.Item accItemByItemID = Singleton<GameManager>.instance.NetdataManager.GetAccItemByItemID(key);
				int ownedCount = ((accItemByItemID != null) ? accItemByItemID.count : 0);
				string countColor = (ownedCount >= needCount) ? string.Empty : "[FF2626]";
				MaterialItemList[slotIndex].transform.parent = MaterialItemGrid.transform;
				MaterialItemList[slotIndex].gameObject.SetActive(true);
				MaterialItemList[slotIndex].SetItemDataNameAndColorBG(TableManager.GetItemListByItemID(key), countColor + ownedCount + " [FFFFFF]/ " + needCount);
				// Stores the needed count on the slot so that CommonItemClicked can pass it on to
				// the Search or Make view.
				MaterialItemList[slotIndex].GetComponent<ExtraObjectScript>().data = needCount;
				// A "new" mark is added only when all four conditions hold: the item is short, the
				// shortfall cannot be built from child materials, the item can be searched for,
				// and the upgrade level check passes. In every other case any old mark on the slot
				// is removed.
				if (ownedCount < needCount && !Util.IsAbleMaterialEvolByChilds(key, needCount - ownedCount) && Util.IsSearchAbleByChilds(key) && Util.CheckUpgradeNeedLevel(CharData.Evolution_Group_Index, partsData.PartsCategory, Grade, Level))
				{
					GameObject newMarkObject = Singleton<GameManager>.instance.UIManager.AddNewObj(MaterialItemList[slotIndex].gameObject, 1f, -55f, 55f);
					// The point effect is taken off each fresh mark. At the end of SetData it is
					// put back on at most one mark, arlamNewObject.
					Singleton<GameManager>.instance.UIManager.RemovePointObj(newMarkObject);
					// Only the first qualifying slot becomes the flickering mark. That happens
					// only outside the Advance state and only for accounts below the
					// ITEM_ALARM_FLICKERING_LEVEL value.
					if (CurrentEvolutionState != EvolutionState.Advance && arlamNewObject == null && Singleton<GameManager>.instance.NetdataManager.GetAccount().level < TableManager.GetFixCByParameter("ITEM_ALARM_FLICKERING_LEVEL").Value && Util.IsSearchAbleByChilds_P(key))
					{
						arlamNewObject = newMarkObject;
					}
				}
				else
				{
					Singleton<GameManager>.instance.UIManager.RemoveNewObj(MaterialItemList[slotIndex].gameObject);
				}
				slotIndex++;
			}
		}
		// Runs after the slots are activated and reparented, so the grid spaces only the slots now
		// under it.
		MaterialItemGrid.Reposition();
		SelectMaterialItemName.text = string.Empty;
        // For accounts below the threshold, the detail panel's level alarm is reset first. Then
        // the chosen mark, if there is one, gets its point effect.
        if(Singleton<GameManager>.instance.NetdataManager.GetAccount().level < TableManager.GetFixCByParameter("ITEM_ALARM_FLICKERING_LEVEL").Value)
        {
            GameObject panel = Singleton<GameManager>.instance.UIManager.GetPanel(UI_PANEL.CHARACTER_DETAIL_PANEL);
            if (panel != null)
            {
                panel.GetComponent<CharacterDetailPanel>().InitLevelInfoArlam();
            }
            if (arlamNewObject != null)
            {
                Singleton<GameManager>.instance.UIManager.AddPointObj(arlamNewObject, 1f);
            }
        }

	}

	/// <summary>
	/// Sets the shared title, name and name color. SetData uses it to show the next grade in that
	/// grade's color.
	/// </summary>
	public void SetCommon(string name, Color nameColor, string title)
	{
		CommonEquipmentTitle.text = title;
		CommonEquipmentName.text = name;
		CommonEquipmentName.color = nameColor;
	}

	/// <summary>
	/// Returns a button to a hidden, disabled default: the plain label is shown at 0.7 alpha with
	/// the Hero_UI_12 text, the currency group is hidden, the big-frame effect is off, and there is
	/// no click handler. SetActionButtonLabel runs this on all three buttons first, so each state
	/// only has to turn on what it needs.
	/// </summary>
	private void SetInitButton(GameObject Button)
	{
		Button.SetActive(false);
		Button.GetComponent<Collider>().enabled = false;
		Button.GetComponent<UIButton>().EnableColor(false);
		Button.transform.FindChild("EvolutionLabel").GetComponent<UILabel>().alpha = 0.7f;
		Button.transform.FindChild("CurrencyGroup").FindChild("EvolutionLabel").GetComponent<UILabel>().alpha = 0.7f;
		Button.transform.FindChild("CurrencyGroup").FindChild("CountLabel").GetComponent<UILabel>().alpha = 0.7f;
		Button.transform.FindChild("CurrencyGroup").FindChild("CurrencyIcon").GetComponent<UISprite>().alpha = 0.7f;
		Button.transform.FindChild("EvolutionLabel").gameObject.SetActive(true);
		Button.transform.FindChild("CurrencyGroup").FindChild("EvolutionLabel").gameObject.SetActive(false);
		Button.transform.FindChild("CurrencyGroup").FindChild("CountLabel").gameObject.SetActive(false);
		Button.transform.FindChild("CurrencyGroup").FindChild("CurrencyIcon").gameObject.SetActive(false);
		Button.transform.FindChild("eff_UI_Evolution_big_frame").gameObject.SetActive(false);
		Button.transform.FindChild("EvolutionLabel").GetComponent<UILabel>().text = TableManager.ParseUICode("Hero_UI_12");
		Button.transform.FindChild("CurrencyGroup").FindChild("EvolutionLabel").GetComponent<UILabel>().text = TableManager.ParseUICode("Hero_UI_12");
		// Clearing onClick drops any handler left on this button by an earlier layout.
		UIEventListener.Get(Button).onClick = null;
	}

	/// <summary>
	/// Makes the button the advance action, showing the Item_Promo_1 text. The frame effect appears
	/// only when the group can advance now. The button stays clickable either way, so
	/// AdvanceButtonClicked can tell the player which parts are blocking.
	/// </summary>
	private void SetAdvanceButton(GameObject Button)
	{
		Button.SetActive(true);
		Button.GetComponent<Collider>().enabled = true;
		Button.GetComponent<UIButton>().EnableColor(true);
		Button.transform.FindChild("EvolutionLabel").GetComponent<UILabel>().text = TableManager.ParseUICode("Item_Promo_1");
		Button.transform.FindChild("EvolutionLabel").GetComponent<UILabel>().alpha = 1f;
		UIEventListener.Get(Button).onClick = AdvanceButtonClicked;
		if (Singleton<GameManager>.instance.NetdataManager.IsAbleAdvanceEquipment(CharData.Evolution_Group_Index))
		{
			Button.transform.FindChild("eff_UI_Evolution_big_frame").gameObject.SetActive(true);
		}
	}

	/// <summary>
	/// Keeps the Hero_UI_12 text set by SetInitButton and only enables the button at full alpha
	/// with the evolution handler.
	/// </summary>
	private void SetEvolutionAbleButton(GameObject Button)
	{
		Button.SetActive(true);
		Button.GetComponent<Collider>().enabled = true;
		Button.GetComponent<UIButton>().EnableColor(true);
		Button.transform.FindChild("EvolutionLabel").GetComponent<UILabel>().alpha = 1f;
		UIEventListener.Get(Button).onClick = EvolutioButtonClicked;
	}

	/// <summary>
	/// Swaps the plain label for the currency group, showing the Hero_UI_79 text and the gold cost.
	/// The click is registered through Util.RegistCurrencyButton with FastEvolutioButtonClicked.
	/// </summary>
	private void SetAbleFastEvolButton(GameObject Button, int currencyType, int currencyCount)
	{
		Button.SetActive(true);
		Button.GetComponent<Collider>().enabled = true;
		Button.GetComponent<UIButton>().EnableColor(true);
		Button.transform.FindChild("CurrencyGroup").FindChild("EvolutionLabel").GetComponent<UILabel>().alpha = 1f;
		Button.transform.FindChild("CurrencyGroup").FindChild("CountLabel").GetComponent<UILabel>().alpha = 1f;
		Button.transform.FindChild("CurrencyGroup").FindChild("CurrencyIcon").GetComponent<UISprite>().alpha = 1f;
		Button.transform.FindChild("CurrencyGroup").FindChild("EvolutionLabel").GetComponent<UILabel>().text = TableManager.ParseUICode("Hero_UI_79");
		Button.transform.FindChild("EvolutionLabel").gameObject.SetActive(false);
		Button.transform.FindChild("CurrencyGroup").FindChild("EvolutionLabel").gameObject.SetActive(true);
		Button.transform.FindChild("CurrencyGroup").FindChild("CountLabel").gameObject.SetActive(true);
		Button.transform.FindChild("CurrencyGroup").FindChild("CurrencyIcon").gameObject.SetActive(true);
		Util.RegistCurrencyButton(currencyType, currencyCount, 0L, Button, FastEvolutioButtonClicked);
		Singleton<GameManager>.instance.UIManager.SetCurrencyCountLabel(Button.transform.FindChild("CurrencyGroup").FindChild("CountLabel").GetComponent<UILabel>(), currencyType, currencyCount);
	}

	/// <summary>
	/// With a positive price, the button shows the currency group and is registered through
	/// Util.RegistCurrencyButton. With a price of zero or less, it falls back to the plain label
	/// and calls AllEvolutioButtonClicked directly.
	/// </summary>
	private void SetAllFastEvolButton(GameObject Button, int currencyType, int currencyCount)
	{
		Button.SetActive(true);
		Button.GetComponent<Collider>().enabled = true;
		Button.GetComponent<UIButton>().EnableColor(true);
		if (currencyCount > 0)
		{
			Button.transform.FindChild("CurrencyGroup").FindChild("EvolutionLabel").GetComponent<UILabel>().alpha = 1f;
			Button.transform.FindChild("CurrencyGroup").FindChild("CountLabel").GetComponent<UILabel>().alpha = 1f;
			Button.transform.FindChild("CurrencyGroup").FindChild("CurrencyIcon").GetComponent<UISprite>().alpha = 1f;
			Button.transform.FindChild("CurrencyGroup").FindChild("EvolutionLabel").GetComponent<UILabel>().text = TableManager.ParseUICode("Quick_Blacksmith_UI_01");
			Button.transform.FindChild("EvolutionLabel").gameObject.SetActive(false);
			Button.transform.FindChild("CurrencyGroup").FindChild("EvolutionLabel").gameObject.SetActive(true);
			Button.transform.FindChild("CurrencyGroup").FindChild("CountLabel").gameObject.SetActive(true);
			Button.transform.FindChild("CurrencyGroup").FindChild("CurrencyIcon").gameObject.SetActive(true);
			Util.RegistCurrencyButton(currencyType, currencyCount, 0L, Button, AllEvolutioButtonClicked);
			Singleton<GameManager>.instance.UIManager.SetCurrencyCountLabel(Button.transform.FindChild("CurrencyGroup").FindChild("CountLabel").GetComponent<UILabel>(), currencyType, currencyCount);
		}
		else
		{
			Button.transform.FindChild("EvolutionLabel").gameObject.SetActive(true);
			Button.transform.FindChild("CurrencyGroup").FindChild("EvolutionLabel").gameObject.SetActive(false);
			Button.transform.FindChild("CurrencyGroup").FindChild("CountLabel").gameObject.SetActive(false);
			Button.transform.FindChild("CurrencyGroup").FindChild("CurrencyIcon").gameObject.SetActive(false);
			Button.transform.FindChild("EvolutionLabel").GetComponent<UILabel>().alpha = 1f;
			Button.transform.FindChild("EvolutionLabel").GetComponent<UILabel>().text = TableManager.ParseUICode("Quick_Blacksmith_UI_01");
			UIEventListener.Get(Button).onClick = AllEvolutioButtonClicked;
		}
	}

	/// <summary>
	/// Whenever the batch parts list is non-empty, the single action goes on the left button and
	/// the batch button on the right. Otherwise the action goes on the center button alone.
	/// </summary>
	public void SetActionButtonLabel()
	{
		SetInitButton(CenterButton);
		SetInitButton(LeftButton);
		SetInitButton(RightButton);
		switch (CurrentEvolutionState)
		{
		case EvolutionState.Advance:
			if (IsShowAllFastButton())
			{
				SetAdvanceButton(LeftButton);
				// The batch price is the sum, over every part in the batch list, of each part's
				// child-material gold cost.
				SetAllFastEvolButton(RightButton, CURRENCY_TYPE.GOLD, GetAllEvolPrice(Util.GetEquipmentAllEvolutionPartsList(CharData.Evolution_Group_Index)));
			}
			else
			{
				SetAdvanceButton(CenterButton);
			}
			break;
		case EvolutionState.EvolutionAble:
			if (IsShowAllFastButton())
			{
				SetEvolutionAbleButton(LeftButton);
				SetAllFastEvolButton(RightButton, CURRENCY_TYPE.GOLD, GetAllEvolPrice(Util.GetEquipmentAllEvolutionPartsList(CharData.Evolution_Group_Index)));
			}
			else
			{
				SetEvolutionAbleButton(CenterButton);
			}
			break;
		case EvolutionState.EvolUnAble:
			{
				// Grade and level are read again from EquipInfo, with the same defaults of 1 that
				// SetData uses.
				int grade = ((EquipInfo != null) ? EquipInfo.grade : 1);
				int level = ((EquipInfo != null) ? EquipInfo.level : 1);
				// The check is rerun with an extra true flag. When it passes and the
				// child-material gold cost is positive, a paid fast-evolution button is offered.
				if (Util.EquipmentEvolutionAbleCheack(CharData.Evolution_Group_Index, PartsData.PartsCategory, grade, level, true))
				{
					int goldEquipmentEvolutionByChilds = Util.GetGoldEquipmentEvolutionByChilds(CharData.Evolution_Group_Index, PartsData.PartsCategory, grade, level);
					if (goldEquipmentEvolutionByChilds > 0)
					{
						if (IsShowAllFastButton())
						{
							SetAbleFastEvolButton(LeftButton, CURRENCY_TYPE.GOLD, goldEquipmentEvolutionByChilds);
							SetAllFastEvolButton(RightButton, CURRENCY_TYPE.GOLD, GetAllEvolPrice(Util.GetEquipmentAllEvolutionPartsList(CharData.Evolution_Group_Index)));
						}
						else
						{
							SetAbleFastEvolButton(CenterButton, CURRENCY_TYPE.GOLD, goldEquipmentEvolutionByChilds);
						}
						break;
					}
				}
				// Fallback: the action button is shown in the disabled initial look with no
				// handler, beside the batch button when there is one.
				if (IsShowAllFastButton())
				{
					LeftButton.gameObject.SetActive(true);
					SetAllFastEvolButton(RightButton, CURRENCY_TYPE.GOLD, GetAllEvolPrice(Util.GetEquipmentAllEvolutionPartsList(CharData.Evolution_Group_Index)));
				}
				else
				{
					CenterButton.gameObject.SetActive(true);
				}
				break;
			}
		}
	}

	/// <summary>
	/// Called through the slot's event delegate. Items that cannot be made open the parent's Search
	/// view, and makeable items open its Make view. Either way the item row and the needed count
	/// stored on the slot by SetData are passed along.
	/// </summary>
	public void CommonItemClicked(Common_Item com)
	{
		NGUITools.PlaySound(Singleton<GameManager>.instance.UIManager.UISoundList[0]);
		if (!Util.IsMakeAbleItem(com.itemListData.ID))
		{
			// The stored count is cast back to int. SetData put the recipe's needed count into
			// this field.
			ParentObject.ChangeState(CharacterDetailEquipment.EquipmentInfoState.Search, com.itemListData, (int)((Component)com).GetComponent<ExtraObjectScript>().data);
		}
		else
		{
			ParentObject.ChangeState(CharacterDetailEquipment.EquipmentInfoState.Make, com.itemListData, (int)((Component)com).GetComponent<ExtraObjectScript>().data);
		}
	}

	/// <summary>
	/// When the group can advance, sends one EFItemAdvance request with ItemAdvance as its
	/// callback. Otherwise, unless the advance count already equals the max grade, it shows
	/// Item_Need_Craft naming the next grade and the parts that block it.
	/// </summary>
	private void AdvanceButtonClicked(GameObject go)
	{
		if (Singleton<GameManager>.instance.NetdataManager.IsAbleAdvanceEquipment(CharData.Evolution_Group_Index))
		{
			LD.EFItemAdvance.Req req = new LD.EFItemAdvance.Req();
			req.charGrp = CharData.Evolution_Group_Index;
			req.SetCallBack(ItemAdvance);
			Singleton<GameManager>.instance.NetworkManager.Send(NetworkManager.HTTPServerType.ServerType_Game, req);
			return;
		}
		int itemAdvanceCount = Singleton<GameManager>.instance.NetdataManager.GetItemAdvanceCount(CharData.Evolution_Group_Index);
		if (TableManager.GetMaxEquipmentGrade() != itemAdvanceCount)
		{
			RowDataContainer.Equipment_Grade.DataSegment equipmentGradeByGrade = TableManager.GetEquipmentGradeByGrade(itemAdvanceCount + 1);
			RowDataContainer.ItemColor.DataSegment itemColorByID = TableManager.GetItemColorByID(equipmentGradeByGrade.BGColor);
			if (itemColorByID != null)
			{
				string partNames = string.Empty;
				List<int> partsListByUnAbleAdvance = Singleton<GameManager>.instance.NetdataManager.GetPartsListByUnAbleAdvance(CharData.Evolution_Group_Index);
				for (int i = 0; i < partsListByUnAbleAdvance.Count; i++)
				{
					RowDataContainer.Equipment_Parts.DataSegment equipmentPartsByPartID = TableManager.GetEquipmentPartsByPartID(partsListByUnAbleAdvance[i]);
					// Joins the blocking part names in bold, in the next grade's color, with ", "
					// between them and no separator after the last. For example, parts A, B and C
					// give "A, B, C".
					partNames = ((i + 1 != partsListByUnAbleAdvance.Count) ? (partNames + Variable.GetString("[b]", Util.GetNGUILabelColorByItemColorData(itemColorByID), equipmentPartsByPartID.PartsText, "[-][/b], ")) : (partNames + Variable.GetString("[b]", Util.GetNGUILabelColorByItemColorData(itemColorByID), equipmentPartsByPartID.PartsText, "[-][/b]")));
				}
				// The same colored grade text fills both of the first two message arguments, and
				// the joined part names fill the third.
				Singleton<GameManager>.instance.PopupManager.ShowMessageByCode("Item_Need_Craft", new object[3]
				{
					Variable.GetString(Util.GetNGUILabelColorByItemColorData(itemColorByID), equipmentGradeByGrade.GradeText, "[-]"),
					Variable.GetString(Util.GetNGUILabelColorByItemColorData(itemColorByID), equipmentGradeByGrade.GradeText, "[-]"),
					partNames
				});
			}
		}
	}

	/// <summary>
	/// Reply handler for the advance request. It measures stat strength before and after storing
	/// the new itemAdvance count, so BattlePointUp receives the old value and the gain.
	/// </summary>
	private void ItemAdvance(string data)
	{
		LD.EFItemAdvance.Ack ack = NJson.Decode<LD.EFItemAdvance.Ack>(data);
		LD.Character character = Singleton<GameManager>.instance.NetdataManager.GetCharacter(ack.charGrp);
		LDCharacterProperty lDPawn = new LDCharacterProperty(character.charGrp, character.grade);
		LDPawnStatInfo st = CharacterGenerator.GenerateStatInfo(lDPawn, character);
		int characterStatStrength = Util.GetCharacterStatStrength(character, lDPawn, st);
		// Only itemAdvance is written here. The before strength above is computed first so the
		// difference below reflects this change.
		character.itemAdvance = ack.itemAdvance;
		CharacterDetailPanel detailPanel = Singleton<GameManager>.instance.UIManager.GetPanel(UI_PANEL.CHARACTER_DETAIL_PANEL).GetComponent<CharacterDetailPanel>();
		detailPanel.EquipmentList.UpdateAllObject();
		// After the advance, the first equipment entry is selected and the Evolution view is
		// reopened.
		detailPanel.EquipmentList.CharacterDetailEquipmentClicked(detailPanel.EquipmentList.EquipmentItemList[0]);
		detailPanel.Equipment.ChangeState(CharacterDetailEquipment.EquipmentInfoState.Evolution);
		detailPanel.ItemAdvanceUp();
		LDPawnStatInfo statAfter = CharacterGenerator.GenerateStatInfo(lDPawn, character);
		int up = Util.GetCharacterStatStrength(character, lDPawn, statAfter) - characterStatStrength;
		detailPanel.BattlePointUp(characterStatStrength, up);
		NGUITools.PlaySound(Singleton<GameManager>.instance.UIManager.UISoundList[3]);
	}

	/// <summary>
	/// If the part's level is under the recipe's required level, this offers to buy the missing
	/// levels first. Otherwise it sends EFItemEvol, but only when the tutorial allows that button.
	/// </summary>
	private void EvolutioButtonClicked(GameObject go)
	{
		RowDataContainer.Equipment_Improvement.DataSegment equipmentImprovement = TableManager.GetEquipmentImprovement(CharData.Evolution_Group_Index, PartsData.PartsCategory, Grade);
		if (equipmentImprovement != null && Level < equipmentImprovement.NeedUpgradeValue)
		{
			// The cost is the sum of GoldPrice for each upgrade step after the current level, up
			// to and including the required one. For example, Level 3 and NeedUpgradeValue 5 add
			// steps 4 and 5.
			int cost = 0;
			for (int i = Level + 1; i <= equipmentImprovement.NeedUpgradeValue; i++)
			{
				cost += TableManager.GetUpgradeByUpgradeStep(i).GoldPrice;
			}
			Singleton<GameManager>.instance.PopupManager.ShowBuyMessageByCode("Blacksmith_Need_Upgrade", 1, cost, new object[1]
			{
				equipmentImprovement.NeedUpgradeValue
			}, delegate
			{
				// Runs only after the player confirms. A currency shortfall offers the gold shop
				// instead of sending anything.
				if (!Singleton<GameManager>.instance.NetdataManager.CheckCurrency(1, cost))
				{
					Singleton<GameManager>.instance.PopupManager.ShowMessageByCode("Not_Enough_Move_Shop", new object[2]
					{
						Util.GetCurrencyName(CURRENCY_TYPE.GOLD),
						Util.GetCurrencyName(CURRENCY_TYPE.GOLD)
					}, delegate
					{
						Util.ShowCurrencyShop(CURRENCY_TYPE.GOLD);
					});
					return;
				}
				// The character's own level must reach the target item level. If it does not, a
				// message is shown and no request is sent.
				if (Singleton<GameManager>.instance.NetdataManager.GetCharacter(CharData.Evolution_Group_Index).level < equipmentImprovement.NeedUpgradeValue)
				{
					Singleton<GameManager>.instance.PopupManager.ShowMessageByCode("__item_upgrade_low_level");
				}
				else if (Singleton<GameManager>.instance.TutorialManager.IsUseableButton(TUTORIAL_CHECK_BUTTON.EQUIP_UPGRADE_BUTTON))
				{
					LD.EFItemEnchant.Req enchantReq = new LD.EFItemEnchant.Req();
					enchantReq.charGrp = CharData.Evolution_Group_Index;
					LD.EFItemEnchant.item item = new LD.EFItemEnchant.item();
					item.parts = PartsData.PartsCategory;
					// One enchant item for this part, asking directly for the target level instead
					// of one step at a time.
					item.level = equipmentImprovement.NeedUpgradeValue;
					enchantReq.items.Add(item);
					enchantReq.SetCallBack(ItemLevelUp);
					Singleton<GameManager>.instance.NetworkManager.Send(NetworkManager.HTTPServerType.ServerType_Game, enchantReq);
				}
			});
		}
		else if (Singleton<GameManager>.instance.TutorialManager.IsUseableButton(TUTORIAL_CHECK_BUTTON.EQUIP_EVOLUTION_BUTTON))
		{
			LD.EFItemEvol.Req req = new LD.EFItemEvol.Req();
			req.charGrp = CharData.Evolution_Group_Index;
			req.parts = PartsData.PartsCategory;
			req.SetCallBack(ItemEvolution);
			Singleton<GameManager>.instance.NetworkManager.Send(NetworkManager.HTTPServerType.ServerType_Game, req);
		}
	}

	/// <summary>
	/// Uses the same level purchase step as EvolutioButtonClicked. When no levels are missing, it
	/// sends EFItemAutoEvol instead, and that reply plays the material animation before applying
	/// the result.
	/// </summary>
	private void FastEvolutioButtonClicked(GameObject go)
	{
		RowDataContainer.Equipment_Improvement.DataSegment equipmentImprovement = TableManager.GetEquipmentImprovement(CharData.Evolution_Group_Index, PartsData.PartsCategory, Grade);
		if (equipmentImprovement != null && Level < equipmentImprovement.NeedUpgradeValue)
		{
			int cost = 0;
			for (int i = Level + 1; i <= equipmentImprovement.NeedUpgradeValue; i++)
			{
				cost += TableManager.GetUpgradeByUpgradeStep(i).GoldPrice;
			}
			Singleton<GameManager>.instance.PopupManager.ShowBuyMessageByCode("Blacksmith_Need_Upgrade", 1, cost, new object[1]
			{
				equipmentImprovement.NeedUpgradeValue
			}, delegate
			{
				if (!Singleton<GameManager>.instance.NetdataManager.CheckCurrency(1, cost))
				{
					Singleton<GameManager>.instance.PopupManager.ShowMessageByCode("Not_Enough_Move_Shop", new object[2]
					{
						Util.GetCurrencyName(CURRENCY_TYPE.GOLD),
						Util.GetCurrencyName(CURRENCY_TYPE.GOLD)
					}, delegate
					{
						Util.ShowCurrencyShop(CURRENCY_TYPE.GOLD);
					});
					return;
				}
				if (Singleton<GameManager>.instance.NetdataManager.GetCharacter(CharData.Evolution_Group_Index).level < equipmentImprovement.NeedUpgradeValue)
				{
					Singleton<GameManager>.instance.PopupManager.ShowMessageByCode("__item_upgrade_low_level");
				}
				else if (Singleton<GameManager>.instance.TutorialManager.IsUseableButton(TUTORIAL_CHECK_BUTTON.EQUIP_UPGRADE_BUTTON))
				{
					LD.EFItemEnchant.Req enchantReq = new LD.EFItemEnchant.Req();
					enchantReq.charGrp = CharData.Evolution_Group_Index;
					LD.EFItemEnchant.item item = new LD.EFItemEnchant.item();
					item.parts = PartsData.PartsCategory;
					item.level = equipmentImprovement.NeedUpgradeValue;
					enchantReq.items.Add(item);
					enchantReq.SetCallBack(ItemLevelUp);
					Singleton<GameManager>.instance.NetworkManager.Send(NetworkManager.HTTPServerType.ServerType_Game, enchantReq);
				}
			});
		}
		else if (Singleton<GameManager>.instance.TutorialManager.IsUseableButton(TUTORIAL_CHECK_BUTTON.EQUIP_EVOLUTION_BUTTON))
		{
			LD.EFItemAutoEvol.Req req = new LD.EFItemAutoEvol.Req();
			req.charGrp = CharData.Evolution_Group_Index;
			req.parts = PartsData.PartsCategory;
			req.SetCallBack(ItemFastEvolution);
			Singleton<GameManager>.instance.NetworkManager.Send(NetworkManager.HTTPServerType.ServerType_Game, req);
		}
	}

	/// <summary>
	/// Starts a batch run: it sets the flag the reply handlers read, clears the skip flag, and
	/// handles the first part.
	/// </summary>
	private void AllEvolutioButtonClicked(GameObject go)
	{
		IsAllEvolAni = true;
		IsAllEvolAniSkip = false;
		AllEvolutionSend();
	}

	/// <summary>
	/// One step of the batch loop. It takes the first part in Util's list, reloads this view for
	/// that part through SetData, and sends a plain evolution if the materials check passes or an
	/// auto evolution if not. Each reply calls back here, so the loop ends only when the list comes
	/// back empty.
	/// </summary>
	private void AllEvolutionSend()
	{
		List<int> equipmentAllEvolutionPartsList = Util.GetEquipmentAllEvolutionPartsList(CharData.Evolution_Group_Index);
		if (equipmentAllEvolutionPartsList.Count > 0)
		{
			LD.Character.Equip characterEquip = Singleton<GameManager>.instance.NetdataManager.GetCharacterEquip(CharData.Evolution_Group_Index, equipmentAllEvolutionPartsList[0]);
			// EquipmentItemList is indexed by part number minus one, so part 1 maps to entry 0.
			RowDataContainer.Char_BasicParts.DataSegment partsData = Singleton<GameManager>.instance.UIManager.GetPanel(UI_PANEL.CHARACTER_DETAIL_PANEL).GetComponent<CharacterDetailPanel>().EquipmentList.EquipmentItemList[equipmentAllEvolutionPartsList[0] - 1].PartsData;
			// This must run before the send, because the reply handlers read PartsData, Grade and
			// Level from this call.
			SetData(CharData, partsData, characterEquip);
			// Uses the fresh server grade and level rather than the values cached before this
			// step.
			if (Util.EquipmentEvolutionAbleCheack(CharData.Evolution_Group_Index, equipmentAllEvolutionPartsList[0], characterEquip.grade, characterEquip.level))
			{
				LD.EFItemEvol.Req req = new LD.EFItemEvol.Req();
				req.charGrp = CharData.Evolution_Group_Index;
				req.parts = equipmentAllEvolutionPartsList[0];
				req.SetCallBack(ItemAllEvolution);
				Singleton<GameManager>.instance.NetworkManager.Send(NetworkManager.HTTPServerType.ServerType_Game, req);
			}
			else
			{
				LD.EFItemAutoEvol.Req autoEvolReq = new LD.EFItemAutoEvol.Req();
				autoEvolReq.charGrp = CharData.Evolution_Group_Index;
				autoEvolReq.parts = equipmentAllEvolutionPartsList[0];
				autoEvolReq.SetCallBack(ItemAllFastEvolution);
				Singleton<GameManager>.instance.NetworkManager.Send(NetworkManager.HTTPServerType.ServerType_Game, autoEvolReq);
			}
		}
		else
		{
			// The loop is finished. Both flags are cleared, and the first of parts 1 to 6 whose
			// grade does not exceed the group's advance count is selected.
			IsAllEvolAni = false;
			IsAllEvolAniSkip = false;
			CharacterDetailPanel detailPanel = Singleton<GameManager>.instance.UIManager.GetPanel(UI_PANEL.CHARACTER_DETAIL_PANEL).GetComponent<CharacterDetailPanel>();
			detailPanel.Equipment.ChangeState(CharacterDetailEquipment.EquipmentInfoState.Evolution);
			for (int i = 1; i <= 6; i++)
			{
				LD.Character.Equip characterEquip = Singleton<GameManager>.instance.NetdataManager.GetCharacterEquip(CharData.Evolution_Group_Index, i);
				if (Singleton<GameManager>.instance.NetdataManager.GetItemAdvanceCount(CharData.Evolution_Group_Index) >= characterEquip.grade)
				{
					detailPanel.EquipmentList.CharacterDetailEquipmentClicked(detailPanel.EquipmentList.EquipmentItemList[i - 1]);
					break;
				}
				// Reached only when no part in 1 to 6 qualified, so part 1 is selected as the
				// default.
				if (i == 6)
				{
					detailPanel.EquipmentList.CharacterDetailEquipmentClicked(detailPanel.EquipmentList.EquipmentItemList[0]);
				}
			}
		}
	}

	private void ItemEvolution(string data)
	{
		LD.EFItemEvol.Ack itemEvolAck = NJson.Decode<LD.EFItemEvol.Ack>(data);
		ItemEvolRecieve(itemEvolAck);
	}

	private void ItemAllEvolution(string data)
	{
		LD.EFItemEvol.Ack itemEvolAck = NJson.Decode<LD.EFItemEvol.Ack>(data);
		ItemEvolRecieve(itemEvolAck, true);
	}

	/// <summary>
	/// Shared reply path for plain evolution. It takes the strength snapshot, stores the result,
	/// refreshes the list, then shows the gain, the effect and the sound. With AllEvol true, it
	/// continues the batch loop as its last step.
	/// </summary>
	private void ItemEvolRecieve(LD.EFItemEvol.Ack itemEvolAck, bool AllEvol = false)
	{
		LD.Character character = Singleton<GameManager>.instance.NetdataManager.GetCharacter(itemEvolAck.charGrp);
		LDCharacterProperty lDPawn = new LDCharacterProperty(character.charGrp, character.grade);
		LDPawnStatInfo st = CharacterGenerator.GenerateStatInfo(lDPawn, character);
		int characterStatStrength = Util.GetCharacterStatStrength(character, lDPawn, st);
		Singleton<GameManager>.instance.NetdataManager.SetItemEvolution(itemEvolAck);
		LD.Character.Equip value = null;
		// items is keyed by the part category as a string, and value stays null when the part is
		// absent.
		character.items.TryGetValue(PartsData.PartsCategory.ToString(), out value);
		CharacterDetailPanel detailPanel = Singleton<GameManager>.instance.UIManager.GetPanel(UI_PANEL.CHARACTER_DETAIL_PANEL).GetComponent<CharacterDetailPanel>();
		// A single run refreshes only this entry and reopens the Evolution view. A batch run
		// refreshes every entry, because AllEvolutionSend will load the next part anyway.
		if (!IsAllEvolAni)
		{
			detailPanel.EquipmentList.UpdateSelectObject(PartsData, value);
			detailPanel.Equipment.ChangeState(CharacterDetailEquipment.EquipmentInfoState.Evolution);
		}
		else
		{
			detailPanel.EquipmentList.UpdateAllObject();
		}
		LDPawnStatInfo statAfter = CharacterGenerator.GenerateStatInfo(lDPawn, character);
		int up = Util.GetCharacterStatStrength(character, lDPawn, statAfter) - characterStatStrength;
		detailPanel.BattlePointUp(characterStatStrength, up);
		// The effect is placed 200 units in front of this view on the z axis, at a fixed x of 400
		// and y of 100.
		UIDirectionManager.ShowGetUpgradeEff(Singleton<GameManager>.instance.UIManager.UIRoot, 400f, 100f, base.transform.localPosition.z - 200f, TableManager.ParseUICode("Hero_UI_63"));
		NGUITools.PlaySound(Singleton<GameManager>.instance.UIManager.UISoundList[3]);
		if (AllEvol)
		{
			AllEvolutionSend();
		}
	}

	private void ItemFastEvolution(string data)
	{
		LD.EFItemAutoEvol.Ack itemEvolAck = NJson.Decode<LD.EFItemAutoEvol.Ack>(data);
		ItemFastEvolRecieve(itemEvolAck);
	}

	private void ItemAllFastEvolution(string data)
	{
		LD.EFItemAutoEvol.Ack itemEvolAck = NJson.Decode<LD.EFItemAutoEvol.Ack>(data);
		ItemFastEvolRecieve(itemEvolAck, true);
	}

	/// <summary>
	/// Hides all three buttons so nothing can be pressed mid-animation. With IsAllEvolAniSkip set,
	/// it applies the reply at once. Otherwise it first fills the short material counts, plays
	/// MakeDirectionPanel, and defers ProcessFastEvolAck to the panel's endCallback.
	/// </summary>
	private void ItemFastEvolRecieve(LD.EFItemAutoEvol.Ack itemEvolAck, bool AllEvol = false)
	{
		LeftButton.gameObject.SetActive(false);
		CenterButton.gameObject.SetActive(false);
		RightButton.gameObject.SetActive(false);
		if (IsAllEvolAniSkip)
		{
			ProcessFastEvolAck(itemEvolAck, AllEvol);
			return;
		}
		int slotIndex = 0;
		RowDataContainer.Equipment_Improvement.DataSegment equipmentImprovement = TableManager.GetEquipmentImprovement(CharData.Evolution_Group_Index, PartsData.PartsCategory, Grade);
		foreach (long key in equipmentImprovement.Material.Keys)
		{
			if (key != 0)
			{
				int needCount = equipmentImprovement.Material[key];
				int accItemCountByItemID = Singleton<GameManager>.instance.NetdataManager.GetAccItemCountByItemID(key);
				// Short slots are shown as full, for example owning 2 of 5 becomes "5 / 5".
				// slotIndex follows the same key order and zero-key skip as SetData, so each label
				// lands on its own slot.
				if (accItemCountByItemID < needCount)
				{
					MaterialItemList[slotIndex].MaterialCount.text = needCount + " / " + needCount;
				}
				slotIndex++;
			}
		}
		// Uses EquipInfo.grade, the pre-evolution grade cached by the last SetData.
		List<MaterialNeedCount> equipmentFastEvolMaterialList = Util.GetEquipmentFastEvolMaterialList(CharData.Evolution_Group_Index, PartsData.PartsCategory, EquipInfo.grade);
		GameObject directionPanelObject = Singleton<GameManager>.instance.UIManager.ShowPanel(UI_PANEL.MAKE_DIRECTION_PANEL, null);
		directionPanelObject.GetComponent<MakeDirectionPanel>().ShowEquipFastEvol(ParentObject, equipmentFastEvolMaterialList, CharData, PartsData, EquipInfo);
		// The reply is captured by this closure and applied only when the animation ends, so stats
		// and the list change after it is seen.
		directionPanelObject.GetComponent<MakeDirectionPanel>().endCallback = delegate
		{
			ProcessFastEvolAck(itemEvolAck, AllEvol);
		};
	}

	/// <summary>
	/// Works like ItemEvolRecieve, but also stores the gained item, the spent items and the asset
	/// changes that the auto path returns. It continues the batch loop when AllEvol is true.
	/// </summary>
	private void ProcessFastEvolAck(LD.EFItemAutoEvol.Ack itemEvolAck, bool AllEvol = false)
	{
		LD.Character character = Singleton<GameManager>.instance.NetdataManager.GetCharacter(itemEvolAck.charGrp);
		LDCharacterProperty lDPawn = new LDCharacterProperty(character.charGrp, character.grade);
		LDPawnStatInfo st = CharacterGenerator.GenerateStatInfo(lDPawn, character);
		int characterStatStrength = Util.GetCharacterStatStrength(character, lDPawn, st);
		Singleton<GameManager>.instance.NetdataManager.SetItemEvolution(itemEvolAck);
		Singleton<GameManager>.instance.NetdataManager.SetCItemInfo(itemEvolAck.gain);
		Singleton<GameManager>.instance.NetdataManager.SetCItemInfoList(itemEvolAck.costs);
		Singleton<GameManager>.instance.NetdataManager.SetAssetInfo(itemEvolAck.asset);
		LD.Character.Equip value = null;
		character.items.TryGetValue(PartsData.PartsCategory.ToString(), out value);
		CharacterDetailPanel detailPanel = Singleton<GameManager>.instance.UIManager.GetPanel(UI_PANEL.CHARACTER_DETAIL_PANEL).GetComponent<CharacterDetailPanel>();
		if (!IsAllEvolAni)
		{
			detailPanel.EquipmentList.UpdateSelectObject(PartsData, value);
			detailPanel.Equipment.ChangeState(CharacterDetailEquipment.EquipmentInfoState.Evolution);
		}
		else
		{
			detailPanel.EquipmentList.UpdateAllObject();
		}
		LDPawnStatInfo statAfter = CharacterGenerator.GenerateStatInfo(lDPawn, character);
		int up = Util.GetCharacterStatStrength(character, lDPawn, statAfter) - characterStatStrength;
		detailPanel.BattlePointUp(characterStatStrength, up);
		UIDirectionManager.ShowGetUpgradeEff(Singleton<GameManager>.instance.UIManager.UIRoot, 400f, 100f, base.transform.localPosition.z - 200f, TableManager.ParseUICode("Hero_UI_63"));
		NGUITools.PlaySound(Singleton<GameManager>.instance.UIManager.UISoundList[3]);
		if (AllEvol)
		{
			AllEvolutionSend();
		}
	}

	/// <summary>
	/// Reply handler for the level purchase. It stores the new level, reselects this part, reopens
	/// the Evolution view and reports the strength gain. It uses the Hero_UI_62 effect text and
	/// sound 7 instead of the evolution ones.
	/// </summary>
	private void ItemLevelUp(string data)
	{
		LD.EFItemEnchant.Ack ack = NJson.Decode<LD.EFItemEnchant.Ack>(data);
		LD.Character character = Singleton<GameManager>.instance.NetdataManager.GetCharacter(ack.charGrp);
		LDCharacterProperty lDPawn = new LDCharacterProperty(character.charGrp, character.grade);
		LDPawnStatInfo st = CharacterGenerator.GenerateStatInfo(lDPawn, character);
		int characterStatStrength = Util.GetCharacterStatStrength(character, lDPawn, st);
		Singleton<GameManager>.instance.NetdataManager.SetItemLevel(ack);
		LD.Character.Equip value = null;
		character.items.TryGetValue(PartsData.PartsCategory.ToString(), out value);
		CharacterDetailPanel detailPanel = Singleton<GameManager>.instance.UIManager.GetPanel(UI_PANEL.CHARACTER_DETAIL_PANEL).GetComponent<CharacterDetailPanel>();
		detailPanel.EquipmentList.UpdateSelectObject(PartsData, value);
		detailPanel.Equipment.ChangeState(CharacterDetailEquipment.EquipmentInfoState.Evolution);
		UIDirectionManager.ShowGetUpgradeEff(Singleton<GameManager>.instance.UIManager.UIRoot, 400f, 100f, base.transform.localPosition.z - 200f, TableManager.ParseUICode("Hero_UI_62"));
		LDPawnStatInfo statAfter = CharacterGenerator.GenerateStatInfo(lDPawn, character);
		int up = Util.GetCharacterStatStrength(character, lDPawn, statAfter) - characterStatStrength;
		detailPanel.BattlePointUp(characterStatStrength, up);
		NGUITools.PlaySound(Singleton<GameManager>.instance.UIManager.UISoundList[7]);
	}

	/// <summary>
	/// True whenever Util's batch list for this character group has at least one part. That decides
	/// between the left and right pair and the single center button.
	/// </summary>
	private bool IsShowAllFastButton()
	{
		List<int> equipmentAllEvolutionPartsList = Util.GetEquipmentAllEvolutionPartsList(CharData.Evolution_Group_Index);
		if (equipmentAllEvolutionPartsList.Count > 0)
		{
			return true;
		}
		return false;
	}

	/// <summary>
	/// Sums each listed part's child-material gold cost at that part's current server grade and
	/// level. A total of 0 makes SetAllFastEvolButton use the plain label with no currency shown.
	/// </summary>
	private int GetAllEvolPrice(List<int> partsTypeList)
	{
		int totalPrice = 0;
		for (int i = 0; i < partsTypeList.Count; i++)
		{
			LD.Character.Equip characterEquip = Singleton<GameManager>.instance.NetdataManager.GetCharacterEquip(CharData.Evolution_Group_Index, partsTypeList[i]);
			totalPrice += Util.GetGoldEquipmentEvolutionByChilds(CharData.Evolution_Group_Index, partsTypeList[i], characterEquip.grade, characterEquip.level);
		}
		return totalPrice;
	}
}
