/*
 * Shows one chosen spirit's details above a scrolling grid of every spirit the account owns, and
 * lets the player level that spirit up by ticking other spirits to consume. SetData resets the
 * panel, builds a pool of eight recycled cells and enters DEFAULT through ChangeState; in LEVELUP,
 * clicks add or remove spirits from the material list instead of changing the target.
 * SpiritInfoGIDList (display order), UseSpiritInfoGIDList (chosen material) and SelectedItemGID
 * (the target) are shared by the cell binder, the click handler and auto-select. Confirming sends
 * a level-up request, and its ack plays SpiritDirectionPanel; local data is patched and SetData
 * rerun only in that panel's end callback.
 */
using LD;
using LitJson;
using System;
using System.Collections.Generic;
using UnityEngine;

public class SpiritAdminPanel : BasePanel
{
	public enum SettingSpiritState
	{
		DEFAULT,
		LEVELUP
	}

	public UIButton LeftButton;

	public UIButton CenterButton;

	public UIButton RightButton;

	public UISprite RightButtonAccentEffSpirte;

	public UIPopupList SortList1;

	public UIPopupList SortList2;

	public GameObject SpiritInfoRoot;

	public GameObject SpiritInfoPref;

	private Common_SpiritInfoSmall CommonSpiritInfo;

	public UILabel SpiritCount;

	public UIScrollView SpiritScrollView;

	public EFUIWrapContent SpiritWarpcotent;

	public GameObject SpiritItemPrefab;

	public UILabel AutoSelectDescLabel;

	[HideInInspector]
	public SortOptionType1 CurrentSortOption1 = SortOptionType1.DescendingOrder;

	[HideInInspector]
	public Spirit SpiritInfo;

	[HideInInspector]
	public RowDataContainer.Spirit.DataSegment SpiritData;

	/// <summary>
	/// Gids in display order; OnInitializeItem maps each cell's realIndex into it. SortList swaps
	/// in a whole new list rather than editing this one.
	/// </summary>
	private List<long> SpiritInfoGIDList = new List<long>();

	/// <summary>
	/// Gids chosen to be burned, sent as the request's burnSpirits. It is emptied on entering
	/// LEVELUP, on cancel, after an ack and in SetData.
	/// </summary>
	private List<long> UseSpiritInfoGIDList = new List<long>();

	[HideInInspector]
	public SpiritAdminPanel.SettingSpiritState CurrentState;

	[HideInInspector]
	public CharacterListSpiritInven.SpiritSort CurrentSortOption2;

	/// <summary>
	/// State given to cells that are neither checked nor the target: NONE in DEFAULT, SELECTABLE in
	/// LEVELUP, set only through UpdateSpiritList.
	/// </summary>
	private Common_SpiritSimple.State defaultSpiritState;

	/// <summary>
	/// Gid of the spirit shown at the top and used as the level-up target; its cell is drawn
	/// SELECTED and it can never be added as material.
	/// </summary>
	private long SelectedItemGID;

	public override void Init(UI_PANEL panel, object data)
	{
		base.Init(panel, data);
		SortList1.Clear();
		SortList1.AddItem(TableManager.ParseUICode("N_D_UI_13", true));
		SortList1.AddItem(TableManager.ParseUICode("N_D_UI_14", true));
		SortList2.Clear();
		SortList2.AddItem(TableManager.ParseUICode("N_D_UI_17", true));
		SortList2.AddItem(TableManager.ParseUICode("Hero_UI_72", true));
		this.CurrentSortOption1 = SortOptionType1.AscendingOrder;
		this.CurrentSortOption2 = CharacterListSpiritInven.SpiritSort.LEVEL;
		UILabel orderLabel = this.SortList1.GetComponentInChildren<UILabel>();
		if (null != orderLabel)
		{
			// The label is picked by casting the enum to an index, so this relies on the enum
			// values matching the order the two items were added above.
			orderLabel.text = this.SortList1.items[(int)this.CurrentSortOption1];
		}
		UILabel sortKeyLabel = this.SortList2.GetComponentInChildren<UILabel>();
		if (null != sortKeyLabel)
		{
			// ChangeSortOption2 casts an item's index to SpiritSort, so the first item stands for
			// enum value 0.
			sortKeyLabel.text = this.SortList2.items[0];
		}
		// data must be a Spirit: the as-cast gives null for anything else, and SetData reads its
		// idx at once.
		this.SetData(data as Spirit);
	}

	public void SetData(Spirit spiritInfo)
	{
		this.SpiritInfo = spiritInfo;
		this.SpiritData = TableManager.GetSpiritByIndex(spiritInfo.idx);
		this.SelectedItemGID = spiritInfo.gid;
		this.defaultSpiritState = Common_SpiritSimple.State.NONE;
		this.CurrentState = SpiritAdminPanel.SettingSpiritState.DEFAULT;
		// Clearing the root first keeps a repeated SetData (as after a level-up ack) from stacking
		// a second info widget.
		Util.RemoveAllChild(this.SpiritInfoRoot, false);
		this.CommonSpiritInfo = NGUITools.AddChild(this.SpiritInfoRoot, this.SpiritInfoPref).GetComponent<Common_SpiritInfoSmall>();
		this.SpiritInfoGIDList.Clear();
		this.UseSpiritInfoGIDList.Clear();
		foreach (Spirit spirit in Singleton<GameManager>.instance.NetdataManager.GetAccSpiritList())
		{
			this.SpiritInfoGIDList.Add(spirit.gid);
		}
		// ChangeState's SortList replaces this account-order list with one sorted by the chosen
		// options before the cells are built and bound.
		this.ChangeState(this.CurrentState, true);
		this.SpiritWarpcotent.SetMinMaxIndex(this.SpiritInfoGIDList.Count);
		NGUITools.RemoveAllChild(this.SpiritWarpcotent.gameObject);
		// Only eight cells exist whatever the spirit count; the wrap content reuses them while
		// scrolling and OnInitializeItem rebinds each one by realIndex. Click handlers are
		// attached once per cell here.
		for (int i = 0; i < 8; i++)
		{
			GameObject go = NGUITools.AddChild(this.SpiritWarpcotent.gameObject, this.SpiritItemPrefab);
			UIEventListener.Get(go).onClick = new UIEventListener.VoidDelegate(this.SpiritClicked);
		}
		this.SpiritWarpcotent.SortBasedOnScrollMovement();
		this.SpiritWarpcotent.onInitializeItem = new EFUIWrapContent.OnInitializeItem(this.OnInitializeItem);
		int accLimitSpiritSize = Singleton<GameManager>.instance.NetdataManager.GetAccLimitSpiritSize();
		// Total owned against the account limit, e.g. 37 owned with a limit of 100 reads "37 /
		// 100".
		this.SpiritCount.text = Singleton<GameManager>.instance.NetdataManager.GetAccSpiritList().Count + " / " + accLimitSpiritSize;
		this.SpiritWarpcotent.ResetClipping();
	}

	/// <summary>
	/// realIndex may be negative, so its absolute value is used as the row; a row past the end
	/// hides the cell. For a list of 5 gids, realIndex -3 binds row 3 and realIndex 6 hides the
	/// cell. A checked material wins over the target highlight, which wins over defaultSpiritState.
	/// </summary>
	public void OnInitializeItem(GameObject go, int wrapIndex, int realIndex)
	{
		if (this.SpiritInfoGIDList.Count > Mathf.Abs(realIndex))
		{
			go.SetActive(true);
			Common_SpiritSimple spiritCell = go.GetComponent<Common_SpiritSimple>();
			if (null != spiritCell)
			{
				if (Singleton<GameManager>.instance.NetdataManager.GetAccSpirit(this.SpiritInfoGIDList[Mathf.Abs(realIndex)]) != null)
				{
					spiritCell.SetData(Singleton<GameManager>.instance.NetdataManager.GetAccSpirit(this.SpiritInfoGIDList[Mathf.Abs(realIndex)]));
					if (this.UseSpiritInfoGIDList.Contains(this.SpiritInfoGIDList[Mathf.Abs(realIndex)]))
					{
						spiritCell.SetData(Singleton<GameManager>.instance.NetdataManager.GetAccSpirit(this.SpiritInfoGIDList[Mathf.Abs(realIndex)]), Common_SpiritSimple.State.CHECK, false);
					}
					else if (spiritCell.spiritInfo != null && this.SelectedItemGID == this.SpiritInfoGIDList[Mathf.Abs(realIndex)])
					{
						spiritCell.SetData(Singleton<GameManager>.instance.NetdataManager.GetAccSpirit(this.SpiritInfoGIDList[Mathf.Abs(realIndex)]), Common_SpiritSimple.State.SELECTED, false);
					}
					else
					{
						spiritCell.SetData(Singleton<GameManager>.instance.NetdataManager.GetAccSpirit(this.SpiritInfoGIDList[Mathf.Abs(realIndex)]), this.defaultSpiritState, false);
					}
				}
			}
		}
		else
		{
			go.SetActive(false);
		}
	}

	/// <summary>
	/// Every button and the auto-select hint are hidden first, then the chosen state shows its own.
	/// Passing false for isReSort keeps the current list instead of fetching a new sorted one.
	/// </summary>
	private void ChangeState(SpiritAdminPanel.SettingSpiritState state, bool isReSort = true)
	{
		this.CurrentState = state;
		this.LeftButton.gameObject.SetActive(false);
		this.RightButton.gameObject.SetActive(false);
		this.CenterButton.gameObject.SetActive(false);
		this.AutoSelectDescLabel.gameObject.SetActive(false);
		if (isReSort)
		{
			this.SortList();
		}
		switch (this.CurrentState)
		{
		case SpiritAdminPanel.SettingSpiritState.DEFAULT:
		{
			this.CenterButton.gameObject.SetActive(true);
			// Bit 0 of GetSpiritState is the same gate that blocks adding more material; while it
			// is set the center button is disabled and shows the Spirit_UI_04 text.
			int spiritState = TableManager.GetSpiritState(this.SpiritInfo, this.UseSpiritInfoGIDList);
			if ((spiritState & 1) == 0)
			{
				this.CenterButton.isEnabled = true;
				this.CenterButton.GetComponentInChildren<UILabel>().text = TableManager.ParseUICode("Hero_UI_13", true);
			}
			else
			{
				this.CenterButton.isEnabled = false;
				this.CenterButton.GetComponentInChildren<UILabel>().text = TableManager.ParseUICode("Spirit_UI_04", true);
			}
			this.CommonSpiritInfo.SetData(this.SpiritInfo, new UIEventListener.VoidDelegate(this.AutoSelectClick));
			this.UpdateSpiritList(Common_SpiritSimple.State.NONE);
			break;
		}
		case SpiritAdminPanel.SettingSpiritState.LEVELUP:
			this.LeftButton.gameObject.SetActive(true);
			this.RightButton.gameObject.SetActive(true);
			// LEVELUP always starts with no material chosen, so the preview is built from an empty
			// list.
			this.UseSpiritInfoGIDList.Clear();
			this.AutoSelectDescLabel.gameObject.SetActive(true);
			this.CommonSpiritInfo.SetLevelUpSpirit(this.SpiritInfo, this.UseSpiritInfoGIDList);
			this.UpdateSpiritList(Common_SpiritSimple.State.SELECTABLE);
			break;
		}
	}

	/// <summary>
	/// The new default is stored before UpdateChildren so the rebinding done by OnInitializeItem
	/// picks it up.
	/// </summary>
	private void UpdateSpiritList(Common_SpiritSimple.State state)
	{
		this.defaultSpiritState = state;
		this.SpiritWarpcotent.UpdateChildren();
	}

	/// <summary>
	/// The center button only acts in DEFAULT, moving to LEVELUP without re-sorting.
	/// </summary>
	public void SelectCenterButton()
	{
		SpiritAdminPanel.SettingSpiritState currentState = this.CurrentState;
		if (currentState == SpiritAdminPanel.SettingSpiritState.DEFAULT)
		{
			this.ChangeState(SpiritAdminPanel.SettingSpiritState.LEVELUP, false);
		}
	}

	public void SelectHelp()
	{
		Singleton<GameManager>.instance.UIManager.ShowHelpPopup(HELP_BASECODE.ABILITY, new object[]
		{
			this.SpiritData
		});
	}

	/// <summary>
	/// With no material chosen nothing is sent. The request is built inside the callback handed to
	/// CheckImportantSpirit, targeting SelectedItemGID.
	/// </summary>
	public void SelectLeftButton()
	{
		if (this.UseSpiritInfoGIDList.Count == 0)
		{
			return;
		}
		Singleton<GameManager>.instance.NetdataManager.CheckImportantSpirit(this.UseSpiritInfoGIDList, delegate
		{
			EFSpiritLvlUp.Req req = new EFSpiritLvlUp.Req();
			req.spiritGid = this.SelectedItemGID;
			req.burnSpirits = this.UseSpiritInfoGIDList;
			req.SetCallBack(new Action<string>(this.SpiritLvlUpAck));
			Singleton<GameManager>.instance.NetworkManager.Send(NetworkManager.HTTPServerType.ServerType_Game, req, false);
		});
	}

	/// <summary>
	/// The ack carries the updated target spirit and the gids that were consumed.
	/// </summary>
	private void SpiritLvlUpAck(string data)
	{
		EFSpiritLvlUp.Ack ack = NJson.Decode<EFSpiritLvlUp.Ack>(data);
		// Local data is updated only after the
		// animation ends or is skipped, so the list keeps its old contents while the effect is
		// playing.
		Singleton<GameManager>.instance.UIManager.ShowPanel(UI_PANEL.SPIRIT_DIRECTION_PANEL, new object[]
		{
			SpiritDirectionPanel.TYPE.INVEN_UPGRADE,
			new Action(delegate
			{
				// Order matters: store the new target, drop every burned spirit, clear the
				// selection, then SetData rebuilds the whole panel from the fresh data.
				Singleton<GameManager>.instance.NetdataManager.SetSpiritInfo(ack.spirit, 0L, 0L, 0L);
				foreach (long burnedGid in ack.burnSpirits)
				{
					Singleton<GameManager>.instance.NetdataManager.RemoveAccSpirit(burnedGid);
				}
				this.UseSpiritInfoGIDList.Clear();
				this.SetData(ack.spirit);
			})
		});
	}

	/// <summary>
	/// Cancels level-up: empties the material list, resets every pooled cell except the target's to
	/// NONE and returns to DEFAULT without re-sorting.
	/// </summary>
	public void SelectRightButton()
	{
		SpiritAdminPanel.SettingSpiritState currentState = this.CurrentState;
		if (currentState == SpiritAdminPanel.SettingSpiritState.LEVELUP)
		{
			this.UseSpiritInfoGIDList.Clear();
			for (int i = 0; i < this.SpiritWarpcotent.transform.childCount; i++)
			{
				if (!(this.SpiritWarpcotent.transform.GetChild(i).GetComponent<Common_SpiritSimple>().spiritInfo == null))
				{
					if (this.SelectedItemGID != this.SpiritWarpcotent.transform.GetChild(i).GetComponent<Common_SpiritSimple>().spiritInfo.gid)
					{
						this.SpiritWarpcotent.transform.GetChild(i).GetComponent<Common_SpiritSimple>().ChangeState(Common_SpiritSimple.State.NONE);
					}
				}
			}
			this.ChangeState(SpiritAdminPanel.SettingSpiritState.DEFAULT, false);
		}
	}

	/// <summary>
	/// In DEFAULT, clicking a different spirit returns the old target's cell to the default state
	/// and makes the clicked one the new target. In LEVELUP, clicking the target replays the accent
	/// tweens on the right button, and any other spirit toggles in or out of the material list.
	/// </summary>
	private void SpiritClicked(GameObject go)
	{
		NGUITools.PlaySound(Singleton<GameManager>.instance.UIManager.UISoundList[UISound.SmallButton]);
		Common_SpiritSimple spiritCell = go.GetComponent<Common_SpiritSimple>();
		switch (this.CurrentState)
		{
		case SpiritAdminPanel.SettingSpiritState.DEFAULT:
			if (this.SelectedItemGID != spiritCell.spiritInfo.gid)
			{
				for (int i = 0; i < this.SpiritWarpcotent.transform.childCount; i++)
				{
					if (!(this.SpiritWarpcotent.transform.GetChild(i).GetComponent<Common_SpiritSimple>().spiritInfo == null))
					{
						if (this.SelectedItemGID == this.SpiritWarpcotent.transform.GetChild(i).GetComponent<Common_SpiritSimple>().spiritInfo.gid)
						{
							this.SpiritWarpcotent.transform.GetChild(i).GetComponent<Common_SpiritSimple>().ChangeState(this.defaultSpiritState);
						}
					}
				}
				this.SelectedItemGID = spiritCell.spiritInfo.gid;
				this.SpiritInfo = spiritCell.spiritInfo;
				this.SpiritData = TableManager.GetSpiritByIndex(this.SpiritInfo.idx);
				this.CommonSpiritInfo.SetData(this.SpiritInfo, new UIEventListener.VoidDelegate(this.AutoSelectClick));
				spiritCell.ChangeState(Common_SpiritSimple.State.SELECTED);
				this.ChangeState(SpiritAdminPanel.SettingSpiritState.DEFAULT, false);
			}
			break;
		case SpiritAdminPanel.SettingSpiritState.LEVELUP:
			if (this.SelectedItemGID == spiritCell.spiritInfo.gid)
			{
				UITweener[] accentTweens = this.RightButtonAccentEffSpirte.GetComponents<UITweener>();
				for (int j = 0; j < accentTweens.Length; j++)
				{
					UITweener tweener = accentTweens[j];
					tweener.ResetToBeginning();
					tweener.PlayForward();
				}
			}
			else
			{
				if (this.UseSpiritInfoGIDList.Contains(spiritCell.spiritInfo.gid))
				{
					this.UseSpiritInfoGIDList.Remove(spiritCell.spiritInfo.gid);
					spiritCell.ChangeState(Common_SpiritSimple.State.NONE);
				}
				else
				{
					// The gate is checked before adding, so a spirit is refused only once the
					// current selection already sets bit 0; removing is always allowed.
					int spiritState = TableManager.GetSpiritState(this.SpiritInfo, this.UseSpiritInfoGIDList);
					if ((spiritState & 1) == 0)
					{
						this.UseSpiritInfoGIDList.Add(spiritCell.spiritInfo.gid);
						spiritCell.ChangeState(Common_SpiritSimple.State.CHECK);
					}
				}
				this.CommonSpiritInfo.SetLevelUpSpirit(this.SpiritInfo, this.UseSpiritInfoGIDList);
			}
			break;
		}
	}

	/// <summary>
	/// The chosen item's index is cast straight to SortOptionType1, then the list is re-sorted and
	/// the label updated.
	/// </summary>
	public void ChangeSortOption1(GameObject gob, string select)
	{
		UIPopupList popupList = gob.GetComponent<UIPopupList>();
		if (null != popupList)
		{
			this.CurrentSortOption1 = (SortOptionType1)popupList.items.IndexOf(select);
			this.SortList();
			UILabel optionLabel = popupList.GetComponentInChildren<UILabel>();
			if (null != optionLabel)
			{
				optionLabel.text = select;
			}
		}
	}

	public void ChangeSortOption2(GameObject gob, string select)
	{
		UIPopupList popupList = gob.GetComponent<UIPopupList>();
		// Picking the option already in use does nothing, so the list is not re-sorted needlessly.
		if (null != popupList && this.CurrentSortOption2 != (CharacterListSpiritInven.SpiritSort)popupList.items.IndexOf(select))
		{
			this.CurrentSortOption2 = (CharacterListSpiritInven.SpiritSort)popupList.items.IndexOf(select);
			this.SortList();
			UILabel optionLabel = popupList.GetComponentInChildren<UILabel>();
			if (null != optionLabel)
			{
				optionLabel.text = select;
			}
		}
	}

	/// <summary>
	/// Gets a freshly sorted gid list for both options, resizes the wrap range to it and rebinds
	/// the visible cells.
	/// </summary>
	public void SortList()
	{
		this.SpiritInfoGIDList = Util.SortSpiritInfo(this.CurrentSortOption1, this.CurrentSortOption2);
		this.SpiritWarpcotent.SetMinMaxIndex(this.SpiritInfoGIDList.Count);
		this.SpiritWarpcotent.UpdateChildren();
		this.SpiritWarpcotent.ResetClipping();
		this.SpiritWarpcotent.SortBasedOnScrollMovement();
	}

	/// <summary>
	/// Walks the list in display order and adds every spirit that is not yet chosen, not the
	/// target, has no exp and is grade 1 or lower, stopping as soon as bit 0 of the state is set.
	/// For [target A, B grade 1 with exp 0, C grade 2], only B is added. SortList then rebinds the
	/// cells so the new checks appear.
	/// </summary>
	private void AutoSelectClick(GameObject go)
	{
		for (int i = 0; i < this.SpiritInfoGIDList.Count; i++)
		{
			int spiritState = TableManager.GetSpiritState(this.SpiritInfo, this.UseSpiritInfoGIDList);
			if ((spiritState & 1) != 0)
			{
				break;
			}
			if (!this.UseSpiritInfoGIDList.Contains(this.SpiritInfoGIDList[i]))
			{
				if (this.SelectedItemGID != this.SpiritInfoGIDList[i])
				{
					Spirit spirit = Singleton<GameManager>.instance.NetdataManager.GetAccSpirit(this.SpiritInfoGIDList[i]);
					if (spirit != null)
					{
						if (spirit.exp <= 0L)
						{
							RowDataContainer.Spirit.DataSegment spiritByIndex = TableManager.GetSpiritByIndex(spirit.idx);
							if (spiritByIndex != null)
							{
								if (spiritByIndex.Grade <= 1)
								{
									this.UseSpiritInfoGIDList.Add(this.SpiritInfoGIDList[i]);
								}
							}
						}
					}
				}
			}
		}
		this.SortList();
		this.CommonSpiritInfo.SetLevelUpSpirit(this.SpiritInfo, this.UseSpiritInfoGIDList);
	}
}
