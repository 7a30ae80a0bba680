/*
 * Builds data for the shared popup panel and opens it. Each Show method fills a PopupData, whose
 * buttonDic maps each button's label text to the action run on click. OpenPopup then sends the
 * data and a cancel-button flag to UI_PANEL.POPUP_PANEL, either as a popup or as a normal panel.
 * The code-based methods read the title, message, labels and button action codes from the message
 * table, and GetMessageAct turns an action code into a delegate. Caller actions are wrapped so the
 * popup hides before they run.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Holds the currency type and price that PopupData.currencyButtonDic ties to a popup button.
/// </summary>
public class popCurrencyData
{
	public int currencyTpye;

	public int price;
}

public class PopupData
{
	public LD.Account.Delegatee titleAcountInfo;

	public string titleAcountInfoNick;

	public string title;

	public string _Message;

	/// <summary>
	/// Assigning a value runs the text through LDStringParser.Format with no arguments; the getter
	/// returns the stored result unchanged.
	/// </summary>
	public string message
	{
		get
		{
			return this._Message;
		}
		set
		{
			this._Message = TextInterpretor.LDStringParser.Format(value, new object[0]);
		}
	}

	/// <summary>
	/// Keys are the visible button labels, so two buttons with the same text cannot coexist:
	/// Dictionary.Add throws on a duplicate key.
	/// </summary>
	public Dictionary<string, Action> buttonDic = new Dictionary<string, Action>();

	public Dictionary<string, popCurrencyData> currencyButtonDic = new Dictionary<string, popCurrencyData>();
}

public class PopupManager
{
	public void ShowMessage(string Msg, string title = "")
	{
		PopupData popupData = new PopupData();
		popupData.title = title;
		popupData.message = Msg;
		popupData.buttonDic.Add("OK", null);
		this.OpenPopup(popupData, false, true);
	}

	public void ShowMessageByDifferentClientVersion(string Msg, string title, string Url)
	{
		PopupData popupData = new PopupData();
		popupData.title = title;
		popupData.message = Msg;
		// The only button opens the given URL and then quits the application.
		popupData.buttonDic.Add(LogoPanel.strOK, delegate
		{
			Application.OpenURL(Url);
			Application.Quit();
		});
		this.OpenPopup(popupData, false, true);
	}

	public void ShowMessageByBaseServerError(string Msg, string title)
	{
		PopupData popupData = new PopupData();
		popupData.title = title;
		popupData.message = "SERVER ERROR\nCODE: " + Msg;
		popupData.buttonDic.Add("OK", null);
		this.OpenPopup(popupData, false, true);
	}

	public void ShowMessageByBaseNetworkError(string Msg, string title, bool bExceptPrefix = false)
	{
		PopupData popupData = new PopupData();
		popupData.title = title;
		// bExceptPrefix drops the "Network ERROR" prefix. Either way, the only button quits the
		// application.
		popupData.message = ((!bExceptPrefix) ? "Network ERROR\nCODE: " : string.Empty) + Msg;
		popupData.buttonDic.Add("EXIT", delegate
		{
			Application.Quit();
		});
		this.OpenPopup(popupData, false, true);
	}

	public bool ShowMessageByCode(string strCode, Action action, bool popup = true)
	{
		return this.ShowMessageByCode(strCode, null, action, null, popup);
	}

	public bool ShowMessageByCode(string strCode, object[] replaceDatas = null, Action action = null, Action action1 = null, bool popup = true)
	{
		if (strCode == null)
		{
			return false;
		}
		// Apostrophes are removed from the code before lookup, and an unknown code falls back to
		// the "common_server_message" row. The method returns false only if strCode is null or the
		// fallback row is also missing.
		RowDataContainer.Message.DataSegment messageByCode = TableManager.GetMessageByCode(strCode.Replace("'", string.Empty));
		if (messageByCode == null)
		{
			Debug.Log("Can't Find StrMessageCode:  " + strCode);
			messageByCode = TableManager.GetMessageByCode("common_server_message");
		}
		if (messageByCode != null)
		{
			Action firstButtonAction;
			// A caller action replaces the table's button action and is wrapped so the popup hides
			// first. Without one, the row's BT1_Act code picks the behavior through GetMessageAct.
			if (action == null)
			{
				firstButtonAction = PopupManager.GetMessageAct(messageByCode.BT1_Act);
			}
			else
			{
				firstButtonAction = delegate()
				{
					Singleton<GameManager>.instance.UIManager.HidePanel(UI_PANEL.POPUP_PANEL);
					action();
				};
			}
			Action secondButtonAction;
			if (action1 == null)
			{
				secondButtonAction = PopupManager.GetMessageAct(messageByCode.BT2_Act);
			}
			else
			{
				secondButtonAction = delegate()
				{
					Singleton<GameManager>.instance.UIManager.HidePanel(UI_PANEL.POPUP_PANEL);
					action1();
				};
			}
			PopupData popupData = new PopupData();
			popupData.title = TextInterpretor.LDStringParser.Format(messageByCode.Title, new object[0]);
			// replaceDatas fill the message placeholders here, and the message setter then formats
			// the result a second time with no arguments.
			popupData.message = TextInterpretor.LDStringParser.Format(messageByCode.Message, replaceDatas);
			popupData.buttonDic.Add(TextInterpretor.LDStringParser.Format(messageByCode.BT1_Label, new object[0]), firstButtonAction);
			// The second button is added only when BT2_Label is neither empty nor the string "0".
			// Unlike the first label, it is not passed through Format.
			if (messageByCode.BT2_Label != "0" && !string.IsNullOrEmpty(messageByCode.BT2_Label))
			{
				popupData.buttonDic.Add(messageByCode.BT2_Label, secondButtonAction);
			}
			this.OpenPopup(popupData, false, popup);
			return true;
		}
		return false;
	}

	public bool ShowBuyMessageByCode(string strCode, int currencyType, int price, object[] replaceDatas = null, Action action = null, Action action1 = null, bool IsShowCurrencyShop = true)
	{
		// If the player cannot afford the price in this currency and IsShowCurrencyShop is true,
		// the caller's first action is replaced. Clicking it shows the "Not_Enough_Move_Shop"
		// message, with the currency name filling both placeholders, and that message's first
		// button opens the currency's shop.
		if (!Singleton<GameManager>.instance.NetdataManager.CheckCurrency(currencyType, price, 0L) && IsShowCurrencyShop)
		{
			action = delegate()
			{
				Singleton<GameManager>.instance.PopupManager.ShowMessageByCode("Not_Enough_Move_Shop", new object[]
				{
					Util.GetCurrencyName(currencyType, 0L),
					Util.GetCurrencyName(currencyType, 0L)
				}, delegate()
				{
					Util.ShowCurrencyShop(currencyType);
				}, null, true);
			};
		}
		RowDataContainer.Message.DataSegment messageByCode = TableManager.GetMessageByCode(strCode.Replace("'", string.Empty));
		if (messageByCode == null)
		{
			Debug.Log("Can't Find StrMessageCode:  " + strCode);
			messageByCode = TableManager.GetMessageByCode("common_server_message");
		}
		if (messageByCode != null)
		{
			Action firstButtonAction;
			if (action == null)
			{
				firstButtonAction = PopupManager.GetMessageAct(messageByCode.BT1_Act);
			}
			else
			{
				firstButtonAction = delegate()
				{
					Singleton<GameManager>.instance.UIManager.HidePanel(UI_PANEL.POPUP_PANEL);
					action();
				};
			}
			Action secondButtonAction;
			if (action1 == null)
			{
				secondButtonAction = PopupManager.GetMessageAct(messageByCode.BT2_Act);
			}
			else
			{
				secondButtonAction = delegate()
				{
					Singleton<GameManager>.instance.UIManager.HidePanel(UI_PANEL.POPUP_PANEL);
					action1();
				};
			}
			PopupData popupData = new PopupData();
			popupData.title = TextInterpretor.LDStringParser.Format(messageByCode.Title, new object[0]);
			popupData.message = TextInterpretor.LDStringParser.Format(messageByCode.Message, replaceDatas);
			popupData.buttonDic.Add(TextInterpretor.LDStringParser.Format(messageByCode.BT1_Label, new object[0]), firstButtonAction);
			if (messageByCode.BT2_Label != "0" && !string.IsNullOrEmpty(messageByCode.BT2_Label))
			{
				popupData.buttonDic.Add(messageByCode.BT2_Label, secondButtonAction);
			}
			popCurrencyData currencyData = new popCurrencyData
			{
				currencyTpye = currencyType,
				price = price
			};
			// The currency and price are keyed by the same formatted BT1 label as the first
			// button, which ties them to it. This method always opens as a popup.
			popupData.currencyButtonDic.Add(TextInterpretor.LDStringParser.Format(messageByCode.BT1_Label, new object[0]), currencyData);
			this.OpenPopup(popupData, false, true);
			return true;
		}
		return false;
	}

	public void ShowUserVisitAndFreind(LD.Account.Delegatee delegatee, string nick, long uid, Action action1 = null)
	{
		PopupData popupData = new PopupData();
		popupData.titleAcountInfo = delegatee;
		popupData.titleAcountInfoNick = nick;
		// The visit button is always present. It opens the visit panel, then runs action1 if one
		// was given; it does not hide the popup itself.
		popupData.buttonDic.Add(TableManager.ParseUICode("Chatting_UI_15", true), delegate()
		{
			Singleton<GameManager>.instance.UIManager.ShowVisitPanel(uid);
			if (action1 != null)
			{
				action1();
			}
		});
		// Friends are keyed by uid as a string. Non-friends get an invite message and a
		// friend-request button; friends get a different message and no request button.
		if (!Singleton<GameManager>.instance.NetdataManager.GetFriendsList().friends.ContainsKey(uid.ToString()))
		{
			popupData.message = TextInterpretor.LDStringParser.Format(TableManager.ParseUICode("Chatting_UI_14", false), new object[]
			{
				nick
			});
			popupData.buttonDic.Add(TableManager.ParseUICode("Chatting_UI_16", true), delegate()
			{
				Singleton<GameManager>.instance.UIManager.HidePanel(UI_PANEL.POPUP_PANEL);
				Singleton<GameManager>.instance.UIManager.FriendAddRequest(uid);
			});
		}
		else
		{
			popupData.message = TextInterpretor.LDStringParser.Format(TableManager.ParseUICode("Chatting_UI_20", false), new object[]
			{
				nick
			});
		}
		// cancelButton is true here, unlike in the other Show methods.
		this.OpenPopup(popupData, true, true);
	}

	public void OpenPopup(PopupData popupData, bool cancelButton = false, bool popup = true)
	{
		if (popup)
		{
			Singleton<GameManager>.instance.UIManager.ShowPopupPanel(UI_PANEL.POPUP_PANEL, new object[]
			{
				popupData,
				cancelButton
			});
		}
		else
		{
			Singleton<GameManager>.instance.UIManager.ShowPanel(UI_PANEL.POPUP_PANEL, new object[]
			{
				popupData,
				cancelButton
			});
		}
	}

	public static Action GetMessageAct(int ButtonActValue)
	{
		// The default action hides the popup; any code without a case, such as 13 to 18 or a
		// negative value, keeps this default.
		Action result = delegate()
		{
			Singleton<GameManager>.instance.UIManager.HidePanel(UI_PANEL.POPUP_PANEL);
		};
		switch (ButtonActValue)
		{
		case 0:
		case 1:
			result = delegate()
			{
				Singleton<GameManager>.instance.UIManager.HidePanel(UI_PANEL.POPUP_PANEL);
			};
			break;
		// Cases 2, 3, 8, 10, 11 and 19 do not hide the popup themselves.
		case 2:
			result = delegate()
			{
				Singleton<GameManager>.instance.SceneManager.LoadLevel("ReStart");
			};
			break;
		case 3:
			result = delegate()
			{
				Application.Quit();
			};
			break;
		case 4:
			result = delegate()
			{
				Util.ShowCurrencyShop(1);
				Singleton<GameManager>.instance.UIManager.HidePanel(UI_PANEL.POPUP_PANEL);
			};
			break;
		case 5:
			result = delegate()
			{
				// Closes three shop panels before opening currency shop 2.
				Singleton<GameManager>.instance.UIManager.HidePanel(UI_PANEL.GOLD_SHOP_PANEL);
				Singleton<GameManager>.instance.UIManager.HidePanel(UI_PANEL.ENERGY_SHOP_PANEL);
				Singleton<GameManager>.instance.UIManager.HidePanel(UI_PANEL.SHOP_POPUP_PANEL);
				Util.ShowCurrencyShop(2);
				Singleton<GameManager>.instance.UIManager.HidePanel(UI_PANEL.POPUP_PANEL);
			};
			break;
		case 6:
			result = delegate()
			{
				Util.ShowCurrencyShop(8);
				Singleton<GameManager>.instance.UIManager.HidePanel(UI_PANEL.POPUP_PANEL);
			};
			break;
		case 7:
			result = delegate()
			{
				Util.ShowShop_CategoryGroup(10);
				Singleton<GameManager>.instance.UIManager.HidePanel(UI_PANEL.POPUP_PANEL);
			};
			break;
		case 8:
			result = delegate()
			{
				Singleton<GameManager>.instance.UIManager.ShowGuildPanel();
			};
			break;
		case 9:
			result = delegate()
			{
				Util.ShowShop_CategoryGroup(24);
				Singleton<GameManager>.instance.UIManager.HidePanel(UI_PANEL.POPUP_PANEL);
			};
			break;
		case 10:
			result = delegate()
			{
				Singleton<GameManager>.instance.UIManager.ShowPanel(UI_PANEL.FRIENDBOSS_RUINS_PANEL, null);
			};
			break;
		case 11:
			result = delegate()
			{
				CharacterListPanel.IsMustJewelInven = true;
				Singleton<GameManager>.instance.UIManager.ShowPanel(UI_PANEL.CHARACTER_LIST_PANEL, null);
			};
			break;
		case 12:
			result = delegate()
			{
				// Does nothing unless the shop panel is open, and in that case the popup stays
				// visible too. When the shop panel is open, categories 10 and 24 first clear their
				// matching shop-open flags, and then the shop switches to the DIA category.
				GameObject panel = Singleton<GameManager>.instance.UIManager.GetPanel(UI_PANEL.SHOP_PANEL);
				if (panel != null)
				{
					ShopPanel shopPanel = panel.GetComponent<ShopPanel>();
					if (shopPanel.curCategoryGroup == 10)
					{
						Singleton<GameManager>.instance.GamedataManager.SetIsHiddenShopOpen(false);
						Singleton<GameManager>.instance.GamedataManager.isAbleGetHiddenGoodsList = false;
					}
					else if (shopPanel.curCategoryGroup == 24)
					{
						Singleton<GameManager>.instance.GamedataManager.SetIsDakShopOpen(false);
						Singleton<GameManager>.instance.GamedataManager.isAbleGetDarkGoodsList = false;
					}
					shopPanel.ShowShopPanel(SHOP_CATEGORY_GROUP.DIA);
					Singleton<GameManager>.instance.UIManager.HidePanel(UI_PANEL.POPUP_PANEL);
				}
			};
			break;
		case 19:
			result = delegate()
			{
				CharacterListPanel.CurrentListTabType = CharacterListPanel.CharacterListTabType.SPIRIT;
				Singleton<GameManager>.instance.UIManager.ShowPanel(UI_PANEL.CHARACTER_LIST_PANEL, null);
			};
			break;
		}
		return result;
	}
}
