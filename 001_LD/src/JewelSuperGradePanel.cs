/*
 * Shows a jewel's current stats next to a preview one super grade higher, lets the player pick
 * other owned jewels as material, and sends a super-grade-up request once enough are picked. An
 * entry setter stores the target jewel, then refreshes both info views and the button. Changing a
 * sort popup rebuilds the candidate list, and the wrap content draws rows from that list as they
 * scroll into view. Clicks add or remove gids in UseJewelInfoGIDList, which the row drawing, the
 * button check and the request all read. After the server replies, a direction panel plays, and
 * its callback updates local data, clears the selection and calls the same setter again with the
 * returned jewel.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class JewelSuperGradePanel : BasePanel
{
	public GameObject	JewelInfoRoot;
	public GameObject	NextJewelInfoRoot;
	public GameObject	JewelInfoPref;

	public UIPopupList	Sort1Popup;
	public UIPopupList	Sort2Popup;
	public UIScrollView JewelryScrollView;

	/// <summary>
	/// Pool of exactly four row objects built in Init; the rows are reused while scrolling and
	/// filled by OnInitializeItem.
	/// </summary>
	public EFUIWrapContent JewelryWarpcotent	= null;
	public GameObject JewelItemPrefab	= null;

	public GameObject	SuperGradeUpButton;
	public UILabel		SuperGradeUpBtnLabel;
	public UISprite		SuperGradeUpBtnCostIcon;
	public UILabel		SuperGradeUpBtnCostLabel;
	public UILabel		UseJewelCountLabel;
	
	/// <summary>
	/// The jewel being upgraded. SetNextJewelInfo briefly raises its superGrade to draw the
	/// preview, then lowers it again.
	/// </summary>
	private LD.Jewel	JewelInfo			= null;
	private RowDataContainer.ItemList.DataSegment ItemJewelData;
	
	// 정렬옵션
	[HideInInspector] public SortOptionType1 CurrentSortOption1 = SortOptionType1.DescendingOrder;
	[HideInInspector] public JEWEL_TYPE		CurrentSortOption2 = JEWEL_TYPE.RED;
	
	/// <summary>
	/// CharGrp and Parts stay -1 unless SetJewelSuperGradeInEquip sets them.
	/// SuperGradeUpButtonClick uses the equipped request whenever Parts is not -1.
	/// </summary>
	private int CharGrp = -1;
	private int Parts = -1;
	
	/// <summary>
	/// Candidate material gids in display order. OnInitializeItem indexes into this list by row
	/// index.
	/// </summary>
	private List<long> JewelInfoGIDList = new List<long>();
	/// <summary>
	/// Gids chosen as material. The button enables once this list's count reaches the need count,
	/// and both requests send its contents.
	/// </summary>
	private List<long> UseJewelInfoGIDList = new List<long>();
	
	public override void Init (UI_PANEL panel , object data)
	{
		base.Init (panel, data);
		
		// The popup's item index is cast to SortOptionType1 in ChangeSortOption1, so the item
		// order here must follow that enum.
		Sort1Popup.Clear();
		Sort1Popup.AddItem(TableManager.ParseUICode("N_D_UI_13", true));
		Sort1Popup.AddItem(TableManager.ParseUICode("N_D_UI_14", true));
		Sort1Popup.isUseStart = false;
		
		// ChangeSortOption2 casts the chosen item's index to JEWEL_TYPE, so these four entries
		// must stay in that enum's order.
		Sort2Popup.Clear();
		Sort2Popup.AddItem(TableManager.ParseUICode("N_D_UI_9", true)); // 전체
		Sort2Popup.AddItem(TableManager.ParseUICode("Enchant_UI_3", true)); // 적혈
		Sort2Popup.AddItem(TableManager.ParseUICode("Enchant_UI_5", true)); // 제물
		Sort2Popup.AddItem(TableManager.ParseUICode("Enchant_UI_4", true)); // 영혼
		
		// Clears the wrap content and adds four prefab rows. All rows share JewelClicked, and
		// their content comes later through onInitializeItem.
		NGUITools.RemoveAllChild(JewelryWarpcotent.gameObject);
		for(int i = 0 ; i < 4 ; ++i)
		{
			GameObject warpObj = NGUITools.AddChild(JewelryWarpcotent.gameObject, JewelItemPrefab);
			
			UIEventListener.Get(warpObj).onClick = this.JewelClicked;
		}
		
		JewelryWarpcotent.onInitializeItem = this.OnInitializeItem;
	}
	
	public void ChangeSortOption1(GameObject gob, string select)
	{
		UIPopupList list = gob.GetComponent<UIPopupList>();
		if (null != list)
		{
			// The option comes from the chosen text's position in items. Text that is not in the
			// list yields -1, and that value is cast as well.
			CurrentSortOption1 = (SortOptionType1)list.items.IndexOf(select);
			SetJewelList();
			
			UILabel label = list.GetComponentInChildren<UILabel>();
			if (null != label)
			{
				label.text = select;
			}
		}
	}
	
	public void ChangeSortOption2(GameObject gob, string select)
	{
		UIPopupList list = gob.GetComponent<UIPopupList>();
		if (null != list)
		{
			CurrentSortOption2 = (JEWEL_TYPE)list.items.IndexOf(select);
			SetJewelList();
			
			UILabel label = list.GetComponentInChildren<UILabel>();
			if (null != label)
			{
				label.text = select;
			}
		}
	}
	
	/// <summary>
	/// Entry point for a jewel in the inventory. ItemJewelData must be looked up first, because
	/// both info views pass it to SetJewel.
	/// </summary>
	public void SetJewelSuperGradeInInven(LD.Jewel _jewelInfo)
	{
		JewelInfo = _jewelInfo;
		
		ItemJewelData = TableManager.GetItemListByItemID(JewelInfo.idx);
		
		SetJewelInfo();
		SetNextJewelInfo();
		
		// Sets the popup's shown value to the label of the current sort option, so the choice
		// carries over when the panel is set up again.
		Sort1Popup.value = Sort1Popup.items[(int)CurrentSortOption1];
		SetSuperGradeUpButton();
	}

	/// <summary>
	/// Entry point for an equipped jewel. It also stores the character group and part slot that
	/// identify the jewel in the equip request.
	/// </summary>
	public void SetJewelSuperGradeInEquip(LD.Jewel _jewelInfo, int charGrp, int parts)
	{
		JewelInfo = _jewelInfo;
		CharGrp = charGrp;
		Parts = parts;

		ItemJewelData = TableManager.GetItemListByItemID(JewelInfo.idx);
		
		SetJewelInfo();
		SetNextJewelInfo();
		
		Sort1Popup.value = Sort1Popup.items[(int)CurrentSortOption1];
		SetSuperGradeUpButton();
	}

	/// <summary>
	/// Builds the candidate list. It removes the target jewel itself and any jewel whose enchant
	/// row has Shine 0. Gids with no jewel data or no enchant row are kept. After each RemoveAt,
	/// --i checks the element that moved into slot i. Example: in [A,B,C], removing B at i=1 sets i
	/// to 0, and the loop's ++i checks C at 1.
	/// </summary>
	private void SetJewelList()
	{
		JewelInfoGIDList = Util.SortJewelInfo(CurrentSortOption1, CurrentSortOption2);
		for (int i = 0; i < JewelInfoGIDList.Count; i++)
		{
			LD.Jewel data = Singleton<GameManager>.instance.NetdataManager.GetAccJewel(JewelInfoGIDList[i]);
			if (null == data)
			{
				continue;
			}
			
			if (JewelInfo.gid == data.gid)
			{
				JewelInfoGIDList.RemoveAt(i);
				--i;
			}
			else
			{
				RowDataContainer.EnchantStatus.DataSegment temp = TableManager.GetEnchantStatusByID(data.idx);
				if( temp == null )
					continue;
				
				if( temp.Shine == 0 )
				{
					JewelInfoGIDList.RemoveAt(i);
					--i;
				}
			}
		}
		
		// Gives the wrap content the new row count and resets clipping so the list is redrawn from
		// the start.
		JewelryWarpcotent.SetMinMaxIndex(JewelInfoGIDList.Count);
		JewelryWarpcotent.ResetClipping();
	}
	
	/// <summary>
	/// Clicking a selected row deselects it. Otherwise GetJewelState is read for the current
	/// selection. When its bit of value 8 is set, nothing is added. When it is clear, the row is
	/// added only while the count is below the need. Example: need 3 with 3 already chosen returns
	/// early, before the button refresh.
	/// </summary>
	private void JewelClicked( GameObject go )
	{
		Common_JewelSimple com = go.GetComponent<Common_JewelSimple>();
		NGUITools.PlaySound(Singleton<GameManager>.instance.UIManager.UISoundList[UISound.SmallButton]);
		if( UseJewelInfoGIDList.Contains(com.JewelInfo.gid) )
		{
			UseJewelInfoGIDList.Remove(com.JewelInfo.gid);
			com.ChangeState(Common_JewelSimple.State.SELECTABLE);
		}
		else
		{
			int state = TableManager.GetJewelState(JewelInfo,UseJewelInfoGIDList);
			
			//resonance만 선택불가상태
			int judge = 8;
			
			if( (state & judge) == 0 )
			{//resonance가 없을때
				// At max grade the need count is -1, and -1 is at most any count, so nothing can
				// be selected there.
				if( TableManager.GetSuperGradeUpNeedCount(JewelInfo.superGrade) <= UseJewelInfoGIDList.Count )
				{//필요한 개수보다 넘게 클릭하면 넘어가지 못하게 처리
					return;
				}
				
				UseJewelInfoGIDList.Add(com.JewelInfo.gid);
				com.ChangeState(Common_JewelSimple.State.CHECK);
			}
		}
		
		SetSuperGradeUpButton();
	}
	
	/// <summary>
	/// realIndex can be negative, so Mathf.Abs turns it into a list index. Rows past the list end
	/// are hidden. A row shows CHECK when its gid is selected, so selections stay visible after
	/// scrolling.
	/// </summary>
	public void OnInitializeItem( GameObject go , int wrapIndex, int realIndex )
	{
		if( JewelInfoGIDList.Count > Mathf.Abs(realIndex) )
		{
			go.SetActive(true);
			Common_JewelSimple com = go.GetComponent<Common_JewelSimple>();
			if( com != null && Singleton<GameManager>.instance.NetdataManager.GetAccJewel(JewelInfoGIDList[ Mathf.Abs(realIndex) ]) != null)
			{
				if( UseJewelInfoGIDList.Contains(JewelInfoGIDList[ Mathf.Abs(realIndex) ] ))
				{
					com.SetData(Singleton<GameManager>.instance.NetdataManager.GetAccJewel(JewelInfoGIDList[ Mathf.Abs(realIndex) ]), Common_JewelSimple.State.CHECK, false);
				}
				else
				{
					com.SetData(Singleton<GameManager>.instance.NetdataManager.GetAccJewel(JewelInfoGIDList[ Mathf.Abs(realIndex) ]), Common_JewelSimple.State.SELECTABLE, false);
				}
			}
		}
		else
		{
			go.SetActive(false);
		}
	}
	
	/// <summary>
	/// Reuses the root's first child or creates one. The description panel depth is set one above
	/// this panel so it draws on top.
	/// </summary>
	private void SetJewelInfo()
	{
		GameObject go = null;

		if (JewelInfoRoot.transform.childCount == 0) {
			go = NGUITools.AddChild(JewelInfoRoot, JewelInfoPref);
		} else {
			go = JewelInfoRoot.transform.GetChild(0).gameObject;
		}

		Common_JewelInfo com = go.GetComponent<Common_JewelInfo>();		
		
		com.InitCommonJewelInfo();
		com.SetDescPanelDepth(gameObject.GetComponent<UIPanel>().depth + 1);
		
		com.BasicDesc.SetActive(true);
		com.LevelUpDesc.SetActive(false);
		com.BasicDefault.SetActive(true);
		com.BasicEvolution.SetActive(false);
		com.SetJewel(JewelInfo, ItemJewelData, UseJewelInfoGIDList);
		com.CarveButton.SetActive(false);
	}
	
	/// <summary>
	/// Draws the next grade by bumping superGrade, calling SetJewel, and restoring superGrade;
	/// SetJewel must run between those two steps. At max grade (need -1) it draws the current grade
	/// instead, and the icon group is hidden.
	/// </summary>
	private void SetNextJewelInfo()
	{
		bool isNextUpMax = (TableManager.GetSuperGradeUpNeedCount(JewelInfo.superGrade) == -1);

		GameObject go = null;
		if (NextJewelInfoRoot.transform.childCount == 0) {
			go = NGUITools.AddChild(NextJewelInfoRoot, JewelInfoPref);
		} else {
			go = NextJewelInfoRoot.transform.GetChild(0).gameObject;
		}

		Common_JewelInfo com = go.GetComponent<Common_JewelInfo>();		
		
		com.InitCommonJewelInfo();
		com.SetDescPanelDepth(gameObject.GetComponent<UIPanel>().depth + 1);

		com.BasicDesc.SetActive(true);
		com.LevelUpDesc.SetActive(false);
		com.BasicDefault.SetActive(true);
		com.BasicEvolution.SetActive(false);
		com.JewelIconGroup.SetActive(false);

		if (!isNextUpMax) {
			JewelInfo.superGrade++;
			com.SetJewel(JewelInfo, ItemJewelData, UseJewelInfoGIDList);
			JewelInfo.superGrade--;
		} else {
			com.SetJewel(JewelInfo, ItemJewelData, UseJewelInfoGIDList);
		}
		com.CarveButton.SetActive(false);
	}

	/// <summary>
	/// The button is enabled only when the selection count reaches the need and the need is not -1.
	/// Example: need 2 with 1 selected gives the label "1 / 2" and a disabled collider. At max
	/// grade the label reads "0".
	/// </summary>
	private void SetSuperGradeUpButton()
	{
		UIEventListener.Get(SuperGradeUpButton).onClick = this.SuperGradeUpButtonClick;
		bool isOk = (TableManager.GetSuperGradeUpNeedCount(JewelInfo.superGrade) <= UseJewelInfoGIDList.Count);
		if (TableManager.GetSuperGradeUpNeedCount(JewelInfo.superGrade) == -1) {
			isOk = false;
		}
		SuperGradeUpButton.collider.enabled = isOk;
		SuperGradeUpButton.GetComponent<UIButton>().EnableColor(isOk);

		if (TableManager.GetSuperGradeUpNeedCount(JewelInfo.superGrade) == -1) {
			UseJewelCountLabel.text = "0";
		} else {
			UseJewelCountLabel.text = string.Format("{0} / {1}", 
			                                     UseJewelInfoGIDList.Count, 
			                                     TableManager.GetSuperGradeUpNeedCount(JewelInfo.superGrade));
		}
	}

	/// <summary>
	/// The next grade's account-level requirement is checked before any request. If no row exists
	/// for that grade, no level check is made.
	/// </summary>
	private void SuperGradeUpButtonClick(GameObject go)
	{
		RowDataContainer.EnchantStatusSuper.DataSegment superData = TableManager.GetEnchantStatusSuper(JewelInfo.superGrade + 1);
		if (superData != null && superData.NeedAccountLevel > Singleton<GameManager>.instance.NetdataManager.GetAccount().level) 
		{
			Singleton<GameManager>.instance.PopupManager.ShowMessageByCode("Jewel_Super_Error", new object[] { (JewelInfo.superGrade + 1).ToString(), superData.NeedAccountLevel.ToString() });
			return;
		}

		if (Parts != -1) {
			SuperGradeUpInEquipReq();
		} else {
			SuperGradeUpInInven();
		}
	}

	/// <summary>
	/// The inventory request names the target jewel by gid and lists every selected material gid.
	/// </summary>
	private void SuperGradeUpInInven()
	{
		LD.EFJewelTranscendenceInInven.Req req = new LD.EFJewelTranscendenceInInven.Req();
		req.target = JewelInfo.gid;
		foreach (long gid in UseJewelInfoGIDList) {
			req.itemGids.Add(gid);
		}
		req.SetCallBack(SuperGradeUpInInvenAck);
		Singleton<GameManager>.instance.NetworkManager.Send(NetworkManager.HTTPServerType.ServerType_Game, req);
	}

	/// <summary>
	/// Local data changes only inside the callback given to the direction panel. Until that
	/// callback runs, the stored jewels and the selection keep their old state.
	/// </summary>
	private void SuperGradeUpInInvenAck(string data)
	{
		LD.EFJewelTranscendenceInInven.Ack ack = NJson.Decode<LD.EFJewelTranscendenceInInven.Ack>(data);

		Singleton<GameManager>.instance.UIManager.ShowPanel(UI_PANEL.JEWEL_DIRECTION_PANEL, new object[] { JewelDirectionPanel.TYPE.SUPER_GRADE_UP, (System.Action)(()=>{

			Singleton<GameManager>.instance.NetdataManager.SetAccJewel(ack.jewel);
			Singleton<GameManager>.instance.NetdataManager.RemoveAccJewel(ack.itemGids);
			UseJewelInfoGIDList.Clear();
			SetJewelSuperGradeInInven(ack.jewel);
		})});
	}

	/// <summary>
	/// The equip request names the target by character group and part, not by the jewel's gid.
	/// </summary>
	private void SuperGradeUpInEquipReq()
	{
		LD.EFJewelTranscendence.Req req = new LD.EFJewelTranscendence.Req();
		req.charGrp = CharGrp;
		req.parts = Parts;
		foreach (long gid in UseJewelInfoGIDList) {
			req.itemGids.Add(gid);
		}
		req.SetCallBack(SuperGradeUpInEquipAck);
		Singleton<GameManager>.instance.NetworkManager.Send(NetworkManager.HTTPServerType.ServerType_Game, req);

	}

	/// <summary>
	/// Same flow as the inventory reply, but it writes the jewel back to the equip slot. It also
	/// refreshes an open character detail panel so it shows the new grade.
	/// </summary>
	private void SuperGradeUpInEquipAck(string data)
	{
		LD.EFJewelTranscendence.Ack ack = NJson.Decode<LD.EFJewelTranscendence.Ack>(data);
		
		Singleton<GameManager>.instance.UIManager.ShowPanel(UI_PANEL.JEWEL_DIRECTION_PANEL, new object[] { JewelDirectionPanel.TYPE.SUPER_GRADE_UP, (System.Action)(()=>{
			
			Singleton<GameManager>.instance.NetdataManager.SetJewelEquip(ack.charGrp, ack.parts, ack.jewel);
			Singleton<GameManager>.instance.NetdataManager.RemoveAccJewel(ack.itemGids);
			UseJewelInfoGIDList.Clear();
			SetJewelSuperGradeInEquip(ack.jewel, CharGrp, Parts);

			if (Singleton<GameManager>.instance.UIManager.GetPanel(UI_PANEL.CHARACTER_DETAIL_PANEL) != null) {
				Singleton<GameManager>.instance.UIManager.GetPanel(UI_PANEL.CHARACTER_DETAIL_PANEL).GetComponent<CharacterDetailPanel>().UpdateInfo();
			}
		})});
	}


	public override void OnEscape () {
		base.OnEscape();
		CloseClick();
	}
}
