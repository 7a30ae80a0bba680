/*
 * Shows the results of a lucky box purchase. Init takes the buy acknowledgement, counts the cards,
 * blocks input and calls SetReuslt. SetReuslt gathers every reward into one list, shuffles it,
 * reorders matching costume entries and creates one LuckyBoxResultItem per entry, wired to this
 * panel's ReadyAction and OpenAction. ReadyCount and OpenCount start at the card count and are
 * decremented by those callbacks. Once all cards are ready, input is unblocked; once all are
 * opened, the mileage gauge can appear. Open-all opens the first hidden card and lets each
 * OpenAction open the next.
 */
using UnityEngine;
using System.Collections.Generic;
using TextInterpretor;
using Debug = UnityLogUtil.Debug;

public class LuckyBoxResultPanel : BasePanel {

	/// <summary>
	/// Set in Init from the panel data; basic and gains each supply assets, items, jewels, energy
	/// and sanctumTicket.
	/// </summary>
	LD.EFShopBuyGoods.Ack BuyAck;

	public Transform ResultRoot;

	public GameObject ResultItemObj;

	public UILabel DescLabel;
	public UILabel AllOpenLabel;

	public GameObject AllOpenButton;

	public GameObject MileageGroup;
	public Transform MileageCharRoot;
	public UISlider MileageSlider;
	public UILabel MileageProgressLabel;
	public UILabel MileageDescLabel;
	public UILabel MileageTouchDescLabel;

	public GameObject CommonCharItem;

	GameObject MileageRewardItem;

	/// <summary>
	/// Character ids cycled in the mileage preview, filled in OpenAction after the last card opens.
	/// </summary>
	List<int> MileageRewardCharList = new List<int>();

	/// <summary>
	/// Position in MileageRewardCharList of the icon currently shown; wraps back to 0.
	/// </summary>
	int MileageCurViewIndex = 0;



	/// <summary>
	/// Cards not yet opened and not yet ready; a count above 1 also selects the grid layout and the
	/// open-all button.
	/// </summary>
	int OpenCount = 0;
	int ReadyCount = 0;

	/// <summary>
	/// Once set, each OpenAction opens the next hidden card, and OnEscape switches from open-all to
	/// closing.
	/// </summary>
	bool bSelectTotalOpen;
	
	public override void Init(UI_PANEL panel, object data)
	{
		base.Init(panel, data);

		AllOpenLabel.text = TableManager.ParseUICode("Open_all");

		BuyAck = data as LD.EFShopBuyGoods.Ack;

		// Energy and sanctum tickets with a nonzero count are added as cards in SetReuslt and are counted here too.
		ReadyCount = OpenCount = (BuyAck.gains.assets.Count  + BuyAck.gains.items.Count +  BuyAck.gains.jewels.Count  + 
		                          BuyAck.basic.assets.Count  + BuyAck.basic.items.Count +  BuyAck.basic.jewels.Count +
		                          (BuyAck.basic.energy.count != 0 ? 1 : 0) + (BuyAck.basic.sanctumTicket.count != 0 ? 1 : 0) +
		                          (BuyAck.gains.energy.count != 0 ? 1 : 0) + (BuyAck.gains.sanctumTicket.count != 0 ? 1 : 0));

		// Input stays blocked until ReadyAction sees every card ready.
		Singleton<GameManager>.instance.UIManager.ShowPanel (UI_PANEL.INPUT_BLOCK_PANEL);
		SetReuslt ();
	}

	/// <summary>
	/// Basic rewards are listed before gains, and the shuffle then mixes the two.
	/// </summary>
	void SetReuslt()
	{
		List<object> ResultList = new List<object> ();

		foreach (LD.GameReward.CItem item in BuyAck.basic.items)
		{
			ResultList.Add(item);
		}
		foreach (LD.Asset item in BuyAck.basic.assets) 
		{
			ResultList.Add(item);
		}
		foreach (LD.Jewel item in BuyAck.basic.jewels) 
		{
			ResultList.Add(item);
		}
		if(BuyAck.basic.energy.count != 0)
		{
			ResultList.Add(BuyAck.basic.energy);
		}
		if(BuyAck.basic.sanctumTicket.count != 0)
		{
			ResultList.Add(BuyAck.basic.sanctumTicket);
		}
		foreach (LD.GameReward.CItem item in BuyAck.gains.items)
		{
			ResultList.Add(item);
		}
		foreach (LD.Asset item in BuyAck.gains.assets) 
		{
			ResultList.Add(item);
		}
		foreach (LD.Jewel item in BuyAck.gains.jewels) 
		{
			ResultList.Add(item);
		}
		if(BuyAck.gains.energy.count != 0)
		{
			ResultList.Add(BuyAck.gains.energy);
		}
		if(BuyAck.gains.sanctumTicket.count != 0)
		{
			ResultList.Add(BuyAck.gains.sanctumTicket);
		}

		// Ten random pair swaps; a swap can pick the same index twice and leave the list as it
		// was.
		if(ResultList.Count > 1)
		{
			for(int i = 0; i < 10; i++)
			{
				int ListIndex_0 = UnityEngine.Random.Range(0, ResultList.Count);
				int ListIndex_1 = UnityEngine.Random.Range(0, ResultList.Count);
				
				object Temp = ResultList[ListIndex_0];
				ResultList[ListIndex_0] = ResultList[ListIndex_1];
				ResultList[ListIndex_1] = Temp;
			}
		}

		// A zero-count costume at i trades places with an earlier nonzero-count costume of the
		// same value, so the zero-count entry comes first. For [value 7 count 1, value 7 count 0],
		// i=1 and j=0 yield [count 0, count 1]. Removing i before j keeps j pointing at the right
		// element.
		for(int i = 0; i < ResultList.Count; i++)
		{
			if(ResultList[i] is LD.Asset)
			{
				LD.Asset AssetInfo = ResultList[i] as LD.Asset;
				if(AssetInfo.currency == (int)LD.Asset.CURRENCY.COSTUME &&
				   AssetInfo.count == 0)
				{
					for(int j = 0; j < i; j++)
					{
						if(ResultList[j] is LD.Asset)
						{
							LD.Asset AssetInfoB = ResultList[j] as LD.Asset;
							if(AssetInfoB.currency == (int)LD.Asset.CURRENCY.COSTUME &&
							   AssetInfoB.count != 0 &&
							   AssetInfo.value == AssetInfoB.value)
							{
								ResultList.RemoveAt(i);
								ResultList.RemoveAt(j);
								ResultList.Insert(j, AssetInfo);
								ResultList.Insert(i, AssetInfoB);
								break;
							}
						}
					}
				}
			}
		}
		
		
		for(int i = 0; i < ResultList.Count; i++)
		{
			AddResult(ResultList[i]);
		}

		AllOpenButton.SetActive (false);
		MileageGroup.SetActive(false);

		if(OpenCount > 1)
		{
			// The grid lays the cards out once and is then disabled so it does not undo the
			// tweens.
			ResultRoot.GetComponent<UIGrid>().enabled = true;
			ResultRoot.GetComponent<UIGrid>().Reposition();
			ResultRoot.GetComponent<UIGrid>().enabled = false;

			for(int i = 0; i < ResultRoot.childCount; i++)
			{
				// Each card starts ten times farther from the root's origin and flies back in 0.3
				// s. Card 2 starts at 0.6 s, arrives at 0.9 s, gets its ready effect at 0.9 s and
				// its waiting effect at 1.2 s.
				TweenPosition TP = TweenPosition.Begin(ResultRoot.GetChild(i).gameObject, 0.3f, ResultRoot.GetChild(i).localPosition);
				TP.delay = 0.3f * i;
				TP.from = ( ResultRoot.GetChild(i).localPosition - Vector3.zero) * 10f;
				ResultRoot.GetChild(i).localPosition = TP.from;

				ResultRoot.GetChild(i).GetComponent<LuckyBoxResultItem>().SetDelyReady(0.3f * (i + 1));
			}
		}
		else
		{
			// With one card there is no layout or fly-in; it becomes ready at once.
			ResultRoot.GetChild (0).GetComponent<LuckyBoxResultItem> ().SetReadyEffect ();
		}
		
		DescLabel.text = TableManager.ParseUICode ("Touch_to_open");
	}

	void AddResult(object NewResultData)
	{
		GameObject ResultObj = NGUITools.AddChild (ResultRoot.gameObject, ResultItemObj);

		// Every card is shown at 1.3 times scale, and its two callbacks report back to this panel.
		ResultObj.transform.localScale = Vector3.one * 1.3f;

		ResultObj.GetComponent<LuckyBoxResultItem> ().SetItem (NewResultData);
		ResultObj.GetComponent<LuckyBoxResultItem> ().ReadyAction = ReadyAction;
		ResultObj.GetComponent<LuckyBoxResultItem> ().OpenAction = OpenAction;
	}

	/// <summary>
	/// When the last card is ready, input is unblocked and open-all is offered only if there is
	/// more than one card.
	/// </summary>
	public void ReadyAction()
	{
		ReadyCount--;

		if(0 >= ReadyCount)
		{
			AllOpenButton.SetActive (OpenCount > 1);
			Singleton<GameManager>.instance.UIManager.HidePanel (UI_PANEL.INPUT_BLOCK_PANEL);
		}
	}

	/// <summary>
	/// When the last card opens, the mileage view is built only if the first shop category row for
	/// the purchased category has a nonzero SpecialMileage.
	/// </summary>
	public void OpenAction()
	{
		OpenCount--;

		if(0 >= OpenCount)
		{
			AllOpenButton.SetActive (false);
			DescLabel.text = TableManager.ParseUICode ("Touch_to_next_step");

			RowDataContainer.ShopCategory.DataSegment ShopCategory = TableManager.GetShopCategoryByCategoryType(BuyAck.category)[0];
			if(ShopCategory.SpecialMileage != 0)
			{
				MileageGroup.SetActive(true);

				DescLabel.text = string.Empty;
				MileageTouchDescLabel.text = TableManager.ParseUICode ("Touch_to_next_step");
				int NeedMileage = (int)TableManager.GetFixCByParameter("SHOP_SPECIALMILEAGE_NEED_VALUE").Value;
				// Remaining count is NeedMileage minus current mileage plus one. With need 100 and
				// mileage 37 it shows 64, the progress label "37/100" and a slider value of 0.37.
				MileageDescLabel.text = TextInterpretor.LDStringParser.Format(TableManager.ParseUICode ("Altar_UI_06"),NeedMileage - Singleton<GameManager>.instance.NetdataManager.GetLuckyBoxMileage(BuyAck.category) + 1);
				MileageProgressLabel.text = Singleton<GameManager>.instance.NetdataManager.GetLuckyBoxMileage(BuyAck.category).ToString() + "/" + NeedMileage;

				float fGauge = (float)Singleton<GameManager>.instance.NetdataManager.GetLuckyBoxMileage(BuyAck.category) / (float)NeedMileage;

				MileageSlider.value = fGauge;


				RowDataContainer.Goods.DataSegment SpecialGoodsData = TableManager.GetGoodsByCategory(BuyAck.category)[0];
				// The character group comes from the goods returned for count 10 when there is
				// one, otherwise from the goods returned for the current purchase count.
				RowDataContainer.Goods.DataSegment BuyableSpecialGoodsData = Singleton<GameManager>.instance.NetdataManager.GetGoodsByBuyAble_AccLimit(SpecialGoodsData.Category, Singleton<GameManager>.instance.NetdataManager.GetGoodsCount(SpecialGoodsData));
				RowDataContainer.Goods.DataSegment CharGoodsData = Singleton<GameManager>.instance.NetdataManager.GetGoodsByBuyAble_AccLimit (BuyableSpecialGoodsData.Category, 10);

				int PickUpIndex = CharGoodsData != null ? CharGoodsData.Index : BuyableSpecialGoodsData.Index;

				long[] MileageCharList = TableManager.GetMileageCharGrpArray(PickUpIndex);
				for(int i = 0; i < MileageCharList.Length; i++)
				{
					MileageRewardCharList.Add((int)MileageCharList[i]);
				}

				MileageCurViewIndex = 0;

				MileageRewardItem = NGUITools.AddChild(MileageCharRoot.gameObject, CommonCharItem);
				MileageRewardItem.GetComponent<Common_Item>().SetCharIcon(MileageRewardCharList[MileageCurViewIndex], false);

				// NGUI tweens lerp from `from` toward `to` by the curve value. Curve value 1 gives
				// the flattened scale, so the icon is flat at the start and end and full width in
				// the middle. The icon swap in onFinished therefore happens while it is flat.
				TweenScale TS = TweenScale.Begin(MileageRewardItem, 2f, new Vector3(0.001f, 1f, 1f));
				TS.from = Vector3.one;
				TS.animationCurve = new AnimationCurve(new Keyframe[]{ new Keyframe(0, 1), new Keyframe(0.33f, 0f), new Keyframe(0.66f, 0), new Keyframe(1, 1f) });
				TS.onFinished.Add (new EventDelegate( ()=>{
					MileageCurViewIndex += 1;
					if(MileageCurViewIndex >= MileageRewardCharList.Count)
					{
						MileageCurViewIndex = 0;
					}
					
					MileageRewardItem.GetComponent<Common_Item>().SetCharIcon(MileageRewardCharList[MileageCurViewIndex], false);
					TS.ResetToBeginning();
					TS.enabled = true;
					
				}));
			}
		}
		else
		{
			// During open-all, every opened card triggers the next hidden card until OpenCount
			// reaches zero.
			if(bSelectTotalOpen)
			{
				OpenResult();
			}
		}
	}

	/// <summary>
	/// Ignored until all cards are ready and works only once. Colliders on still-hidden cards are
	/// turned off so taps cannot open cards outside the chain.
	/// </summary>
	public void SelectAllOpen()
	{
		if(0 < ReadyCount)
			return;

		if(!bSelectTotalOpen)
		{
			bSelectTotalOpen = true;

			AllOpenButton.SetActive (false);

			for(int i = 0; i < ResultRoot.childCount; i++)
			{
				if(ResultRoot.GetChild(i).GetComponent<LuckyBoxResultItem>().HideObj.activeSelf)
				{
					ResultRoot.GetChild(i).GetComponent<LuckyBoxResultItem>().HideObj.collider.enabled = false;
				}
			}

			OpenResult();
		}
	}

	/// <summary>
	/// Closes only after every card is opened, then resets the lucky box panel.
	/// </summary>
	public void SelectBack()
	{
		if(0 < ReadyCount)
			return;

		if(OpenCount <= 0)
		{
			CloseClick ();
			Singleton<GameManager>.instance.UIManager.GetPanel(UI_PANEL.LUCKY_BOX_PANEL).GetComponent<LuckyBoxPanel>().LuckyBoxReset();
		}
	}

	/// <summary>
	/// Opens only the first hidden card; the rest follow through OpenAction.
	/// </summary>
	void OpenResult()
	{
		for(int i = 0; i < ResultRoot.childCount; i++)
		{
			if(ResultRoot.GetChild(i).GetComponent<LuckyBoxResultItem>().HideObj.activeSelf)
			{
				ResultRoot.GetChild(i).GetComponent<LuckyBoxResultItem>().SelectHideCard();
				break;
			}
		}
	}

	/// <summary>
	/// The first escape starts open-all, and any later one tries to close.
	/// </summary>
	public override void OnEscape()
	{
		base.OnEscape();

		if(!bSelectTotalOpen)
		{
			SelectAllOpen();
		}
		else
		{
			SelectBack();
		}
	}
}
