/*
 * Shows a queue of promotional purchase popups, one entry at a time. Init receives the list as its
 * data and shows the first entry. Show loads the entry's remote image and switches between three
 * layouts: three goods with prices, a single buy button, or a button that jumps elsewhere in the
 * UI. Button objects are renamed to goods IDs so that SelectBuy can read the ID back. Closing
 * drops the head entry and shows the next one. When the last entry is closed, the panel may offer
 * a currency shop and then hides. An event handler registered in Init and removed in Destroy
 * refreshes prices when it fires. Destroy also resets the static showMessage flag.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class InductionPaymentPanel : BasePanel
{
	/// <summary>
	/// Cast directly from the entry's Category value. SALE_SHOP matches no layout branch in Show.
	/// </summary>
	public enum POPUP_TYPE
	{
		TYPE_0,
		TYPE_1,
		TYPE_2,
		SALE_SHOP
	}

	public GameObject urlTexture;

	public UILabel limitCountLabel;

	public GameObject type0;

	public UIButton type0Button0;

	public GameObject type0Icon0;

	public UILabel type0Label0;

	public UILabel type0ComLabel0;

	public UIButton type0Button1;

	public GameObject type0Icon1;

	public UILabel type0Label1;

	public UILabel type0ComLabel1;

	public UIButton type0Button2;

	public GameObject type0Icon2;

	public UILabel type0Label2;

	public UILabel type0ComLabel2;

	public GameObject type1;

	public GameObject type1Button;

	public GameObject type2;

	/// <summary>
	/// Static, so it is shared by all instances. It is reset to true on every Destroy and decides
	/// whether Close asks before opening the gold or energy shop.
	/// </summary>
	public static bool showMessage = true;

	/// <summary>
	/// Pending entries. Index 0 is always the one on screen; Close removes it to advance.
	/// </summary>
	private List<RowDataContainer.InductionPayment.DataSegment> list = new List<RowDataContainer.InductionPayment.DataSegment>();

	/// <summary>
	/// Set only by SelectBuy; GoodsDataBuyClick reads it.
	/// </summary>
	private RowDataContainer.Goods.DataSegment goodsData;

	/// <summary>
	/// The three goods shown by the TYPE_0 layout, kept so SetCurrency can refresh their prices
	/// later.
	/// </summary>
	private RowDataContainer.Goods.DataSegment goods0;

	private RowDataContainer.Goods.DataSegment goods1;

	private RowDataContainer.Goods.DataSegment goods2;

	public InductionPaymentPanel()
		: base()
	{
	}

	public override void Init(UI_PANEL panel, object data)
	{
		base.Init(panel, data);
		// The data must be a non-empty list of InductionPayment entries; the first one is shown at
		// once.
		this.list = (List<RowDataContainer.InductionPayment.DataSegment>)data;
		EventListener.RegistEvent(new EventListener.NoParameterFunc(this.UpdateInAppList));
		this.Show(this.list[0]);
	}

	/// <summary>
	/// Rebuilds the panel for one entry. The old DownloadTexture component is destroyed and a new
	/// one is added with the URL made from the manager's base URL plus the entry's image path. The
	/// texture is cleared first, so the previous image does not linger while the new one loads.
	/// </summary>
	private void Show(RowDataContainer.InductionPayment.DataSegment inductionPayment)
	{
		Singleton<GameManager>.instance.inductionPaymentManager.ShowInductionPayment(inductionPayment);
		this.urlTexture.GetComponent<UITexture>().mainTexture = null;
		DownloadTexture downloadTexture = this.urlTexture.GetComponent<DownloadTexture>();
		if (null != downloadTexture)
		{
			ResourceManager.Destroy(downloadTexture, 0f);
		}
		downloadTexture = this.urlTexture.AddComponent<DownloadTexture>();
		downloadTexture.pixelPerfect = false;
		downloadTexture.url = Singleton<GameManager>.instance.inductionPaymentManager.GetUrl() + Singleton<GameManager>.instance.inductionPaymentManager.GetImageURL(inductionPayment);
		// The remaining-purchases label appears only for End_Type 3 and only while at least one
		// purchase is still allowed. In every other case it is blanked.
		if (inductionPayment.End_Type == 3 && Singleton<GameManager>.instance.NetdataManager.GetAbleBuyGoodsCount(TableManager.GetGoodsByIndex((int)inductionPayment.GoodsID1)) > 0)
		{
			UILabel uiLabel = this.limitCountLabel;
			string limitFormat = TableManager.ParseUICode("Induction_Payment_UI_2", false);
			object[] formatArgs = new object[1];
			formatArgs[0] = Singleton<GameManager>.instance.NetdataManager.GetAbleBuyGoodsCount(TableManager.GetGoodsByIndex((int)inductionPayment.GoodsID1)).ToString();
			uiLabel.text = TextInterpretor.LDStringParser.Format(limitFormat, formatArgs);
		}
		else
		{
			this.limitCountLabel.text = string.Empty;
		}
		// A Category not matched below, such as SALE_SHOP, leaves all three layout groups as they
		// were for the previous entry.
		POPUP_TYPE popupType = (POPUP_TYPE)inductionPayment.Category;
		if (popupType != POPUP_TYPE.TYPE_0)
		{
			if (popupType != POPUP_TYPE.TYPE_1)
			{
				if (popupType == POPUP_TYPE.TYPE_2)
				{
					this.type0.SetActive(false);
					this.type1.SetActive(false);
					this.type2.SetActive(true);
				}
			}
			else
			{
				this.type0.SetActive(false);
				this.type1.SetActive(true);
				this.type2.SetActive(false);
				// The button's object name carries the goods ID; SelectBuy parses it back with
				// int.Parse.
				this.type1Button.gameObject.name = inductionPayment.GoodsID1.ToString();
			}
		}
		else
		{
			this.type0.SetActive(true);
			this.type1.SetActive(false);
			this.type2.SetActive(false);
			this.goods0 = TableManager.GetGoodsByIndex((int)inductionPayment.GoodsID1);
			this.goods1 = TableManager.GetGoodsByIndex((int)inductionPayment.GoodsID2);
			this.goods2 = TableManager.GetGoodsByIndex((int)inductionPayment.GoodsID3);
			// Requests store data for the three goods. SetCurrency is called now and again from
			// UpdateInAppList when the registered event fires.
			Singleton<GameManager>.instance.NetdataManager.InAppListReq(new List<RowDataContainer.Goods.DataSegment>
			{
				this.goods0,
				this.goods1,
				this.goods2
			});
			this.type0Button0.gameObject.name = inductionPayment.GoodsID1.ToString();
			this.type0Button1.gameObject.name = inductionPayment.GoodsID2.ToString();
			this.type0Button2.gameObject.name = inductionPayment.GoodsID3.ToString();
			this.SetCurrency();
		}
	}

	public void UpdateInAppList()
	{
		this.SetCurrency();
	}

	/// <summary>
	/// Refreshes the three TYPE_0 buy slots; it does nothing unless that layout is active and all
	/// three goods rows exist. A goods item with no purchases left gets a disabled button, and its
	/// alternate label replaces the icon and price. Otherwise the price reads "currency price" from
	/// the in-app item list, or stays blank until the list holds that goods index.
	/// </summary>
	private void SetCurrency()
	{
		if (!this.type0.activeSelf)
		{
			return;
		}
		if (this.goods0 == null || this.goods1 == null || this.goods2 == null)
		{
			return;
		}
		if (Singleton<GameManager>.instance.NetdataManager.GetAbleBuyGoodsCount(this.goods0) == 0)
		{
			this.type0Button0.isEnabled = false;
			this.type0Icon0.SetActive(false);
			this.type0Label0.gameObject.SetActive(false);
			this.type0ComLabel0.gameObject.SetActive(true);
		}
		else
		{
			this.type0Button0.isEnabled = true;
			this.type0Icon0.SetActive(true);
			this.type0Label0.gameObject.SetActive(true);
			this.type0ComLabel0.gameObject.SetActive(false);
			Debug.Log(string.Concat(new object[]
			{
				"SetCurrency : goodsData.Index - ",
				this.goods0.Index,
				" = ",
				Singleton<GameManager>.instance.NetdataManager.GetInAppItemList().ContainsKey(this.goods0.Index)
			}));
			if (Singleton<GameManager>.instance.NetdataManager.GetInAppItemList() != null && Singleton<GameManager>.instance.NetdataManager.GetInAppItemList().ContainsKey(this.goods0.Index))
			{
				Debug.Log(string.Concat(new object[]
				{
					"currency_symbol - ",
					Singleton<GameManager>.instance.NetdataManager.GetInAppItemList()[this.goods0.Index].currency_symbol,
					" , price - ",
					Singleton<GameManager>.instance.NetdataManager.GetInAppItemList()[this.goods0.Index].price
				}));
				this.type0Label0.text = Singleton<GameManager>.instance.NetdataManager.GetInAppItemList()[this.goods0.Index].currency + " " + Singleton<GameManager>.instance.NetdataManager.GetInAppItemList()[this.goods0.Index].price;
			}
			else
			{
				this.type0Label0.text = string.Empty;
			}
		}
		if (Singleton<GameManager>.instance.NetdataManager.GetAbleBuyGoodsCount(this.goods1) == 0)
		{
			this.type0Button1.isEnabled = false;
			this.type0Icon1.SetActive(false);
			this.type0Label1.gameObject.SetActive(false);
			this.type0ComLabel1.gameObject.SetActive(true);
		}
		else
		{
			this.type0Button1.isEnabled = true;
			this.type0Icon1.SetActive(true);
			this.type0Label1.gameObject.SetActive(true);
			this.type0ComLabel1.gameObject.SetActive(false);
			Debug.Log(string.Concat(new object[]
			{
				"SetCurrency : goodsData.Index - ",
				this.goods1.Index,
				" = ",
				Singleton<GameManager>.instance.NetdataManager.GetInAppItemList().ContainsKey(this.goods1.Index)
			}));
			if (Singleton<GameManager>.instance.NetdataManager.GetInAppItemList() != null && Singleton<GameManager>.instance.NetdataManager.GetInAppItemList().ContainsKey(this.goods1.Index))
			{
				Debug.Log(string.Concat(new object[]
				{
					"currency_symbol - ",
					Singleton<GameManager>.instance.NetdataManager.GetInAppItemList()[this.goods1.Index].currency_symbol,
					" , price - ",
					Singleton<GameManager>.instance.NetdataManager.GetInAppItemList()[this.goods1.Index].price
				}));
				this.type0Label1.text = Singleton<GameManager>.instance.NetdataManager.GetInAppItemList()[this.goods1.Index].currency + " " + Singleton<GameManager>.instance.NetdataManager.GetInAppItemList()[this.goods1.Index].price;
			}
			else
			{
				this.type0Label1.text = string.Empty;
			}
		}
		if (Singleton<GameManager>.instance.NetdataManager.GetAbleBuyGoodsCount(this.goods2) == 0)
		{
			this.type0Button2.isEnabled = false;
			this.type0Icon2.SetActive(false);
			this.type0Label2.gameObject.SetActive(false);
			this.type0ComLabel2.gameObject.SetActive(true);
		}
		else
		{
			this.type0Button2.isEnabled = true;
			this.type0Icon2.SetActive(true);
			this.type0Label2.gameObject.SetActive(true);
			this.type0ComLabel2.gameObject.SetActive(false);
			Debug.Log(string.Concat(new object[]
			{
				"SetCurrency : goodsData.Index - ",
				this.goods2.Index,
				" = ",
				Singleton<GameManager>.instance.NetdataManager.GetInAppItemList().ContainsKey(this.goods2.Index)
			}));
			if (Singleton<GameManager>.instance.NetdataManager.GetInAppItemList() != null && Singleton<GameManager>.instance.NetdataManager.GetInAppItemList().ContainsKey(this.goods2.Index))
			{
				Debug.Log(string.Concat(new object[]
				{
					"currency_symbol - ",
					Singleton<GameManager>.instance.NetdataManager.GetInAppItemList()[this.goods2.Index].currency_symbol,
					" , price - ",
					Singleton<GameManager>.instance.NetdataManager.GetInAppItemList()[this.goods2.Index].price
				}));
				this.type0Label2.text = Singleton<GameManager>.instance.NetdataManager.GetInAppItemList()[this.goods2.Index].currency + " " + Singleton<GameManager>.instance.NetdataManager.GetInAppItemList()[this.goods2.Index].price;
			}
			else
			{
				this.type0Label2.text = string.Empty;
			}
		}
	}

	private void ShowType0(RowDataContainer.InductionPayment.DataSegment inductionPayment)
	{
	}

	private void ShowType1(RowDataContainer.InductionPayment.DataSegment inductionPayment)
	{
	}

	private void ShowType2(RowDataContainer.InductionPayment.DataSegment inductionPayment)
	{
	}

	/// <summary>
	/// The clicked object's name must be a goods index, as set in Show. The purchase request is
	/// sent and the whole panel hides, skipping any remaining queued entries.
	/// </summary>
	public void SelectBuy(GameObject go)
	{
		this.goodsData = TableManager.GetGoodsByIndex(int.Parse(go.name));
		Singleton<GameManager>.instance.NetworkManager.ShopBuy(38, this.goodsData.Index, -1);
		Singleton<GameManager>.instance.UIManager.HidePanel(UI_PANEL.INDUCTION_PAYMENT_PANEL);
	}

	/// <summary>
	/// Always uses the head entry's direction type and value, then hides the panel.
	/// </summary>
	public void SelectType2_QuickMove()
	{
		Singleton<GameManager>.instance.UIManager.QuickMove((QUICK_DIRECTION_TYPE)this.list[0].DirectionType, this.list[0].DirectionValue, null);
		Singleton<GameManager>.instance.UIManager.HidePanel(UI_PANEL.INDUCTION_PAYMENT_PANEL);
	}

	private void BuyNotAbleClick(GameObject go)
	{
		Singleton<GameManager>.instance.UIManager.HidePanel(UI_PANEL.INDUCTION_PAYMENT_PANEL);
	}

	private void GoodsDataBuyClick(GameObject go)
	{
		// Diamond goods (Category 2) are bought only if the period check allows it; otherwise the
		// click does nothing and the panel stays open.
		if (this.goodsData.Category == 2 && !Singleton<GameManager>.instance.NetdataManager.IsAbleBuyDiaPeriodInShopPanel(this.goodsData.Count_Max, true))
		{
			return;
		}
		Singleton<GameManager>.instance.NetworkManager.ShopBuy(38, this.goodsData.Index, -1);
		Singleton<GameManager>.instance.UIManager.HidePanel(UI_PANEL.INDUCTION_PAYMENT_PANEL);
	}

	/// <summary>
	/// Close_Type 1 asks for confirmation through a message popup, and Close runs only from its
	/// callback.
	/// </summary>
	public void SelectClose()
	{
		if (this.list[0].Close_Type == 1)
		{
			Singleton<GameManager>.instance.PopupManager.ShowMessageByCode("Induction_Payment_Close", delegate
			{
				this.Close();
			}, false);
		}
		else
		{
			this.Close();
		}
	}

	/// <summary>
	/// With more than one entry queued, Close only advances. For example, with three entries the
	/// first two closes show entries two and three. Closing the last entry picks a follow-up by its
	/// Start_Type and then hides the panel.
	/// </summary>
	private void Close()
	{
		if (this.list.Count <= 1)
		{
			InductionPaymentManager.START_TYPE start_Type = (InductionPaymentManager.START_TYPE)this.list[0].Start_Type;
			switch (start_Type)
			{
			// The energy and gold cases ask before opening the shop only while showMessage is
			// true. The diamond case always asks, and any other start type just hides the panel.
			case InductionPaymentManager.START_TYPE.DATE_ENERGY:
				if (InductionPaymentPanel.showMessage)
				{
					Singleton<GameManager>.instance.PopupManager.ShowMessageByCode("Not_Enough_Move_Shop", new object[]
					{
						Util.GetCurrencyName(8, 0L),
						Util.GetCurrencyName(8, 0L)
					}, delegate
					{
						Util.ShowCurrencyShop(8);
					}, null, true);
				}
				else
				{
					Util.ShowCurrencyShop(8);
				}
				break;
			default:
				if (start_Type != InductionPaymentManager.START_TYPE.DATE_GOLD)
				{
					if (start_Type == InductionPaymentManager.START_TYPE.DATE_DIA)
					{
						Singleton<GameManager>.instance.PopupManager.ShowMessageByCode("Not_Enough_Move_Shop", new object[]
						{
							Util.GetCurrencyName(2, 0L),
							Util.GetCurrencyName(2, 0L)
						}, delegate
						{
							Util.ShowCurrencyShop(2);
						}, null, true);
					}
				}
				else if (InductionPaymentPanel.showMessage)
				{
					Singleton<GameManager>.instance.PopupManager.ShowMessageByCode("Not_Enough_Move_Shop", new object[]
					{
						Util.GetCurrencyName(1, 0L),
						Util.GetCurrencyName(1, 0L)
					}, delegate
					{
						Util.ShowCurrencyShop(1);
					}, null, true);
				}
				else
				{
					Util.ShowCurrencyShop(1);
				}
				break;
			}
			Singleton<GameManager>.instance.UIManager.HidePanel(UI_PANEL.INDUCTION_PAYMENT_PANEL);
		}
		else
		{
			this.list.RemoveAt(0);
			this.Show(this.list[0]);
		}
	}

	public override void OnEscape()
	{
		this.SelectClose();
	}

	public override void Destroy()
	{
		base.Destroy();
		EventListener.RemoveEvent(new EventListener.NoParameterFunc(this.UpdateInAppList));
		InductionPaymentPanel.showMessage = true;
	}
}
