/*
 * Lets the player move soul stones from other characters into one target character, whose group
 * index arrives as the panel data. Init reads the target's per-unit cost (NeedTransCount) and
 * per-unit gain (TransValue), builds pooled rows for two wrap lists, fills the sort dropdowns and
 * calls ShowPanel. Clicking a candidate adds one unit for that donor to usedCharInfoList, and
 * clicking a chosen entry takes one away. After every change the lists, the target display, the
 * total label and the suction button are refreshed. ShowPanel seeds usedCharInfoList with one
 * blank SoulItem, and new donors are inserted before it, so the last element is never sent.
 * SuctionReq sends the choices, and SuctionAck plays timed effects before applying the result and
 * calling ShowPanel again.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class SoulStoneSuctionPanel : BasePanel
{
	#region Variable Declaration
	
	public GameObject SelectPositionRoot;
	public UIPopupList PopupList1;
	public UIPopupList PopupList2;

	public UIScrollView CharacterScrollView;
	public EFUIWrapContent CharacterWrapContent;
	public GameObject CommonCharacterPref;

	public UIScrollView UsedCharacterScrollView;
	public EFUIWrapContent UsedCharacterWrapContent;
	public GameObject CommonUsedCharacterPref;

	public GameObject AddedSoulStoneGroup;
	public UILabel AddedSoulStoneLabel;
	public GameObject SelectCharacterRoot;
	public UILabel SelectNameLabel;
	public GameObject SuctionButton;
	public GameObject CancleButton;
	public UILabel DescLabel1;
	public UILabel DescLabel2;

	public GameObject FlashEffRoot;
	public GameObject FlashEffPref;
	public GameObject ArrowEffRoot;
	public GameObject ArrowEffPref;

	/// <summary>
	/// These are the sorted candidate donors, with the target character removed.
	/// </summary>
	List<LD.Character> charInfoList = new List<LD.Character> ();
	/// <summary>
	/// These are the chosen donors. Each count is a number of units; one unit costs
	/// selectCharNeedTransCount of that donor's stones and adds selectCharTransValue to the target.
	/// </summary>
	List<LD.EFCharacterSoulEx.SoulItem> usedCharInfoList = new List<LD.EFCharacterSoulEx.SoulItem> ();

	int selectCharGrp = -1;
	int selectCharNeedTransCount;
	int selectCharTransValue;

	#endregion


	public override void Init (UI_PANEL panel, object data)
	{
		base.Init (panel, data);

		// Cancel only acts when the asset panel is open, by calling its SelectBack.
		UIEventListener.Get(CancleButton).onClick = delegate(GameObject go)
		{
			if (Singleton<GameManager>.instance.UIManager.GetPanel (UI_PANEL.ASSET_PANEL) != null) {
				Singleton<GameManager>.instance.UIManager.GetPanel (UI_PANEL.ASSET_PANEL).GetComponent<AssetPanel> ().SelectBack ();
			}
		};
		// 대상 캐릭터
		selectCharGrp = (int)data;
		// Both values are read once per Init and used by every later calculation on this panel.
		selectCharNeedTransCount = TableManager.GetChar_ListByCharGroupIndex (selectCharGrp).NeedTransCount;
		selectCharTransValue = TableManager.GetChar_ListByCharGroupIndex (selectCharGrp).TransValue;

		// 캐릭터 리스트 설정
		Util.RemoveAllChild (CharacterWrapContent.gameObject);
		// Ten pooled rows are recycled by the wrap content, and OnInitializeItem binds each one to
		// a list index as it scrolls. The collider is resized so the whole card is clickable.
		for (int i = 0; i < 10; i++) {
			GameObject newGO = NGUITools.AddChild(CharacterWrapContent.gameObject, CommonCharacterPref);
			newGO.GetComponent<BoxCollider>().size = Variable.GetVector3(185, 210, 1);
			newGO.GetComponent<BoxCollider>().center = Variable.GetVector3(0, -20, 0);
			UIEventListener.Get(newGO).onClick = CharacterClick;
		}
		CharacterWrapContent.onInitializeItem = OnInitializeItem;

		// 사용된 캐릭터 리스트 설정
		Util.RemoveAllChild (UsedCharacterWrapContent.gameObject, true);
		// Five pooled rows serve the chosen-donor list, and UsedOnInitializeItem fills them.
		for (int i = 0; i < 5; i++) {
			GameObject newGO = NGUITools.AddChild(UsedCharacterWrapContent.gameObject, CommonUsedCharacterPref);
			UIEventListener.Get(newGO).onClick = UsedCharacterClick;
		}
		UsedCharacterWrapContent.onInitializeItem = UsedOnInitializeItem;

		// 드롭박스 리스트 설정
		PopupList1.AddItem (TableManager.ParseUICode("N_D_UI_13", true));
		PopupList1.AddItem (TableManager.ParseUICode("N_D_UI_14", true));

		PopupList2.AddItem (TableManager.ParseUICode("N_D_UI_17", true));
		PopupList2.AddItem (TableManager.ParseUICode("Hero_UI_72", true));
		PopupList2.AddItem (TableManager.ParseUICode("Battle_Point_2", true));

		ShowPanel ();
	}

	public override void Start ()
	{
		// After the base start, the dropdown's parent panel gets a depth 10 above the character
		// scroll view so the open list draws over it.
		base.Start ();

		// 버그방지
		PopupList1.transform.parent.GetComponent<UIPanel> ().depth = CharacterScrollView.GetComponent<UIPanel> ().depth + 10;
	}

	private void ShowPanel()
	{
		// This resets the selection to only the trailing blank entry.
		usedCharInfoList.Clear ();
		usedCharInfoList.Add (new LD.EFCharacterSoulEx.SoulItem());

		SortCharList ();
		UpdateUsedCharList (true);
		SetSelectCharacter ();
		SetAddedSoulStoneCount ();
	}

	// 캐릭터 리스트 정리
	public void SortCharList ()
	{
		// The position filter is the first toggled child's name parsed as an int. It stays 0 when
		// no child is toggled, and a non-numeric name makes int.Parse throw.
		int pos = 0;
		for (int i =0; i < SelectPositionRoot.transform.childCount; i++) {
			if( SelectPositionRoot.transform.GetChild(i).GetComponent<UIToggle>().value){
				pos = int.Parse( SelectPositionRoot.transform.GetChild(i).name);
				break;
			}
		}
		
		CHARACTER_POSITION positionOption = (CHARACTER_POSITION) pos;
		string selected = PopupList1.GetComponentInChildren<UILabel>().text;
		SortOptionType1 sortOption1 = (SortOptionType1)PopupList1.items.IndexOf(selected);
		selected = PopupList2.GetComponentInChildren<UILabel>().text;
		SortOptionType2 sortOption2 = (SortOptionType2)PopupList2.items.IndexOf(selected);		
		// The target's attribute, as a bit, is passed to the sort along with the position and the
		// two options.
		int attBit =  Util.ToAttributeBit((ATTRIBUTE)TableManager.GetChar_ListByCharGroupIndex (selectCharGrp).Attribute);

		charInfoList.Clear ();
		charInfoList = Util.SortCharacterInfo (positionOption, sortOption1, sortOption2, false, attBit);
		
		// 선택한 캐릭터 제외시키기
		for (int i = 0; i < charInfoList.Count; i++) {
			// Only the first entry whose group matches the target is removed.
			if(charInfoList[i].charGrp == selectCharGrp)
			{
				charInfoList.RemoveAt(i);
				break;
			}
		}
		
		UpdateCharList (true);
	}

	void UpdateCharList(bool isResetClipping = false)
	{
		// The range is set to the list count; pooled rows beyond it are hidden by
		// OnInitializeItem.
		CharacterWrapContent.SetMinMaxIndex (charInfoList.Count);
		CharacterWrapContent.UpdateChildren ();
		if (isResetClipping) {
			CharacterWrapContent.ResetClipping();
		}
	}

	void CharacterClick(GameObject go)
	{
		Common_Character com_Character = go.GetComponent<Common_Character> ();
		// This is the number of units already picked for this donor, or 0 if it has not been
		// picked.
		int charUsedCount = 0;
		for (int i = 0; i < usedCharInfoList.Count; i++) {
			if (usedCharInfoList[i].charGrp == com_Character.characterInfo.charGrp)
			{
				charUsedCount = usedCharInfoList[i].count;
			}
		}
		// The donor must hold enough stones for one more unit. For example, with a cost of 10 per
		// unit, 25 stones and 1 unit picked, 25 < 20 is false so the pick is allowed; with 2 units
		// picked, 25 < 30 rejects it.
		if(com_Character.characterInfo.soulStone < charUsedCount * selectCharNeedTransCount + selectCharNeedTransCount)
		{
			com_Character.ShowAddSoulStoneDir(0);
			return;
		}

		com_Character.ShowAddSoulStoneDir(-1 * selectCharNeedTransCount);
		// 기존에 있던 캐릭터
		bool isDup = false;
		for (int i = 0; i < usedCharInfoList.Count; i++) {
			if (usedCharInfoList [i].charGrp == com_Character.characterInfo.charGrp) {
				usedCharInfoList[i].count++;
				isDup = true;
			}
		}
		if (!isDup) {
			// 추가
			LD.EFCharacterSoulEx.SoulItem addedChar = new LD.EFCharacterSoulEx.SoulItem();
			addedChar.charGrp = com_Character.characterInfo.charGrp;
			addedChar.count = 1;
			// The new entry goes just before the blank last element, which keeps the blank at the
			// end.
			int addPos = usedCharInfoList.Count - 1;
			usedCharInfoList.Insert (addPos, addedChar);
		}

		UpdateCharList ();
		// Clipping is reset only while the list holds at most two donors plus the blank.
		// FocusUsedCharList then scrolls toward the donor that was changed.
		UpdateUsedCharList (usedCharInfoList.Count <= 3);
		FocusUsedCharList (com_Character.characterInfo.charGrp);
		SetSelectCharacter ();
		SetAddedSoulStoneCount ();
	}
	
	public void OnInitializeItem(GameObject go, int wrapIndex, int realIndex)
	{
		// realIndex is taken as an absolute value. Rows past the end of the list are hidden.
		if (charInfoList.Count > Mathf.Abs(realIndex)) 
		{
			go.SetActive (true);
			Common_Character com_Character = go.GetComponent<Common_Character>();
			if (null != com_Character) 
			{
				com_Character.SetAttribute_Grade_BotInfo(charInfoList[Mathf.Abs(realIndex)]);

				com_Character.ShowIsSummon(charInfoList[Mathf.Abs (realIndex)].grade > 0);
				int consumedSoulStone = 0;
				for (int i = 0; i < usedCharInfoList.Count; i++) {
					if(charInfoList[Mathf.Abs (realIndex)].charGrp == usedCharInfoList[i].charGrp) {
						// Stones already taken are shown as a negative amount; for example, 2
						// units at a cost of 10 give -20.
						consumedSoulStone += usedCharInfoList[i].count * -1 * selectCharNeedTransCount;
					}
				}
				com_Character.SetSoulStoneCount(consumedSoulStone, selectCharNeedTransCount);
			}
		} else {
			go.SetActive (false);
		}
	}

	void UpdateUsedCharList(bool isResetClipping = false)
	{
		UsedCharacterWrapContent.SetMinMaxIndex (usedCharInfoList.Count);
		UsedCharacterWrapContent.UpdateChildren ();
		if (isResetClipping) {
			UsedCharacterWrapContent.ResetClipping();
		}
	}

	void FocusUsedCharList(int charGrp)
	{
		// The last matching index is used, and the value passed to SetFocus is that index minus 2,
		// clamped at 0.
		int focusRealIdx = 0;
		for (int i = 0; i < usedCharInfoList.Count; i++) {
			if(usedCharInfoList[i].charGrp == charGrp)
			{
				focusRealIdx = i;
			}
		}

		if (focusRealIdx >= 2) {
			UsedCharacterWrapContent.SetFocus (focusRealIdx - 2);
		} else {
			UsedCharacterWrapContent.SetFocus (0);
		}
		UsedCharacterWrapContent.UpdateChildren ();
	}

	void UsedCharacterClick(GameObject go)
	{
		Common_UsedCharacter com_Character = go.GetComponent<Common_UsedCharacter> ();
		// A row with no usedCharInfo is an empty slot and ignores the click.
		if (com_Character.usedCharInfo == null) {
			return;
		}

		// 기존에 있던 캐릭터
		bool isRemoved = false;
		for (int i = 0; i < usedCharInfoList.Count; i++) {
			if (usedCharInfoList [i].charGrp == com_Character.usedCharInfo.charGrp) {
				// One unit is removed. At zero the entry is deleted, and i-- keeps the loop from
				// skipping the next element.
				usedCharInfoList[i].count--;
				if(usedCharInfoList[i].count == 0)
				{
					usedCharInfoList.RemoveAt(i);
					i--;
					isRemoved = true;
				}
			}
		}

		// The cost effect is replayed only when the entry still exists.
		if(!isRemoved)
		{
			com_Character.ShowAddSoulStoneDir(-1 * selectCharNeedTransCount);
		}

		UpdateCharList ();
		UpdateUsedCharList ();
		SetSelectCharacter ();
		SetAddedSoulStoneCount ();
	}
	
	public void UsedOnInitializeItem(GameObject go, int wrapIndex, int realIndex)
	{
		// Rows past the end show their empty group instead of being hidden, so all five slots stay
		// visible.
		if (usedCharInfoList.Count > Mathf.Abs(realIndex)) 
		{
			go.SetActive (true);
			Common_UsedCharacter com_Character = go.GetComponent<Common_UsedCharacter>();
			if (null != com_Character) 
			{
				com_Character.SetData(usedCharInfoList[Mathf.Abs(realIndex)], selectCharNeedTransCount);
			}
		} else {
			go.GetComponent<Common_UsedCharacter>().ShowEmptyGroup();
		}
	}

	void SetAddedSoulStoneCount ()
	{
		// This is the total number of units across all entries; for example, 3 units with a
		// TransValue of 5 label the gain as 15.
		int count = 0;
		for (int i = 0; i < usedCharInfoList.Count; i++) {
			count += usedCharInfoList[i].count;
		}

		AddedSoulStoneGroup.SetActive (count > 0);
		AddedSoulStoneLabel.text = (selectCharTransValue * count).ToString ();
		SetSuctionButton ();
	}

	void SetSelectCharacter()
	{
		// The target display card is created once, on the first call, and reused after that.
		if (SelectCharacterRoot.transform.childCount == 0) {
			NGUITools.AddChild (SelectCharacterRoot, CommonCharacterPref);
		}
		Common_Character com_Character = SelectCharacterRoot.transform.GetChild (0).GetComponent<Common_Character> ();
		LD.Character selectCharInfo = Singleton<GameManager>.instance.NetdataManager.GetCharacter (selectCharGrp);
		if (selectCharInfo == null) {
			Debug.Log ("selectCharInfo == null");
			SelectNameLabel.text = string.Empty;
		}else{
			com_Character.SetAttribute_Grade_BotInfo(selectCharInfo);
			com_Character.SetSoulStoneCount(0, 0);

			SelectNameLabel.text = com_Character.characterData.ClassName;
		}
		// DescLabel1 shows the per-unit cost as a negative number together with the per-unit gain.
		DescLabel1.text = TextInterpretor.LDStringParser.Format(TableManager.ParseUICode("SoulStone_Absorb_04", false), (-1 *selectCharNeedTransCount).ToString(), selectCharTransValue.ToString());
		DescLabel2.text = TextInterpretor.LDStringParser.Format(TableManager.ParseUICode("SoulStone_Absorb_05", false), selectCharNeedTransCount.ToString(), com_Character.characterData.ClassName, selectCharTransValue.ToString());
		SetSuctionButton();
	}

	void SetSuctionButton ()
	{
		// The click handler is replaced on every call. It asks for confirmation first and sends
		// the request only on accept.
		UIEventListener.Get (SuctionButton).onClick = delegate(GameObject go) {
			Common_Character com_Character = SelectCharacterRoot.transform.GetChild (0).GetComponent<Common_Character> ();
			Singleton<GameManager>.instance.PopupManager.ShowMessageByCode ("Absorb_Warning", new object[] { com_Character.characterData.ClassName }, () => {
				SuctionReq ();
			});
		};
		// The button works only when at least one real donor sits before the blank entry.
		SuctionButton.collider.enabled = usedCharInfoList.Count > 1;
		SuctionButton.GetComponent<UIButton> ().EnableColor (usedCharInfoList.Count > 1);
	}

	void SuctionReq ()
	{
		LD.EFCharacterSoulEx.Req req = new LD.EFCharacterSoulEx.Req();
		req.charGrpTo = selectCharGrp;
		// The loop stops before the trailing blank. Each count is sent in stones, not units; for
		// example, 3 units at a cost of 10 are sent as 30.
		for(int i = 0; i < usedCharInfoList.Count-1; i++)
		{
			LD.EFCharacterSoulEx.SoulItem newSoulItem = new LD.EFCharacterSoulEx.SoulItem();
			newSoulItem.charGrp = usedCharInfoList[i].charGrp;
			newSoulItem.count = usedCharInfoList[i].count * selectCharNeedTransCount;
			req.charGrpFrom.Add (newSoulItem);
		}

		req.SetCallBack(SuctionAck);
		Singleton<GameManager>.instance.NetworkManager.Send(NetworkManager.HTTPServerType.ServerType_Game, req);
	}

	void SuctionAck (string data)
	{
		// The asset updates and ShowPanel wait inside the callback until the effect timers have
		// run.
		LD.EFCharacterSoulEx.Ack ack = NJson.Decode<LD.EFCharacterSoulEx.Ack> (data);
		ShowSuctionEff (() => {
			Singleton<GameManager>.instance.NetdataManager.SetAssetInfo(ack.charGrpTo, true);
			Singleton<GameManager>.instance.NetdataManager.SetAssetInfoList( ack.charGrpFrom, 0, 0, 0);
			ShowPanel();
		}, ack.charGrpTo.count);
	}

	void ShowSuctionEff (Action callback, int addedCount)
	{
		// Every pooled row is collected and sorted by x so the sparks play from left to right.
		List<Common_UsedCharacter> effCharList = new List<Common_UsedCharacter>(); 
		for (int i = 0; i < UsedCharacterWrapContent.transform.childCount; i++) {
			effCharList.Add(UsedCharacterWrapContent.transform.GetChild(i).GetComponent<Common_UsedCharacter> ());
		}
		effCharList.Sort( delegate(Common_UsedCharacter x, Common_UsedCharacter y) {
			return x.transform.localPosition.x.CompareTo(y.transform.localPosition.x);
		});

 		float effStartDelay = 0;
		Vector3[] corners = UsedCharacterScrollView.panel.worldCorners;
		for (int i = 0; i < effCharList.Count; i++) {
			if(effCharList[i].usedCharInfo == null)
			{
				continue;
			}

			// Rows outside the scroll panel's visible corners, from corner 0 to corner 2 on x, get
			// no spark.
			if(effCharList[i].transform.position.x < corners[0].x)
			{
				continue;
			}
			if(effCharList[i].transform.position.x > corners[2].x)
			{
				continue;
			}
			effCharList[i].ShowSparkEff (i*0.1f);
			// The delays are summed rather than maxed; for example, visible rows 0, 1 and 2 give
			// 0.3, so the final callback fires at 0.4 + 0.3 + 0.7 = 1.4 seconds.
			effStartDelay += i*0.1f;
		}

		Singleton<GameManager>.instance.timeModulator.CreateTimerToGroup((string obj)=>
		{
			// Each timer does nothing if the panel was destroyed before it fired.
			if (bDestroy) {
				return;
			}
			GameObject newEffArrow = NGUITools.AddChild (ArrowEffRoot, ArrowEffPref);
			newEffArrow.GetComponent<EFXUIRenderQueue> ().SetUIRenderQueue (100);
		}, "ShowSuctionEff", 0.3f);
		
		Singleton<GameManager>.instance.timeModulator.CreateTimerToGroup((string obj)=>
		{
			if (bDestroy) {
				return;
			}
			GameObject newEffFlash = NGUITools.AddChild (FlashEffRoot, FlashEffPref);
			newEffFlash.GetComponent<EFXUIRenderQueue> ().SetUIRenderQueue (100);
			NGUITools.PlaySound (Singleton<GameManager>.instance.UIManager.UISoundList [UISound.Get_Character]);
		}, "ShowSuctionEff2", 0.4f);

		SelectCharacterRoot.transform.GetChild (0).GetComponent<Common_Character> ().ShowSparkEff (0.4f, addedCount);

		Singleton<GameManager>.instance.timeModulator.CreateTimerToGroup ((string obj)=>
		{
			if (bDestroy) {
				return;
			}
			callback();
			// The callback is cleared after its single run.
			callback = null;
		}, "ShowSuctionEff4", 0.4f+effStartDelay+0.7f);
	}

	public void HelpClick ()
	{
		Singleton<GameManager>.instance.UIManager.ShowHelpPopup (27);
	}

	#region ChangeSortOption PopupList 호출
	/// <summary>
	/// This is called by the dropdown. It copies the choice into the label, because SortCharList
	/// reads the label's text, and then sorts again.
	/// </summary>
	public void ChangeSortOption1 (GameObject gob, string select)
	{
		UIPopupList pli = gob.GetComponent<UIPopupList> ();
		if( null != pli ){
			UILabel label = pli.GetComponentInChildren<UILabel>();
			if( null != label ){
				label.text = select;
			}
			SortCharList();
		}
	}
	
	public void ChangeSortOption2 (GameObject gob, string select)
	{
		UIPopupList pli = gob.GetComponent<UIPopupList> ();
		if( null != pli ){
			UILabel label = pli.GetComponentInChildren<UILabel>();
			if( null != label ){
				label.text = select;
			}
			SortCharList();
		}
	}
	
	#endregion
}
