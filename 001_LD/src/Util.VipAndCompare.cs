/*
 * Wires NGUI buttons to currency and VIP checks, and supplies colour helpers and comparers for
 * characters, jewels and stages. RegistCurrencysButton replaces a button's click handler with a
 * chain: the tutorial gate, a currency check per entry, ShowCannotAbleVipButton, an optional
 * diamond confirmation, and only then the buy callback. ShowCannotAbleVipButton decides whether a
 * VIP-gated action is still allowed. When it is not, it asks GetGradeNextAbleVipValue and
 * GetVipAbleButtonActionString for the grade and wording of its popup. The character comparers
 * read owned-character data from the NetdataManager singleton, so results follow whatever it holds
 * at sort time; SortCharacterInfo combines them into a grouped order.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
public partial class Util 
{
	#region ####Button Delegate Function###

	/// <summary>
	/// currencyTypes and currencyCounts are parallel arrays read at the same index, so
	/// currencyCounts must be at least as long as currencyTypes. currencyValue is passed unchanged
	/// to every CheckCurrency call. vipAbleButtonType 0 skips the VIP gate. buyCheckPopupType 1 or
	/// 2 adds a diamond confirmation popup, and any other value skips it. tutorialType below 0
	/// disables the tutorial gate.
	/// </summary>
	public static void RegistCurrencysButton(int[] currencyTypes, int[] currencyCounts, long currencyValue = 0, UnityEngine.GameObject button = null ,UIEventListener.VoidDelegate buyAbleClick = null, UIEventListener.VoidDelegate buyNotAbleClick = null, int vipAbleButtonType = 0, int buyCheckPopupType = 0, int tutorialType = -1)
	{
		// Assigning onClick rather than adding to it replaces any handler already on the button,
		// so calling this again for the same button swaps the behaviour.
		UIEventListener.Get(button).onClick = delegate(GameObject go) 
		{
			// A button the tutorial has not opened yet (tutorialType: a TUTORIAL_CHECK_BUTTON)
			// does nothing.
			if (tutorialType >= 0 && !Singleton<GameManager>.instance.TutorialManager.IsUseableButton((TUTORIAL_CHECK_BUTTON)tutorialType))
				return;

			if (go != null)
			{
				// Stops at the first currency the player cannot afford. Later entries are not
				// checked, and the VIP gate and buy callback never run for that click.
				for (int a = 0; a < currencyTypes.Length; a++) 
				{
					// The closures below capture a. Because the loop leaves through the return
					// further down without incrementing, a still holds the failing index when a
					// popup's confirm callback runs later.
					if (!Singleton<GameManager> .instance.NetdataManager.CheckCurrency(currencyTypes[a], currencyCounts[a], currencyValue))
					{
						string currencyName = Util.GetCurrencyName(currencyTypes[a], 0);
						// Currencies that have a shop get a popup that offers to open it; the
						// others get a plain shortage message.
						if ( Util.IsCurrencyShop(currencyTypes[a]) )
						{
							if (currencyTypes[a] == CURRENCY_TYPE.GOLD) //재화샵 갈수있는지 예외상황 체크 
							{
								// The popup is shown only when CheckStart returns false. When it
								// returns true, the click ends here with no popup and without
								// calling buyNotAbleClick.
								if (Singleton<GameManager> .instance.inductionPaymentManager.CheckStart(InductionPaymentManager.START_TYPE.DATE_GOLD) == false)
								{
									Singleton<GameManager> .instance.PopupManager.ShowMessageByCode("Not_Enough_Move_Shop", new object[] {currencyName, currencyName}, () => 
									{
										// Runs only when the player confirms the popup, so
										// buyNotAbleClick is delayed until then on this path.
										Util.ShowCurrencyShop(currencyTypes[a]);
										if ( buyNotAbleClick != null)
											buyNotAbleClick(go);
									} );
								}
							}
							else if (currencyTypes[a] == CURRENCY_TYPE.DIA) //재화샵 갈수있는지 예외상황 체크 
							{
								if (Singleton<GameManager> .instance.inductionPaymentManager.CheckStart(InductionPaymentManager.START_TYPE.DATE_DIA) == false)
								{
									Singleton<GameManager> .instance.PopupManager.ShowMessageByCode("Not_Enough_Move_Shop", new object[] {currencyName, currencyName}, () => 
									{
										Util.ShowCurrencyShop(currencyTypes[a]);
										if ( buyNotAbleClick != null)
											buyNotAbleClick(go);
									} );
								}

							}
							else
							{
								Singleton<GameManager> .instance.PopupManager.ShowMessageByCode("Not_Enough_Move_Shop", new object[] {currencyName, currencyName}, () => 
								{
									Util.ShowCurrencyShop(currencyTypes[a]);
									if ( buyNotAbleClick != null)
										buyNotAbleClick(go);
								} );
							}
						}
						else
						{
							// On this path buyNotAbleClick fires right away, without waiting for
							// the player to answer the message.
							Singleton<GameManager> .instance.PopupManager.ShowMessageByCode("Not_Enough_Capital", new object[] {currencyName}, null, null);

							if ( buyNotAbleClick != null)
								buyNotAbleClick(go);
						}
						return ;
					}
				}

				// The VIP gate runs only after every currency has passed. A true result means a
				// popup was already shown and the purchase is abandoned.
				if (vipAbleButtonType != 0)
				{
					bool result = ShowCannotAbleVipButton(vipAbleButtonType);
					if (result)
						return;
				}

				bool findDiaCheck = false;
				int findDiaCount = 0;
				// Only the first DIA entry counts. Its amount becomes the number shown in the
				// confirmation popup.
				for (int a = 0; currencyTypes != null && a < currencyTypes.Length; a++) 
				{
					if (( currencyTypes[a] == CURRENCY_TYPE.DIA ) )
					{
						findDiaCheck = true;
						findDiaCount = currencyCounts[a];
						break;
					}
				}

				if ( findDiaCheck && (buyCheckPopupType == 1))
				{
					// The "###,##0" format groups thousands and always prints at least one digit.
					// For example, 12345 becomes "12,345" and 0 becomes "0".
					Singleton<GameManager> .instance.PopupManager.ShowBuyMessageByCode("Alter_Purchase_Warning", CURRENCY_TYPE.DIA, findDiaCount, new object[] {findDiaCount.ToString("###,##0")}, () => 
					{
						if ( buyAbleClick != null)
							buyAbleClick(go);
					});	
				}
				else if (findDiaCheck && (buyCheckPopupType == 2))
				{
					Singleton<GameManager> .instance.PopupManager.ShowBuyMessageByCode("Spirit_Purchase_Warning", CURRENCY_TYPE.DIA, findDiaCount, new object[] {findDiaCount.ToString("###,##0")}, () => 
					{
						if ( buyAbleClick != null)
							buyAbleClick(go);
					});	
				}
				else
				{
					// With no diamond cost, or with a confirmation type other than 1 or 2, the buy
					// callback fires at once.
					if ( buyAbleClick != null)
						buyAbleClick(go);
				}
			}
		};
	}

	/// <summary>
	/// Returns false when the action is still allowed, and true after showing a popup that blocks
	/// it. Types 10, 16 and 18 read Params[0] as a boxed int, so callers must pass a non-null array
	/// holding one. Types with no allowance test below, such as 15, always fall through to the
	/// blocking popups.
	/// </summary>
	public static bool ShowCannotAbleVipButton(int vipAbleButtonType, object[] Params = null)
	{
		RowDataContainer.VIP.DataSegment myVipData = Singleton<GameManager>.instance.NetdataManager.GetMyVipData();

		// Counter-based types pass while GetVipInfoLeftValue reports a remaining count above 0.
		// Flag-based types pass when the matching VIP field equals 1.
		if (vipAbleButtonType == 1 && Singleton<GameManager>.instance.NetdataManager.GetVipInfoLeftValue(GOODS_CATEGORY.GOLD) > 0)
			return false;
		if (vipAbleButtonType == 2 && Singleton<GameManager>.instance.NetdataManager.GetVipInfoLeftValue(6) > 0)
			return false;
		if (vipAbleButtonType == 3 && Singleton<GameManager>.instance.NetdataManager.GetMyVipData().Normal_Shop_Renew == 1)
			return false;
		if (vipAbleButtonType == 5 && Singleton<GameManager>.instance.NetdataManager.GetMyVipData().Guild_Shop_Renew == 1)
			return false;
		if (vipAbleButtonType == 7 && Singleton<GameManager>.instance.NetdataManager.GetMyVipData().Heart_Shop_Renew == 1)
			return false;

		if (vipAbleButtonType == 4 && Singleton<GameManager>.instance.NetdataManager.GetMyVipData().Secret_Shop_Renew == 1)
			return false;

		if (vipAbleButtonType == 17 && Singleton<GameManager>.instance.NetdataManager.GetMyVipData().Dark_Shop_Renew == 1)
			return false;

		if (vipAbleButtonType == 6 && Singleton<GameManager>.instance.NetdataManager.GetMyVipData().PvP_Shop_Renew == 1)
			return false;
		if (vipAbleButtonType == 8 && Singleton<GameManager>.instance.NetdataManager.GetVipInfoLeftValue(GOODS_CATEGORY.TRAINING_TICKET) > 0)
			return false;
		// Types 9 and 21 have two ways to pass: either the re-enter flag is set or tickets remain.
		// Each is tested separately.
		if (vipAbleButtonType == 9 && Singleton<GameManager>.instance.NetdataManager.GetMyVipData().PvP_Re_Enter == 1)
			return false;
		if (vipAbleButtonType == 9 && Singleton<GameManager>.instance.NetdataManager.GetVipInfoLeftValue(GOODS_CATEGORY.PVP_TICKET) > 0)
			return false;
		if (vipAbleButtonType == 21 && Singleton<GameManager>.instance.NetdataManager.GetMyVipData().TeamPvP_Re_Enter == 1)
			return false;
		if (vipAbleButtonType == 21 && Singleton<GameManager>.instance.NetdataManager.GetVipInfoLeftValue(GOODS_CATEGORY.MULTI_PVP_TICKET) > 0)
			return false;
		if (vipAbleButtonType == 10 && (int)Params[0]>0)
			return false;
		if (vipAbleButtonType == 18 && (int)Params[0]>0)
			return false;
		if (vipAbleButtonType == 11 && Singleton<GameManager>.instance.NetdataManager.GetMyVipData().Skip_Ticket_Use == 1)
			return false;
		if (vipAbleButtonType == 12 && Singleton<GameManager>.instance.NetdataManager.GetMyVipData().Skip_Ticket_Buy == 1)
			return false;
		if (vipAbleButtonType == 14 && Singleton<GameManager>.instance.NetdataManager.GetMyVipData().VIP_RandomBox_Buy == 1)
			return false;
		if (vipAbleButtonType == 13 && Singleton<GameManager>.instance.NetdataManager.GetImmortalEnterAbleCount() > 0)
			return false;
		if (vipAbleButtonType == 16 && (int)Params[0]>0)
			return false;
		if (vipAbleButtonType == 19 && Singleton<GameManager>.instance.NetdataManager.GetVipInfoLeftValue(57) > 0)
			return false;
		if (vipAbleButtonType == 20 && Singleton<GameManager>.instance.NetdataManager.GetMyVipData().TeamPvP_Shop_Renew == 1)
			return false;



		// No row for the next grade means the player holds the top grade, so no upgrade can unlock
		// the action. The method then reports it unavailable without computing a needed grade.
		if (TableManager.GetVIPByGrade(myVipData.Grade + 1) == null)
		{
			Singleton<GameManager> .instance.PopupManager.ShowMessageByCode("Not_Available_Anymore", null, null, null);
			return true;
		}
		// Even after computing a needed grade, the player may already hold it, for example when
		// the walk reached the top grade without finding a higher allowance. In that case the else
		// branch shows the unavailable message instead of an upgrade hint.
		int needGrade = Util.GetGradeNextAbleVipValue(vipAbleButtonType);

		if (myVipData.Grade < needGrade)
		{
			// The grade name is passed twice, filling two slots of the message, and the last
			// argument is the VIP point total required for needGrade.
			Singleton<GameManager> .instance.PopupManager.ShowMessageByCode("Low_VIP_Action", new object[] {Util.GetVipAbleButtonActionString(vipAbleButtonType), TableManager.GetVIPByGrade(needGrade).VIP_Grade_Name
																										, TableManager.GetVIPByGrade(needGrade).VIP_Grade_Name, Singleton<GameManager>.instance.NetdataManager.GetVipNeedPoint(needGrade).ToString()}, null, null);
		}
		else
		{
			Singleton<GameManager> .instance.PopupManager.ShowMessageByCode("Not_Available_Anymore", null, null, null);
		}
		return true;
	}

	/// <summary>
	/// Maps each action type to its localised UI string. Any type outside 1 to 21 yields an empty
	/// string.
	/// </summary>
	public static string GetVipAbleButtonActionString(int vipAbleButtonType)
	{
		switch (vipAbleButtonType) 
		{
		case 1:
			return TableManager.ParseUICode("VIP_ACTION_UI_2", true);
		case 2:
			return TableManager.ParseUICode("VIP_ACTION_UI_1", true);
		case 3:
			return TableManager.ParseUICode("VIP_ACTION_UI_3", true);
		case 4:
			return TableManager.ParseUICode("VIP_ACTION_UI_6", true);
		case 5:
			return TableManager.ParseUICode("VIP_ACTION_UI_4", true);
		case 6:
			return TableManager.ParseUICode("VIP_ACTION_UI_7", true);
		case 7:
			return TableManager.ParseUICode("VIP_ACTION_UI_5", true);
		case 8:
			return TableManager.ParseUICode("VIP_ACTION_UI_8", true);
		case 9:
			return TableManager.ParseUICode("VIP_ACTION_UI_9", true);
		case 10:
			return TableManager.ParseUICode("VIP_ACTION_UI_10", true);
		case 11:
			return TableManager.ParseUICode("VIP_ACTION_UI_11", true);
		case 12:
			return TableManager.ParseUICode("VIP_ACTION_UI_12", true);
		case 13:
			return TableManager.ParseUICode("VIP_ACTION_UI_13", true);
		case 14:
			return TableManager.ParseUICode("VIP_ACTION_UI_14", true);
		case 15:
			return TableManager.ParseUICode("VIP_ACTION_UI_15", true);
		case 16:
			return TableManager.ParseUICode("VIP_ACTION_UI_16", true);
		case 17:
			return TableManager.ParseUICode("VIP_ACTION_UI_17", true);
		case 18:
			return TableManager.ParseUICode("VIP_ACTION_UI_18", true);
		case 19:
			return TableManager.ParseUICode("VIP_ACTION_UI_19", true);
		case 20:
			return TableManager.ParseUICode("VIP_ACTION_UI_20", true);
		case 21:
			return TableManager.ParseUICode("VIP_ACTION_UI_21", true);
		}
		return string.Empty;
	}

	/// <summary>
	/// For counted allowances, walks up from the player's grade to the first grade whose count
	/// exceeds the one below it. For flag-style actions, it uses the lowest grade the table marks
	/// as able. Any other type returns the player's own grade.
	/// </summary>
	public static int GetGradeNextAbleVipValue(int vipAbleButtonType)
	{
		RowDataContainer.VIP.DataSegment myVipData = Singleton<GameManager>.instance.NetdataManager.GetMyVipData();

		if (vipAbleButtonType == 1 || vipAbleButtonType == 2 || vipAbleButtonType == 19 || vipAbleButtonType == 13
			||vipAbleButtonType == 10 || vipAbleButtonType == 18|| vipAbleButtonType == 8)
		{
			// Each pass compares a grade with the next one and then moves myVipData forward, so
			// the loop condition looks one grade higher every time. For example, at grade 2 with
			// Daily_Gold_Count 3, where grade 3 also has 3 and grade 4 has 5, the walk stops on
			// grade 4. If no grade raises the count, the walk ends on the top grade.
			while (TableManager.GetVIPByGrade(myVipData.Grade + 1) != null)
			{
				RowDataContainer.VIP.DataSegment nextData = TableManager.GetVIPByGrade(myVipData.Grade + 1);
				int currentValue = 0;
				int nextValue = 0;
				switch (vipAbleButtonType) 
				{
				case 1:
					currentValue = myVipData.Daily_Gold_Count;
					nextValue = nextData.Daily_Gold_Count;
					break;
				case 2:
					currentValue = myVipData.Daily_Energy_Count;
					nextValue = nextData.Daily_Energy_Count;
					break;
				case 8:
					currentValue = myVipData.Training_Ticket_Count;
					nextValue = nextData.Training_Ticket_Count;
					break;
				case 10:
					currentValue = myVipData.TOH_Re_Enter;
					nextValue = nextData.TOH_Re_Enter;
					break;
				case 13:
					currentValue = myVipData.Immortal_Count;
					nextValue = nextData.Immortal_Count;
					break;
				case 16:
					currentValue = myVipData.Immortal_ReEnter;
					nextValue = nextData.Immortal_ReEnter;
					break;
				case 18:
					currentValue = myVipData.Ancient_ReEnter;
					nextValue = nextData.Ancient_ReEnter;
					break;
				case 19:
					currentValue = myVipData.Spirit_Sanctum;
					nextValue = nextData.Spirit_Sanctum;
					break;
				}
				myVipData = nextData;
				if (currentValue < nextValue)
					break;
			}
		}

		// These assignments override the walk's result for the listed types. Each one looks up the
		// minimum grade from the table for its action.
		if (vipAbleButtonType == 3)
		{
			myVipData = TableManager.GetMinAbleVipData(VIP_ABLE.NORMAL_SHOP_RENEW);
		}
		if (vipAbleButtonType == 4)
		{
			myVipData = TableManager.GetMinAbleVipData(VIP_ABLE.HIDDEN_SHOP_RENEW);
		}
		if (vipAbleButtonType == 17)
		{
			myVipData = TableManager.GetMinAbleVipData(VIP_ABLE.DARK_SHOP_RENEW);
		}
		if (vipAbleButtonType == 5)
		{
			myVipData = TableManager.GetMinAbleVipData(VIP_ABLE.CLAN_SHOP_RENEW);
		}
		if (vipAbleButtonType == 6)
		{
			myVipData = TableManager.GetMinAbleVipData(VIP_ABLE.PVP_SHOP_RENEW);
		}
		if (vipAbleButtonType == 7)
		{
			myVipData = TableManager.GetMinAbleVipData(VIP_ABLE.HEART_SHOP_RENEW);
		}
		if (vipAbleButtonType == 9)
		{
			myVipData = TableManager.GetMinAbleVipData(VIP_ABLE.PVP_RE_ENTER);
		}
		if (vipAbleButtonType == 21)
		{
			myVipData = TableManager.GetMinAbleVipData(VIP_ABLE.MULTI_PVP_RE_ENTER);
		}
		if (vipAbleButtonType == 16)
		{
			myVipData = TableManager.GetMinAbleVipData(VIP_ABLE.IMMORTAL_RE_ENTER);
		}
		if (vipAbleButtonType == 14)
		{
			myVipData = TableManager.GetMinAbleVipData(VIP_ABLE.VIP_LUKCY_BUY);
		}
		if (vipAbleButtonType == 11)
		{
			myVipData = TableManager.GetMinAbleVipData(VIP_ABLE.SKIP_TICKET_USE);
		}
		if (vipAbleButtonType == 12)
		{
			myVipData = TableManager.GetMinAbleVipData(VIP_ABLE.SKIP_TICKET_BUY);
		}
		if (vipAbleButtonType == 20)
		{
			myVipData = TableManager.GetMinAbleVipData(VIP_ABLE.MULTI_PVP_SHOP_RENEW);
		}
		return myVipData.Grade;
	}

	/// <summary>
	/// Replaces the button's click handler with one that plays the first UI sound and shows a
	/// shortage popup for a single currency. It runs no affordability check of its own.
	/// </summary>
	public static void RegistAssetLack(UnityEngine.GameObject button, int currencyType )
	{
		UIEventListener.Get(button).onClick = delegate(GameObject go) 
		{
			if (go != null)
			{
				NGUITools.PlaySound (Singleton<GameManager>.instance.UIManager.UISoundList [0]);
				string currencyName = Util.GetCurrencyName(currencyType, 0);
				if ( Util.IsCurrencyShop(currencyType) )
				{
					Singleton<GameManager> .instance.PopupManager.ShowMessageByCode("Not_Enough_Move_Shop", new object[] {currencyName, currencyName}, () => 
					{
						Util.ShowCurrencyShop(currencyType);
					} );
				}
				else
				{
					Singleton<GameManager> .instance.PopupManager.ShowMessageByCode("Not_Enough_Capital", new object[] {currencyName}, null, null);
				}
			}
		};
	}

	public static void RegistVipValueLack(UnityEngine.GameObject button )
	{
		// Every click shows the same VIP-grade message, whatever the player's grade.
		UIEventListener.Get(button).onClick = delegate(GameObject go) 
		{
			Singleton<GameManager> .instance.PopupManager.ShowMessageByCode("__vip_grade", null, null, null);
		};
	}
	#endregion

	#region ####ETC Funciton###

	#region ###TextColor Function###
	/// <summary>
	/// Table colour components are on a 0 to 255 scale and are divided by 255, so a Red of 255
	/// becomes 1.0 and a Red of 51 becomes 0.2. A null row falls back to white.
	/// </summary>
	public static UnityEngine.Color GetItemColor(RowDataContainer.ItemColor.DataSegment colorData)
	{
		if (colorData == null)
			return UnityEngine.Color.white;
		else
			return Variable.GetColor(((float)colorData.Red / 255f), ((float)colorData.Green / 255f),((float)colorData.Blue / 255f));
	}

	/// <summary>
	/// Skill and Aura get their own background tints, and every other skill type shares a
	/// near-black default.
	/// </summary>
	public static UnityEngine.Color GetBgColorSkillType( int charSkillType)
	{
		switch (charSkillType) {
		case LD.Protocol.Enum.CharSkillTypeInt.Skill:
			return new UnityEngine.Color(0f, 0.46666667f, 0.5568628f);
		case LD.Protocol.Enum.CharSkillTypeInt.Aura:
			return new UnityEngine.Color(0.5137255f, 0.39607844f, 0.07058824f);
		default:
			return new UnityEngine.Color(0.07058824f, 0.07058824f, 0.07058824f);
		}
	}

	public static UnityEngine.Color GetTextColorSkillType( int charSkillType)
	{
		switch (charSkillType) {
		case LD.Protocol.Enum.CharSkillTypeInt.Skill:
			return new UnityEngine.Color(0.4392157f, 0.9490196f, 0.92941177f);
		case LD.Protocol.Enum.CharSkillTypeInt.Aura:
			return new UnityEngine.Color(0.9490196f, 0.8039216f, 0.43529412f);
		default:
			return new UnityEngine.Color(0.70980394f, 0.70980394f, 0.70980394f);
		}
	}

	/// <summary>
	/// Returns an NGUI inline colour tag meant to prefix label text. Types other than Skill and
	/// Aura get the white tag.
	/// </summary>
	public static string GetTextColorStringSkillType( int charSkillType)
	{
		switch (charSkillType) {
		case LD.Protocol.Enum.CharSkillTypeInt.Skill:
			return "[70F2ED]";
		case LD.Protocol.Enum.CharSkillTypeInt.Aura:
			return "[F2CD6F]";
		default:
			return "[FFFFFF]";
		}
	}
	#endregion

	#region ###Sort Function###
	/// <summary>
	/// Orders stage rows by StageID, smallest first.
	/// </summary>
	public static int SortStageInfoLowIndex(RowDataContainer.StageInfo.DataSegment a, RowDataContainer.StageInfo.DataSegment b)
	{
		return a.StageID.CompareTo(b.StageID);
	}

	/// <summary>
	/// High comparers compare b against a, so larger values come first. A character the player does
	/// not own counts as level 0 and sinks to the end.
	/// </summary>
	public static int SortCharacterInfoHighLevel(LDCharacterProperty a, LDCharacterProperty b)
	{
		LD.Character charA = Singleton<GameManager> .instance.NetdataManager.GetCharacter(a.Evolution_Group_Index);
		LD.Character charB = Singleton<GameManager> .instance.NetdataManager.GetCharacter(b.Evolution_Group_Index);
		int valueA = (charA == null) ? 0 : charA.level;
		int valueB = (charB == null) ? 0 : charB.level;
		return valueB.CompareTo(valueA);
	}

	public static int SortCharacterInfoHighGrade(LDCharacterProperty a, LDCharacterProperty b)
	{
		LD.Character charA = Singleton<GameManager> .instance.NetdataManager.GetCharacter(a.Evolution_Group_Index);
		LD.Character charB = Singleton<GameManager> .instance.NetdataManager.GetCharacter(b.Evolution_Group_Index);
		int valueA = (charA == null) ? 0 : charA.grade;
		int valueB = (charB == null) ? 0 : charB.grade;
		return valueB.CompareTo(valueA);
	}

	/// <summary>
	/// These overloads take owned characters directly, so no lookup or null fallback is involved.
	/// </summary>
	public static int SortCharacterInfoHighLevel(LD.Character a, LD.Character b)
	{
		return b.level.CompareTo(a.level);
	}

	public static int SortCharacterInfoHighGrade(LD.Character a, LD.Character b)
	{
		return b.grade.CompareTo(a.grade);
	}

	public static int SortCharacterInfoLowLevel(LDCharacterProperty a, LDCharacterProperty b)
	{
		LD.Character charA = Singleton<GameManager> .instance.NetdataManager.GetCharacter(a.Evolution_Group_Index);
		LD.Character charB = Singleton<GameManager> .instance.NetdataManager.GetCharacter(b.Evolution_Group_Index);
		int valueA = (charA == null) ? 0 : charA.level;
		int valueB = (charB == null) ? 0 : charB.level;
		return valueA.CompareTo(valueB);
	}

	public static int SortCharacterInfoLowGrade(LDCharacterProperty a, LDCharacterProperty b)
	{
		LD.Character charA = Singleton<GameManager> .instance.NetdataManager.GetCharacter(a.Evolution_Group_Index);
		LD.Character charB = Singleton<GameManager> .instance.NetdataManager.GetCharacter(b.Evolution_Group_Index);
		int valueA = (charA == null) ? 0 : charA.grade;
		int valueB = (charB == null) ? 0 : charB.grade;
		return valueA.CompareTo(valueB);
	}

	public static int SortCharacterInfoLowLevel(LD.Character a, LD.Character b)
	{
		return a.level.CompareTo(b.level);
	}

	public static int SortCharacterInfoLowGrade(LD.Character a, LD.Character b)
	{
		return a.grade.CompareTo(b.grade);
	}

	/// <summary>
	/// Shining jewels come first. Ties are broken by higher grade, then by higher level. For
	/// example, a non-shining grade 5 jewel sorts after a shining grade 1 jewel.
	/// </summary>
	public static int SortJewelInfoHighLevel(LD.Jewel a, LD.Jewel b)
	{
		int valueA = ((TableManager.GetJewelState(a) & JEWEL_STATE.SHINE) == JEWEL_STATE.SHINE) ? 1 : 0;
		int valueB = ((TableManager.GetJewelState(b) & JEWEL_STATE.SHINE) == JEWEL_STATE.SHINE) ? 1 : 0;
		if (valueA == valueB)
		{
			if (a.grade == b.grade)
			{
				return b.level.CompareTo(a.level);
			}
			else
			{
				return b.grade.CompareTo(a.grade);
			}
		}
		else
		{
			return valueB.CompareTo(valueA);
		}
	}

	/// <summary>
	/// Mirror of the high version: non-shining jewels come first, then lower grade, then lower
	/// level.
	/// </summary>
	public static int SortJewelInfoLowLevel(LD.Jewel a, LD.Jewel b)
	{
		int valueA = ((TableManager.GetJewelState(a) & JEWEL_STATE.SHINE) == JEWEL_STATE.SHINE) ? 1 : 0;
		int valueB = ((TableManager.GetJewelState(b) & JEWEL_STATE.SHINE) == JEWEL_STATE.SHINE) ? 1 : 0;
		if (valueA == valueB)
		{
			if (a.grade == b.grade)
			{
				return a.level.CompareTo(b.level);
			}
			else
			{
				return a.grade.CompareTo(b.grade);
			}
		}
		else
		{
			return valueA.CompareTo(valueB);
		}
	}

	//소울스톤 추가 
	public static int SortCharacterInfoHighSoulStone(LDCharacterProperty a, LDCharacterProperty b)
	{
		LD.Character charA = Singleton<GameManager> .instance.NetdataManager.GetCharacter(a.Evolution_Group_Index);
		LD.Character charB = Singleton<GameManager> .instance.NetdataManager.GetCharacter(b.Evolution_Group_Index);
		int valueA = 0;
		int valueB = 0;
		if (charA == null)
			valueA = 0;
		else
			valueA = charA.soulStone;
		if (charB == null)
			valueB = 0;
		else
			valueB = charB.soulStone;
		return valueB.CompareTo(valueA);
	}

	public static int SortCharacterInfoLowSoulStone(LDCharacterProperty a, LDCharacterProperty b)
	{
		LD.Character charA = Singleton<GameManager> .instance.NetdataManager.GetCharacter(a.Evolution_Group_Index);
		LD.Character charB = Singleton<GameManager> .instance.NetdataManager.GetCharacter(b.Evolution_Group_Index);
		int valueA = 0;
		int valueB = 0;
		if (charA == null)
			valueA = 0;
		else
			valueA = charA.soulStone;
		if (charB == null)
			valueB = 0;
		else
			valueB = charB.soulStone;
		return valueA.CompareTo(valueB);
	}

	/// <summary>
	/// Compares B against A, so the list ends up with the largest BattlePoints first.
	/// </summary>
	public static int SortCharacterInfoHighBattlePoint(CharBattlePoints battlePointA, CharBattlePoints battlePointB)
	{
		return battlePointB.BattlePoints.CompareTo(battlePointA.BattlePoints);
	}

	public static int SortCharacterInfoLowBattlePoint(CharBattlePoints battlePointA, CharBattlePoints battlePointB)
	{
		return battlePointA.BattlePoints.CompareTo(battlePointB.BattlePoints);
	}

	/// <summary>
	/// Sorts the caller's list in place. It pairs each character with a computed battle point in a
	/// wrapper list, sorts the wrappers, then clears Otherlist and refills it in the new order. A
	/// character at level 0 scores 0 without computing strength.
	/// </summary>
	public static void SortCharBattlePoints(List<LD.Character> Otherlist, bool isHigh)
	{
		List<CharBattlePoints> listTemp = new List<CharBattlePoints>();
		for (int i = 0 ; i < Otherlist.Count ; i++)
		{
			CharBattlePoints temp = new CharBattlePoints();
			temp.charInfo = Otherlist[i];
			temp.charData = new LDCharacterProperty(Otherlist[i].charGrp, Otherlist[i].grade);
			LDPawnStatInfo statInfo = CharacterGenerator.GenerateStatInfo(temp.charData, Otherlist[i]);
			// The level check keeps characters with level 0 from being scored by
			// GetCharacterStatStrength.
			temp.BattlePoints = (Otherlist[i].level == 0) ? 0 : GetCharacterStatStrength(Otherlist[i], temp.charData , statInfo);
			listTemp.Add(temp);
		}

		if (isHigh)
		{
			listTemp.Sort(SortCharacterInfoHighBattlePoint);
		}
		else
		{
			listTemp.Sort(SortCharacterInfoLowBattlePoint);
		}

		Otherlist.Clear();
		for (int i = 0 ; i < listTemp.Count ; i++)
		{
			Otherlist.Add(listTemp[i].charInfo);
		}
	}

	/// <summary>
	/// Same in-place approach for property rows. Each row's battle point comes from the player's
	/// matching character.
	/// </summary>
	public static void SortCharBattlePoints(List<LDCharacterProperty> Otherlist, bool isHigh)
	{
		List<CharBattlePoints> listTemp = new List<CharBattlePoints>();
		for (int i = 0 ; i < Otherlist.Count ; i++)
		{
			CharBattlePoints temp = new CharBattlePoints();
			temp.charData = Otherlist[i];
			LD.Character character = Singleton<GameManager> .instance.NetdataManager.GetCharacter(temp.charData.Evolution_Group_Index);
			// A missing or grade 0 character is scored as a fresh one at its table start grade,
			// with level 1 and itemAdvance 1. Unowned rows still get a comparable value this way.
			if (character == null || character.grade == 0)
			{
				character = new LD.Character();
				character.charGrp = temp.charData.Evolution_Group_Index;
				character.grade = temp.charData.Start_Grade;
				character.level = 1;
				character.itemAdvance = 1;
			}
			LDPawnStatInfo statInfo = CharacterGenerator.GenerateStatInfo(temp.charData, character);
			temp.BattlePoints = GetCharacterStatStrength(character, temp.charData, statInfo);
			listTemp.Add(temp);
		}

		if (isHigh)
		{
			listTemp.Sort(SortCharacterInfoHighBattlePoint);
		}
		else
		{
			listTemp.Sort(SortCharacterInfoLowBattlePoint);
		}

		Otherlist.Clear();
		for (int i = 0 ; i < listTemp.Count ; i++)
		{
			Otherlist.Add(listTemp[i].charData);
		}
	}

	//unobtained가 항상 Index:1번에 속하게 하기 위함
	public static List<LDCharacterProperty> SortCharacterInfo(List<LDCharacterProperty> baseList, SortOptionType1 option1, SortOptionType2 option2, bool IsClearBase , string type = "")
	{
		if (option2 == SortOptionType2.LEVEL)
		{
			if (option1 == SortOptionType1.AscendingOrder)
			{
				baseList.Sort(Util.SortCharacterInfoHighLevel);
			}
			else
			{
				baseList.Sort(Util.SortCharacterInfoLowLevel);
			}
			return baseList;
		}

		List<LDCharacterProperty> unObtainedList = new List<LDCharacterProperty>();
		List<LDCharacterProperty> obtainedList = new List<LDCharacterProperty>();
		List<LDCharacterProperty> enoughSoulStoneList = new List<LDCharacterProperty>();
		foreach (LDCharacterProperty ldTemp in baseList)
		{
			LD.Character charTemp = Singleton<GameManager> .instance.NetdataManager.GetCharacter(ldTemp.Evolution_Group_Index);

			int gradeTemp = (charTemp == null) ? 0 : charTemp.grade;
			int soulStone = (charTemp == null) ? 0 : charTemp.soulStone;
			// Grade 0, or no character at all, counts as unowned.
			if (gradeTemp == 0)//미보유 
			{
				RowDataContainer.Char_List.DataSegment CharList = TableManager.GetChar_ListByCharGroupIndex(ldTemp.Evolution_Group_Index);
				// For example, with a requirement of 10, owning 4 stones puts the row in
				// enoughSoulStoneList, which is placed last. Owning 10 or more puts it in
				// unObtainedList, which is placed first.
				if (TableManager.GetSoulStoneCount(ldTemp.Evolution_Group_Index, CharList.Start_Grade) > soulStone)
				{
					enoughSoulStoneList.Add(ldTemp);
				}
				else
				{
					unObtainedList.Add(ldTemp);
				}
			}
			else
			{
			// An owned character is kept only when option2 matches one of the listed cases. Every
			// listed case adds it the same way.
			switch (option2) 
			{
				case SortOptionType2.LEVEL:
				case SortOptionType2.GRADE:
				case SortOptionType2.BATTLE_POINT:
					{
							obtainedList.Add(ldTemp);
					}
					break;
				case SortOptionType2.EARTH: //earth
				case SortOptionType2.WATER: //water
				case SortOptionType2.FIRE: //fire
				case SortOptionType2.WIND: //wind
				case SortOptionType2.LIGHT: //Light
				case SortOptionType2.DARK: //Dark
					{
							obtainedList.Add(ldTemp);
					}
					break;
				}
			} // end if
		}

		// The element options land in default and are ordered by level. BATTLE_POINT reorders
		// obtainedList in place through SortCharBattlePoints.
		switch (option2) 
		{
		case SortOptionType2.GRADE:
			{
				if (option1 == SortOptionType1.AscendingOrder)
				{
					obtainedList.Sort(Util.SortCharacterInfoHighGrade);
				}
				else
				{
					obtainedList.Sort(Util.SortCharacterInfoLowGrade);
				}
			}
			break;
		case SortOptionType2.BATTLE_POINT:
			{
				if (option1 == SortOptionType1.AscendingOrder)
				{
					SortCharBattlePoints(obtainedList, true);
				}
				else
				{
					SortCharBattlePoints(obtainedList, false);
				}
			}
			break;
		default:
			{
				if (option1 == SortOptionType1.AscendingOrder)
				{
					obtainedList.Sort(Util.SortCharacterInfoHighLevel);
				}
				else
				{
					obtainedList.Sort(Util.SortCharacterInfoLowLevel);
				}
			}
			break;
		}

		// Groups are appended in a fixed order. Only obtainedList is sorted; the two unowned
		// groups keep their order from baseList.
		List<LDCharacterProperty> returnList = new List<LDCharacterProperty>();

		foreach (LDCharacterProperty ldTemp in unObtainedList)
		{
			returnList.Add(ldTemp);
		}
		foreach (LDCharacterProperty ldTemp in obtainedList)
		{
			returnList.Add(ldTemp);
		}
		foreach (LDCharacterProperty ldTemp in enoughSoulStoneList)
		{
			returnList.Add(ldTemp);
		}

		// Clearing empties the caller's list object. Setting the parameter to null affects only
		// this local reference, and the returned list is a separate, new list.
		if (IsClearBase)
		{
			baseList.Clear();
			baseList = null;
		}

		return returnList;
	}
	#endregion


	#endregion
}
