/*
 * Shows the friend-boss relic depot: a grid of package slots built from three currency counts, a
 * preview of display rewards, a bless-all button and an open-all button. Init translates the
 * labels, fills the preview, then rebuilds the grid. The rebuild ends in Callback_RefreshSlots,
 * which sets both buttons' text, cost display and click handlers. Each slot's
 * FriendBossRuinsPackageListItem state is the shared state: the Get...StateItems filters read it
 * back from the grid, and the network callbacks change it after the server answers. Bless and open
 * requests go to the game server, and their acks update net data before any slot state changes.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using LD;
public class FriendBossRuinsDepotPanel : BasePanel
{
	// 친구 보스 - 폐허 창고 UI


	// 상단 Text Label
	public UILabel kTopRuinsCountLabel;
	public UILabel kTopRuinsRefreshButtonLabel;
	public UILabel kLeftTooltipLabel;
	public UILabel kLeftRewardTitleLabel;
	public UILabel kBottomDescLabel_Top;
	public UILabel kBottomDescLabel_Bottom;
	public UILabel kBottomBlessAllButtonLabel;
	public UILabel kBottomOpenAllButtonLabel;

	// 하단버튼
	public UIButton kBottomBlessAllButton;
	public UIButton kBottomOpenAllButton;

	// Package 관련
	public UIScrollView kRuinsPackageScrollView;
	public UIGrid kRuinsGrid;
	/// <summary>
	/// Caps the grid at 8 children. AddRuinsListItem stops at this count, and the rebuild fills
	/// whatever is left with empty slots.
	/// </summary>
	private int iMaxPackageSlotCount = 8;

	// Preview Reward Item
	public GameObject[] arrPrevItemRoots;
	public GameObject kpfCommonItem;

	// 친구보스 폐허 보상 UI Prefab
	public GameObject kpfRuinsPackageListItem;


	public override void Init(UI_PANEL panel, object data)
	{
		base.Init(panel, data);

		// Text Label 초기화

		// 상단부 reinterpretor 입니다.
		kLeftTooltipLabel.text = TextInterpretor.LDStringParser.Format(TableManager.ParseUICode(kLeftTooltipLabel.text, false));
		kLeftRewardTitleLabel.text = TableManager.ParseUICode(kLeftRewardTitleLabel.text, true);
		kBottomDescLabel_Top.text = TextInterpretor.LDStringParser.Format(TableManager.ParseUICode(kBottomDescLabel_Top.text, false));
		kBottomDescLabel_Bottom.text = TextInterpretor.LDStringParser.Format(TableManager.ParseUICode(kBottomDescLabel_Bottom.text, false));

		// 창고리프레쉬 버튼 TextLabel
		kTopRuinsRefreshButtonLabel.text = TableManager.ParseUICode(kTopRuinsRefreshButtonLabel.text, true);

		// 우측 폐허 리스트
		kBottomBlessAllButtonLabel.text = TableManager.ParseUICode(kBottomBlessAllButtonLabel.text, true);
		kBottomOpenAllButtonLabel.text = TableManager.ParseUICode(kBottomOpenAllButtonLabel.text, true);

		// 미리보기 보상 표시
		SetPreviewRewardItem();

		//// 폐허목록 표시하는 Grid 정렬 
		Callback_AlignRuinsSlots();
	}

	public override void Start()
	{
		base.Start();
		// Registers the refresh so that outside events can update the counts and buttons. The same
		// delegate is removed in OnDestroy, so the panel is not called after it is destroyed.
		EventListener.RegistEvent(Callback_RefreshSlots);
	}

	public override void OnDestroy()
	{
		base.OnDestroy();
		EventListener.RemoveEvent(Callback_RefreshSlots);
	}


	public void Callback_RefreshSlots()
	{
		RefreshLeftRuinsCount();
		RefreshCurrencyCountToMostBlessButton();

		// Not-open means normal or blessed. If any exist, the button opens them; otherwise it
		// rebuilds the grid from the current currency counts.
		if (GetNotOpenStateItems().Length > 0)
		{
			kBottomOpenAllButtonLabel.text = TableManager.ParseUICode("Friend_Dungeon_UI_26", true);
			UIEventListener.Get(kBottomOpenAllButton.gameObject).onClick = Callback_OpenMostRuins;
		}
		else
		{
			kBottomOpenAllButtonLabel.text = TableManager.ParseUICode("Friend_Dungeon_UI_17", true);
			UIEventListener.Get(kBottomOpenAllButton.gameObject).onClick = Callback_AlignRuinsSlotsClick;
		}
	}

	public void AddRuinsListItem(FriendBossRuinsPackageListItem.PackageStatus enStatus, int iCount)
	{
		// Goods category 31 needs at least two entries. Entry 1 gives the per-bless price and the
		// currency whose balance picks each normal slot's bless type.
		RowDataContainer.Goods.DataSegment[] goodsdata = TableManager.GetGoodsByCategory(31);
		if (goodsdata == null || goodsdata.Length < 2)
		{
			return;
		}

		int iPricePerOneBless = Singleton<GameManager>.instance.NetdataManager.GetGoodsPrice(goodsdata[1]);
		int currentMyMaxCount = Singleton<GameManager>.instance.NetdataManager.GetCurrency(goodsdata[1].Currency);

		// The child count is read on every pass, so all calls together never exceed the cap. For
		// example, 5 blessed and 6 normal give 5 blessed, 3 normal and no empty slots.
		for (int j = 0; kRuinsGrid.GetChildList().Count < iMaxPackageSlotCount && j < iCount; j++)
		{
			GameObject newObj = NGUITools.AddChild(kRuinsGrid.gameObject, kpfRuinsPackageListItem);

			if (newObj != null)
			{
				FriendBossRuinsPackageListItem script = newObj.GetComponent<FriendBossRuinsPackageListItem>();
				if (script != null)
				{
					script.InitPropertys(enStatus);

					if (enStatus == FriendBossRuinsPackageListItem.PackageStatus.Status_Normal)
					{
						// Slot j (counting from 0) gets the crystal type only if the balance
						// covers j+1 prices. With a price of 10 and a balance of 25, slots 0 and 1
						// are crystal and slots 2 onward are diamond.
						script.SetBlessCurrencyType(currentMyMaxCount >= iPricePerOneBless * (j + 1) ? FriendBossRuinsPackageListItem.BlessType.Type_Crystal : FriendBossRuinsPackageListItem.BlessType.Type_Diamond);
					}
				}
			}
		}
	}

	public void SetPreviewRewardItem()
	{
		if (TableManager.GetFixCByParameter("FRIEND_DUNGEON_REWARD_DISPLAY") == null)
		{
			return;
		}
		

		// Clears every preview root before new items are added, so a repeat call does not stack
		// items.
		for (int i = 0; arrPrevItemRoots != null && i < arrPrevItemRoots.Length; i++)
		{
			Util.RemoveAllChild(arrPrevItemRoots[i]);
		}

		// The fixed parameter's value is cast to int and used as the reward index. The earlier
		// null check makes this second lookup safe to dereference.
		RowDataContainer.Reward.DataSegment[] rewardData = TableManager.GetRewardByRewardIndex((int)TableManager.GetFixCByParameter("FRIEND_DUNGEON_REWARD_DISPLAY").Value);
		// Rewards beyond the number of preview roots are not shown.
		for (int i = 0; rewardData != null && i < rewardData.Length && i < arrPrevItemRoots.Length; i++)
		{
			GameObject newItemObj = NGUITools.AddChild(arrPrevItemRoots[i], kpfCommonItem);

			Common_Item script = newItemObj.GetComponent<Common_Item>();
			if (script != null)
			{
				script.SetCurrency(rewardData[i].Type, 0, rewardData[i].Value);
			}
		}
	}


	/// <summary>
	/// Rebuilds the grid: blessed slots first (currency 26), then normal slots (currency 25), then
	/// empty ones. The open response maps rewards in this blessed-then-normal grid order.
	/// </summary>
	public void Callback_AlignRuinsSlots()
	{
		//// 1. 기존의 PackageSlot(유물칸) 들을 다 Clear 해준다.
		Util.RemoveAllChild(kRuinsGrid.gameObject);

		//// 2. 기존 축복유물의 수 만큼 슬롯 Create
		AddRuinsListItem(FriendBossRuinsPackageListItem.PackageStatus.Status_Blessed, Singleton<GameManager>.instance.NetdataManager.GetCurrency(26));

		//// 3. 기존 일반유물의 수 만큼 슬롯 Create
		AddRuinsListItem(FriendBossRuinsPackageListItem.PackageStatus.Status_Normal, Singleton<GameManager>.instance.NetdataManager.GetCurrency(25));

		//// 4. 남은 슬롯 수 만큼 Empty PackageSlot Create
		AddRuinsListItem(FriendBossRuinsPackageListItem.PackageStatus.Status_Empty, (iMaxPackageSlotCount - kRuinsGrid.GetChildList().Count));

		//// 5. Scrollbar을 0으로 돌리고, Reposition 수행
		kRuinsPackageScrollView.ResetPosition();
		// The scroll view is reset first, so the repositioned slots start from the top.
		kRuinsGrid.Reposition();

		// Ends the rebuild by refreshing the counts and rebinding both buttons for the new slot
		// states.
		Callback_RefreshSlots();
	}

	/// <summary>
	/// Adapts the rebuild to the click-handler signature.
	/// </summary>
	void Callback_AlignRuinsSlotsClick(GameObject go)
	{
		Callback_AlignRuinsSlots();
	}


	/// <summary>
	/// Shows currency 26 plus currency 25 against the fixed RELIC_LIMIT value. The limit is
	/// converted to int before formatting.
	/// </summary>
	public void RefreshLeftRuinsCount()
	{
		kTopRuinsCountLabel.text = TextInterpretor.LDStringParser.Format(TableManager.ParseUICode("Friend_Dungeon_UI_18", false),
			(Singleton<GameManager>.instance.NetdataManager.GetCurrency(26) + Singleton<GameManager>.instance.NetdataManager.GetCurrency(25)).ToString(), 
			System.Convert.ToInt32(TableManager.GetFixCByParameter("RELIC_LIMIT").Value).ToString());
	}
	
	/// <summary>
	/// Sets the bless-all button's enabled state, cost icons, amounts and click action from the
	/// normal slots and the balance of currency 27. Callback_BlessMostRuins splits the work between
	/// crystal and diamond in the same way.
	/// </summary>
	public void RefreshCurrencyCountToMostBlessButton()
	{
		RowDataContainer.Goods.DataSegment[] goodsdata = TableManager.GetGoodsByCategory(31);
		if (goodsdata == null || goodsdata.Length < 2)
		{
			return;
		}

		// The button is enabled only while at least one normal slot exists. All six cost widgets
		// are then hidden, and only the ones the chosen case needs are turned back on.
		Util.SetButtonStatus(kBottomBlessAllButton, GetNormalStateItems().Length > 0 ? true : false);

		// 재화정보 모두 꺼놓고 다시 키는 것으로..
		kBottomBlessAllButton.transform.FindChild("LeftCurrency").gameObject.SetActive(false);
		kBottomBlessAllButton.transform.FindChild("LeftCount").gameObject.SetActive(false);
		kBottomBlessAllButton.transform.FindChild("CenterCurrency").gameObject.SetActive(false);
		kBottomBlessAllButton.transform.FindChild("CenterCount").gameObject.SetActive(false);
		kBottomBlessAllButton.transform.FindChild("RightCurrency").gameObject.SetActive(false);
		kBottomBlessAllButton.transform.FindChild("RightCount").gameObject.SetActive(false);

		// Three cases. Take a price of 10 for entry 1 and 5 normal slots. A balance of 50 or more
		// pays everything in currency 27. A balance below 10 pays everything at entry 0's price,
		// shown as DIA. A balance of 35 pays for 3 with currency 27 (cost 30) and the other 2 at
		// entry 0's price.
		if (GetNormalStateItems().Length > 0)
		{
			int myscrollcandleCount = Singleton<GameManager>.instance.NetdataManager.GetCurrency(27);

			if ((GetNormalStateItems().Length * CalcBlessCurrencyPrice(1)) <= myscrollcandleCount)
			{
				// 1. 아이템 개수 * 아이템 월드보스 가격 <= 나의 축복아이템 개수 일 경우
				kBottomBlessAllButton.transform.FindChild("CenterCurrency").gameObject.SetActive(true);
                kBottomBlessAllButton.transform.FindChild("CenterCount").gameObject.SetActive(true);

				UISprite LeftCurrencyIconSprite = kBottomBlessAllButton.transform.FindChild("CenterCurrency").GetComponent<UISprite>();
				UILabel LeftCountLabel = kBottomBlessAllButton.transform.FindChild("CenterCount").GetComponent<UILabel>();

                Singleton<GameManager>.instance.UIManager.SetIcon(LeftCurrencyIconSprite, Util.GetCurrencyIconSpriteName(27));

				LeftCountLabel.text = (GetNormalStateItems().Length * CalcBlessCurrencyPrice(1)).ToString();


				// With currency 27 only, the handler is attached directly. The diamond cases bind
				// through RegistCurrencyButton with their DIA cost instead.
				UIEventListener.Get(kBottomBlessAllButton.gameObject).onClick = Callback_BlessMostRuins;
			}
			else if (myscrollcandleCount < CalcBlessCurrencyPrice(1))
			{
				// 2. 나의 축복아이템 개수 < 월드보스 유물 축복 가격 무조건 골드 아이템을 사용해야할 경우
				int Total_goldcost = GetNormalStateItems().Length * CalcBlessCurrencyPrice(0);


				kBottomBlessAllButton.transform.FindChild("CenterCurrency").gameObject.SetActive(true);
				kBottomBlessAllButton.transform.FindChild("CenterCount").gameObject.SetActive(true);

				UISprite RightCurrencyIconSprite = kBottomBlessAllButton.transform.FindChild("CenterCurrency").GetComponent<UISprite>();
				UILabel RightCountLabel = kBottomBlessAllButton.transform.FindChild("CenterCount").GetComponent<UILabel>();

				// The all-diamond total is priced with goods entry 0 and shown as DIA.
				Singleton<GameManager>.instance.UIManager.SetIcon(RightCurrencyIconSprite, Util.GetCurrencyIconSpriteName(CURRENCY_TYPE.DIA));
				Singleton<GameManager>.instance.UIManager.SetCurrencyCountLabel(RightCountLabel, CURRENCY_TYPE.DIA, Total_goldcost);

				Util.RegistCurrencyButton(CURRENCY_TYPE.DIA, Total_goldcost, 0L, kBottomBlessAllButton.gameObject, Callback_BlessMostRuins, null);

			}
			else
			{
				// 3. 아이템을 사용해서 축복을 개수만큼 하고, 나머지는 골드 아이템을 사용해야할 경우
				int ScrollCandleUseCount = myscrollcandleCount / CalcBlessCurrencyPrice(1);
				int GoldUseCount = GetNormalStateItems().Length - ScrollCandleUseCount;

				int scrolltotalcost = ScrollCandleUseCount * CalcBlessCurrencyPrice(1);
				int goldtotalcost = GoldUseCount * CalcBlessCurrencyPrice(0);

				kBottomBlessAllButton.transform.FindChild("LeftCurrency").gameObject.SetActive(true);
                kBottomBlessAllButton.transform.FindChild("LeftCount").gameObject.SetActive(true);

                kBottomBlessAllButton.transform.FindChild("RightCurrency").gameObject.SetActive(true);
                kBottomBlessAllButton.transform.FindChild("RightCount").gameObject.SetActive(true);

				UISprite LeftCurrencyIconSprite = kBottomBlessAllButton.transform.FindChild("LeftCurrency").GetComponent<UISprite>();
				UILabel LeftCountLabel = kBottomBlessAllButton.transform.FindChild("LeftCount").GetComponent<UILabel>();

				UISprite RightCurrencyIconSprite = kBottomBlessAllButton.transform.FindChild("RightCurrency").GetComponent<UISprite>();
				UILabel RightCountLabel = kBottomBlessAllButton.transform.FindChild("RightCount").GetComponent<UILabel>();

				Singleton<GameManager>.instance.UIManager.SetIcon(LeftCurrencyIconSprite, Util.GetCurrencyIconSpriteName(27));
				LeftCountLabel.text = scrolltotalcost.ToString();

				Singleton<GameManager>.instance.UIManager.SetIcon(RightCurrencyIconSprite, Util.GetCurrencyIconSpriteName(CURRENCY_TYPE.DIA));
				Singleton<GameManager>.instance.UIManager.SetCurrencyCountLabel(RightCountLabel, CURRENCY_TYPE.DIA, goldtotalcost);

				Util.RegistCurrencyButton(CURRENCY_TYPE.DIA, goldtotalcost, 0L, kBottomBlessAllButton.gameObject, Callback_BlessMostRuins, null);

			}
			
        }
		else
		{
			// With no normal slots the button is disabled but still shows the currency 27 icon
			// with an amount of 0.
			kBottomBlessAllButton.transform.FindChild("CenterCurrency").gameObject.SetActive(true);
			kBottomBlessAllButton.transform.FindChild("CenterCount").gameObject.SetActive(true);

			UISprite LeftCurrencyIconSprite = kBottomBlessAllButton.transform.FindChild("CenterCurrency").GetComponent<UISprite>();
			UILabel LeftCountLabel = kBottomBlessAllButton.transform.FindChild("CenterCount").GetComponent<UILabel>();

			Singleton<GameManager>.instance.UIManager.SetIcon(LeftCurrencyIconSprite, Util.GetCurrencyIconSpriteName(27));
			LeftCountLabel.text = "0";
		}
	}


	/// <summary>
	/// Returns the price of goods entry 0 or 1 in category 31, or -1 when the category has fewer
	/// than two entries. The callers here pass only 0 or 1.
	/// </summary>
	public static int CalcBlessCurrencyPrice(int iBlessGoodsType)
	{
		RowDataContainer.Goods.DataSegment[] goodsdata = TableManager.GetGoodsByCategory(31);
		if (goodsdata == null || goodsdata.Length < 2)
		{
			return -1;
		}

		return Singleton<GameManager>.instance.NetdataManager.GetGoodsPrice(goodsdata[iBlessGoodsType]);
	}


	/// <summary>
	/// Sends a single open request covering every not-open slot. The currency field is 26 if any
	/// blessed slot exists, otherwise 25.
	/// </summary>
	public void Callback_OpenMostRuins(GameObject go)
	{
		if (GetNotOpenStateItems().Length > 0)
		{ 
			EFRelicOpen.Req req = new EFRelicOpen.Req();
			if (req != null)
			{
				req.currency = GetBlessStateItems().Length > 0 ? 26 : 25;
				req.count = GetNotOpenStateItems().Length;
				req.SetCallBack(this.Callback_RecvOpenMostRuins);
				Singleton<GameManager>.instance.NetworkManager.Send(NetworkManager.HTTPServerType.ServerType_Game, req);
			}
		}
	}

	/// <summary>
	/// The reply is applied only if it carries relics and rewards and there are still slots to
	/// open. Relic assets are updated before the slot visuals change.
	/// </summary>
	public void Callback_RecvOpenMostRuins(string strRecvData)
	{
		EFRelicOpen.Ack ack = NJson.Decode<EFRelicOpen.Ack>(strRecvData);

		if (ack != null && ack.relic.Count > 0 && ack.rewards.Count > 0 && GetNotOpenStateItems().Length > 0)
		{
			NGUITools.PlaySound(Singleton<GameManager>.instance.UIManager.UISoundList[16]);

			foreach (var relic in ack.relic.ToArray())
			{
				Singleton<GameManager>.instance.NetdataManager.SetAssetInfo(relic, true);
			}

			FriendBossRuinsPackageListItem[] notOpenItems = GetNotOpenStateItems();
			if (notOpenItems != null)
			{
				FriendBossRuinsPackageListItem[] blessedItems = GetBlessStateItems();

				// Blessed slots take the first rewards. For 2 blessed and 3 normal slots, rewards
				// 0–1 go to the blessed slots and 2–4 go to the normal ones.
				for (int i = 0; i < blessedItems.Length; i++)
				{
					FriendBossRuinsPackageListItem script = blessedItems[i];
					if (script == null)
					{
						continue;
					}

					script.Process_OpenRuinsBox(null, ack.rewards[i]);
				}

				// The not-open list is fetched again after the blessed slots are processed. The
				// offset by the blessed count hands the remaining rewards to the slots this second
				// query returns.
				notOpenItems = GetNotOpenStateItems();
				for (int i = 0; i < notOpenItems.Length; i++)
				{
					FriendBossRuinsPackageListItem script = notOpenItems[i];
					if (script == null)
					{
						continue;
					}

					script.Process_OpenRuinsBox(null, ack.rewards[i + blessedItems.Length]);
				}

				Callback_RefreshSlots();
			}
		}
	}


	/// <summary>
	/// Normal slots only, in grid child order; null transforms and missing components are skipped.
	/// </summary>
	public FriendBossRuinsPackageListItem[] GetNormalStateItems()
	{
		List<FriendBossRuinsPackageListItem> ltItem = new List<FriendBossRuinsPackageListItem>();

		List<Transform> ltRuinsItemTransform = kRuinsGrid.GetChildList();
		foreach (Transform rt in ltRuinsItemTransform.ToArray())
		{
			if (rt == null)
			{
				continue;
			}

			FriendBossRuinsPackageListItem script = rt.GetComponent<FriendBossRuinsPackageListItem>();
			if (script == null || script.GetCurrentState() != FriendBossRuinsPackageListItem.PackageStatus.Status_Normal)
			{
				continue;
			}

			ltItem.Add(script);
		}

		return ltItem.ToArray();
	}

	/// <summary>
	/// Blessed slots only, filtered the same way as the normal query.
	/// </summary>
	public FriendBossRuinsPackageListItem[] GetBlessStateItems()
	{
		List<FriendBossRuinsPackageListItem> ltItem = new List<FriendBossRuinsPackageListItem>();

		List<Transform> ltRuinsItemTransform = kRuinsGrid.GetChildList();
		foreach (Transform rt in ltRuinsItemTransform.ToArray())
		{
			if (rt == null)
			{
				continue;
			}

			FriendBossRuinsPackageListItem script = rt.GetComponent<FriendBossRuinsPackageListItem>();
			if (script == null || script.GetCurrentState() != FriendBossRuinsPackageListItem.PackageStatus.Status_Blessed)
			{
				continue;
			}

			ltItem.Add(script);
		}

		return ltItem.ToArray();
	}

	/// <summary>
	/// Normal and blessed slots together, in grid child order.
	/// </summary>
	public FriendBossRuinsPackageListItem[] GetNotOpenStateItems()
	{
		List<FriendBossRuinsPackageListItem> ltItem = new List<FriendBossRuinsPackageListItem>();

		List<Transform> ltRuinsItemTransform = kRuinsGrid.GetChildList();
		foreach (Transform rt in ltRuinsItemTransform.ToArray())
		{
			if (rt == null)
			{
				continue;
			}

			FriendBossRuinsPackageListItem script = rt.GetComponent<FriendBossRuinsPackageListItem>();
			if (script != null)
			{
				if (script.GetCurrentState() == FriendBossRuinsPackageListItem.PackageStatus.Status_Normal ||
					script.GetCurrentState() == FriendBossRuinsPackageListItem.PackageStatus.Status_Blessed)
				{
					ltItem.Add(script);
				}
			}
		}

		return ltItem.ToArray();
	}


	/// <summary>
	/// Builds the bless request by the same three-way split as the button display. In the split
	/// case two requests are sent, crystal first and then diamond, both to the same callback.
	/// </summary>
	public void Callback_BlessMostRuins(GameObject go)
	{
		EFRelicBless.Req req = new EFRelicBless.Req();

		if (GetNormalStateItems().Length > 0)
		{
			int myscrollcandleCount = Singleton<GameManager>.instance.NetdataManager.GetCurrency(27);
			if ((GetNormalStateItems().Length * CalcBlessCurrencyPrice(1)) <= myscrollcandleCount)
			{
				// 1. 축복 개수 50개에서 아이템이 30개이면 원하는개수(50) 보다 같거나 많기 때문에 해당개수만큼만 아이템으로 축복처리 해준다.
				if (req != null)
				{
					req.count = GetNormalStateItems().Length;
					req.type = (int)FriendBossRuinsPackageListItem.BlessType.Type_Crystal;
					req.SetCallBack(this.Callback_RecvBlessMostRuins);
					Singleton<GameManager>.instance.NetworkManager.Send(NetworkManager.HTTPServerType.ServerType_Game, req);
				}
			}
			else if (myscrollcandleCount < CalcBlessCurrencyPrice(1))
			{
				// 2. 축복 개수가 1개라도 모자랄때는 무조건 골드로 처리한다.
				if (req != null)
				{
					req.count = GetNormalStateItems().Length;
					req.type = (int)FriendBossRuinsPackageListItem.BlessType.Type_Diamond;
					req.SetCallBack(this.Callback_RecvBlessMostRuins);
					Singleton<GameManager>.instance.NetworkManager.Send(NetworkManager.HTTPServerType.ServerType_Game, req);
				}
			}
			else
			{
				// 3. 축복 50개에서 (나머지 10개)유물이 60개면 50개만큼의 축복처리는 아이템으로 해주고 나머지 10개는 골드로 처리 한다.
				int iBlessType = myscrollcandleCount / CalcBlessCurrencyPrice(1);
				int iBlessWithGoldType = GetNormalStateItems().Length - iBlessType;

				if (req != null)
				{
					req.count = iBlessType;
					req.type = (int)FriendBossRuinsPackageListItem.BlessType.Type_Crystal;
					req.SetCallBack(this.Callback_RecvBlessMostRuins);
					Singleton<GameManager>.instance.NetworkManager.Send(NetworkManager.HTTPServerType.ServerType_Game, req);

					EFRelicBless.Req diamondReq = new EFRelicBless.Req();
					diamondReq.count = iBlessWithGoldType;
					diamondReq.type = (int)FriendBossRuinsPackageListItem.BlessType.Type_Diamond;
					diamondReq.SetCallBack(this.Callback_RecvBlessMostRuins);
					Singleton<GameManager>.instance.NetworkManager.Send(NetworkManager.HTTPServerType.ServerType_Game, diamondReq);
				}
			}
		}
	}

	/// <summary>
	/// On a reply with costs and relics, the currencies spent and the relic assets are updated.
	/// Every slot still normal at that moment is then marked blessed, and the buttons are
	/// refreshed.
	/// </summary>
	public void Callback_RecvBlessMostRuins(string strRecvData)
	{
		EFRelicBless.Ack ack = NJson.Decode<EFRelicBless.Ack>(strRecvData);

		if (ack != null && ack.costs != null && ack.relic.Count > 0)
		{
			NGUITools.PlaySound(Singleton<GameManager>.instance.UIManager.UISoundList[19]);
			Singleton<GameManager>.instance.NetdataManager.SetAssetInfoList(ack.costs);

			foreach (var relic in ack.relic.ToArray())
			{
				Singleton<GameManager>.instance.NetdataManager.SetAssetInfo(relic, true);
			}

			FriendBossRuinsPackageListItem[] normalItems = GetNormalStateItems();
			if (normalItems != null)
			{
				foreach (FriendBossRuinsPackageListItem item in normalItems)
				{
					item.SetChangeState(FriendBossRuinsPackageListItem.PackageStatus.Status_Blessed);
				}

				Callback_RefreshSlots();
			}
		}
	}
}
