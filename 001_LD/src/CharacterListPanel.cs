/*
 * Shows the player's characters, items, jewels and spirits under a set of tabs. The character and
 * item views each draw their list by recycling twelve pooled rows in a wrap content. Init builds
 * the full character list by joining soul stone table rows with server data, creates the pooled
 * rows, and restores the last tab, sort options and attribute toggles from static fields, so these
 * choices survive the panel being closed and reopened. ChangeListType switches which list object
 * is active: character tabs filter into the shared CurrentCharacterInfoList and re-sort it, the
 * item tab fills ItemInfoList on first use, and the jewel and spirit tabs hand off to their own
 * components. OnInitializeItem then binds each visible row to its list entry.
 */
using UnityEngine;
using System.Collections.Generic;

public class CharacterListPanel : BasePanel
{
	public enum CharacterListTabType
	{
		NONE = 0,
		ALL,
		FORWARD,
		MID,
		BACK,
		INVEN,
		JEWEL,
		SPIRIT
	}

	public UIPopupList SortList1;
	public UIPopupList SortList2;
	public UIToggle[] AttributeSortList;
	
	public UILabel CharacterCount;
	public UILabel CharacterMaxCount;
	public GameObject EmptyLabel;

	public GameObject CharacterListObject;
	public EFUIWrapContent CharacterListParent;
	public GameObject CharacterSimplePrefab;

	public UILabel ItemCount;
	public UILabel ItemMaxCount;
	public GameObject ItemListObject;
	public EFUIWrapContent ItemListParent;
	public GameObject ItemSimplePrefab;

	public GameObject JewelListObject;
	public GameObject SpiritListObject;

	public GameObject[] TabButton = new GameObject[4];

	/// <summary>
	/// Static, so the last chosen tab outlives the panel; Init reads it to pick which tab toggle to
	/// switch on.
	/// </summary>
	public static CharacterListTabType CurrentListTabType = CharacterListTabType.NONE;
	/// <summary>
	/// One flag per attribute toggle, kept across panel instances; Init copies them back into
	/// AttributeSortList, which therefore must not hold more toggles than this array's six entries.
	/// </summary>
	static bool[] IsOnAttributeSortList = new bool[6];

	public static SortOptionType1 CurrentSortOption1 = SortOptionType1.AscendingOrder;
	private bool IsFirstOption1;

	public static SortOptionType3 CurrentSortOption2 = SortOptionType3.BATTLE_POINT;
	private bool IsFirstOption2;

	public List<LDCharacterProperty> CharacterInfoList = new List<LDCharacterProperty>();
	/// <summary>
	/// Static filtered and sorted view of CharacterInfoList for the current tab; SortList replaces
	/// it with a new list, and OnInitializeItem reads rows from it.
	/// </summary>
	public static List<LDCharacterProperty> CurrentCharacterInfoList = new List<LDCharacterProperty>();

	public List<LD.Item> ItemInfoList = new List<LD.Item>();

	/// <summary>
	/// When set, the next Init opens the jewel tab; ChangeListType clears it once the jewel tab has
	/// been shown.
	/// </summary>
	[HideInInspector]
	public static bool IsMustJewelInven = false;

	/// <summary>
	/// Resets all static list state to its defaults: no attribute filter, ascending order on the
	/// default sort key, and no remembered tab, so the next Init opens on the first tab.
	/// </summary>
	public static void InitIsOnSortList()
	{
		for (int i = 0; i < IsOnAttributeSortList.Length; i++)
		{
			IsOnAttributeSortList[i] = false;
		}

		CurrentSortOption1 = SortOptionType1.AscendingOrder;
		CurrentSortOption2 = SortOptionType3.BATTLE_POINT;
		CurrentListTabType = CharacterListTabType.NONE;
	}

	/// <summary>
	/// Items are added in enum order because ChangeSortOption1 and ChangeSortOption2 cast the
	/// selected item's index straight to SortOptionType1 or SortOptionType3, and Init indexes items
	/// by the current option. The parent panel's depth is raised by ten on each call.
	/// </summary>
	public void PopupListInit()
	{
		SortList1.AddItem(TableManager.ParseUICode("N_D_UI_13"));
		SortList1.AddItem(TableManager.ParseUICode("N_D_UI_14"));
		
		SortList2.AddItem(TableManager.ParseUICode("N_D_UI_17"));
		SortList2.AddItem(TableManager.ParseUICode("Hero_UI_72"));
		SortList2.AddItem(TableManager.ParseUICode("Battle_Point_2"));
		SortList2.AddItem(TableManager.ParseUICode("Common_UI_15"));
		if (SortList1.transform.parent.GetComponent<UIPanel>() != null)
		{
			SortList1.transform.parent.GetComponent<UIPanel>().depth = SortList1.transform.parent.GetComponent<UIPanel>().depth + 10;
		}
	}

	public override void Init(UI_PANEL panel, object data)
	{
		base.Init(panel, data);

		PopupListInit();

		// Character

        int charCount = 0;

        // Each soul stone row of check type 1 yields one character entry, owned or not, so
        // CharacterInfoList.Count becomes the maximum shown in the counter.
        RowDataContainer.SoulStone.DataSegment[] soulList = TableManager.GetSoulStoneByCheckType(1);

        for (int i = 0; i < soulList.Length; ++i)
		{
            LDCharacterProperty characterProp;

            LD.Character hero = Singleton<GameManager>.instance.NetdataManager.GetCharacter(soulList[i].Value1);

			// Characters the player lacks still appear in the list, built at the table's starting
			// grade.
			if (hero == null)
			{
                RowDataContainer.Char_List.DataSegment tableChar = TableManager.GetChar_ListByCharGroupIndex(soulList[i].Value1);
				characterProp = new LDCharacterProperty(soulList[i].Value1, tableChar.Start_Grade);
			}
			else
			{
                RowDataContainer.Char_List.DataSegment tableChar = TableManager.GetChar_ListByCharGroupIndex(soulList[i].Value1);
                // An owned character with grade 0 also falls back to the starting grade, but only
                // grade 1 or higher counts as owned; for example, grades 0, 2 and 3 give charCount
                // 2.
                characterProp = new LDCharacterProperty(soulList[i].Value1, hero.grade == 0 ? tableChar.Start_Grade : hero.grade);


                if (hero.grade >= 1)
                {
                    charCount++;
                }
            }

            CharacterInfoList.Add(characterProp);
		}

		// Twelve pooled rows serve the whole list. Each row's click passes its own
		// Common_CharacterSimple to CharacterClicked, so the handler sees whichever entry that row
		// currently shows.
		for (int i = 0; i < 12; ++i)
		{
			GameObject obj = NGUITools.AddChild(CharacterListParent.gameObject, CharacterSimplePrefab);
			Common_CharacterSimple com = obj.GetComponent<Common_CharacterSimple>();
			UIEventTrigger trigger = obj.GetComponent<UIEventTrigger>();
			if (null != trigger && null != com)
			{
				EventDelegate eventDelegate = new EventDelegate();
				eventDelegate.Set(gameObject.GetComponent<CharacterListPanel>(), "CharacterClicked");

				EventDelegate.Parameter param = new EventDelegate.Parameter(com, string.Empty);
				eventDelegate.parameters[0] = param;

				trigger.onClick.Add(eventDelegate);
			}
		}

		CharacterListParent.SortBasedOnScrollMovement();
		CharacterListParent.onInitializeItem = OnInitializeItem;

		// Restores the stored options, using each option value as an index into the items added by
		// PopupListInit.
		SortList1.value = SortList1.items[(int)CurrentSortOption1];
		SortList2.value = SortList2.items[(int)CurrentSortOption2];

		// Cleared here so that the next call of each ChangeSortOption handler only records the
		// option instead of sorting.
		IsFirstOption1 = false;
		IsFirstOption2 = false;

		for (int i = 0; i < AttributeSortList.Length; ++i)
		{
			AttributeSortList[i].Set(IsOnAttributeSortList[i]);
		}

		if (CurrentListTabType == CharacterListTabType.JEWEL)
		{
			IsMustJewelInven = true;
		}

		// A forced jewel tab takes priority over the remembered tab.
		if (IsMustJewelInven)
		{
			TabButton[0].transform.parent.FindChild("Tab6").GetComponent<UIToggle>().Set(true);

            //TUTORIAL_PANEL에서 call하는 패널 일 때
            if (Singleton<GameManager>.instance.UIManager.GetPanel(UI_PANEL.TUTORIAL_PANEL) != null)
				ChangeListType(CharacterListTabType.JEWEL);
		}
		else if (CurrentListTabType == CharacterListTabType.SPIRIT)
		{
			TabButton[0].transform.parent.FindChild("Tab7").GetComponent<UIToggle>().Set(true);
			ChangeListType(CharacterListTabType.SPIRIT);
		}
		else
		{
			// Maps the tab enum onto TabButton: NONE and INVEN select the first button, and any
			// other value selects the button at value minus one, so MID (3) selects TabButton[2].
			if ( CurrentListTabType == CharacterListTabType.NONE || CurrentListTabType == CharacterListTabType.INVEN)
				TabButton[0].GetComponent<UIToggle>().Set(true);
			else
				TabButton[(int)CurrentListTabType - 1].GetComponent<UIToggle>().Set(true);

            //TUTORIAL_PANEL에서 call하는 패널 일 때
            if (Singleton<GameManager>.instance.UIManager.GetPanel(UI_PANEL.TUTORIAL_PANEL) != null)
                ChangeListType(CharacterListTabType.ALL);
		}

		CheckTabNewLabel();

		CharacterCount.text = charCount.ToString();
		// The format " / 0" keeps " / " as literal text and prints the number after it, so 25
		// becomes " / 25".
		CharacterMaxCount.text = CharacterInfoList.Count.ToString(" / 0");
	}

	/// <summary>
	/// Shows exactly one of the four list objects for the given tab and refreshes it. NONE is
	/// ignored and leaves CurrentListTabType unchanged. IsResetClipping only affects the item tab.
	/// </summary>
	public void ChangeListType(CharacterListTabType type, bool IsResetClipping = true)
	{
		if (type == CharacterListTabType.NONE)
		{
			return;
		}

		CurrentListTabType = type;

		if (type == CharacterListTabType.INVEN)
		{
			ItemListObject.SetActive(true);
			CharacterListObject.SetActive(false);
			JewelListObject.SetActive(false);
			SpiritListObject.SetActive(false);

			// The item rows and ItemInfoList are built only the first time the item tab opens;
			// later visits reuse the existing list and only refresh the wrap range.
			if (ItemListParent.transform.childCount == 0)
			{
				for (int i = 0; i < 12; ++i)
				{
					GameObject obj = NGUITools.AddChild(ItemListParent.gameObject, ItemSimplePrefab);
				}
				ItemListParent.onInitializeItem = OnInitializeItem;
                SetInvenList();
			}

			ItemListParent.SetMinMaxIndex(ItemInfoList.Count);
			ItemListParent.UpdateChildren();
			ItemListParent.SortBasedOnScrollMovement();

			if (IsResetClipping)
			{
				ItemListParent.ResetClipping();
			}
		}
		else if (type == CharacterListTabType.JEWEL)
		{
			ItemListObject.SetActive(false);
			CharacterListObject.SetActive(false);
			JewelListObject.SetActive(true);
			SpiritListObject.SetActive(false);
			JewelListObject.GetComponent<CharacterListJewelInven>().SetJewelInven();

			if (TabButton != null && TabButton.Length >= 1 && TabButton[0].transform.parent.FindChild("Tab6") != null)
			{
				Singleton<GameManager>.instance.UIManager.RemoveNewObj(TabButton[0].transform.parent.FindChild("Tab6").gameObject);
			}

			// Cleared so that a later Init returns to the remembered tab instead of forcing the
			// jewel tab again.
			IsMustJewelInven = false;
		}
		else if (type == CharacterListTabType.SPIRIT)
		{
			ItemListObject.SetActive(false);
			CharacterListObject.SetActive(false);
			JewelListObject.SetActive(false);
			SpiritListObject.SetActive(true);
			SpiritListObject.GetComponent<CharacterListSpiritInven>().SetSpiriteInven();
		}
		else
		{
			CharacterListObject.SetActive(true);
			ItemListObject.SetActive(false);
			JewelListObject.SetActive(false);
			SpiritListObject.SetActive(false);
			
			// Filtering comes before sorting because SortList works on CurrentCharacterInfoList
			// rather than on the full list.
			SetCurrentCharacterInfoList(type);

			CharacterListParent.SetMinMaxIndex(CurrentCharacterInfoList.Count);
			SortList();
		}
	}

	/// <summary>
	/// Rebuilds CurrentCharacterInfoList from CharacterInfoList. Position 3, 2 and 1 select the
	/// forward, mid and back tabs respectively, and any other tab type leaves the list empty.
	/// </summary>
	public void SetCurrentCharacterInfoList(CharacterListTabType type)
	{
		CurrentCharacterInfoList.Clear();

		switch (type)
		{
		case CharacterListTabType.ALL:
			foreach (LDCharacterProperty propData in CharacterInfoList)
			{
				CurrentCharacterInfoList.Add(propData);
			}
			break;

		case CharacterListTabType.FORWARD:
			foreach (LDCharacterProperty propData in CharacterInfoList)
			{
				if (propData.Position == 3)		// ForwardDefender
				{
					CurrentCharacterInfoList.Add(propData);
				}
			}
			break;

		case CharacterListTabType.MID:
			foreach (LDCharacterProperty propData in CharacterInfoList)
			{
				if (propData.Position == 2)		// MidDefender
				{
					CurrentCharacterInfoList.Add(propData);
				}
			}
			break;

		case CharacterListTabType.BACK:
			foreach (LDCharacterProperty propData in CharacterInfoList)
			{
				if (propData.Position == 1)		// BackDefender
				{
					CurrentCharacterInfoList.Add(propData);
				}
			}
			break;
		}
	}

	/// <summary>
	/// Fills ItemInfoList with the owned items, then pads it with blank items of idx 0 up to the
	/// stash limit. For example, 7 items with a limit of 20 add 13 blanks and show "7" and " / 20".
	/// If the owned items exceed the limit, no blanks are added.
	/// </summary>
	public void SetInvenList()
	{
		ItemInfoList.Clear();

		int ItemCount = 0;
		foreach (LD.Item equipData in Singleton<GameManager>.instance.NetdataManager.GetAccItemList())
		{
			ItemInfoList.Add(equipData);
			ItemCount++;
		}

		this.ItemCount.text = ItemCount.ToString();

		int maxCount = Singleton<GameManager>.instance.NetdataManager.GetAccLimitStash();
		for (; ItemCount < maxCount; ++ItemCount)
		{
			LD.Item item = new LD.Item();
			item.idx = 0;
			ItemInfoList.Add(item);
		}

		ItemMaxCount.text = maxCount.ToString(" / 0");
	}

	/// <summary>
	/// Removes only the first entry whose idx matches, then shrinks the wrap range to the new count
	/// without adding a blank in its place.
	/// </summary>
	public void DeleteInvenItem(long itemIdx)
	{
		for (int i = 0; i < ItemInfoList.Count; ++i)
		{
			if (ItemInfoList[i].idx == itemIdx)
			{
				ItemInfoList.RemoveAt(i);
				break;
			}
		}

		ItemListParent.SetMinMaxIndex(ItemInfoList.Count);
		ItemListParent.UpdateChildren();
	}

	/// <summary>
	/// Toggle handler that acts only when a tab turns on. It maps the tab object's name, Tab1 to
	/// Tab7, to a tab type; any other name does nothing.
	/// </summary>
	public void TabClick(GameObject gob, bool IsOn)
	{
		if (IsOn == true)
		{
			if (null != gob)
			{
                if ("Tab1" == gob.name)
                {
                    ChangeListType(CharacterListTabType.ALL);
                }
                else if ("Tab2" == gob.name)
                {
                    ChangeListType(CharacterListTabType.FORWARD); 
                }
                else if ("Tab3" == gob.name)
                {
                    ChangeListType(CharacterListTabType.MID);
                }
                else if ("Tab4" == gob.name)
                {
                    ChangeListType(CharacterListTabType.BACK); 
                } 
                else if ("Tab5" == gob.name)
                {
                    ChangeListType(CharacterListTabType.INVEN); 
                }
                else if ("Tab6" == gob.name)
                {
                    ChangeListType(CharacterListTabType.JEWEL);
                }
                else if ("Tab7" == gob.name)
                {
                    ChangeListType(CharacterListTabType.SPIRIT);
                }
			}
		}
	}

	/// <summary>
	/// Shared row callback for both wrap contents, dispatching on CurrentListTabType. realIndex can
	/// be negative, so its absolute value is used as the list index. Rows past the end of the list
	/// are hidden, and the jewel, spirit and NONE tabs bind nothing here.
	/// </summary>
	public void OnInitializeItem(GameObject go, int wrapIndex, int realIndex)
	{
		switch (CurrentListTabType)
		{
		case CharacterListTabType.ALL:
		case CharacterListTabType.FORWARD:
		case CharacterListTabType.MID:
		case CharacterListTabType.BACK:
			if (CurrentCharacterInfoList.Count > Mathf.Abs(realIndex))
			{
				go.SetActive(true);

				Common_CharacterSimple charcterSimple = go.GetComponent<Common_CharacterSimple>();
				// A null entry or a missing component hides the row rather than leaving it with
				// earlier data.
				if ( null != charcterSimple && CurrentCharacterInfoList[Mathf.Abs(realIndex)] != null)
				{
					charcterSimple.SetData(CurrentCharacterInfoList[Mathf.Abs(realIndex)]);
				}
				else
				{
					go.SetActive(false);
				}
			}
			else
			{
				go.SetActive(false);
			}
			break;
		case CharacterListTabType.INVEN:
			if (ItemInfoList.Count > Mathf.Abs(realIndex))
			{
				go.SetActive(true);

				Common_ItemSimple equipSimple = go.GetComponent<Common_ItemSimple>();
				if ( null != equipSimple)
				{
					equipSimple.SetData(ItemInfoList[Mathf.Abs(realIndex)]);
				}
			}
			else
			{
				go.SetActive(false);
			}
			break;
		}
	}

	/// <summary>
	/// Copies the toggle states into the static flags, and re-filters and re-sorts only if at least
	/// one toggle changed.
	/// </summary>
	public void SelectAttributeToggle()
	{
		bool isAttributeSortChanged = false;

		for (int i = 0; i < AttributeSortList.Length; ++i)
		{
			if (IsOnAttributeSortList[i] != AttributeSortList[i].value)
			{
				isAttributeSortChanged = true;
			}

			IsOnAttributeSortList[i] = AttributeSortList[i].value;
		}

		if (isAttributeSortChanged)
		{
			SetCurrentCharacterInfoList(CurrentListTabType);
			SortList();
		}
	}

	/// <summary>
	/// Stores the picked option from the item's index. The first call after Init only sets
	/// IsFirstOption1 without sorting, and every later call re-sorts. The popup label is updated in
	/// both cases.
	/// </summary>
	public void ChangeSortOption1(GameObject gob, string select)
	{
		UIPopupList popupList = gob.GetComponent<UIPopupList>();
		if (null != popupList)
		{
			CurrentSortOption1 = (SortOptionType1)popupList.items.IndexOf(select);
			if (IsFirstOption1)
			{
				SortList();
			}
			else
			{
				IsFirstOption1 = true;
			}
			UILabel resetOption1Label = popupList.GetComponentInChildren<UILabel>();
			if (null != resetOption1Label)
			{
				resetOption1Label.text = select;
			}
		}
	}
	
	/// <summary>
	/// Same flow as ChangeSortOption1, applied to the second sort key and IsFirstOption2.
	/// </summary>
	public void ChangeSortOption2(GameObject gob, string select)
	{
		UIPopupList popupList = gob.GetComponent<UIPopupList>();
		if (null != popupList)
		{
			CurrentSortOption2 = (SortOptionType3)popupList.items.IndexOf(select);
			if (IsFirstOption2)
			{
				SortList();
			}
			else
			{
				IsFirstOption2 = true;
			}
			UILabel resetOption2Label = popupList.GetComponentInChildren<UILabel>();
			if (null != resetOption2Label)
			{
				resetOption2Label.text = select;
			}
		}
	}

	public void SortList()
	{
		Debug.Log("----- SortList -----");
		// The list returned by Util.SortCharacterInfo replaces the static one. The wrap range and
		// clipping are then reset to its new count, and the empty label shows when the list has no
		// entries.
		CurrentCharacterInfoList = Util.SortCharacterInfo(CurrentCharacterInfoList, AttributeSortList, CurrentSortOption1, CurrentSortOption2, true, string.Empty);

		CharacterListParent.SetMinMaxIndex(CurrentCharacterInfoList.Count);
		CharacterListParent.ResetClipping();

		if (CurrentCharacterInfoList.Count == 0)
		{
			EmptyLabel.SetActive(true);
		}
		else
		{
			EmptyLabel.SetActive(false);
		}
	}

	/// <summary>
	/// Plays the click sound, then opens the detail panel only when the character list panel exists
	/// and its state is HIDE; otherwise it returns after the sound. The static equipment view state
	/// is reset first so the detail panel opens on its info view.
	/// </summary>
	public void CharacterClicked(Common_CharacterSimple com)
	{
		NGUITools.PlaySound(Singleton<GameManager>.instance.UIManager.UISoundList[UISound.SmallButton]);

		GameObject go = Singleton<GameManager>.instance.UIManager.GetPanel(UI_PANEL.CHARACTER_LIST_PANEL);
		if (null == go || go.GetComponent<BasePanel>().panelState != UI_PANEL_STATE.HIDE)
		{
			return;
		}

		CharacterDetailEquipmentList.LastPartsData = null;
		CharacterDetailEquipment.CurrentEquipmentInfoState = CharacterDetailEquipment.EquipmentInfoState.Info;
        
		Singleton<GameManager>.instance.UIManager.ShowPanel(UI_PANEL.CHARACTER_DETAIL_PANEL, com.CharTableData);
	}

	public void ChangeModeClicked()
	{
	}

	/// <summary>
	/// Clears the new markers on the four character tabs, then re-adds each one where
	/// Util.CheckNewLabel reports something new for that position; TabButton[0] to [3] match ALL,
	/// FIRST, SECOND and THIRD. The jewel tab gets a marker only if Tab6 exists under the same
	/// parent.
	/// </summary>
	private void CheckTabNewLabel()
	{
		for (int i = 0; i < 4; ++i)
		{
			Singleton<GameManager>.instance.UIManager.RemoveNewObj(TabButton[i]);
		}

		if (Util.CheckNewLabel(CHARACTER_POSITION.ALL))
		{
			Singleton<GameManager>.instance.UIManager.AddNewObj(TabButton[0], 0.8f, -70, 15, 0);
		}

		if (Util.CheckNewLabel(CHARACTER_POSITION.FIRST))
		{
			Singleton<GameManager>.instance.UIManager.AddNewObj(TabButton[1], 0.8f, -70, 15, 0);
		}

		if (Util.CheckNewLabel(CHARACTER_POSITION.SECOND))
		{
			Singleton<GameManager>.instance.UIManager.AddNewObj(TabButton[2], 0.8f, -70, 15, 0);
		}

		if (Util.CheckNewLabel(CHARACTER_POSITION.THIRD))
		{
			Singleton<GameManager>.instance.UIManager.AddNewObj(TabButton[3], 0.8f, -70, 15, 0);
		}

		if (TabButton != null && TabButton.Length >= 1 && TabButton[0].transform.parent.FindChild("Tab6") != null)
		{
			if (Util.CheckJewelNewLabel())
				Singleton<GameManager>.instance.UIManager.AddNewObj(TabButton[0].transform.parent.FindChild("Tab6").gameObject, 0.8f, -70, 15, 0);
		}
	}
}
