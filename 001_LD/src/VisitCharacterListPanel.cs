/*
 * Shows another player's characters as a recycled card list that can be filtered and sorted. Init
 * turns the passed List<LD.Character> into LDCharacterProperty entries, builds twelve reusable
 * cards whose clicks reach CharacterClicked, and hooks OnInitializeItem to the wrap content. A tab
 * choice fills CurrentCharacterInfoList by position, and SortList reorders it through
 * Util.SortCharacterInfo using both popup options and the attribute toggles. Each visible card
 * then looks its LD.Character up again by group index.
 */
using UnityEngine;
using System.Collections.Generic;
using LD;

public class VisitCharacterListPanel : BasePanel
{
	public enum CharacterListTabType
	{
		NONE = 0,
		ALL,
		FORWARD,
		MID,
		BACK
	};
	public CharacterListTabType CurrentListTabType;//선택된 탭

	public SortOptionType1 CurrentSortOption1;
	public SortOptionType3 CurrentSortOption2;

	public GameObject[] TabButton = new GameObject[4];

	public UIPopupList SortList1;//정렬옵션
	public UIPopupList SortList2;//정렬옵션

	public UIToggle[] AttributeSortList;//속성별 정렬옵션
	/// <summary>
	/// Static, so the attribute toggle states carry over to the next opening of this panel until
	/// InitIsOnAttributeSortList sets every entry back to false.
	/// </summary>
	private static bool[] IsOnAttributeSortList = new bool[6];//속성별 정렬옵션

	//리스트
	public List<LDCharacterProperty> CharacterInfoList = new List<LDCharacterProperty>();
	/// <summary>
	/// The filtered and sorted subset that the cards display; SortList replaces this list object
	/// with the one it gets back.
	/// </summary>
	public List<LDCharacterProperty> CurrentCharacterInfoList = new List<LDCharacterProperty>();

	public static void InitIsOnAttributeSortList()
	{
		for(int i=0; i<IsOnAttributeSortList.Length; i++)
			IsOnAttributeSortList[i] = false;
	}
	/// <summary>
	/// Item order matters: ChangeSortOption1 and ChangeSortOption2 turn the chosen item's index
	/// straight into the enum value, so the first item of each list maps to value 0.
	/// </summary>
	public void PopupListInit()
	{
		#region 정렬조건설정
		SortList1.AddItem(TableManager.ParseUICode("N_D_UI_13"));//오름
		SortList1.AddItem(TableManager.ParseUICode("N_D_UI_14"));//내림
		SortList2.AddItem(TableManager.ParseUICode("N_D_UI_17"));//ID
		SortList2.AddItem(TableManager.ParseUICode("Hero_UI_72"));//레벨
		SortList2.AddItem(TableManager.ParseUICode("Battle_Point_2"));//전투력
		SortList2.AddItem(TableManager.ParseUICode("Common_UI_15"));
		#endregion
	}

	public override void Init(UI_PANEL panel, object data)
	{
		base.Init(panel, data);

		charList = (List<LD.Character>)data;
		PopupListInit();

		foreach(var c in charList)
		{
			LDCharacterProperty avatar = new LDCharacterProperty(c.charGrp, c.grade);
			CharacterInfoList.Add(avatar);
		}

		// Only twelve card objects are made; the wrap content reuses them while scrolling and
		// fills each one through OnInitializeItem.
		for(int i=0; i<12; ++i)
		{
			GameObject card = NGUITools.AddChild(CharacterListParent.gameObject, CharacterSimplePrefab);
			
			Common_CharacterSimple charCard = card.GetComponent<Common_CharacterSimple>();
			UIEventTrigger listener = card.GetComponent<UIEventTrigger>();
			if(null != listener && null != charCard)
			{
				EventDelegate trigger = new EventDelegate();
				trigger.Set(gameObject.GetComponent<VisitCharacterListPanel>(), "CharacterClicked");
				
				// Binds this card's own component as the argument, so CharacterClicked receives
				// the card that was clicked.
				EventDelegate.Parameter parameter = new EventDelegate.Parameter(charCard, string.Empty);
				trigger.parameters[0] = parameter;
				listener.onClick.Add(trigger);
			}
		}

		CharacterListParent.SortBasedOnScrollMovement();
		CharacterListParent.onInitializeItem = this.OnInitializeItem;
		
		//정렬
		CurrentSortOption1 = SortOptionType1.AscendingOrder;
		CurrentSortOption2 = SortOptionType3.LEVEL;
		// Cleared so that the first option change after Init only records the choice and the
		// label, without sorting.
		IsFirstOption1 = false;
		IsFirstOption2 = false;
		
		//초기화
		for(int i = 0; i < AttributeSortList.Length; i++)
			AttributeSortList[i].Set(IsOnAttributeSortList[i]);
		
		// With NONE, OnInitializeItem fills no card and ChangeListType returns at once, so the
		// list shows nothing until a tab fires or the tutorial branch below runs.
		CurrentListTabType = CharacterListTabType.NONE;
		TabButton[0].GetComponent<UIToggle>().Set(true);

		if(Singleton<GameManager>.instance.UIManager.GetPanel(UI_PANEL.TUTORIAL_PANEL) != null)
			ChangeListType(CharacterListTabType.ALL);
	}


	public void ChangeListType(CharacterListTabType type, bool IsResetClipping = true)
	{
		if(type == CharacterListTabType.NONE)
		{
			return;
		}
		CurrentListTabType = type;
		SetCurrentCharacterInfoList(type);

		CharacterListParent.SetMinMaxIndex(CurrentCharacterInfoList.Count);
		
		SortList();
		CharacterListParent.UpdateChildren();
		CharacterListParent.SortBasedOnScrollMovement();

		if(IsResetClipping)
			CharacterListParent.ResetClipping();
	}

	// 리스트 타입별 정보
	public void SetCurrentCharacterInfoList(CharacterListTabType type)
	{
		CurrentCharacterInfoList.Clear();

		// FORWARD keeps entries with Position 3, MID keeps Position 2 and BACK keeps Position 1;
		// ALL copies every entry, and any other type leaves the list empty.
		switch(type)
		{
		case CharacterListTabType.ALL:
			foreach(var character in CharacterInfoList)
				CurrentCharacterInfoList.Add(character);
			break;
		case CharacterListTabType.FORWARD:
			foreach(var character in CharacterInfoList)
			{
				if(character.Position == 3)
					CurrentCharacterInfoList.Add(character);
			}	
			break;
		case CharacterListTabType.MID:
			foreach(var character in CharacterInfoList)
			{
				if(character.Position == 2)
					CurrentCharacterInfoList.Add(character);
			}	
			break;
		case CharacterListTabType.BACK:
			foreach(var character in CharacterInfoList)
			{
				if(character.Position == 1)
					CurrentCharacterInfoList.Add(character);
			}	
			break;
		}
	}

	public void TabClick(GameObject gob, bool IsOn)
	{
		// Only the toggle's on event acts, and the tab is chosen by the GameObject name.
		if(IsOn && null != gob)
		{
			if("Tab1" == gob.name)
				ChangeListType(CharacterListTabType.ALL);
			else if("Tab2" == gob.name)
				ChangeListType(CharacterListTabType.FORWARD);
			else if("Tab3" == gob.name)
				ChangeListType(CharacterListTabType.MID);
			else if("Tab4" == gob.name)
				ChangeListType(CharacterListTabType.BACK);
		}
	}

	public void OnInitializeItem(GameObject go, int wrapIndex, int realIndex)
	{
		switch(CurrentListTabType)
		{
		case CharacterListTabType.ALL:
		case CharacterListTabType.FORWARD:
		case CharacterListTabType.MID:
		case CharacterListTabType.BACK:
			// The absolute value of realIndex picks the entry, so realIndex -4 and 4 both show the
			// fifth entry; an index at or past the count hides the card.
			if(CurrentCharacterInfoList.Count > Mathf.Abs(realIndex))
			{	
				go.SetActive(true);
				Common_CharacterSimple charCard = go.GetComponent<Common_CharacterSimple>();
				// A card is also hidden when no LD.Character in charList has the entry's group
				// index.
				if(null != charCard && CurrentCharacterInfoList[Mathf.Abs(realIndex)] != null && GetCharacterInfo(CurrentCharacterInfoList[Mathf.Abs(realIndex)].Evolution_Group_Index) != null)
					charCard.SetData(GetCharacterInfo(CurrentCharacterInfoList[Mathf.Abs(realIndex)].Evolution_Group_Index));
				else
					go.SetActive(false);
			}
			else
			{
				go.SetActive(false);
			}
			break;
		}
	}

	/// <summary>
	/// Linear search of charList by group index; returns the first match, or null.
	/// </summary>
	LD.Character GetCharacterInfo(int charGrp)
	{
		foreach(var c in charList)
		{
			if(c.charGrp == charGrp)
				return c;
		}

		return null;
	}

	public void SelectAttributeToggle()
	{
		bool IsChange = false;//상태가 변했는지
		
		// Copies every toggle into the static array and notes whether any one differs from the
		// stored state.
		for(int i = 0; i < AttributeSortList.Length; ++i)
		{
			if(IsOnAttributeSortList[i] != AttributeSortList[i].value)
			{
				IsChange = true;
			}
			
			IsOnAttributeSortList[i] = AttributeSortList[i].value;
		}
		
		if(IsChange)
		{
			// Rebuilds the tab's list before sorting, so the sort starts from every entry of the
			// tab rather than from the previous result.
			SetCurrentCharacterInfoList(CurrentListTabType);
			SortList();
		}
	}

	bool IsFirstOption1 = false;
	bool IsFirstOption2 = false;
	public void ChangeSortOption1(GameObject gob, string select)
	{
		UIPopupList popupList = gob.GetComponent<UIPopupList>();
		if(null != popupList)
		{
			// IndexOf gives the item's position in the popup, so the second item yields value 1; a
			// string that is not in items gives -1.
			CurrentSortOption1 = (SortOptionType1)popupList.items.IndexOf(select);
			//정렬 갱신
			if(IsFirstOption1)
				SortList();
			else
				IsFirstOption1 = true;
			
			UILabel text = gob.GetComponentInChildren<UILabel>();
			if(null != text)
			{
				text.text = select;
			}
		}
	}

	public void ChangeSortOption2(GameObject gob, string select)
	{
		UIPopupList popupList = gob.GetComponent<UIPopupList>();
		if(null != popupList)
		{
			CurrentSortOption2 = (SortOptionType3)popupList.items.IndexOf(select);

			//정렬 갱신
			if(IsFirstOption2)
				SortList();
			else
				IsFirstOption2 = true;
			
			UILabel text = gob.GetComponentInChildren<UILabel>();
			if(null != text)
			{
				text.text = select;
			}
		}
	}
	
	
	public void SortList()
	{
		Debug.Log("----- SortList -----");

		// Passes the full charList, the attribute toggles and both options; the returned list
		// becomes the displayed one.
		CurrentCharacterInfoList = Util.SortCharacterInfo(charList, CurrentCharacterInfoList, AttributeSortList, CurrentSortOption1, CurrentSortOption2, true);

		CharacterListParent.UpdateChildren();
		CharacterListParent.ResetClipping();
		CharacterListParent.SortBasedOnScrollMovement();
	}

	public void CharacterClicked(Common_CharacterSimple com)
	{		
		NGUITools.PlaySound(Singleton<GameManager>.instance.UIManager.UISoundList[UISound.SmallButton]);

		Singleton<GameManager>.instance.UIManager.ShowPanel(UI_PANEL.VISIT_CHARACTER_DETAIL_PANEL, com.CharData);
	}

	public void ChangeModeClicked()
	{

	}

	// 캐릭터 리스트 
	public EFUIWrapContent CharacterListParent;
	public GameObject CharacterSimplePrefab;


	// 캐릭터
	List<LD.Character> charList = new List<LD.Character>();
}
