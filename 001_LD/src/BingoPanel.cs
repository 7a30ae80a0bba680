/*
 * Runs a 4x4 bingo event panel. Init asks the game server for the board. The reply, kept in `ack`,
 * is the state every later step reads: InitItem clones one BingoItem per grid cell and one
 * BingoReward per line, then Show fills them and the right-hand info. Reset, buy-energy,
 * change-reward, run and special-run replies each patch some fields of `ack` and then redraw. A
 * run plays a chain of tween and timer callbacks: the overlay fades in, random cells flicker, the
 * chosen cell is revealed, any finished lines are highlighted, and the rewards are applied. runAck
 * and specialRunAck record which kind of run is still being played out.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class BingoPanel : BasePanel
{
	// Const
	public const int BINGO_NON_CLEAR = 0;
	public const int BINGO_CLEAR = 1;

	/// <summary>
	/// The board is BINGO_LINE_COUNT by BINGO_LINE_COUNT. Each cell key is the row digit followed
	/// by the column digit, so "23" is row 2, column 3. This only works while the count stays below
	/// 10.
	/// </summary>
	public const int BINGO_LINE_COUNT = 4;
	/// <summary>
	/// Ten lines: four rows, four columns and two diagonals. GetBingoItemByRewardIndex maps each
	/// reward index to its cells.
	/// </summary>
	public const int BINGO_REWARD_COUNT = 10;

	// Main Left
	public UISprite colObject;
	/// <summary>
	/// The children of bingoItemGroup must be named by cell key ("00" to "33"). InitItem clones
	/// bingoItem under each of them.
	/// </summary>
	public GameObject bingoItemGroup;
	public GameObject bingoItem;
	public GameObject bingoRewardGroup;
	public GameObject bingoReward;

	// Main Right
	public UISprite rewardIcon;
	public UILabel rewardlabel;
	public UILabel dateLabel;
	public UILabel descLabel;
	public UILabel progressLabel;
	public UIProgressBar progressBar;
	public UILabel runButtonLabel;
	public UIButton changeRewardButton;
	public UILabel changeRewardButtonLabel;
	public UIButton specailRunButton;
	public UILabel specialRunButtonLabel;

	/// <summary>
	/// How many random cell picks flicker before the chosen cell is revealed.
	/// </summary>
	public const int BINGO_RUN_DIRECTION_COUNT = 30;

	// Ack
	LD.EFBingoInfo.Ack ack;
	/// <summary>
	/// A normal run reply sets runAck and nulls specialRunAck, and a special run reply does the
	/// reverse, so at most one is non-null. GetRunDirectionObjectList and ShowRunReward branch on
	/// which one it is. ShowRunReward sets it back to null once its rewards are applied.
	/// </summary>
	LD.EFBingoRun.Ack runAck = null;
	LD.EFBingoSpecialRun.Ack specialRunAck = null;
	/// <summary>
	/// runPos is the cell picked by the latest run. bingoList holds the reward indices of the lines
	/// that run completed.
	/// </summary>
	LD.EFBingoRun.Pos runPos = null;
	List<int> bingoList;

	/// <summary>
	/// A cell gets an entry only if its anchor exists. SetItem and GetBingoItemByRewardIndex index
	/// keys directly, so all 16 anchors must be present.
	/// </summary>
	Dictionary<string, BingoItem> bingoItemDic = new Dictionary<string, BingoItem>();
	Dictionary<string, BingoReward> bingoRewardDic = new Dictionary<string, BingoReward>();
	List<GameObject> runDirectionList = new List<GameObject>();
		
	/// <summary>
	/// The panel stays empty until EFBingoInfoAck arrives with the board.
	/// </summary>
	public override void Init (UI_PANEL panel, object data)
	{
		base.Init (panel, data);
		LD.EFBingoInfo.Req req = new LD.EFBingoInfo.Req();
		req.SetCallBack(EFBingoInfoAck);
		Singleton<GameManager>.instance.NetworkManager.Send(NetworkManager.HTTPServerType.ServerType_Game, req);
	}
	
	void EFBingoInfoAck(string data)
	{
		ack = NJson.Decode<LD.EFBingoInfo.Ack>(data);
		// InitItem adds new children and dictionary entries. It must run before Show, whose
		// lookups depend on those entries.
		InitItem();
		Show();
	}
	
	void InitItem()
	{
		// The overlay stays hidden until a run or reward-change animation turns it on.
		colObject.gameObject.SetActive(false);
		for(int i = 0; i < BINGO_LINE_COUNT; i++)
		{
			for(int j = 0; j < BINGO_LINE_COUNT; j++)
			{
				// For example, i = 1 and j = 3 give the anchor name "13".
				Transform pos = bingoItemGroup.transform.FindChild(i.ToString() + j.ToString());
				if(pos != null)
				{
					GameObject gObject = NGUITools.AddChild(pos.gameObject, bingoItem);
					bingoItemDic.Add(i.ToString() + j.ToString(), gObject.GetComponent<BingoItem>());
				}
			}
		}

		for(int i = 0; i < BINGO_REWARD_COUNT; i++)
		{
			// Reward anchors are named "0" to "9" and share their key with the reward index.
			Transform pos = bingoRewardGroup.transform.FindChild(i.ToString());
			if(pos != null)
			{
				GameObject gObject = NGUITools.AddChild(pos.gameObject, bingoReward);
				bingoRewardDic.Add(i.ToString(), gObject.GetComponent<BingoReward>());
			}
		}
	}
	
	void Show()
	{
		SetItem();
		SetReward();
		SetRight();
	}
	
	void SetItem()
	{
		for(int i = 0; i < BINGO_LINE_COUNT; i++)
		{
			for(int j = 0; j < BINGO_LINE_COUNT; j++)
			{
				BingoItem pItem = bingoItemDic[i.ToString() + j.ToString()];
				// boardList is indexed as [row][column], in the same order as the dictionary key.
				pItem.Set(ack.boardList[i][j]);
			}
		}
	}
	
	void SetReward()
	{
		for(int i = 0; i < BINGO_REWARD_COUNT; i++)
		{
			BingoReward pReward = bingoRewardDic[i.ToString()];
			// rewardList needs at least BINGO_REWARD_COUNT entries, one per line.
			pReward.Set(ack.rewardList[i]);
		}
	}
	
	/// <summary>
	/// Redraws everything except the board and reward tiles. The run button text also depends on
	/// IsAllClear, so this picks up reward changes before the tiles redraw.
	/// </summary>
	void SetRight()
	{
		Singleton<GameManager>.instance.UIManager.SetIcon(rewardIcon, Util.GetCurrencyIconSpriteName(ack.clearRewardType, (int)ack.clearReward));
		rewardlabel.text = TextInterpretor.LDStringParser.Format(TableManager.ParseUICode("Bingo_Event_UI_03"), Util.GetCurrencyName(ack.clearRewardType, (int)ack.clearReward));
		descLabel.text = TextInterpretor.LDStringParser.Format(TableManager.ParseUICode("Bingo_Event_UI_04"), (int)TableManager.GetFixCByParameter("EVENT_BINGO_NEED_ENERGY").Value);
		// Event dates come from the bingo's fast-sale shop row, not from the bingo reply.
		RowDataContainer.FastSaleShop.DataSegment fastSaleInfo = TableManager.GetFastSaleShopByCategory(FAST_SALESHOP.BINGO);
		// DateTime.Parse reads the table strings with the current culture. The label shows
		// year.month.day with no zero padding.
		System.DateTime startTime = System.DateTime.Parse(fastSaleInfo.BeginDate);
		System.DateTime endTime = System.DateTime.Parse(fastSaleInfo.EndDate);
		dateLabel.text = startTime.Year.ToString() + "." + startTime.Month.ToString() + "." + startTime.Day.ToString() + " ~ " + endTime.Year.ToString() + "." + endTime.Month.ToString() + "." + endTime.Day.ToString();
		// With remain 25 and a needed energy of 10, the label reads "5/10" and the bar is 0.5. An
		// exact multiple such as 20 shows "0/10".
		progressLabel.text = (ack.energy.remain % (int)TableManager.GetFixCByParameter("EVENT_BINGO_NEED_ENERGY").Value).ToString() + "/" + (int)TableManager.GetFixCByParameter("EVENT_BINGO_NEED_ENERGY").Value;
		progressBar.value = (float)(ack.energy.remain % (int)TableManager.GetFixCByParameter("EVENT_BINGO_NEED_ENERGY").Value) / TableManager.GetFixCByParameter("EVENT_BINGO_NEED_ENERGY").Value;
		RowDataContainer.Goods.DataSegment[] goods = TableManager.GetGoodsByCategory(53);
		RowDataContainer.Goods.DataSegment[] specialRunGoods = TableManager.GetGoodsByCategory(52);
		// Each price comes from the first goods entry of its category.
		Singleton<GameManager>.instance.UIManager.SetCurrencyCountLabel(changeRewardButtonLabel, CURRENCY_TYPE.DIA, Singleton<GameManager>.instance.NetdataManager.GetGoodsPrice(goods[0]));
		Singleton<GameManager>.instance.UIManager.SetCurrencyCountLabel(specialRunButtonLabel, CURRENCY_TYPE.DIA, Singleton<GameManager>.instance.NetdataManager.GetGoodsPrice(specialRunGoods[0]));
		//Change Reward Button
		if(IsAllClear())
		{
			// Once every line is cleared, SelectRun sends a reset instead of a run, and both paid
			// buttons are disabled.
			runButtonLabel.text = TableManager.ParseUICode("Bingo_Event_UI_11", true);
			changeRewardButton.isEnabled = false;
			specailRunButton.isEnabled = false;
		}
		else
		{
			// The label shows how many normal runs are available: remain divided by the needed
			// energy, as integer division. 25 / 10 gives 2.
			runButtonLabel.text = TextInterpretor.LDStringParser.Format(TableManager.ParseUICode("Bingo_Event_UI_06"), ack.energy.remain / (int)TableManager.GetFixCByParameter("EVENT_BINGO_NEED_ENERGY").Value);
			changeRewardButton.isEnabled = true;
			specailRunButton.isEnabled = true;
		}
	}
	
	//Button Event
	public void SelectQuestion()
	{
		Singleton<GameManager>.instance.UIManager.ShowHelpPopup(21);	
	}
	
	public void SelectReward()
	{
		Singleton<GameManager>.instance.UIManager.ShowPanel(UI_PANEL.BINGO_REWARD_PANEL);
	}
		
	/// <summary>
	/// Three outcomes. If every line is cleared, the board is reset. If there is not enough energy
	/// for a run, the player is offered an energy purchase. Otherwise a normal run request is sent.
	/// </summary>
	public void SelectRun()
	{
		if(IsAllClear())
		{
			LD.EFBingoReset.Req req = new LD.EFBingoReset.Req();
			req.SetCallBack(EFBingoResetAck);
			Singleton<GameManager>.instance.NetworkManager.Send(NetworkManager.HTTPServerType.ServerType_Game, req);
		}
		else if(GetNormalRunCount() == 0)
		{
			// The energy purchase is priced from the first goods entry of category 51.
			RowDataContainer.Goods.DataSegment[] goods = TableManager.GetGoodsByCategory(51);

			Singleton<GameManager>.instance.PopupManager.ShowBuyMessageByCode("Bingo_Event_Buy", goods[0].Currency, Singleton<GameManager>.instance.NetdataManager.GetGoodsPrice(goods[0]), null,
				()=>{
					// Currency is checked on the client before any request is sent. If it falls
					// short, the induction payment manager may take over (the early return).
					// Otherwise a message offers to open the diamond shop. Only the
					// sufficient-funds path reaches EFBingoBuyEnergy.
					if( Singleton<GameManager>.instance.NetdataManager.CheckCurrency(2, Singleton<GameManager>.instance.NetdataManager.GetGoodsPrice(goods[0])) == false)
					{
						if(Singleton<GameManager>.instance.inductionPaymentManager.CheckStart(new InductionPaymentManager.START_TYPE[]     // 다이아가 부족합니다. 구매하로 가시겠습니까 ?
						    {
							InductionPaymentManager.START_TYPE.DATE_DIA,
						}))
						{
							return ;
						}
						
						Singleton<GameManager>.instance.PopupManager.ShowMessageByCode("Not_Enough_Move_Shop", new object[] { Util.GetCurrencyName(CURRENCY_TYPE.DIA, 0), Util.GetCurrencyName(CURRENCY_TYPE.DIA, 0) },
							() => {
								Util.ShowCurrencyShop(CURRENCY_TYPE.DIA);
							});

						return ;
					}

					LD.EFBingoBuyEnergy.Req req = new LD.EFBingoBuyEnergy.Req();
					req.SetCallBack(EFBingoBuyEnergyAck);
					Singleton<GameManager>.instance.NetworkManager.Send(NetworkManager.HTTPServerType.ServerType_Game, req);
			
				});
		}
		else
		{
			LD.EFBingoRun.Req req = new LD.EFBingoRun.Req();
			req.SetCallBack(EFBingoRunAck);
			Singleton<GameManager>.instance.NetworkManager.Send(NetworkManager.HTTPServerType.ServerType_Game, req);
		}
	}
	
	/// <summary>
	/// Replaces the board, the rewards and the clear reward. Energy is left as it was.
	/// </summary>
	void EFBingoResetAck(string data)
	{
		LD.EFBingoReset.Ack reset = NJson.Decode<LD.EFBingoReset.Ack>(data);
		
		ack.boardList = reset.boardList;
		ack.rewardList = reset.rewardList;
		ack.clearRewardType = reset.clearRewardType;
		ack.clearReward = reset.clearReward;
		ack.clearRewardCount = reset.clearRewardCount;
		
		Show();
	}
	
	/// <summary>
	/// Only energy and assets change, so only the right side is redrawn.
	/// </summary>
	void EFBingoBuyEnergyAck(string data)
	{
		LD.EFBingoBuyEnergy.Ack buyEnergy = NJson.Decode<LD.EFBingoBuyEnergy.Ack>(data);
		
		ack.energy = buyEnergy.energy;
		Singleton<GameManager>.instance.NetdataManager.SetAssetInfo(buyEnergy.asset);
		SetRight();
	}
	
	/// <summary>
	/// Only the chosen cell is flagged locally; rewards and energy are replaced. The board tiles
	/// are not redrawn here, so the new mark first appears when ShowRunDirectionList reveals the
	/// cell after the flicker.
	/// </summary>
	void EFBingoRunAck(string data)
	{
		runAck = NJson.Decode<LD.EFBingoRun.Ack>(data);
		specialRunAck = null;
		
		// 아이템 세팅
		ack.boardList[runAck.board.x][runAck.board.y].enable = 1;
		ack.rewardList = runAck.rewardList;
		ack.energy = runAck.energy;
		
		runPos = runAck.board;
		bingoList = runAck.bingoList;
		// Right Info
		SetRight();
		// Effect
		ShowRunDirection();
	}
	
	void ShowRunDirection()
	{
		// The overlay fades from alpha 0 to 0.5 over 0.3 s. When it finishes, the tween component
		// is removed and the flicker list is built and played.
		colObject.gameObject.SetActive(true);
		TweenAlpha tween = TweenAlpha.Begin(colObject.gameObject, 0.3f, 0.5f);
		tween.from = 0.0f;
		tween.onFinished.Add(new EventDelegate(delegate{
			Util.RemoveComponentsImmediate(colObject.gameObject, typeof(TweenAlpha));
			runDirectionList = GetRunDirectionObjectList();	
			ShowRunDirectionList();
		}));
	}
	
	/// <summary>
	/// Steps itself through tween callbacks: each finished flicker removes the first entry and
	/// calls this method again. Flicker time is sqrt(count × 0.001), about 0.17 s with 30 entries
	/// left and 0.03 s with 1, so the flicker speeds up. An empty list starts the reveal.
	/// </summary>
	void ShowRunDirectionList()
	{
		if(runDirectionList.Count == 0)
		{
			BingoItem item = bingoItemDic[runPos.x.ToString() + runPos.y.ToString()];
			// The chosen cell's mark fades from 1 to 0 over 0.5 s. Then the cell is redrawn from
			// the updated board, lifted, given an effect, and CheckRunBingo starts.
			TweenAlpha tween = TweenAlpha.Begin(item.mark.gameObject, 0.5f, 0.0f);
			tween.from = 1.0f;
			tween.onFinished.Add(new EventDelegate(delegate{
				item.Set(ack.boardList[runPos.x][runPos.y]);
				item.DepthPull(true);
				GameObject effect = ResourceManager.LoadPrefap("UI/Effect/eff_UI_weapon_upg");
				effect.AddComponent<EFXUIRenderQueue>().iRenderQueue = 500;
				Util.AttatchChild(effect, item.gameObject, Vector3.one);
				effect.transform.localEulerAngles = Variable.GetVector3(0.0f, 180.0f, 0.0f);
				effect.transform.localScale = Vector3.one * 50.0f;
				Util.RemoveComponentsImmediate(item.mark.gameObject, typeof(TweenAlpha));
				CheckRunBingo();
			}));
			NGUITools.PlaySound(Singleton<GameManager>.instance.UIManager.UISoundList[UISound.Skip_Count]);
		}
		else
		{
			// The list holds anchor objects. The BingoItem is the first child of each anchor,
			// added by InitItem.
			BingoItem item = runDirectionList[0].transform.GetChild(0).transform.GetComponent<BingoItem>();
			TweenAlpha tween = TweenAlpha.Begin(item.mark.gameObject, Mathf.Sqrt(runDirectionList.Count * 0.001f), 0.5f);
			tween.from = 1.0f;
			tween.onFinished.Add(new EventDelegate(delegate{
				// Sets the mark back to transparent so the next flicker starts from a clean state.
				item.mark.color = Variable.GetColor(1.0f, 1.0f, 1.0f, 0.0f);
				runDirectionList.RemoveAt(0);
				Util.RemoveComponentsImmediate(item.mark.gameObject, typeof(TweenAlpha));
				ShowRunDirectionList();
			}));
			NGUITools.PlaySound(Singleton<GameManager>.instance.UIManager.UISoundList[UISound.Skip_Reward_Item]);
		}
	}

	/// <summary>
	/// A normal run picks from all cell anchors. A special run picks only from cells whose
	/// bingoGroup is inactive. Either way the same cell can be picked more than once. If neither
	/// reply is set, the list is empty.
	/// </summary>
	List<GameObject> GetRunDirectionObjectList()
	{
		List<GameObject> objectList = new List<GameObject>();

		if(runAck != null)
		{
			for(int i = 0; i < BINGO_RUN_DIRECTION_COUNT; i++)
			{
				// The integer Random.Range excludes its maximum, so every child index can be
				// picked.
				objectList.Add(bingoItemGroup.transform.GetChild(UnityEngine.Random.Range(0, bingoItemGroup.transform.childCount)).gameObject);
			}
		}
		else if(specialRunAck != null)
		{
			List<GameObject> tempObjectList = new List<GameObject>();
			for(int i = 0; i < bingoItemGroup.transform.childCount; i++)
			{
				if(!bingoItemGroup.transform.GetChild(i).GetChild(0).GetComponent<BingoItem>().bingoGroup.activeSelf)
				{
					tempObjectList.Add(bingoItemGroup.transform.GetChild(i).gameObject);
				}
			}
			for(int i = 0; i < BINGO_RUN_DIRECTION_COUNT; i++)
			{
				objectList.Add(tempObjectList[UnityEngine.Random.Range(0, tempObjectList.Count)]);
			}
		}

		return objectList;
	}
	
	void CheckRunBingo()
	{
		// Waits 1.5 s. The bDestroy check stops the callback from touching a panel that has
		// already been destroyed.
		Singleton<GameManager>.instance.timeModulator.CreateTimerToGroup((obj) => {
			if( bDestroy )
				return ;
			
			if(bingoList.Count > 0)
			{
				ShowRunBingo();
			}
			else
			{
				ShowRunReward();
			}
		}, "CheckRunBingo", 1.5f, false);
		
	}
	
	/// <summary>
	/// Hides the overlay and applies the rewards of whichever run is held. The clear-result panel
	/// opens only when every line is cleared. Nulling the reply keeps Destroy from applying it a
	/// second time. The final Show redraws every tile, and the Set calls turn off the line effects.
	/// </summary>
	void ShowRunReward()
	{
		colObject.gameObject.SetActive(false);
		if(runAck != null)
		{
			if( IsAllClear() )		// 클리어 보상
			{
				Singleton<GameManager>.instance.NetdataManager.SetGameRewardInfo(runAck.rewards, 0, 0, 5, 0);
				GameObject go = Singleton<GameManager>.instance.UIManager.ShowPanel(UI_PANEL.BINGO_CLEAR_RESULT_PANEL, runAck.rewards);
				go.GetComponent<BingoClearResultPanel>().Set(ack);
				Singleton<GameManager>.instance.UIManager.CheckShowGetDirection(runAck.rewards);
			}
			else
			{
				Singleton<GameManager>.instance.NetdataManager.SetGameRewardInfo(runAck.rewards, 3, 0, 5, 0);
			}
			
			runAck = null;
		}
		else if(specialRunAck != null)
		{
			if( IsAllClear() )		// 클리어 보상
			{
				Singleton<GameManager>.instance.NetdataManager.SetGameRewardInfo(specialRunAck.rewards, 0, 0, 5, 0);
				GameObject go = Singleton<GameManager>.instance.UIManager.ShowPanel(UI_PANEL.BINGO_CLEAR_RESULT_PANEL, specialRunAck.rewards);
				go.GetComponent<BingoClearResultPanel>().Set(ack);
				Singleton<GameManager>.instance.UIManager.CheckShowGetDirection(specialRunAck.rewards);
			}
			else
			{
				Singleton<GameManager>.instance.NetdataManager.SetGameRewardInfo(specialRunAck.rewards, 3, 0, 5, 0);
			}
			
			specialRunAck = null;
		}

		Show();
	}
	
	/// <summary>
	/// Highlights every completed line, then hands over to ShowRunReward after 2 s, again guarded
	/// by bDestroy.
	/// </summary>
	void ShowRunBingo()
	{
		for(int i = 0; i < bingoList.Count; i++)
		{
			SetBingo(bingoList[i]);
		}
		
		if(bingoList.Count > 0)
		{
			NGUITools.PlaySound(Singleton<GameManager>.instance.UIManager.UISoundList[UISound.Stage_Succ]);
		}
		
		Singleton<GameManager>.instance.timeModulator.CreateTimerToGroup((obj) => {
			if( bDestroy )
				return ;
			
			ShowRunReward();
		}, "ShowRunReward", 2.0f, false);
	}
	
	/// <summary>
	/// index is a reward/line index. The tile is redrawn from the updated reward list and lifted
	/// above the others. Its mark and every cell mark on the line ping-pong between alpha 0 and 0.3
	/// until a later Set removes the tween.
	/// </summary>
	void SetBingo(int index)
	{
		BingoReward reward = bingoRewardDic[index.ToString()];
		reward.Set(ack.rewardList[index]);
		reward.DepthPull(true);
		reward.bingoEff.SetActive(true);
		GameObject effectObject = ResourceManager.LoadPrefap("UI/Effect/eff_UI_weapon_upg");
		effectObject.AddComponent<EFXUIRenderQueue>().iRenderQueue = 500;
		Util.AttatchChild(effectObject, reward.gameObject, Vector3.one);
		effectObject.transform.localEulerAngles = Variable.GetVector3(0.0f, 180.0f, 0.0f);
		effectObject.transform.localScale = Vector3.one * 50.0f;
		TweenAlpha markTween = TweenAlpha.Begin(reward.mark.gameObject, 0.5f, 0.3f);
		markTween.from = 0.0f;
		markTween.style = UITweener.Style.PingPong;
		List<BingoItem> items = GetBingoItemByRewardIndex(index);
		for(int i = 0; i < items.Count; i++)
		{
			BingoItem item = items[i];
			item.DepthPull(true);
			item.bingoEff.SetActive(true);
			GameObject itEffObj = ResourceManager.LoadPrefap("UI/Effect/eff_UI_weapon_upg");
			itEffObj.AddComponent<EFXUIRenderQueue>().iRenderQueue = 500;
			Util.AttatchChild(itEffObj, item.gameObject, Vector3.one);
			itEffObj.transform.localEulerAngles = Variable.GetVector3(0.0f, 180.0f, 0.0f);
			itEffObj.transform.localScale = Vector3.one * 50.0f;
			TweenAlpha imarkTween = TweenAlpha.Begin(item.mark.gameObject, 0.5f, 0.3f);
			imarkTween.from = 0.0f;
			imarkTween.style = UITweener.Style.PingPong;
		}
	}
	
	/// <summary>
	/// Indices 0 to 3 are rows, 5 to 8 are columns, 4 is the diagonal 03–12–21–30 and 9 is the
	/// diagonal 00–11–22–33. Any other index returns an empty list.
	/// </summary>
	List<BingoItem> GetBingoItemByRewardIndex(int index)
	{
		List<BingoItem> items = new List<BingoItem>();
		
		switch(index)
		{
			case 0:
				items.Add(bingoItemDic["00"]);
				items.Add(bingoItemDic["01"]);
				items.Add(bingoItemDic["02"]);
				items.Add(bingoItemDic["03"]);
				break;
			case 1:
				items.Add(bingoItemDic["10"]);
				items.Add(bingoItemDic["11"]);
				items.Add(bingoItemDic["12"]);
				items.Add(bingoItemDic["13"]);
				break;
			case 2:
				items.Add(bingoItemDic["20"]);
				items.Add(bingoItemDic["21"]);
				items.Add(bingoItemDic["22"]);
				items.Add(bingoItemDic["23"]);
				break;
			case 3:
				items.Add(bingoItemDic["30"]);
				items.Add(bingoItemDic["31"]);
				items.Add(bingoItemDic["32"]);
				items.Add(bingoItemDic["33"]);
				break;
			case 4:
				items.Add(bingoItemDic["03"]);
				items.Add(bingoItemDic["12"]);
				items.Add(bingoItemDic["21"]);
				items.Add(bingoItemDic["30"]);
				break;
			case 5:
				items.Add(bingoItemDic["00"]);
				items.Add(bingoItemDic["10"]);
				items.Add(bingoItemDic["20"]);
				items.Add(bingoItemDic["30"]);
				break;
			case 6:
				items.Add(bingoItemDic["01"]);
				items.Add(bingoItemDic["11"]);
				items.Add(bingoItemDic["21"]);
				items.Add(bingoItemDic["31"]);
				break;
			case 7:
				items.Add(bingoItemDic["02"]);
				items.Add(bingoItemDic["12"]);
				items.Add(bingoItemDic["22"]);
				items.Add(bingoItemDic["32"]);
				break;
			case 8:
				items.Add(bingoItemDic["03"]);
				items.Add(bingoItemDic["13"]);
				items.Add(bingoItemDic["23"]);
				items.Add(bingoItemDic["33"]);
				break;
			case 9:
				items.Add(bingoItemDic["00"]);
				items.Add(bingoItemDic["11"]);
				items.Add(bingoItemDic["22"]);
				items.Add(bingoItemDic["33"]);
				break;
		}
		
		return items;
	}
	
	/// <summary>
	/// Uses the same confirm-and-check flow as the energy purchase, priced from the first goods
	/// entry of category 53.
	/// </summary>
	public void SelectChangeReward()
	{
		RowDataContainer.Goods.DataSegment[] goods = TableManager.GetGoodsByCategory(53);
		Singleton<GameManager>.instance.PopupManager.ShowBuyMessageByCode("Bingo_Event_Change_Buy", goods[0].Currency, Singleton<GameManager>.instance.NetdataManager.GetGoodsPrice(goods[0]), null,
			()=>{
				if( Singleton<GameManager>.instance.NetdataManager.CheckCurrency(2, Singleton<GameManager>.instance.NetdataManager.GetGoodsPrice(goods[0])) == false)
				{
					if(Singleton<GameManager>.instance.inductionPaymentManager.CheckStart(new InductionPaymentManager.START_TYPE[]     // 다이아가 부족합니다. 구매하로 가시겠습니까 ?
					    {
						InductionPaymentManager.START_TYPE.DATE_DIA,
					}))
					{
						return ;
					}

					Singleton<GameManager>.instance.PopupManager.ShowMessageByCode("Not_Enough_Move_Shop", new object[] { Util.GetCurrencyName(CURRENCY_TYPE.DIA, 0), Util.GetCurrencyName(CURRENCY_TYPE.DIA, 0) },
						() => {
							Util.ShowCurrencyShop(CURRENCY_TYPE.DIA);
						});

					return ;
				}				

				LD.EFBingoChangeReward.Req req = new LD.EFBingoChangeReward.Req();
				req.SetCallBack(EFBingoChangeRewardAck);
				Singleton<GameManager>.instance.NetworkManager.Send(NetworkManager.HTTPServerType.ServerType_Game, req);
			});
	}
	
	/// <summary>
	/// Replaces the rewards and the clear reward and updates assets. The board is left alone. The
	/// reward tiles keep their old look until ShowChangeRewardDirection flips each one.
	/// </summary>
	void EFBingoChangeRewardAck(string data)
	{
		LD.EFBingoChangeReward.Ack change = NJson.Decode<LD.EFBingoChangeReward.Ack>(data);
		ack.rewardList = change.rewardList;
		ack.clearRewardType = change.clearRewardType;
		ack.clearReward = change.clearReward;
		ack.clearRewardCount = change.clearRewardCount;
		Singleton<GameManager>.instance.NetdataManager.SetAssetInfo(change.asset);
		ShowChangeRewardDirection();
	}
	
	void ShowChangeRewardDirection()
	{
		colObject.gameObject.SetActive(true);
		// Turns the overlay on with alpha 0.01, which is nearly invisible, for the length of the
		// flip sequence.
		colObject.color = Variable.GetColor(1.0f, 1.0f, 1.0f, 0.01f);
		ShowChangeRewardDirection(0);
	}
	
	/// <summary>
	/// Steps through indices 0 to 9. Each tile's mark fades out while the tile spins from 180° back
	/// to its rotation over 0.2 s. When the spin ends, the tile shows its new entry and the next
	/// index starts. At index 10 the overlay is hidden, the right side is refreshed and an effect
	/// plays on the reward icon.
	/// </summary>
	void ShowChangeRewardDirection(int index)
	{
		Debug.Log(index);
		
		if(index == BINGO_REWARD_COUNT)
		{
			colObject.gameObject.SetActive(false);
			SetRight();
			GameObject effect = ResourceManager.LoadPrefap("UI/Effect/eff_UI_weapon_upg");
			effect.AddComponent<EFXUIRenderQueue>().iRenderQueue = 500;
			Util.AttatchChild(effect, rewardIcon.gameObject, Vector3.one);
			effect.transform.localEulerAngles = Variable.GetVector3(0.0f, 180.0f, 0.0f);
			effect.transform.localScale = Vector3.one * 100.0f;
			NGUITools.PlaySound(Singleton<GameManager>.instance.UIManager.UISoundList[UISound.End_Star]);
		}
		else
		{
			BingoReward reward = bingoRewardDic[index.ToString()];
			TweenAlpha tween = TweenAlpha.Begin(reward.mark.gameObject, 0.5f, 0.0f);
			tween.from = 1.0f;
			tween.onFinished.Add(new EventDelegate(delegate{
				Util.RemoveComponents(reward.mark.gameObject, typeof(TweenAlpha));
			}));
			TweenRotation rotationTween = TweenRotation.Begin(reward.gameObject, 0.2f, reward.gameObject.transform.localRotation);
			rotationTween.from = Variable.GetVector3(0.0f, 180.0f, 0.0f);
			rotationTween.onFinished.Add(new EventDelegate(delegate{
				reward.Set(ack.rewardList[index]);
				Util.RemoveComponents(reward.gameObject, typeof(TweenRotation));
				ShowChangeRewardDirection(index + 1);
			}));
			NGUITools.PlaySound(Singleton<GameManager>.instance.UIManager.UISoundList[UISound.End_Get_Item]);
		}
	}

	/// <summary>
	/// Uses the same confirm-and-check flow, priced from the first goods entry of category 52.
	/// </summary>
	public void SelectSpecialRun()
	{
		RowDataContainer.Goods.DataSegment[] goods = TableManager.GetGoodsByCategory(52);
		Singleton<GameManager>.instance.PopupManager.ShowBuyMessageByCode("Bingo_Event_Special_Buy", goods[0].Currency, Singleton<GameManager>.instance.NetdataManager.GetGoodsPrice(goods[0]), null,
			()=>{
				if( Singleton<GameManager>.instance.NetdataManager.CheckCurrency(2, Singleton<GameManager>.instance.NetdataManager.GetGoodsPrice(goods[0])) == false)
				{
					if(Singleton<GameManager>.instance.inductionPaymentManager.CheckStart(new InductionPaymentManager.START_TYPE[]     // 다이아가 부족합니다. 구매하로 가시겠습니까 ?
					    {
						InductionPaymentManager.START_TYPE.DATE_DIA,
					}))
					{
						return ;
					}
					
					Singleton<GameManager>.instance.PopupManager.ShowMessageByCode("Not_Enough_Move_Shop", new object[] { Util.GetCurrencyName(CURRENCY_TYPE.DIA, 0), Util.GetCurrencyName(CURRENCY_TYPE.DIA, 0) },
						() => {
							Util.ShowCurrencyShop(CURRENCY_TYPE.DIA);
						});

					return ;
				}
				
				LD.EFBingoSpecialRun.Req req = new LD.EFBingoSpecialRun.Req();
				req.SetCallBack(EFBingoSpecialRunAck);
				Singleton<GameManager>.instance.NetworkManager.Send(NetworkManager.HTTPServerType.ServerType_Game, req);
			});
	}
	
	/// <summary>
	/// Unlike a normal run, energy is left unchanged and assets are refreshed from the reply. The
	/// rest of the path matches EFBingoRunAck.
	/// </summary>
	void EFBingoSpecialRunAck(string data)
	{
		runAck = null;
		specialRunAck = NJson.Decode<LD.EFBingoSpecialRun.Ack>(data);
		
		// 아이템 세팅
		ack.boardList[specialRunAck.board.x][specialRunAck.board.y].enable = 1;
		ack.rewardList = specialRunAck.rewardList;
		
		runPos = specialRunAck.board;
		bingoList = specialRunAck.bingoList;
		
		// refresh user data
		Singleton<GameManager>.instance.NetdataManager.SetAssetInfo(specialRunAck.asset);
		SetRight();
		// Start Effect
		ShowRunDirection();
	}
	
	/// <summary>
	/// True only when exactly BINGO_REWARD_COUNT entries have enable equal to BINGO_CLEAR.
	/// </summary>
	bool IsAllClear()
	{
		int clearCount = 0;
		for(int i = 0; i < ack.rewardList.Count; i++)
		{
			if(ack.rewardList[i].enable == BINGO_CLEAR)
			{
				clearCount++;
			}
		}
		return clearCount == BINGO_REWARD_COUNT;
	}
	
	public int GetNormalRunCount()
	{
		// Integer division: with remain 9 and a needed energy of 10 this gives 0, which sends
		// SelectRun into the energy-purchase branch.
		return ack.energy.remain / (int)TableManager.GetFixCByParameter("EVENT_BINGO_NEED_ENERGY").Value;
	}
	
	/// <summary>
	/// If the panel closes while a run reply is still held (its animation has not reached
	/// ShowRunReward), that reply's rewards are applied here. This happens only while the
	/// GameManager singleton still has references.
	/// </summary>
	public override void Destroy ()
	{
		base.Destroy ();
	
		if( Singleton<GameManager>.HasReferences() )
		{
			if(runAck != null) Singleton<GameManager>.instance.NetdataManager.SetGameRewardInfo(runAck.rewards, 0, 0, 5, 0);
	
			if(specialRunAck != null) Singleton<GameManager>.instance.NetdataManager.SetGameRewardInfo(specialRunAck.rewards, 0, 0, 5, 0);
		}
	}
}
