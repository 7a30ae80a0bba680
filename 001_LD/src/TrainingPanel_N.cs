/*
 * Runs the training screen. Init sends a clan-info request, its ack sends a gain-exp request, and
 * only the gain-exp ack builds the slots, their page dots and the character list, then lifts the
 * cover. Picking a slot slides the character list in, and clicking an eligible character sends a
 * set-slot request whose ack refreshes that slot and the selection marks. Skip counts waiting on
 * slot items are flushed to the server before gain-exp and set-slot requests and whenever another
 * panel shows. ShowAnimationCount is raised once per pending animation and lowered in
 * ShowCharacterAnimationEnd, which fires OnShowAnimationEnd at zero.
 */
using UnityEngine;
using System.Collections.Generic;
using LitJson;
using System.Collections.Generic;

public class TrainingPanel_N : BasePanel {
	public GameObject	midGroup;
	public GameObject	characterListGroup;

	public UIScrollView	trainingScrollView;
	public UIGrid		trainingGrid;
	public GameObject	trainingListItemPref;

	public UIScrollView	dotScrollView;
	public UIGrid		dotGrid;
	public GameObject	dotListItemPref;

	public UIScrollView	characterScrollView;
	public UIGrid		characterGrid;
	public GameObject	commonCharacterPref;

	public GameObject	descGroup;

	public UIPanel			sortingPanel;
	public UIPopupList		popupList1;
	public UIPopupList		popupList2;

	/// <summary>
	/// The last filter and sort orders used by UpdateCharacterList, kept so a tab or popup change
	/// can replace one of them and reuse the others.
	/// </summary>
	CHARACTER_POSITION	position;
	SortOptionType1		sortType1;
	SortOptionType2		sortType2;
	/// <summary>
	/// Active from Init until TrainingGainExpAck has built the panel.
	/// </summary>
	public GameObject	cover;

	/// <summary>
	/// Slot that is currently choosing a character; null means the list is not in select mode, and
	/// SelectCharacterList then ignores clicks.
	/// </summary>
	[HideInInspector]
	public TrainingListItem	selectListItem	= null;

	/// <summary>
	/// Current visibility of the character list; ShowCharacterList returns early when asked for the
	/// same state, so its tweens are not restarted.
	/// </summary>
	bool				showCharacter	= false;

	/// <summary>
	/// Sum of skip counts sent since the last skip ack; UpdateTrainSkipExpAck reports it as
	/// achievement progress and then resets it to 0.
	/// </summary>
	int UseTicketCount = 0;

	/// <summary>
	/// Clicked character entry, kept between SelectCharacterList and UpdateAndTrainingSetSlot.
	/// </summary>
	GameObject	selectCharacterGo;

	#region OnLoadPanel
	public override void Init(UI_PANEL panel, object data)
	{
		base.Init(panel, data);
		// Five above this panel's depth, so the sort popups draw over it.
		sortingPanel.depth = this.gameObject.GetComponent<UIPanel>().depth + 5;
		cover.SetActive(true);
		// The index of the chosen text is cast to SortOptionType1 in ChangeSortOption1, so these
		// items must stay in the enum's order.
		popupList1.AddItem(TableManager.ParseUICode("N_D_UI_13", true));
		popupList1.AddItem(TableManager.ParseUICode("N_D_UI_14", true));
		// As with popupList1, the item order must match SortOptionType2, because ChangeSortOption2
		// casts the picked index to it.
		popupList2.AddItem(TableManager.ParseUICode("N_D_UI_17", true));
		popupList2.AddItem(TableManager.ParseUICode("Hero_UI_72", true));
		popupList2.AddItem(TableManager.ParseUICode("Battle_Point_2", true));
		popupList2.AddItem(TableManager.ParseUICode("Attribute_1", true));
		popupList2.AddItem(TableManager.ParseUICode("Attribute_2", true));
		popupList2.AddItem(TableManager.ParseUICode("Attribute_3", true));
		popupList2.AddItem(TableManager.ParseUICode("Attribute_4", true));
		popupList2.AddItem(TableManager.ParseUICode("Attribute_5", true));
		popupList2.AddItem(TableManager.ParseUICode("Attribute_6", true));

		// 이벤트 리스너 핸들러 등록
		Singleton<GameManager>.instance.UIManager.OnShowPanel += OnShowPanel;

		// Balanced by the direct ShowCharacterAnimationEnd call at the end of TrainingGainExpAck,
		// so the show-animation-end callback waits for the server data.
		++ShowAnimationCount;
		LD.EFClanMyInfo.Req	req = new LD.EFClanMyInfo.Req();
		req.clanGid = Singleton<GameManager>.instance.NetdataManager.GetJoinClan().gid;
		req.SetCallBack(GetClanInfoAck);
		Singleton<GameManager>.instance.NetworkManager.Send(NetworkManager.HTTPServerType.ServerType_Game, req);
	}

	/// <summary>
	/// Stores the joined clan and then asks for gained exp. SelectBack and UpdateExpCharacterList
	/// are hooked to EventListener only here, so they receive nothing before this ack; Destroy
	/// unhooks them.
	/// </summary>
	void GetClanInfoAck(string data)
	{
		LD.EFClanMyInfo.Ack ack = NJson.Decode<LD.EFClanMyInfo.Ack>(data);
		Singleton<GameManager>.instance.NetdataManager.SetJoinClan(ack.joinClan);
		
		UpdateTrainingExpReq(TrainingGainExpAck);
		EventListener.RegistEvent(this.SelectBack);
		EventListener.RegistEvent(this.UpdateExpCharacterList);
	}

	void Update()
	{
		UpdateDotScroll();
	}

	/// <summary>
	/// Runs every frame. A dot, matched to its slot by name, is white when any part of the slot's
	/// cell overlaps the visible area, otherwise grey. Example: view width 600, cellWidth 200,
	/// scroll x 0. A slot at x 350 has its left edge at 250 &lt; 300 and its right edge at 450 &gt;
	/// -300, so white; at x 450 its left edge is 350, so grey.
	/// </summary>
	void UpdateDotScroll()
	{
		for (int i = 0; i < trainingGrid.transform.childCount; ++i)
		{
			GameObject checkObj = trainingGrid.GetChild(i).gameObject;
			Transform dotObj = dotGrid.transform.FindChild(checkObj.name);
			if (dotObj != null)
			{
				if (trainingScrollView.transform.localPosition.x + (checkObj.transform.localPosition.x - trainingGrid.cellWidth / 2f) < trainingScrollView.panel.GetViewSize().x / 2f &&
					trainingScrollView.transform.localPosition.x + checkObj.transform.localPosition.x + trainingGrid.cellWidth / 2f > -trainingScrollView.panel.GetViewSize().x / 2f)
				{
					dotObj.FindChild("Background").GetComponent<UISprite>().color = Color.white;
				}
				else
				{
					dotObj.FindChild("Background").GetComponent<UISprite>().color = Color.gray;
				}
			}
		}
	}
	#endregion

	#region ShowPanel
	/// <summary>
	/// Adds slot 99 first, then slots 0 to count-1. Each slot and its dot are named by the index,
	/// and UpdateSlot and UpdateDotScroll find them by that name. The grids are not cleared here;
	/// the only caller is TrainingGainExpAck.
	/// </summary>
	void ShowPanel()
	{
		TrainingListItem item = NGUITools.AddChild(trainingGrid.gameObject, trainingListItemPref).GetComponent<TrainingListItem>();
		item.name = (99).ToString();
		item.Set(99);
		
		GameObject dot = NGUITools.AddChild(dotGrid.gameObject, dotListItemPref);
		dot.name = (99).ToString();

		for (int i = 0; i < GetTrainingSlotCount(); ++i)
		{
			item = NGUITools.AddChild(trainingGrid.gameObject, trainingListItemPref).GetComponent<TrainingListItem>();
			item.name = i.ToString();
			item.Set(i);

			dot = NGUITools.AddChild(dotGrid.gameObject, dotListItemPref);
			dot.name = i.ToString();
		}
		dotGrid.Reposition();
		trainingScrollView.ResetPosition();
		trainingGrid.Reposition();
	}
	#endregion

	#region UpdateSlot
	/// <summary>
	/// Finds the slot by its name, so the index must belong to a slot built by ShowPanel or the
	/// lookup fails. It re-reads the slot's data and optionally plays its level-up animation.
	/// </summary>
	public void UpdateSlot(int index, bool levelUp = false)
	{
		trainingGrid.transform.FindChild(index.ToString()).GetComponent<TrainingListItem>().Set(index);
		if (levelUp == true)
		{
			trainingGrid.transform.FindChild(index.ToString()).GetComponent<TrainingListItem>().SetLevelupAnimaion();
		}
	}
	#endregion

	#region TrainingGainExp
	/// <summary>
	/// Pending skip counts go out first through UpdateTrainSkipExp, so they are sent before this
	/// request. Returns whether Send accepted the request.
	/// </summary>
	public bool UpdateTrainingExpReq(System.Action<string> callBack)
	{
		Debug.Log("UpdateTrainingExpReq Send" + Singleton<GameManager>.instance.NetdataManager.GetServerTime());

		UpdateTrainSkipExp();
		LD.EFTrainGainExp.Req	req = new LD.EFTrainGainExp.Req();
		req.SetCallBack(callBack);
		bool result = Singleton<GameManager>.instance.NetworkManager.Send(NetworkManager.HTTPServerType.ServerType_Game, req);

		return result;
	}

	/// <summary>
	/// Ack for the first gain-exp request from GetClanInfoAck. It shows the result panel when any
	/// character gained exp and the tutorial allows it, records each slot's update times and each
	/// character's level and exp, then builds the whole UI.
	/// </summary>
	void TrainingGainExpAck(string data)
	{
		LD.EFTrainGainExp.Ack	ack = NJson.Decode<LD.EFTrainGainExp.Ack>(data);

		if (ack.characters.Count != 0 && Singleton<GameManager>.instance.TutorialManager.IsUseableButton(TUTORIAL_CHECK_BUTTON.TRAINING_RESULT_PANEL))
		{
			Singleton<GameManager>.instance.UIManager.ShowPanel(UI_PANEL.TRAINING_RESULT_PANEL, ack.characters);
		}

		// 에러로 인해 특별 슬롯의 정보가 없다면 빈 슬롯으로 설정한다
		if (!ack.characters.ContainsKey((99).ToString()))
			Singleton<GameManager>.instance.NetdataManager.SetTrainingIndexCharGrpClear(99);

		// The result list reads charInfo.level as the stored level to spot level-ups, and this
		// loop overwrites that level with the acked one.
		foreach (LD.EFTrainGainExp.Ack.Character charData in ack.characters.Values)
		{
			int index = Singleton<GameManager>.instance.NetdataManager.GetTrainingSlotIndex(charData.charGrp);
			Singleton<GameManager>.instance.NetdataManager.SetTrainingUpdateTime(index, charData.date, charData.next);

			LD.Character	charInfo = Singleton<GameManager>.instance.NetdataManager.GetCharacter(charData.charGrp);
			charInfo.level = charData.level;
			charInfo.exp = charData.exp;
		}

		ShowPanel();
		ShowCharacterList(false);
		UpdateCharacterList(CHARACTER_POSITION.ALL, SortOptionType1.AscendingOrder, SortOptionType2.LEVEL);
		Singleton<GameManager>.instance.NetdataManager.SetLocalPushTraining();
		cover.SetActive(false);
		// Releases the count raised in Init.
		ShowCharacterAnimationEnd();
	}
	#endregion

	#region UpdateCharacterList
	/// <summary>
	/// The tab object's name must parse as an integer, which is cast to CHARACTER_POSITION. The
	/// sorts are kept, and the selection marks are reapplied because the list was rebuilt.
	/// </summary>
	public void SelectTab(GameObject go )
	{
		UpdateCharacterList((CHARACTER_POSITION)int.Parse(go.name), sortType1, sortType2);
		CharacterSelectMode(selectListItem);
	}

	/// <summary>
	/// Refreshes exp and level on the existing entries without rebuilding the list; it is triggered
	/// through EventListener.
	/// </summary>
	public void UpdateExpCharacterList()
	{
		for(int i = 0 ; i < characterGrid.transform.childCount; ++i )
		{
			Common_Character comCharacter = characterGrid.GetChild(i).GetComponent<Common_Character>();
			comCharacter.UpdateExpAndLevel(comCharacter.characterInfo);
		}
	}

	/// <summary>
	/// Rebuilds the list from scratch and skips characters of grade 0. Each entry is named by its
	/// charGrp, and its select sprite gets a 1-second looping 0 to 1 alpha tween whose visibility
	/// CharacterSelectMode switches.
	/// </summary>
	void UpdateCharacterList(CHARACTER_POSITION position, SortOptionType1	sortType1, SortOptionType2	sortType2)
	{
		this.position = position;
		this.sortType1 = sortType1;
		this.sortType2 = sortType2;
		NGUITools.RemoveAllChild(characterGrid.gameObject);
	
		List<LD.Character>	charList = Util.SortCharacterInfo(this.position, this.sortType1, this.sortType2);
		foreach (LD.Character charInfo in charList)
		{
			if (charInfo.grade == 0)
				continue;

			Common_Character commonCharacter = NGUITools.AddChild(characterGrid.gameObject, commonCharacterPref).GetComponent<Common_Character>();
			UIEventListener.Get(commonCharacter.gameObject).onClick = SelectCharacterList;
			UIEventListener.Get(commonCharacter.gameObject).onPress = commonCharacter.CharInfoOnPress;
			UIEventListener.Get(commonCharacter.gameObject).onDrag = commonCharacter.CharInfoOnDrag;
			commonCharacter.SetAttribute_Grade_BotInfo_ExpType(charInfo);
			commonCharacter.name = charInfo.charGrp.ToString();

			Transform checkTransf = commonCharacter.transform.FindChild("CharacterGroup/SelectSprite");
			TweenAlpha ap = checkTransf.gameObject.AddComponent<TweenAlpha>();
			ap.duration = 1f;
			ap.from = 0f;
			ap.to = 1f;
			ap.style = UITweener.Style.Loop;
		}

		characterScrollView.ResetPosition();
		characterGrid.Reposition();
	}

	/// <summary>
	/// The chosen text's position in the popup's items becomes the SortOptionType1 value; the other
	/// settings are kept.
	/// </summary>
	public void ChangeSortOption1(GameObject go, string select)
	{
		UpdateCharacterList(position, (SortOptionType1)go.GetComponent<UIPopupList>().items.IndexOf(select), sortType2);
		CharacterSelectMode(selectListItem);
	}

	public void ChangeSortOption2(GameObject go, string select)
	{
		UpdateCharacterList(position, sortType1, (SortOptionType2)go.GetComponent<UIPopupList>().items.IndexOf(select));
		CharacterSelectMode(selectListItem);
	}
	#endregion

	#region KindMark
	/// <summary>
	/// With a slot given, characters already held by any slot are marked selected, and every other
	/// entry shows its pulsing select sprite, restarted from alpha 0, which marks it clickable.
	/// With null, every select sprite is hidden and slotted characters stay marked. Matching
	/// compares each slot's character with the entry's characterInfo.
	/// </summary>
	public void CharacterSelectMode(TrainingListItem selectListItem)
	{
		this.selectListItem = selectListItem;

		// Listtem 에 있는지
		for(int i = 0 ; i < characterGrid.transform.childCount ; ++i )
		{
			if (selectListItem != null)
			{
				Common_Character comCharacter = characterGrid.GetChild(i).GetComponent<Common_Character>();
				bool bNotSelect = false;
				for(int j = 0 ; j < trainingGrid.transform.childCount; ++j)
				{
					if (trainingGrid.GetChild(j).GetComponent<TrainingListItem>().character == comCharacter.characterInfo)
					{
						bNotSelect = true;
						characterGrid.GetChild(i).GetComponent<Common_Character>().SelectItem(true);
						break;
					}
				}

				// 선택되어 있지 않는걸로 표시
				if (bNotSelect == false)
				{
					characterGrid.GetChild(i).GetComponent<Common_Character>().SelectItem(false);
					characterGrid.GetChild(i).FindChild("CharacterGroup/SelectSprite").gameObject.SetActive(true);
					characterGrid.GetChild(i).FindChild("CharacterGroup/SelectSprite").GetComponent<TweenAlpha>().ResetToBeginning();
				}
			}
			else
			{
				Common_Character comCharacter = characterGrid.GetChild(i).GetComponent<Common_Character>();
				characterGrid.GetChild(i).GetComponent<Common_Character>().SelectItem(false);

				for(int j = 0 ; j < trainingGrid.transform.childCount; ++j)
				{
					if (trainingGrid.GetChild(j).GetComponent<TrainingListItem>() != null && trainingGrid.GetChild(j).GetComponent<TrainingListItem>().character == comCharacter.characterInfo)
					{
						characterGrid.GetChild(i).GetComponent<Common_Character>().SelectItem(true);
					}
				}

				characterGrid.GetChild(i).FindChild("CharacterGroup/SelectSprite").gameObject.SetActive(false);
			}
		}
	}
	#endregion

	#region ShowHideCharacterList
	/// <summary>
	/// Slides the list in (true) or out (false). Any running position tweens are removed first so
	/// the new ones start clean. Showing moves midGroup 0 to 330, the dots -290 to -240 and the
	/// list -700 to -170, and fades out slot buttons and the description; hiding reverses these
	/// moves.
	/// </summary>
	public void	ShowCharacterList(bool value)
	{
		if (showCharacter == value)
			return;
		else
			showCharacter = value;

		Util.RemoveComponents(midGroup, typeof(TweenPosition));
		Util.RemoveComponents(characterListGroup, typeof(TweenPosition));

		if (value == true)
		{
			++ShowAnimationCount;

			TweenPosition tweenPosMid = midGroup.AddComponent<TweenPosition>();
			tweenPosMid.duration = 0.5f;
			tweenPosMid.from = Variable.GetVector3(0f, 0, 0);
			tweenPosMid.to = Variable.GetVector3(0f, 330f, 0);
			tweenPosMid.eventReceiver = this.gameObject;
			// Only the midGroup tween calls back, so each raise of ShowAnimationCount gets exactly
			// one matching decrement.
			tweenPosMid.callWhenFinished = "ShowCharacterAnimationEnd";

			TweenPosition tweenPosDotSCroll = dotScrollView.gameObject.AddComponent<TweenPosition>();
			tweenPosDotSCroll.duration = 0.5f;
			tweenPosDotSCroll.from = Variable.GetVector3(0f, -290, 0);
			tweenPosDotSCroll.to = Variable.GetVector3(0f, -240f, 0);

			TweenPosition tweenPosChar = characterListGroup.AddComponent<TweenPosition>();
			tweenPosChar.duration = 0.5f;
			tweenPosChar.from = Variable.GetVector3(0f, -700f, 0);
			tweenPosChar.to = Variable.GetVector3(0f, -170f, 0);

			for (int i=0; i<trainingGrid.GetChildList().Count; ++i)
			{
				TweenAlpha tweenAlpha = trainingGrid.transform.GetChild(i).FindChild("OpenGroup/TrainingButton").gameObject.AddComponent<TweenAlpha>();
				tweenAlpha.duration = 0.5f;
				tweenAlpha.from = 1.0f;
				tweenAlpha.to = 0.0f;
			}

			TweenAlpha tweenAlphaDesc = descGroup.AddComponent<TweenAlpha>();
			tweenAlphaDesc.duration = 0.5f;
			tweenAlphaDesc.from = 1.0f;
			tweenAlphaDesc.to = 0.0f;
		}

		else
		{
			++ShowAnimationCount;

			TweenPosition tweenPosMid = midGroup.AddComponent<TweenPosition>();
			tweenPosMid.duration = 0.5f;
			tweenPosMid.from = Variable.GetVector3(0f, 330f, 0);
			tweenPosMid.to = Variable.GetVector3(0f, 00, 0);
			tweenPosMid.eventReceiver = this.gameObject;
			tweenPosMid.callWhenFinished = "ShowCharacterAnimationEnd";

			TweenPosition tweenPosDotSCroll = dotScrollView.gameObject.AddComponent<TweenPosition>();
			tweenPosDotSCroll.duration = 0.5f;
			tweenPosDotSCroll.from = Variable.GetVector3(0f, -240f, 0);
			tweenPosDotSCroll.to = Variable.GetVector3(0f, -290f, 0);

			TweenPosition tweenPosChar = characterListGroup.AddComponent<TweenPosition>();
			tweenPosChar.duration = 0.5f;
			tweenPosChar.from = Variable.GetVector3(0f, -170f, 0);
			tweenPosChar.to = Variable.GetVector3(0f, -700f, 0);

			for (int i=0; i<trainingGrid.GetChildList().Count; ++i)
			{
				TweenAlpha tweenAlpha = trainingGrid.transform.GetChild(i).FindChild("OpenGroup/TrainingButton").gameObject.AddComponent<TweenAlpha>();
				tweenAlpha.duration = 0.5f;
				tweenAlpha.from = 0.0f;
				tweenAlpha.to = 1.0f;
			}

			TweenAlpha tweenAlphaDesc = descGroup.AddComponent<TweenAlpha>();
			tweenAlphaDesc.duration = 0.5f;
			tweenAlphaDesc.from = 0.0f;
			tweenAlphaDesc.to = 1.0f;
		}
	}

	/// <summary>
	/// Called by name from the midGroup tween and directly from TrainingGainExpAck. When the count
	/// reaches zero or below, OnShowAnimationEnd fires and is cleared so it fires once.
	/// </summary>
	void ShowCharacterAnimationEnd()
	{
		--ShowAnimationCount;

		if (ShowAnimationCount <= 0 && OnShowAnimationEnd != null)
		{
			OnShowAnimationEnd();
			OnShowAnimationEnd = null;
		}
	}
	#endregion

	#region SelectCharacter
	/// <summary>
	/// Ignores the click when no slot is choosing, when the entry's select sprite is hidden, or
	/// when the character already sits in a slot. Otherwise it flushes skips and sends the set-slot
	/// request.
	/// </summary>
	public void SelectCharacterList(GameObject go)
	{
		if (selectListItem == null || !go.transform.FindChild("CharacterGroup/SelectSprite").gameObject.activeSelf)
		{
			return;
		}

		for(int i = 0 ; i < trainingGrid.transform.childCount; ++i)
		{
			if (trainingGrid.GetChild(i).GetComponent<TrainingListItem>().character == go.GetComponent<Common_Character>().characterInfo)
				return;
		}

		selectCharacterGo = go;
		
		UpdateTrainSkipExp();
		UpdateAndTrainingSetSlot();
	}

	/// <summary>
	/// Reads selectListItem and selectCharacterGo, both set before SelectCharacterList calls this.
	/// </summary>
	void UpdateAndTrainingSetSlot()
	{
		LD.EFTrainSetSlot.Req	req = new LD.EFTrainSetSlot.Req();
		req.idx = selectListItem.index;
		req.charGrp = selectCharacterGo.GetComponent<Common_Character>().characterInfo.charGrp;
		req.SetCallBack(TrainSetSlotAck);
		Singleton<GameManager>.instance.NetworkManager.Send(NetworkManager.HTTPServerType.ServerType_Game, req);
	}

	/// <summary>
	/// The ack's character may be null, in which case no level or exp is stored. The slot is
	/// refreshed by the acked idx, and marks are reapplied for the still-selected slot, so the list
	/// stays in select mode.
	/// </summary>
	void TrainSetSlotAck(string data)
	{
		LD.EFTrainSetSlot.Ack	ack = NJson.Decode<LD.EFTrainSetSlot.Ack>(data);
		Singleton<GameManager>.instance.NetdataManager.SetTraining(ack.training);

		if(ack.character != null) {
			LD.Character	charInfo = Singleton<GameManager>.instance.NetdataManager.GetCharacter(ack.character.charGrp);
			charInfo.level = ack.character.level;
			charInfo.exp = ack.character.exp;

		}

		UpdateSlot(ack.training.idx);
		CharacterSelectMode(selectListItem);
		Singleton<GameManager>.instance.NetdataManager.SetLocalPushTraining();
	}

	/// <summary>
	/// Clears the selection first so every select sprite is hidden, then slides the list out.
	/// </summary>
	public void SelectCharacterListClose()
	{
		CharacterSelectMode(null);
		ShowCharacterList(false);
	}
	#endregion	// SelectCharacter

	/// <summary>
	/// Highest ID among goods of kind 16, plus one. Example: IDs 0, 1, 2 give 3 slots, 0 to 2; an
	/// empty table gives 1.
	/// </summary>
	int GetTrainingSlotCount()
	{
		int maxId = 0;
		RowDataContainer.Goods.DataSegment[] dataArr = TableManager.GetGoodsByKind(16);
		foreach (RowDataContainer.Goods.DataSegment data in dataArr)
		{
			if (data.ID > maxId)
				maxId = (int)data.ID;
		}
		return maxId + 1;
	}

	/// <summary>
	/// Maps each filled slot's name to its charGrp; slot names are unique as ShowPanel builds them,
	/// so Add does not meet a duplicate key.
	/// </summary>
	Dictionary<string, int>	GetSelectCharacterList()
	{
		Dictionary<string, int>	result = new Dictionary<string, int>();
		for (int i=0; i<trainingGrid.transform.childCount; ++i)
		{
			TrainingListItem each = trainingGrid.GetChild(i).GetComponent<TrainingListItem>();
			if (each.character != null)
			{
				result.Add(each.name, each.character.charGrp);
			}
		}
		return result;
	}

	/// <summary>
	/// First slot whose character is charInfo, or null.
	/// </summary>
	TrainingListItem GetTrainingListItem(LD.Character charInfo)
	{
		for (int i=0; i<trainingGrid.transform.childCount; ++i)
		{
			TrainingListItem each = trainingGrid.GetChild(i).GetComponent<TrainingListItem>();
			if (each.character == charInfo)
			{
				return each;
			}
		}
		return null;
	}

	/// <summary>
	/// SelectBack's gain-exp ack. It updates the same data as TrainingGainExpAck but shows no
	/// result panel and rebuilds nothing; an empty result returns before local push scheduling.
	/// </summary>
	void GainExpAck(string data)
	{
		LD.EFTrainGainExp.Ack	ack = NJson.Decode<LD.EFTrainGainExp.Ack>(data);

		// 에러로 인해 특별 슬롯의 정보가 없다면 빈 슬롯으로 설정한다
		if (!ack.characters.ContainsKey((99).ToString()))
			Singleton<GameManager>.instance.NetdataManager.SetTrainingIndexCharGrpClear(99);

		if (ack.characters.Count == 0)
			return;

		foreach (LD.EFTrainGainExp.Ack.Character charData in ack.characters.Values)
		{
			int index = Singleton<GameManager>.instance.NetdataManager.GetTrainingSlotIndex(charData.charGrp);
			Singleton<GameManager>.instance.NetdataManager.SetTrainingUpdateTime(index, charData.date, charData.next);

			LD.Character	charInfo = Singleton<GameManager>.instance.NetdataManager.GetCharacter(charData.charGrp);
			charInfo.level = charData.level;
			charInfo.exp = charData.exp;
		}
		Singleton<GameManager>.instance.NetdataManager.SetLocalPushTraining();
	}

	/// <summary>
	/// Collects the per-slot ticket counts into one request and totals them for the achievement
	/// report. The counts are zeroed before sending (the request's indicator shows a panel, whose
	/// OnShowPanel calls this again), so repeated calls do not send the same skips twice.
	/// </summary>
	public void	UpdateTrainSkipExp()
	{
		LD.EFTrainSkipExp.Req		req = new LD.EFTrainSkipExp.Req();
		foreach (Transform child in trainingGrid.GetChildList())
		{
			// Only slots with a positive count go into the request, each carrying the slot index
			// and count.
			if (child.GetComponent<TrainingListItem>() != null && child.GetComponent<TrainingListItem>().traningCount > 0)
			{
				LD.EFTrainSkipExp.Req.SkipInfo	skipInfo = new LD.EFTrainSkipExp.Req.SkipInfo();
				skipInfo.idx = child.GetComponent<TrainingListItem>().index;
				skipInfo.count = child.GetComponent<TrainingListItem>().traningCount;

				UseTicketCount += child.GetComponent<TrainingListItem>().traningCount;

				req.skipInfo.Add(skipInfo);
			}
		}

		// Counts are zeroed only when a request is actually sent.
		if(req.skipInfo.Count > 0) {
			foreach (Transform child in trainingGrid.GetChildList())
			{
				if(child.GetComponent<TrainingListItem>().traningCount > 0) {
					child.GetComponent<TrainingListItem>().traningCount = 0;
				}
			}

			req.SetCallBack(UpdateTrainSkipExpAck);
			Singleton<GameManager>.instance.NetworkManager.Send(NetworkManager.HTTPServerType.ServerType_Game, req);
		}
	}

	/// <summary>
	/// Applies assets, each result's update times and each character's level and exp, then
	/// reschedules the local training push. If tickets were used and the platform play-game service
	/// is authenticated, each released achievement entry is reported: the one-time kind at 100, the
	/// attempts kind at UseTicketCount.
	/// </summary>
	public void	UpdateTrainSkipExpAck(string data)
	{
		LD.EFTrainSkipExp.Ack	ack = NJson.Decode<LD.EFTrainSkipExp.Ack>(data);

		// 자산 갱신
		Singleton<GameManager>.instance.NetdataManager.SetAssetInfo(ack.asset, true);

		foreach (LD.EFTrainSkipExp.Ack.TrainResult result in ack.results)
		{
			Singleton<GameManager>.instance.NetdataManager.SetTrainingUpdateTime(result.idx, result.character.date, result.character.next);

			LD.Character	charInfo = Singleton<GameManager>.instance.NetdataManager.GetCharacter(result.character.charGrp);
			charInfo.level = result.character.level;
			charInfo.exp = result.character.exp;
		}
		Singleton<GameManager>.instance.NetdataManager.SetLocalPushTraining();

		if (UseTicketCount > 0) {
			try {
				if(Singleton<GameManager>.instance.CurPlatformType == SDK_PLATFORM_TYPE.WELMEZA && Welmeza.PlayGameService.DradevoPlayGameService.IsAuthenticated() == true) {
					RowDataContainer.StoreService.DataSegment[] storeServiceDataSetParent = TableManager.GetStoreServiceByType(STORE_SERVICE_TYPE.ACHIEVEMENT);
					if(storeServiceDataSetParent != null) {
						foreach (var ssDF in storeServiceDataSetParent) {
							if(ssDF.StoreType != StoreServiceShowType.Release) {
								continue;
							}

							if(ssDF.SubType == (int)ACHIEVEMENT_TYPE.ONE_TIME_SUPPORT_S && ssDF.GoogleType == (int)GOOGLE_ACHIEVEMENT_TYPE.NORMAL) {
								Welmeza.PlayGameService.DradevoPlayGameService.ReportProgress(ssDF.GID, (double)100.0,
																	(bool success, DradevoException exception) =>
																	{
																		if(success) {
																			Debug.Log("Social.ReportProgress success!");
																		}
																		else {
																			Debug.Log("Social.ReportProgress Failed ");
																		}
																	}
																);
							}

							if(ssDF.SubType == (int)ACHIEVEMENT_TYPE.ATTEMPTS_S && ssDF.GoogleType == (int)GOOGLE_ACHIEVEMENT_TYPE.NORMAL) {
								Welmeza.PlayGameService.DradevoPlayGameService.ReportProgress(ssDF.GID, (double)UseTicketCount,
																					(bool success, DradevoException exception) =>
																					{
																						if(success) {
																							Debug.Log("Social.ReportProgress success!");
																						}
																						else {
																							Debug.Log("Social.ReportProgress Failed ");
																						}
																					}
																			);
							}
						}
					}
				}
			} catch (System.Exception e) {
					Util.AddCrashLog(e.Message);
			}
		}
		// Reset whether or not reporting ran, so each count is reported once.
		UseTicketCount = 0;		
	}

	#region Right, Left
	/// <summary>
	/// Hooked to EventListener. UpdateTrainingExpReq calls UpdateTrainSkipExp again, but the counts
	/// were just zeroed, so that second call sends nothing.
	/// </summary>
	public void SelectBack()
	{
		UpdateTrainSkipExp();
		UpdateTrainingExpReq(GainExpAck);
	}

	/// <summary>
	/// Moves the content one cell to the right to bring the previous slot in, clamped at -(view/2)
	/// + cell/2. Example: view 600, cell 200, x -300. Then -100 is past the limit -200, so it
	/// becomes -200.
	/// </summary>
	public void	SelectLeftSlot()
	{
		Vector3 pos = Variable.GetVector3(trainingScrollView.transform.localPosition.x + trainingGrid.cellWidth,
										  trainingScrollView.transform.localPosition.y,
										  trainingScrollView.transform.localPosition.z);

		if (pos.x > -(trainingScrollView.panel.GetViewSize().x/2) + (trainingGrid.cellWidth/2))
			pos = Variable.GetVector3(-(trainingScrollView.panel.GetViewSize().x/2) + (trainingGrid.cellWidth/2),
									  trainingScrollView.transform.localPosition.y,
									  trainingScrollView.transform.localPosition.z);

		SpringPanel panel = SpringPanel.Begin(trainingScrollView.gameObject, pos, 13.0f);
		panel.strength = 8.0f;
	}

	/// <summary>
	/// Moves one cell to the left, clamped at -(bounds width - view/2 - cell/2). Example: bounds
	/// 1000, view 600, cell 200 gives a limit of -600.
	/// </summary>
	public void	SelectRightSlot()
	{
		Vector3 pos = Variable.GetVector3(trainingScrollView.transform.localPosition.x - trainingGrid.cellWidth,
										  trainingScrollView.transform.localPosition.y,
										  trainingScrollView.transform.localPosition.z);
		

		if (pos.x < -(trainingScrollView.bounds.size.x - (trainingScrollView.panel.GetViewSize().x/2) - (trainingGrid.cellWidth/2)))
			pos = Variable.GetVector3(-(trainingScrollView.bounds.size.x - (trainingScrollView.panel.GetViewSize().x/2) - (trainingGrid.cellWidth/2)),
									  trainingScrollView.transform.localPosition.y,
									  trainingScrollView.transform.localPosition.z);

		SpringPanel panel = SpringPanel.Begin(trainingScrollView.gameObject, pos, 13.0f);
		panel.strength = 8.0f;
	}
	#endregion

	/// <summary>
	/// Subscribed in Init and removed in Hide; any panel shown through UIManager flushes pending
	/// skips.
	/// </summary>
	void OnShowPanel(BasePanel.PANEL_TYPE panelType)
	{
		UpdateTrainSkipExp();
	}

	/// <summary>
	/// Called from TrainingResultPanel.Destroy.
	/// </summary>
	public void	StartUpgradeAni()
	{
		foreach (Transform child in trainingGrid.GetChildList())
		{
			if (child.GetComponent<TrainingListItem>() != null)
				child.GetComponent<TrainingListItem>().StartUpgradeAni();
		}
	}

	#region Panel Override
	/// <summary>
	/// EventListener hooks stay until Destroy; only the OnShowPanel subscription ends here.
	/// </summary>
	public override void Hide()
	{
		base.Hide();

		// 이벤트 리스너 핸들러 해제
		Singleton<GameManager>.instance.UIManager.OnShowPanel -= OnShowPanel;
	}

	public override void Destroy()
	{
		base.Destroy();
		EventListener.RemoveEvent(this.SelectBack);
		EventListener.RemoveEvent(this.UpdateExpCharacterList);
	}
	#endregion
}
