/*
 * Drives one ruins box slot in a list through its empty, normal, blessed and opened layers and
 * sends the bless and open requests to the game server. InitPropertys translates the button labels
 * and sets the first state, and SetBlessCurrencyType picks the currency icon and the bless price
 * shown. Clicks send packets whose replies come back to Callback_RecvBlessRuinsBox or
 * Callback_RecvOpenRuinsBox. Those callbacks update account data, move the slot on through
 * SetChangeState and fire the "Callback_RefreshSlots" event. enLatestStatus is the state that
 * every click handler checks before it acts.
 */
using UnityEngine;

public class FriendBossRuinsPackageListItem : MonoBehaviour
{
	/// <summary>
	/// BlessType values are sent unchanged as the bless request's type field, so their numbers
	/// matter.
	/// </summary>
	public enum BlessType : int
	{
		Type_Diamond = 1,
		Type_Crystal = 2
	}

	/// <summary>
	/// Implicit values 0 to 3; SetChangeState turns on exactly one layer group for each value.
	/// </summary>
	public enum PackageStatus : int
	{
		Status_Empty,			// 아무것도 없음
		Status_Normal,			// 박스만 보이는중
		Status_Blessed,			// 기원받은 상태
		Status_Opended,			// 박스를 오픈한 상태
	}


	public GameObject			kBaseLayerGroup;
	public GameObject			kBlessedLayerGroup;
	public GameObject			kResultLayerGroup;
	public GameObject			kEmptyLayerGroup;
	public UILabel				kBaseOpenButtonLabel;
	public UILabel				kBaseBlessButtonLabel;
	public UILabel				kBaseBlessButtonCountLabel;
	public UILabel				kBlessedOpenButtonLabel;
	public UILabel				kBlessedDescriptionLabel;
	public UILabel				kEmptyLayerLabel;
	public UISprite				kCurrencyIconSprite;
	public TweenColor			kBlinkOverlapTween;
	/// <summary>
	/// Shown and tinted each time the slot enters the opened state, and hidden again by
	/// Callback_OnFinishedBlink.
	/// </summary>
	public GameObject			kBlinkTweenRoot;
	/// <summary>
	/// Prefab added as a child of this slot to show the reward when a box is opened.
	/// </summary>
	public GameObject			kpfRewardItemObject;

	// 기원 상품의 타입 (다이아인지 크리스탈인지)
	protected BlessType			enBlessCurrency				= BlessType.Type_Diamond;

	// 현재 박스의 상태 정보
	protected PackageStatus		enLatestStatus;



	/// <summary>
	/// Each label's authored text is used as the UI code to translate; SetChangeState then shows
	/// the layer for the starting state.
	/// </summary>
	public void InitPropertys(PackageStatus enStatus)
	{
		kBaseOpenButtonLabel.text = TableManager.ParseUICode(kBaseOpenButtonLabel.text, true);
		kBaseBlessButtonLabel.text = TableManager.ParseUICode(kBaseBlessButtonLabel.text, true);
		kBlessedOpenButtonLabel.text = TableManager.ParseUICode(kBlessedOpenButtonLabel.text, true);
		kBlessedDescriptionLabel.text = TableManager.ParseUICode(kBlessedDescriptionLabel.text, true);
		kEmptyLayerLabel.text = TableManager.ParseUICode(kEmptyLayerLabel.text, true);

		SetChangeState(enStatus);
	}

	public void SetBlessCurrencyType(BlessType _enBlessCurrency)
	{
		enBlessCurrency = _enBlessCurrency;
		// Diamond maps to currency code 2 and crystal to 27 for the icon; the same split picks
		// entry 0 or 1 of the category 31 goods for the price below.
		Singleton<GameManager>.instance.UIManager.SetIcon(kCurrencyIconSprite.atlas, kCurrencyIconSprite, Util.GetCurrencyIconSpriteName((_enBlessCurrency == BlessType.Type_Diamond) ? 2 : 27));

		RowDataContainer.Goods.DataSegment[] kGoodsList = TableManager.GetGoodsByCategory(31);

		// With fewer than two goods rows the count label keeps its previous text.
		if ((kGoodsList != null) && (kGoodsList.Length >= 2))
		{
			kBaseBlessButtonCountLabel.text = Singleton<GameManager>.instance.NetdataManager.GetGoodsPrice(kGoodsList[(_enBlessCurrency == BlessType.Type_Diamond) ? 0 : 1]).ToString();
		}
	}

	/// <summary>
	/// SetChangeState turns this root on again every time the slot enters the opened state.
	/// </summary>
	public void Callback_OnFinishedBlink()
	{
		kBlinkTweenRoot.SetActive(false);
	}

	public void SetChangeState(PackageStatus enStatus)
	{
		// Only the blessed and opened states play effects; empty and normal just swap layers
		// below.
		switch (enStatus)
		{
			case PackageStatus.Status_Blessed:
				// Plays on every change to blessed, including one made through InitPropertys.
				UIDirectionManager.ShowUIEff(gameObject, ResourceManager.LoadPrefap("UI/Effect/eff_UI_ruins_blessing"), Variable.GetVector3(0.0f, 40.0f, -100.0f), Vector3.zero, 1.5f);
				break;

			case PackageStatus.Status_Opended:
				kBlinkTweenRoot.SetActive(true);

				// GetCurrentState still returns the previous state here because enLatestStatus is
				// overwritten only after the switch. The tint and effect therefore depend on
				// whether the box was normal or blessed before opening. From any other state
				// neither is applied, but the blink tween still runs.
				if (GetCurrentState() == PackageStatus.Status_Normal)
				{
					kBlinkTweenRoot.GetComponent<UISprite>().color = new Color(0.6039216f, 0.5137255f, 0.0f, 1.0f);
					UIDirectionManager.ShowUIEff(gameObject, ResourceManager.LoadPrefap("UI/Effect/eff_UI_ruins_normal_open"), Variable.GetVector3(0.0f, 0.0f, -100.0f), Vector3.zero, 1.5f);
				}
				else if (GetCurrentState() == PackageStatus.Status_Blessed)
				{
					kBlinkTweenRoot.GetComponent<UISprite>().color = new Color(0.0f, 0.5647059f, 0.5176471f, 1.0f);
					UIDirectionManager.ShowUIEff(gameObject, ResourceManager.LoadPrefap("UI/Effect/eff_UI_ruins_blessing_open"), Variable.GetVector3(0.0f, 0.0f, -100.0f), Vector3.zero, 1.5f);
				}

				// Tweens the overlay toward translucent white over 0.25 seconds.
				TweenColor.Begin(kBlinkTweenRoot, 0.25f, new Color(1.0f, 1.0f, 1.0f, 0.6f));
				break;
		}

		// Exactly one of the four layer groups is active after these lines.
		enLatestStatus = enStatus;
		kEmptyLayerGroup.SetActive((enStatus == PackageStatus.Status_Empty) ? true : false);
		kBaseLayerGroup.SetActive((enStatus == PackageStatus.Status_Normal) ? true : false);
		kBlessedLayerGroup.SetActive((enStatus == PackageStatus.Status_Blessed) ? true : false);
		kResultLayerGroup.SetActive((enStatus == PackageStatus.Status_Opended) ? true : false);
	}

	public PackageStatus GetCurrentState()
	{
		return enLatestStatus;
	}

	public BlessType GetCurrentBlessType()
	{
		return enBlessCurrency;
	}

	/// <summary>
	/// 열기 버튼을 누르는 함수
	/// </summary>
	public void Callback_ClickOpenRuinsBox()
	{
		// Opening works only from normal or blessed, so taps on an empty or already opened slot do
		// nothing.
		if ((enLatestStatus == PackageStatus.Status_Empty) || (enLatestStatus == PackageStatus.Status_Opended))
		{
			return;
		}

		// 유적상자 오픈하는 패킷을 보내도록 한다.
		LD.EFRelicOpen.Req kPacket = new LD.EFRelicOpen.Req();
		if (kPacket != null)
		{
			kPacket.count = 0;
			// Currency code 26 is sent when the box is blessed and 25 otherwise; count is fixed at
			// 0.
			kPacket.currency = (enLatestStatus == PackageStatus.Status_Blessed) ? 26 : 25;
			kPacket.SetCallBack(Callback_RecvOpenRuinsBox);
			Singleton<GameManager>.instance.NetworkManager.Send(NetworkManager.HTTPServerType.ServerType_Game, kPacket);
		}
	}

	/// <summary>
	/// Returns this slot's position among its grid's children, or -1 when the parent has no UIGrid
	/// or this slot is not in the child list.
	/// </summary>
	public int GetOwnerIndexFromGrid()
	{
		UIGrid kParentGrid = transform.parent.GetComponent<UIGrid>();

		if (kParentGrid == null)
		{
			return -1;
		}

		return kParentGrid.GetChildList().FindIndex(x => x.transform == transform);
	}

	/// <summary>
	/// 기원 버튼을 누르는 함수
	/// </summary>
	public void Callback_ClickBlessRuinsBox()
	{
		// Blessing is allowed only from normal, so a box is blessed at most once before it opens.
		if ((enLatestStatus == PackageStatus.Status_Empty) || (enLatestStatus == PackageStatus.Status_Opended) || (enLatestStatus == PackageStatus.Status_Blessed))
		{
			return;
		}

		RowDataContainer.Goods.DataSegment[] kGoodsList = TableManager.GetGoodsByCategory(31);

		// Both goods rows are required because the diamond check reads the price of entry 0.
		if ((kGoodsList == null) || (kGoodsList.Length < 2))
		{
			return;
		}

		// 다이아의 경우엔 재화가 충분한가 부터 체크 해야한다.
		if ((enBlessCurrency == BlessType.Type_Diamond) && !Singleton<GameManager>.instance.NetdataManager.CheckCurrency(2, Singleton<GameManager>.instance.NetdataManager.GetGoodsPrice(kGoodsList[0]), 0))
		{
			// With too few diamonds, a message offers the diamond shop and no request is sent.
			// Crystal skips this local check and goes straight to the server.
			Singleton<GameManager>.instance.PopupManager.ShowMessageByCode("Not_Enough_Move_Shop", new object[] { Util.GetCurrencyName(CURRENCY_TYPE.DIA), Util.GetCurrencyName(CURRENCY_TYPE.DIA) }, () =>
			{
				Util.ShowCurrencyShop(CURRENCY_TYPE.DIA);
			});
		}
		else
		{
			// The request is wrapped in a callback and run at once; the slot's state changes only
			// when the reply arrives.
			EventListener.NoParameterFunc kCallback = () =>
			{
				 // 유적상자 기원하는 패킷을 보내도록 한다.
				LD.EFRelicBless.Req kPacket = new LD.EFRelicBless.Req();
				if (kPacket != null)
				{
					kPacket.count = 0;
					// Carries BlessType's value, 1 for diamond or 2 for crystal.
					kPacket.type = (int)enBlessCurrency;
					kPacket.SetCallBack(Callback_RecvBlessRuinsBox);
					Singleton<GameManager>.instance.NetworkManager.Send(NetworkManager.HTTPServerType.ServerType_Game, kPacket);
				}
			};

			kCallback();
		}
	}

	/// <summary>
	/// 기원 버튼을 눌렀을 때, 돌아오는 콜백 함수
	/// </summary>
	/// <param name="strRecvData">String received data.</param>
	public void Callback_RecvBlessRuinsBox(string strRecvData)
	{
		// 유적상자 기원받는 행동에 대한 답변이 온 것으로 판단
		LD.EFRelicBless.Ack kRecvData = NJson.Decode<LD.EFRelicBless.Ack>(strRecvData);

		// A reply with no costs or an empty relic list leaves the slot in normal state and account
		// data untouched.
		if ((kRecvData != null) && (kRecvData.costs != null) && (kRecvData.relic.Count > 0))
		{
			NGUITools.PlaySound(Singleton<GameManager>.instance.UIManager.UISoundList[UISound.Ring]);
			// Cost deductions are applied first, then each relic asset, before the slot turns
			// blessed and the other slots refresh.
			Singleton<GameManager>.instance.NetdataManager.SetAssetInfoList(kRecvData.costs);

			foreach (LD.Asset kInfo in kRecvData.relic.ToArray())
			{
				Singleton<GameManager>.instance.NetdataManager.SetAssetInfo(kInfo, true);
			}

			SetChangeState(PackageStatus.Status_Blessed);
			EventListener.TriggerEvent("Callback_RefreshSlots");
		}
	}

	/// <summary>
	/// 열기 버튼을 눌렀을 때, 돌아오는 콜백 함수
	/// </summary>
	/// <param name="strRecvData">String received data.</param>
	public void Callback_RecvOpenRuinsBox(string strRecvData)
	{
		// 유적상자 개봉하는 행동에 대한 답변이 온 것으로 판단
		LD.EFRelicOpen.Ack kRecvData = NJson.Decode<LD.EFRelicOpen.Ack>(strRecvData);

		// Only the first relic and the first reward are used; a reply where either list is empty
		// changes nothing.
		if ((kRecvData != null) && (kRecvData.relic.Count > 0) && (kRecvData.rewards.Count > 0))
		{
			NGUITools.PlaySound(Singleton<GameManager>.instance.UIManager.UISoundList[UISound.GetReward]);
			Process_OpenRuinsBox(kRecvData.relic[0], kRecvData.rewards[0]);

			// 갱신
			EventListener.TriggerEvent("Callback_RefreshSlots");
		}
	}

	/// <summary>
	/// 유적 상자를 여는 1회 행동을 처리한다.
	/// </summary>
	/// <param name="kAssetInfo">Asset information.</param>
	/// <param name="kGameReward">Game Reward information.</param>
	public void Process_OpenRuinsBox(LD.Asset kAssetInfo, LD.GameReward kGameReward)
	{
		// The reward is recorded in account data before the reward widget is built.
		Singleton<GameManager>.instance.NetdataManager.SetGameRewardInfo(kGameReward);

		if (kAssetInfo != null)
		{
			Singleton<GameManager>.instance.NetdataManager.SetAssetInfo(kAssetInfo, true);
		}

		LD.GameReward.CItem kGainCItem = null;
		LD.Jewel kGainJewel = null;
		LD.Asset kGainAsset = null;
		// Energy and sanctum ticket gains are read separately from the item, jewel and asset
		// lists.
		int iGainEnergy = kGameReward.energy.gain;
		int iGainMP = kGameReward.sanctumTicket.gain;

		{
			// Only the first non-empty list among items, jewels and assets is taken. For example,
			// no items, two jewels and one asset yields jewels[0], and the asset is not shown.
			if (kGameReward.items.Count > 0)
				kGainCItem = kGameReward.items[0];
			else if ((kGainCItem == null) && (kGameReward.jewels.Count > 0))
				kGainJewel = kGameReward.jewels[0];
			else if ((kGainCItem == null) && (kGainJewel == null) && (kGameReward.assets.Count > 0))
				kGainAsset = kGameReward.assets[0];
		}

		// A widget is created only when something was gained, but the slot ends in the opened
		// state either way.
		if ((kGainCItem != null) || (kGainJewel != null) || (kGainAsset != null) || (iGainEnergy != 0) || (iGainMP != 0))
		{
			GameObject kItemObject = NGUITools.AddChild(gameObject, kpfRewardItemObject);

			if (kItemObject != null)
			{
				kItemObject.transform.localScale = Vector3.one * 0.8f;
				Common_Item kItemScriptCompo = kItemObject.GetComponent<Common_Item>();

				if (kItemScriptCompo != null)
				{
					// Display order is item, jewel, energy, sanctum ticket, then asset, so an item
					// hides a non-zero energy gain in this widget.
					if (kGainCItem != null)
					{
						kItemScriptCompo.SetCItemInfo(kGainCItem);
					}
					else if (kGainJewel != null)
					{
						kItemScriptCompo.SetJewelInfo(kGainJewel);
					}
					else if (iGainEnergy != 0)
					{
						kItemScriptCompo.SetCurrency(CURRENCY_TYPE.ENERGY, iGainEnergy);
					}
					else if (iGainMP != 0)
					{
						// The sanctum ticket gain is shown under currency code 33.
						kItemScriptCompo.SetCurrency(33, iGainMP);
					}
					else
					{
						kItemScriptCompo.SetAssetInfo(kGainAsset);
					}
				}
			}
		}

		// Called last so SetChangeState still sees the previous normal or blessed state for its
		// tint and effect.
		SetChangeState(PackageStatus.Status_Opended);
	}
}
