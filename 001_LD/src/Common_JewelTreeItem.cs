/*
 * Drives one tree slot in a jewel-growing screen, built from a static table row and the player's
 * server-side tree state. SetJewelTreeItem is the entry point: it resets the widgets, loads both
 * data sources, then builds the 3D model and effect, the countdown label and the bottom button in
 * that order. Clicks on the buttons send buy, harvest or fast-harvest requests, and each reply
 * callback writes the returned state into JewelTreeInfo and calls SetJewelTreeItem again to redraw
 * the slot. Two timers keyed by the tree index, a countdown and a one-second price refresh,
 * outlive each call and are removed in OnDestroy.
 */
using UnityEngine;
using System.Collections.Generic;
using LD;

public class Common_JewelTreeItem : MonoBehaviour 
{
	/// <summary>
	/// Seconds during which FastGainClick ignores clicks after any buy or harvest reply;
	/// buyDelayStartTime starts at 0, so the first click is blocked only within 3 seconds of app
	/// start.
	/// </summary>
	float buyDelayTime = 3f;
	
	public UILabel LeftTimeLabel;
	public UILabel OpenNeedLabel;
	public GameObject Button;
	public GameObject CurrencyButton;
	public GameObject RareLabelGroup;
	public GameObject JewelRoot;

	RowDataContainer.JewelTree.DataSegment JewelTreeData = null;
	LD.JewelTree JewelTreeInfo = null;

	JewelForestPanel jewelForestPanel = null;
	
	float buyDelayStartTime = 0;
	
	/// <summary>
	/// Returns every widget to a neutral state because SetJewelTreeItem reuses the same item on
	/// every refresh.
	/// </summary>
	private void Init()
	{
		LeftTimeLabel.gameObject.SetActive(true);
		OpenNeedLabel.gameObject.SetActive(true);
		Button.gameObject.SetActive(false);
		CurrencyButton.gameObject.SetActive(false);
		RareLabelGroup.SetActive(false);
		LeftTimeLabel.text = string.Empty;
		OpenNeedLabel.text = string.Empty;
		JewelTreeData = null;
		JewelTreeInfo = null;

		// The true argument includes inactive children; the two labels emptied just above are
		// skipped by the empty check.
		foreach(UILabel label in transform.GetComponentsInChildren<UILabel>(true))
		{
			if(string.IsNullOrEmpty(label.text) == false)
				label.text = TableManager.ParseUICode(label.text);
		}
	}
	
	/// <summary>
	/// Called by the panel, by the countdown timer when it ends and by every reply callback, so
	/// each refresh runs through this full rebuild.
	/// </summary>
	public void SetJewelTreeItem(int jewelTreeIndex, JewelForestPanel panel)
	{	
		Init();
		jewelForestPanel = panel;
		
		JewelTreeData = TableManager.GetJewelTreeByIndex(jewelTreeIndex);
		JewelTreeInfo = GameManager.instance.NetdataManager.GetJewelTreeInfo(jewelTreeIndex);

		// Resource Setting
		SetJewelResource(JewelRoot, JewelTreeData, JewelTreeInfo);
		
		// LeftTime Setting
		SetLeftTime();
		
		// Bot Button Setting
		SetBotButton();

		UIEventListener.Get(gameObject).onClick = JewelItemClick;
	}

	/// <summary>
	/// Example: a rare tree with enable 1 and level 3 gives "UI/Common/jewel_mine_vip_lv3"; level
	/// 6, a disabled tree or null info leave the path without a level suffix.
	/// </summary>
	public static string GetResourceName(RowDataContainer.JewelTree.DataSegment jewelTreeData, LD.JewelTree jewelTreeInfo)
	{
		string resourceName = "UI/Common/jewel_mine_";
		resourceName += (jewelTreeData.JewelTreeType == JEWELTREE_TYPE.RARE) ? "vip" : "normal";
		if(jewelTreeInfo != null && jewelTreeInfo.enable == 1 && jewelTreeInfo.level <= 5)
			resourceName += "_lv" + jewelTreeInfo.level.ToString();
		return resourceName;
	}

	/// <summary>
	/// The obtainable check comes first, so "finished" wins over "working"; level 3 formats as
	/// "03", giving "UI/jewelforest/eff_jewel_03_finished". Unlike GetResourceName it reads
	/// jewelTreeInfo.level with no null check, and SetJewelResource calls it only for enabled
	/// trees.
	/// </summary>
	public static string GetEffName(RowDataContainer.JewelTree.DataSegment jewelTreeData, LD.JewelTree jewelTreeInfo)
	{
		if(GameManager.instance.NetdataManager.IsObtainAbleJewelTree((int)jewelTreeData.Index))
			return "UI/jewelforest/eff_jewel_" + jewelTreeInfo.level.ToString("00") + "_finished";
		else if(jewelTreeInfo.enable != 0)
			return "UI/jewelforest/eff_jewel_" + jewelTreeInfo.level.ToString("00") + "_working";
		return string.Empty;
	}
	
	public static void SetJewelResource(GameObject jewelRoot, RowDataContainer.JewelTree.DataSegment jewelTreeData, LD.JewelTree jewelTreeInfo)
	{
		// Clears the previous model and effect so repeated refreshes do not stack objects under
		// the root.
		Util.RemoveAllChild(jewelRoot, false);
		GameObject jewelResObj = ResourceManager.LoadPrefap(GetResourceName(jewelTreeData, jewelTreeInfo));

		jewelResObj.transform.parent = jewelRoot.transform;
		jewelResObj.transform.localPosition = Vector3.zero;
		jewelResObj.transform.localScale = Vector3.one;
		Util.SetLayer(jewelResObj, jewelRoot.layer);
		
		GameObject effObj = null;
		if(GameManager.instance.NetdataManager.IsEnableJewelTree((int)jewelTreeData.Index))
		{	// Have Jewel Tree Eff Obj
			effObj = ResourceManager.LoadPrefap(GetEffName(jewelTreeData, jewelTreeInfo));
			effObj.transform.parent = jewelRoot.transform;
			// The -2 z offset places the effect in front of the tree model; each slot case below
			// overwrites this position.
			effObj.transform.localPosition = Vector3.zero + Variable.GetVector3(0f, 0f, -2f);
			effObj.transform.localScale = Vector3.one;
			
			// The render-queue settings are applied only when the component is added here; a
			// prefab that already has one keeps its own values.
			if (effObj.GetComponent<EFXUIRenderQueue>() == null)
			{
				effObj.AddComponent<EFXUIRenderQueue>();
				effObj.GetComponent<EFXUIRenderQueue>().bAttachUI = true;
				effObj.GetComponent<EFXUIRenderQueue>().PanelOverRenderQueue = 5;

			}
			Util.SetLayer(effObj, jewelRoot.layer);
		}

		// Table indexes are 1-based, so index 1 maps to case 0; trees outside 1 to 9 keep the
		// default placement set above.
		long index = jewelTreeData.Index - 1;
		
		if(index < 0 || index > 8)	return;
		
		// Each case holds one slot's placement. It tests the effect object's name for "finished",
		// the suffix GetEffName chooses, to pick between harvest-ready and growing offsets. The
		// model uses world eulerAngles, not local ones. Slots 7 and 8 get a non-uniform scale.
		switch((int)index)
		{
			case 0:
				if(effObj != null)
				{
					if(effObj.name.Contains("finished")) { effObj.transform.localPosition = Variable.GetVector3(0.06f, -0.29f, -2f); effObj.transform.localEulerAngles = Variable.GetVector3(0f, 0f, 17.34f); }
					else { effObj.transform.localPosition = Variable.GetVector3(-0.12f, 0.13f, -2f); effObj.transform.localEulerAngles = Variable.GetVector3(-15f, 0f, 11.74f); }
				}
				
				jewelResObj.transform.eulerAngles = Variable.GetVector3(-37.6f, -164.33f, -180);
				jewelResObj.transform.localScale = Variable.GetVector3(1f, 1f, 1f);	
				break;
				
			case 1:
				if(effObj != null)
				{
					if(effObj.name.Contains("finished")) { effObj.transform.localPosition = Variable.GetVector3(0.06f, -0.29f, -2f); effObj.transform.localEulerAngles = Variable.GetVector3(0f, 0f, 17.34f); }
					else { effObj.transform.localPosition = Variable.GetVector3(-0.09f, 0.21f, -2f); effObj.transform.localEulerAngles = Variable.GetVector3(-10f, 0f, 13f); }
				}
				
				jewelResObj.transform.eulerAngles = Variable.GetVector3(-53.5f, -151f, -180);
				jewelResObj.transform.localScale = Variable.GetVector3(1f, 1f, 1f);	
				break;
				
			case 2:
				if(effObj != null)
				{
					if(effObj.name.Contains("finished")) { effObj.transform.localPosition = Variable.GetVector3(0.06f, -0.29f, -2f); effObj.transform.localEulerAngles = Variable.GetVector3(0f, 0f, 17.34f); }
					else { effObj.transform.localPosition = Variable.GetVector3(-0.14f, 0.18f, -2f); effObj.transform.localEulerAngles = Variable.GetVector3(0f, 0f, 10.94f); }
				}				
				
				jewelResObj.transform.eulerAngles = Variable.GetVector3(-51.6f, -151.6f, -180);
				jewelResObj.transform.localScale = Variable.GetVector3(1f, 1f, 1f);	
				break;
				
			case 3:
				if(effObj != null)
				{
					if(effObj.name.Contains("finished")) { effObj.transform.localPosition = Variable.GetVector3(0f, -0.35f, -2f); effObj.transform.localEulerAngles = Variable.GetVector3(0f, 0f, 5f); }
					else { effObj.transform.localPosition = Variable.GetVector3(-0.03f, 0.28f, -2f); effObj.transform.localEulerAngles = Vector3.zero; }
				}			

				jewelResObj.transform.eulerAngles = Variable.GetVector3(-60.3f, -169.1f, -180);
				jewelResObj.transform.localScale = Variable.GetVector3(1f, 1f, 1f);	
				break;
				
			case 4:
				if(effObj != null)
				{
					if(effObj.name.Contains("finished")) { effObj.transform.localPosition = Variable.GetVector3(-0.09f, -0.29f, -2f); effObj.transform.localEulerAngles = Variable.GetVector3(0f, 0f, -10f); }
					else { effObj.transform.localPosition = Variable.GetVector3(0.05f, 0.29f, -2f); effObj.transform.localEulerAngles = Variable.GetVector3(0f, 0f, -5f); }
				}				

				jewelResObj.transform.eulerAngles = Variable.GetVector3(-66.3f, 161.3f, -180);
				jewelResObj.transform.localScale = Variable.GetVector3(1f, 1f, 1f);	
				break;
				
			case 5:
				if(effObj != null)
				{
					if(effObj.name.Contains("finished")) { effObj.transform.localPosition = Variable.GetVector3(-0.08f, -0.29f, -2f); effObj.transform.localEulerAngles = Variable.GetVector3(0f, 0f, -13f); }
					else { effObj.transform.localPosition = Variable.GetVector3(0.07f, 0.15f, -2f); effObj.transform.localEulerAngles = Variable.GetVector3(-10f, 0f, -6f); }
				}				

				jewelResObj.transform.eulerAngles = Variable.GetVector3(-57.2f, 159.5f, -180);
				jewelResObj.transform.localScale = Variable.GetVector3(1f, 1f, 1f);	
				break;
				
			case 6:
				if(effObj != null)
				{
					if(effObj.name.Contains("finished")) { effObj.transform.localPosition = Variable.GetVector3(-0.06f, -0.29f, -2f); effObj.transform.localEulerAngles = Variable.GetVector3(0f, 0f, -17.34f); }
					else { effObj.transform.localPosition = Variable.GetVector3(0.04f, 0.13f, -2f); effObj.transform.localEulerAngles = Variable.GetVector3(-15f, 0f, -8f); }
				}				

				jewelResObj.transform.eulerAngles = Variable.GetVector3(-46.3f, 157.4f, -180);
				jewelResObj.transform.localScale = Variable.GetVector3(1f, 1f, 1f);	
				break;
				
			case 7:
				if(effObj != null)
				{
					if(effObj.name.Contains("finished")) { effObj.transform.localPosition = Variable.GetVector3(0f, -0.29f, -2f); effObj.transform.localEulerAngles = Variable.GetVector3(0f, 0f, 8f); }
					else { effObj.transform.localPosition = Variable.GetVector3(-0.1f, 0.35f, -2f); effObj.transform.localEulerAngles = Variable.GetVector3(-9f, 0f, 3f); }
				}				

				jewelResObj.transform.eulerAngles = Variable.GetVector3(-53.3f, -167.5f, -180);
				jewelResObj.transform.localScale = Variable.GetVector3(1.3f, 1.01f, 1.32f);	
				break;
				
			case 8:
				if(effObj != null)
				{
					if(effObj.name.Contains("finished")) { effObj.transform.localPosition = Variable.GetVector3(-0.03f, -0.35f, -2f); effObj.transform.localEulerAngles = Variable.GetVector3(0f, 0f, -5f); }
					else { effObj.transform.localPosition = Variable.GetVector3(-0.02f, 0.22f, -2f); effObj.transform.localEulerAngles = Variable.GetVector3(-15f, 0f, 0f); }
				}				

				jewelResObj.transform.eulerAngles = Variable.GetVector3(-51.1f, 174.5f, -180);
				jewelResObj.transform.localScale = Variable.GetVector3(1.3f, 1.01f, 1.32f);	
				break;
		}
	}
	
	/// <summary>
	/// Shows a running countdown only while an enabled tree is still growing; in every other case
	/// the label is left blank.
	/// </summary>
	private void SetLeftTime()
	{	
		if(GameManager.instance.NetdataManager.IsEnableJewelTree((int)JewelTreeData.Index))
		{
			float leftSecond = GameManager.instance.NetdataManager.GetJewelTreeObtainLeftSecond((int)JewelTreeData.Index);
			if(GameManager.instance.NetdataManager.IsObtainAbleJewelTree((int)JewelTreeData.Index))
			{	// 획득 가능
				LeftTimeLabel.text = string.Empty;
			}
			else if(leftSecond > 0)
			{	// 남은시간 처리
				// Removes any countdown under the same key first, so a refresh does not leave a
				// second timer writing to the label.
				GameManager.instance.timeModulator.RemoveModulateLayer(TimeModulator.LayerType.Layer_Timer, 
					"JewelTreeItem" + JewelTreeData.Index.ToString());
				
				TimerLayer timer = GameManager.instance.timeModulator.CreateTimer<LDLabelTimeLayer>(
					delegate(string obj) {
						// When the countdown ends, the whole item is rebuilt, which lets
						// SetBotButton switch to the harvest button.
						SetJewelTreeItem((int)JewelTreeData.Index, jewelForestPanel);
					}, 
					"JewelTreeItem" + JewelTreeData.Index.ToString(), leftSecond, false, false);
				
				(timer as LDLabelTimeLayer).SetLDLabelTimeLayer(LeftTimeLabel, TimerLayer.FormatType.Format_HourMinuteSec, string.Empty, string.Empty);
			}
			else
				LeftTimeLabel.text = string.Empty;		// 혹시 모를 애매함.
		}
		else
		{
			LeftTimeLabel.text = string.Empty;
		}
	}
	
	/// <summary>
	/// Resets button positions and visibility first, because the rare branches below move widgets
	/// and the item is rebuilt in place.
	/// </summary>
	private void SetBotButton()
	{
		Button.SetActive(false);
		Button.transform.localPosition = Variable.GetVector3(0f, -50f, 0f);
		RareLabelGroup.SetActive(false);
		RareLabelGroup.transform.FindChild("Label").gameObject.SetActive(true);	
		RareLabelGroup.transform.FindChild("Background").gameObject.SetActive(true);
		
		CurrencyButton.SetActive(false);
		
		// Clears any highlight added on an earlier refresh; AddNewObj below adds it back only when
		// the harvest button is shown.
		GameManager.instance.UIManager.RemoveNewObj(Button);
		
		if(GameManager.instance.NetdataManager.IsEnableJewelTree((int)JewelTreeData.Index))
		{
			float leftSecond = GameManager.instance.NetdataManager.GetJewelTreeObtainLeftSecond((int)JewelTreeData.Index);
			
			// A growing tree offers a paid fast harvest; leftSecond at or below 0 means the tree
			// is ready to harvest.
			if(leftSecond > 0)
			{	// 획득 대기중, 빠른 획득 + 텍스트
				CurrencyButton.SetActive(true);
				CurrencyButton.transform.FindChild("TitleLabel").GetComponent<UILabel>().text = TableManager.ParseUICode("Jewel_Forest_UI_07");
				SetFastGainCurrencyPrice();
				
				// Repeats every second because GetJewelFastGainPrice depends on the remaining
				// seconds; the callback returns early once CurrencyButton has been destroyed.
				GameManager.instance.timeModulator.CreateTimer<TimerLayer>(
					delegate(string obj) {
						if(CurrencyButton == null)	return;
						SetFastGainCurrencyPrice();
					}, 
					"SetFastGainCurrencyPrice" + JewelTreeData.Index.ToString(), 1f, true, false); 
			}
			else
			{	// 획득 가능, 획득 버튼만.
				Button.SetActive(true);
				Button.transform.FindChild("Label").GetComponent<UILabel>().text = TableManager.ParseUICode("Jewel_Forest_UI_05");
				UIEventListener.Get(Button).onClick = GainClick;
				GameManager.instance.UIManager.SetIcon(Button.transform.FindChild("Background").GetComponent<UISprite>(), "button_shine_blue");
				
				GameManager.instance.UIManager.AddNewObj(Button, 0.8f, -70f, 22f, 0, false);
			}
			
			// For rare trees the group stays active but its label and background are hidden, and
			// the timer and currency button move to fit.
			if(JewelTreeData.JewelTreeType == JEWELTREE_TYPE.RARE)
			{	// Rare Desc Label
				RareLabelGroup.SetActive(true);	
				RareLabelGroup.transform.FindChild("Label").gameObject.SetActive(false);
				RareLabelGroup.transform.FindChild("Background").gameObject.SetActive(false);
				
				// Jewel Count Label Position 보정
				LeftTimeLabel.transform.localPosition = Variable.GetVector3(0f, -47.2f, -500f); 
				CurrencyButton.transform.localPosition = Variable.GetVector3(26.5f, -81f, 0f);
			}
		}
		else
		{	// 활성화 가능여부 체크.
			RareLabelGroup.SetActive(JewelTreeData.JewelTreeType == JEWELTREE_TYPE.RARE);
			if(JewelTreeData.JewelTreeType == JEWELTREE_TYPE.RARE)
			{
				Button.transform.localPosition = Variable.GetVector3(0f, -75f, 0f);
				OpenNeedLabel.transform.localPosition = Variable.GetVector3(0f, -54f, 0f);
			}
			
			if(GameManager.instance.NetdataManager.IsBuyAbleJewelTree((int)JewelTreeData.Index))
			{	// 충족하여 활성화 할 수 있다.
				Button.SetActive(true);
				Button.transform.FindChild("Label").GetComponent<UILabel>().text = TableManager.ParseUICode("Jewel_Forest_UI_06");
				UIEventListener.Get(Button).onClick = BuyClick;
				GameManager.instance.UIManager.SetIcon(Button.transform.FindChild("Background").GetComponent<UISprite>(), "button_shine_green");
			}
			else
			{
				OpenNeedLabel.text = Util.GetJewelTreeOpenNeedString(JewelTreeData);
			}
		}
	}

	/// <summary>
	/// Returns early when the currency button is hidden, so the repeating timer does nothing after
	/// the tree becomes ready to harvest.
	/// </summary>
	void SetFastGainCurrencyPrice()
	{
		if(CurrencyButton.activeSelf == false)	return;
		
		RowDataContainer.Goods.DataSegment goodsData = TableManager.GetJewelTreeFastGainGoodsData(JewelTreeData.JewelTreeType);
		
		GameManager.instance.UIManager.SetIcon(CurrencyButton.transform.FindChild("CurrencyIcon").GetComponent<UISprite>(), 
			Util.GetCurrencyIconSpriteName(goodsData.Currency));
		
		int currencyPrice = GetJewelFastGainPrice();
		GameManager.instance.UIManager.SetCurrencyCountLabel(CurrencyButton.transform.FindChild("CountLabel").GetComponent<UILabel>(), goodsData.Currency, currencyPrice);
		// Registers the button each tick with the current price, so FastGainClick is bound to the
		// latest value.
		Util.RegistCurrencyButton(goodsData.Currency, currencyPrice, 0L, CurrencyButton, FastGainClick);
	}
	
	/// <summary>
	/// Rounds the remaining time before the table lookup, so 90.6 seconds looks up the row for 91.
	/// It returns 0 when no row matches or the type is neither NORMAL nor RARE.
	/// </summary>
	int GetJewelFastGainPrice()
	{
		int currentPrice = 0;
		float leftSecond = GameManager.instance.NetdataManager.GetJewelTreeObtainLeftSecond((int)JewelTreeData.Index);
		RowDataContainer.JewelTreePrice.DataSegment jewelTreePriceData = TableManager.GetJewelTreePriceByLeftSecond(Mathf.RoundToInt(leftSecond));
		
		if(jewelTreePriceData != null && JewelTreeData.JewelTreeType == JEWELTREE_TYPE.NORMAL)
			currentPrice = jewelTreePriceData.TimePrice_Normal;
		else if(jewelTreePriceData != null && JewelTreeData.JewelTreeType == JEWELTREE_TYPE.RARE)
			currentPrice = jewelTreePriceData.TimePrice_Rare;

		return currentPrice;
	}
	
	/// <summary>
	/// Removes the price timer and the countdown timer, which is keyed separately under
	/// "JewelTreeItem" plus the index.
	/// </summary>
	void OnDestroy()
	{
		if(GameManager.instance != null && GameManager.instance.timeModulator != null)
		{
			GameManager.instance.timeModulator.RemoveModulateLayer(TimeModulator.LayerType.Layer_Timer, 
				"SetFastGainCurrencyPrice" + JewelTreeData.Index.ToString());
			GameManager.instance.timeModulator.RemoveModulateLayer(TimeModulator.LayerType.Layer_Timer, 
				"JewelTreeItem" + JewelTreeData.Index.ToString());
		}
	}
	
	#region JewelForest Callback / Function
	/// <summary>
	/// Both branches send the same buy request after the popup is confirmed and differ only in the
	/// message code; any other tree type does nothing.
	/// </summary>
	void BuyClick(GameObject go)
	{
		int currencyType = JewelTreeData.Price_Curency;
		int currencyPrice = JewelTreeData.Price_Value;
		
		if (JewelTreeData.JewelTreeType == JEWELTREE_TYPE.NORMAL)
			GameManager.instance.PopupManager.ShowBuyMessageByCode("Jewel_Slot_Buy", currencyType, currencyPrice,
				null, delegate()
				{
					LD.EFJewelTreeBuy.Req sendData = new LD.EFJewelTreeBuy.Req();
					sendData.idx = (int)JewelTreeData.Index;
					sendData.SetCallBack(JewelTreeBuyCallback);
					GameManager.instance.NetworkManager.Send(NetworkManager.HTTPServerType.ServerType_Game, sendData);
				}, null, true);
		
		else if (JewelTreeData.JewelTreeType == JEWELTREE_TYPE.RARE)
			GameManager.instance.PopupManager.ShowBuyMessageByCode("Jewel_Rare_Slot_Buy", currencyType,
				currencyPrice,
				null, delegate()
				{
					LD.EFJewelTreeBuy.Req sendData = new LD.EFJewelTreeBuy.Req();
					sendData.idx = (int)JewelTreeData.Index;
					sendData.SetCallBack(JewelTreeBuyCallback);
					GameManager.instance.NetworkManager.Send(NetworkManager.HTTPServerType.ServerType_Game, sendData);
				}, null, true);
	} // BuyClick
	
	/// <summary>
	/// Sends the harvest request only when CheckJewelEnoughStash passes; unlike FastGainClick it
	/// has no delay check.
	/// </summary>
	void GainClick(GameObject go)
	{
		if(Util.CheckJewelEnoughStash(true))
		{
			LD.EFJewelTreeHarvest.Req sendData = new LD.EFJewelTreeHarvest.Req();
			sendData.idx = (int)JewelTreeData.Index;
			sendData.SetCallBack(JewelTreeGainCallback);
			GameManager.instance.NetworkManager.Send(NetworkManager.HTTPServerType.ServerType_Game, sendData);			
		}
	} // GainClick
	
	void FastGainClick(GameObject go)
	{
		// Drops clicks within buyDelayTime seconds of the last reply.
		if(Time.realtimeSinceStartup - buyDelayStartTime < buyDelayTime)	return;
		
		if(Util.CheckJewelEnoughStash(true))
		{
			LD.EFJewelTreeHarvestFast.Req sendData = new LD.EFJewelTreeHarvestFast.Req();
			sendData.idx = (int)JewelTreeData.Index;
			sendData.SetCallBack(JewelTreeFastGainCallback);
			GameManager.instance.NetworkManager.Send(NetworkManager.HTTPServerType.ServerType_Game, sendData);
		}
	} // FastGainClick


	#region Callback
	/// <summary>
	/// The asset update covers the currency spent. idx must be written before SetJewelTreeItem,
	/// which redraws the slot from it.
	/// </summary>
	void JewelTreeBuyCallback(string data)
	{
		LD.EFJewelTreeBuy.Ack ack = NJson.Decode<LD.EFJewelTreeBuy.Ack>(data);
		
		NGUITools.PlaySound(GameManager.instance.UIManager.UISoundList[UISound.Buy_Reward]);
		
		GameManager.instance.NetdataManager.SetAssetInfo(ack.asset);
		JewelTreeInfo.idx = ack.idx;
		JewelTreeInfo.type = ack.type;
		JewelTreeInfo.level = ack.level;
		JewelTreeInfo.count = ack.count;
		JewelTreeInfo.enable = ack.enable;
		JewelTreeInfo.date = ack.date;

		SetJewelTreeItem(JewelTreeInfo.idx, jewelForestPanel);

		GameManager.instance.NetdataManager.SetLocalPushJewelTree();
		buyDelayStartTime = Time.realtimeSinceStartup;
	} // JewelTreeBuyCallback

	/// <summary>
	/// Unlike the buy reply, this does not touch enable or asset info; it applies the rewards and
	/// then starts the panel's gain animation for the returned jewels.
	/// </summary>
	void JewelTreeGainCallback(string data)
	{
		LD.EFJewelTreeHarvest.Ack ack = NJson.Decode<LD.EFJewelTreeHarvest.Ack>(data);
		
		NGUITools.PlaySound(GameManager.instance.UIManager.UISoundList[UISound.GetReward]);

		GameManager.instance.NetdataManager.SetGameRewardInfo(ack.rewards);

		JewelTreeInfo.idx = ack.idx;
		JewelTreeInfo.type = ack.type;
		JewelTreeInfo.level = ack.level;
		JewelTreeInfo.count = ack.count;
		JewelTreeInfo.date = ack.date;
				
		SetJewelTreeItem(JewelTreeInfo.idx, jewelForestPanel);
		
		jewelForestPanel.StartGainAnimation(ack.idx, ack.rewards.jewels.ToArray());

		GameManager.instance.NetdataManager.SetLocalPushJewelTree();
		buyDelayStartTime = Time.realtimeSinceStartup;
	} // JewelTreeGainCallback

	/// <summary>
	/// Also applies asset info, for the currency spent on the fast harvest, and sorts the jewels
	/// before the animation.
	/// </summary>
	void JewelTreeFastGainCallback(string data)
	{

		LD.EFJewelTreeHarvestFast.Ack ack = NJson.Decode<LD.EFJewelTreeHarvestFast.Ack>(data);
		
		NGUITools.PlaySound(GameManager.instance.UIManager.UISoundList[UISound.GetReward]);

		GameManager.instance.NetdataManager.SetGameRewardInfo(ack.rewards);
		GameManager.instance.NetdataManager.SetAssetInfo(ack.asset);

		JewelTreeInfo.idx = ack.idx;
		JewelTreeInfo.type = ack.type;
		JewelTreeInfo.level = ack.level;
		JewelTreeInfo.count = ack.count;
		JewelTreeInfo.date = ack.date;
				
		SetJewelTreeItem(JewelTreeInfo.idx, jewelForestPanel);
		
		//연출 순서를 세팅해 준다
		jewelForestPanel.StartGainAnimation(ack.idx, GetSortedJewelInfoArr(ack.rewards.jewels.ToArray()));

		GameManager.instance.NetdataManager.SetLocalPushJewelTree();
		buyDelayStartTime = Time.realtimeSinceStartup;
	} // JewelTreeFastGainCallback

	/// <summary>
	/// Reused across calls and cleared each time; the method returns a fresh array, so callers
	/// never hold this list.
	/// </summary>
	List<LD.Jewel> JewelInfoList = new List<LD.Jewel>();
	//서버에서 받은 보석 순서를 연출 순서에 맞게 정렬한다.
	LD.Jewel[] GetSortedJewelInfoArr(LD.Jewel[] JewelInfoArr)
	{

		JewelInfoList.Clear();
		JewelInfoList.AddRange(JewelInfoArr);

		// Orders by ascending key, with 1000 for a shine jewel plus grade times 100. Example: a
		// shine jewel of grade 2 scores 1200 and a plain grade-5 jewel scores 500, so the plain
		// one plays first. List.Sort is not stable, so jewels with equal keys may come out in any
		// order.
		JewelInfoList.Sort(delegate(LD.Jewel x, LD.Jewel y)
        {
			int xShine = 0, xGrade = 0;
			int	yShine = 0, yGrade  = 0;

			RowDataContainer.EnchantStatus.DataSegment xEnchantStatus = TableManager.GetEnchantStatusByID(x.idx);
			RowDataContainer.EnchantStatus.DataSegment yEnchantStatus = TableManager.GetEnchantStatusByID(y.idx);

			if(xEnchantStatus != null)
				xShine = xEnchantStatus.Shine == 1? 1000 : 0;
			
			if(yEnchantStatus != null)
				yShine = yEnchantStatus.Shine == 1? 1000 : 0;

			xGrade = x.grade * 100;
			yGrade = y.grade * 100;


			return (xShine + xGrade).CompareTo(yShine + yGrade);
        });

		return JewelInfoList.ToArray();
	}

	/// <summary>
	/// Opens the info panel with the tree index, only for enabled trees.
	/// </summary>
	void JewelItemClick(GameObject go)
	{
		if(GameManager.instance.NetdataManager.IsEnableJewelTree((int)JewelTreeData.Index) == false)	return;

		GameManager.instance.UIManager.ShowPanel(UI_PANEL.JEWELTREE_INFO_PANEL, (int)JewelTreeData.Index);
	}
	#endregion
	#endregion
}
