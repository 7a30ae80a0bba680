/*
 * Static helpers on the partial Util class that turn table rows, server messages and times into
 * values for the UI. Drop rates are found by walking from a dungeon to its stages, from each stage
 * to its box items, and from each box item to its rate rows in TableManager. Chat text is built by
 * testing a message object's exact runtime type and then its type, currency and place fields;
 * GetChatNickMessage, GetChatMessage and GetEncodingChatMessage each repeat these type checks on
 * their own. Time strings join numbers with localized unit labels from TableManager.ParseUICode,
 * and most measure against the server time from NetdataManager on the GameManager singleton.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using UnityEngine;

using LitJson;
using LD;

using TextInterpretor;
public partial class Util
{
	/// <summary>
	/// Returns the best chance among all stages of the dungeon, as worked out by
	/// GetDropRateByStage; a dungeon whose stages never drop the item gives 0.
	/// </summary>
	public static float GetDropRateByDungeon(long dungeonID, int type, long value)
	{
		// Starts at 0 so that stages with no match, which report 0, never raise the result.
		float max = 0.0f;
		RowDataContainer.StageInfo.DataSegment[] segments = TableManager.GetStageInfoByDungeonID(dungeonID);
		foreach(RowDataContainer.StageInfo.DataSegment segment in segments)
		{
			float temp = GetDropRateByStage(segment.StageID, type, value);
			if(temp > max)
			{
				max = temp;
			}
		}
		
		return max;
	}
	
	/// <summary>
	/// Looks up the stage's box items in order and returns the rate of the first box row whose type
	/// and value both match, divided by that box's summed rate, giving the share of that box. Later
	/// boxes are not checked once one matches. A stage with no item row or no box list, or with no
	/// matching row, gives 0.
	/// </summary>
	public static float GetDropRateByStage(long stageID, int type, long value)
	{
		RowDataContainer.StageItem.DataSegment segment = TableManager.GetStageItemByStageID(stageID);
		if(segment == null || segment.BoxItem == null)
		{
			return 0.0f;
		}
		
		for(int i = 0; i < segment.BoxItem.Length; i++)
		{
			RowDataContainer.Box.DataSegment[] boxSegments = TableManager.GetBoxByItemID(segment.BoxItem[i]);
			// A box item with no rows is skipped, so the other box items are still searched.
			if(boxSegments == null)
			{
				continue;
			}
			
			foreach(RowDataContainer.Box.DataSegment boxSegment in boxSegments)
			{
				if(boxSegment.Type == type && boxSegment.Value == value)
				{
					return TableManager.GetBoxRate(boxSegment.ItemId, type, value) / TableManager.GetBoxSumRate(boxSegment.ItemId);
				}
			}
		}
		
		return 0.0f;
	}
	
	/// <summary>
	/// Maps difficulty 1 to 4 to a button sprite name; any other value, including 0, falls back to
	/// the default sprite name.
	/// </summary>
	public static string GetDifficultySpriteName(int difficulty)
	{
		switch(difficulty)
		{
		case 1:
			return "button_dg_green";
			
		case 2:
			return "button_dg_blue";
			
		case 3:
			return "button_dg_red";
			
		case 4:
			return "button_dg_wine";
			
		default:
			return "button_bg_green";
		}
	}
	
	/// <summary>
	/// Label colors for the same difficulty codes, given as 0 to 255 channel values scaled to
	/// Unity's 0 to 1 range; unlisted codes share the color of difficulty 1.
	/// </summary>
	public static Color GetDifficultyLabelColor(int difficulty)
	{
		switch(difficulty)
		{
		case 1:
			return new Color(207/255.0f,236/255.0f,71/255.0f);
			
		case 2:
			return new Color(142/255.0f,246/255.0f,255/255.0f);
			
		case 3:
			return new Color(236/255.0f,136/255.0f,71/255.0f);
			
		case 4:
			return new Color(236/255.0f,152/255.0f,214/255.0f);
			
		default:
			return new Color(207/255.0f,236/255.0f,71/255.0f);
		}
	}
	
	/// <summary>
	/// Builds a new Character for the group, starting at level 1 and grade 0. With null data only
	/// these defaults are set.
	/// </summary>
	public static LD.Character GetDefaultCharacterInfo(int charGrp, LD.Character data)
	{
		LD.Character charInfo = new LD.Character ();
		charInfo.charGrp = charGrp;
		charInfo.level = 1;
		charInfo.grade = 0;
		
		if (data != null) 
		{
			// The soul stone count is copied whenever data is given, even when the other progress
			// is left at its defaults.
			charInfo.soulStone = data.soulStone;
			
			// Level, exp, items, skills, item advance and spirit are copied only when the stored
			// grade is nonzero; with grade 0 the result keeps level 1 and its other fields stay
			// unset.
			if(data.grade != 0)
			{
				charInfo.grade = data.grade;
				
				charInfo.level = data.level;
				charInfo.exp = data.exp;
				charInfo.items = data.items;
				charInfo.active = data.active;
				charInfo.passive = data.passive;
				charInfo.itemAdvance = data.itemAdvance;
				charInfo.spirit = data.spirit;
			}
		}
		
		return charInfo;
	}
	
	/// <summary>
	/// Turns a shop category group code into its localized tab name; only the eight codes listed
	/// are known, and every other code returns the fixed text "NONE NAME".
	/// </summary>
	public static string GetCategoryGroupName(int categoryGroup)
	{
		switch(categoryGroup)
		{
		case 1:		// 보석 
			return TableManager.ParseUICode("Shop_Type_UI_02");
			
		case 7:		// 소비 상품
			return TableManager.ParseUICode("Shop_Type_UI_01");
			
		case 8:		// 골드
			return TableManager.ParseUICode("Shop_Type_UI_04");
			
		case 9:		// 티켓
			return TableManager.ParseUICode("Shop_Type_UI_05");
			
		case 10:	// 소환
			return TableManager.ParseUICode("Shop_Type_UI_07");
			
		case 20:	// 재화
			return TableManager.ParseUICode("Shop_Type_UI_03");
			
		case 24:	// 트레저
			return TableManager.ParseUICode("Shop_Type_UI_08");
			
		case 53:	// 영혼석
			return TableManager.ParseUICode("Shop_Type_UI_06");
			
		default:
			return "NONE NAME";
		}
	}
	
	/// <summary>
	/// Icon sprite for the same category codes as GetCategoryGroupName; unknown codes get the same
	/// icon as group 7.
	/// </summary>
	public static string GetCategoryGroupIconName(int categoryGroup)
	{
		switch(categoryGroup)
		{
		case 1:		// 보석 
			return "icon_bosuk_gold";
			
		case 7:		// 소비 상품
			return "icon_shop_category_01";
			
		case 8:		// 골드
			return "icon_shop_category_04";
			
		case 9:		// 티켓
			return "icon_shop_category_03";
			
		case 10:		// 소환
			return "icon_shop_category_07";
			
		case 20:	// 재화
			return "icon_shop_category_02";
			
		case 24:	// 트레저
			return "icon_shop_category_06";
			
		case 53:	// 영혼석
			return "icon_shop_category_05";
			
		default:
			return "icon_shop_category_01";
		}
	}
	
	/// <summary>
	/// Prefix text for a nickname in the chat list; only types 1 and 2 have a prefix, and any other
	/// type gives an empty string so the nick shows bare.
	/// </summary>
	public static string GetChatListNickChatTypeString(int type)
	{
		switch(type)
		{
		case 1:		return TableManager.ParseUICode("Chatting_UI_12");
		case 2:		return TableManager.ParseUICode("Chatting_UI_13");
			
		default:
			return string.Empty;
		}
	}
	
	/// <summary>
	/// Picks the text color for a chat entry from the message's exact runtime type. Subclasses do
	/// not match, because GetType is compared for equality. Msg must not be null.
	/// </summary>
	public static Color GetChatColor(object Msg)
	{
		if(Msg.GetType() == typeof(LD.EFChannelMsgRecv))
		{
			LD.EFChannelMsgRecv a = (LD.EFChannelMsgRecv) Msg;
			// Only message type 1 has channel-based colors; normal channels are white and guild
			// channels are light blue. Any other case breaks out to the white fallback at the end.
			switch(a.iMsgType)
			{
			case 1:
				if(a.channelType == LD.EFChannelJoin.Req.CHANNELTYPE.NORMAL)
				{
					return Color.white;
				}
				else if(a.channelType == LD.EFChannelJoin.Req.CHANNELTYPE.GUILD)
				{
					return Variable.GetColor(108/255.0f, 188/255.0f, 244/255.0f);
				}
				break;
			}
		}
		else if (Msg.GetType() == typeof(LD.EFHeartBeat.Notify))
		{
			return Color.white;
		}
		else if (Msg.GetType() == typeof(LD.EFClanMsgList.Ack.Msg)) 
		{
			// Clan message-list entries use the same blue as guild channel chat, so both kinds
			// look alike in the list.
			return Variable.GetColor(108/255.0f, 188/255.0f, 244/255.0f);
		}
		
		return Color.white;
	}
	
	/// <summary>
	/// Lists each unmet opening condition of a jewel tree, one per line, and returns an empty
	/// string when nothing blocks it.
	/// </summary>
	public static string GetJewelTreeOpenNeedString(RowDataContainer.JewelTree.DataSegment JewelTreeData)
	{
		string str = string.Empty;
		//길드 상태 소지
		if(JewelTreeData.OpenNeedGuild == 1 )
		{
			// The guild line is added only when the tree needs a guild and the tree info for this
			// index reports enable 0.
			if(Singleton<GameManager>.instance.NetdataManager.GetJewelTreeInfo((int)JewelTreeData.Index).enable == 0)
			{
				str += TableManager.ParseUICode("Jewel_Forest_UI_02") + "\n";
			}
		}
		//유저의 레벨 소지
		if( JewelTreeData.OpenNeedLevel > 0) 
			//유저의 레벨 비교 소지 
			if(JewelTreeData.OpenNeedLevel > Singleton<GameManager>.instance.NetdataManager.GetAccount().level)
				{
					// The level line appears only when the tree has a level need and the account's
					// level is below it; for example, a need of 30 and an account level of 20 adds
					// the formatted "30" line.
					str += TextInterpretor.LDStringParser.Format(TableManager.ParseUICode("Jewel_Forest_UI_01", false),JewelTreeData.OpenNeedLevel.ToString()) + "\n";
			}
		//VIP 상태 소지
		if(JewelTreeData.OpenNeedVIPGrade > 0)
			//유저의 VIP 상태 소지
			if(JewelTreeData.OpenNeedVIPGrade > Singleton<GameManager>.instance.NetdataManager.GetVIP().grade)
				{
					// The VIP line shows the grade name from the VIP table, not the grade number.
					str += TextInterpretor.LDStringParser.Format(TableManager.ParseUICode("Jewel_Forest_UI_03", false),TableManager.GetVIPByGrade(JewelTreeData.OpenNeedVIPGrade).VIP_Grade_Name) + "\n";
			}
		if(string.IsNullOrEmpty(str) == false)
		{
			// Each line was added with a trailing newline, so the last one is removed; two unmet
			// conditions give "A\nB" rather than "A\nB\n".
			str =str.Remove(str.Length - 1, 1);
		}
		
		return str;
		
	}
	
	
	/// <summary>
	/// Builds the nickname part of a chat line, using the same type dispatch as GetChatMessage.
	/// Returns empty when the message has no nick to show.
	/// </summary>
	public static string GetChatNickMessage(object Msg)
	{
		if(Msg.GetType() == typeof(LD.EFChannelMsgRecv))
		{
			LD.EFChannelMsgRecv a = (LD.EFChannelMsgRecv) Msg;
			switch(a.iMsgType)
			{
			case 1:
				if(a.channelType == LD.EFChannelJoin.Req.CHANNELTYPE.NORMAL)
				{
					// The channel type value is passed as the prefix selector, so the prefix comes
					// from the cases of GetChatListNickChatTypeString.
					return GetChatListNickChatTypeString(a.channelType) + a.nick + " : ";
				}
				else if(a.channelType == LD.EFChannelJoin.Req.CHANNELTYPE.GUILD)
				{
					// Guild lines are wrapped in a bracketed color tag and closed with [-], so the
					// prefix, nick and separator all show in the guild blue.
					return "[90BCF4]" + GetChatListNickChatTypeString(a.channelType) + a.nick + " : [-]";
				}
				break;
				
			}
		}
		else if(Msg.GetType() == typeof(LD.EFHeartBeat.Notify))			// ** 길드, 월드 알림 메시지 **
		{
			LD.EFHeartBeat.Notify a = (LD.EFHeartBeat.Notify) Msg;
			
			// Broadcast notices show the plain nick with no separator; the event text itself comes
			// from GetChatMessage.
			switch(a.currency)
			{
			case (int) LD.eNotifyCurrency.NTY_PLACE:
				
				switch(a.type)
				{
				case 1:	// ITEM
					switch(a.placeType)
					{
					case (int) LD.eNotifyTarget.GACHA_ITEM:
					case (int) LD.eNotifyTarget.GACHA_SOUL:
					case (int) LD.eNotifyTarget.EVENT_ITEM:
					case (int) LD.eNotifyTarget.PVP_RAID:
						return a.nick;
					}
					break;
					
				case 2: // BOX
				case 3:	// CHAR
					if(a.placeType == 0)	// 가챠
					{
						return a.nick;
					}
					break;
				}
				break;
				
			case (int) LD.eNotifyCurrency.NTY_TICKET:
					
				if(a.placeType == 0)	// 가챠
				{
					return a.nick;
				}
				else	// ALL
				{
					// Both ticket branches return the nick, so for ticket notices the place type
					// does not change the result.
					return a.nick;
				}
			}
		}
		else if (Msg.GetType() == typeof(LD.EFClanMsgList.Ack.Msg))		/// ** 길드 채팅, 알림 출력 **
		{
			LD.EFClanMsgList.Ack.Msg a = (LD.EFClanMsgList.Ack.Msg) Msg;
			
			// Clan list messages always get the guild prefix and color, whatever their own fields
			// hold.
			return "[90BCF4]" + GetChatListNickChatTypeString(LD.EFChannelJoin.Req.CHANNELTYPE.GUILD) + a.nick + " : [-]";
		}
		
		return string.Empty;
	}
	
	/// <summary>
	/// Chat text may arrive as Base64-encoded UTF-8. When decoding throws, for example because the
	/// text is not valid Base64, the raw text is returned instead, so plain or already localized
	/// strings still show. On that path GetChatMessage runs a second time.
	/// </summary>
	public static string GetEncodingChatMessage(object Msg)
	{
		try
		{
			byte[] msgByte = Convert.FromBase64String(GetChatMessage(Msg));
			string chatMsg = System.Text.Encoding.UTF8.GetString(msgByte);
			
			return chatMsg;
		}
		catch (Exception)
		{
			return GetChatMessage(Msg);
		}
	}
	
	/// <summary>
	/// Despite its name, this decodes: it turns a Base64 UTF-8 string back into text and returns
	/// the input unchanged when decoding throws.
	/// </summary>
	public static string EncodingBase64(string str)
	{
		try{
		byte[] msgByte = Convert.FromBase64String(str);
		string chatMsg = System.Text.Encoding.UTF8.GetString(msgByte);
		
		return chatMsg;
		}
		catch(Exception)
		{
			return str;
		}
	}
	
	
	/// <summary>
	/// Produces the body text of a chat or notice entry. Each supported message type has its own
	/// branch, and any type or field value that is not handled returns an empty string.
	/// </summary>
	public static string GetChatMessage(object Msg)
	{
		if(Msg.GetType() == typeof(LD.EFChannelMsgRecv))
		{
			LD.EFChannelMsgRecv a = (LD.EFChannelMsgRecv) Msg;
			// Normal and system messages both return the raw msg, which may still be Base64 and is
			// decoded by GetEncodingChatMessage.
			switch(a.iMsgType)
			{
			case 1:	// Normal
				return a.msg;
			case 2:	// System
				return a.msg;
			}
		}
		else if (Msg.GetType() == typeof(LD.EFChannelJoin.Ack))
		{
			LD.EFChannelJoin.Ack a = (LD.EFChannelJoin.Ack) Msg;
			// A join refusal reason takes priority, so a refused join never shows the
			// channel-entered text below.
			if(a.reason == (int) LD.EFChannelJoin.Ack.eReason.REASON_MAX_CNT)
			{
				return TableManager.ParseUICode("Chatting_UI_10");
			}
			else if(a.reason == (int) LD.EFChannelJoin.Ack.eReason.REASON_CLAN_MIN_GRADE)
			{
				return TableManager.ParseUICode("Chatting_UI_11");
			}
			
			switch(a.channelType)
			{
			case 1:	// CH_TYPE_SCRIBBLE:
				// The channel index is put into the format string, so the line names the numbered
				// channel that was joined.
				return TextInterpretor.LDStringParser.Format(TableManager.ParseUICode("Chatting_UI_7", false), a.idx);
			case 2:	// CH_TYPE_CLAN
				return TableManager.ParseUICode("Chatting_UI_8");
			}
		}
		else if (Msg.GetType() == typeof(LD.EFHeartBeat.Notify))
		{
			LD.EFHeartBeat.Notify a = (LD.EFHeartBeat.Notify) Msg;
			switch(a.currency)
			{
			case (int) LD.eNotifyCurrency.NTY_PLACE:
				
				switch(a.type)
				{
				case 1:	// ITEM
					switch(a.placeType)
					{
					case (int) LD.eNotifyTarget.GACHA_ITEM:
					case (int) LD.eNotifyTarget.GACHA_SOUL:
					case (int) LD.eNotifyTarget.EVENT_ITEM:
					case (int) LD.eNotifyTarget.PVP_RAID:
					{
						// The notice idx is read as a class ID; the class's evolution row gives
						// the group index used to find the character's name.
						RowDataContainer.Char_Evol_List.DataSegment evolinfo = TableManager.GetChar_Evol_ListByClassID(a.idx);
						RowDataContainer.Char_List.DataSegment charinfo = TableManager.GetChar_ListByCharGroupIndex(evolinfo.Evolution_Group_Index);
						string gradeColor = GetGradeColorTag(evolinfo.Evolution_Grade);
						
						string placeString = GetItemBroadcastPlaceString(a.placeType, a.placeValue);
						
						// The name is built as grade color tag, optional first name, class name
						// and [-]. A first name stored as "0" counts as absent, so only the class
						// name shows. The grade number is passed as the last format argument.
						return TextInterpretor.LDStringParser.Format(TableManager.ParseUICode("Chatting_UI_17", false), placeString, gradeColor + (evolinfo.ClassFirstName == "0" ? string.Empty : evolinfo.ClassFirstName + " ") + charinfo.ClassName + "[-]", evolinfo.Evolution_Grade.ToString());
					}
					}
					break;
					
				case 2: // BOX
					// Box and character notices are shown only for place type 0; other place types
					// break out and give empty text.
					if(a.placeType == 0)	// 가챠
					{
						RowDataContainer.Char_Evol_List.DataSegment evolinfo = TableManager.GetChar_Evol_ListByClassID(a.idx);
						RowDataContainer.Char_List.DataSegment charinfo = TableManager.GetChar_ListByCharGroupIndex(evolinfo.Evolution_Group_Index);
						string gradeColor = GetGradeColorTag(evolinfo.Evolution_Grade);
						
						return TextInterpretor.LDStringParser.Format(TableManager.ParseUICode("Chatting_UI_18", false), gradeColor + (evolinfo.ClassFirstName == "0" ? string.Empty : evolinfo.ClassFirstName + " ") + charinfo.ClassName + "[-]", evolinfo.Evolution_Grade.ToString());
					}
					break;
					
				case 3:	// CHAR
					if(a.placeType == 0)	// 가챠
					{
						RowDataContainer.Char_Evol_List.DataSegment evolinfo = TableManager.GetChar_Evol_ListByClassID(a.idx);
						RowDataContainer.Char_List.DataSegment charinfo = TableManager.GetChar_ListByCharGroupIndex(evolinfo.Evolution_Group_Index);
						string gradeColor = GetGradeColorTag(evolinfo.Evolution_Grade);
						
						return TextInterpretor.LDStringParser.Format(TableManager.ParseUICode("Chatting_UI_19", false), gradeColor + (evolinfo.ClassFirstName == "0" ? string.Empty : evolinfo.ClassFirstName + " ") + charinfo.ClassName + "[-]", evolinfo.Evolution_Grade.ToString());
					}
					break;
				}
				break;
				
			// For ticket notices idx is a spirit index, and the place fills the first slot of the
			// same format. That place is a goods name, a stage name, a common label, or a currency
			// name for unlisted place types.
			case (int) LD.eNotifyCurrency.NTY_TICKET:	// 유물가챠
				switch(a.placeType)
				{
				case (int) LD.eNotifyTarget.GACHA_ITEM:
					RowDataContainer.Goods.DataSegment[] goodSegment = TableManager.GetGoodsByCategory((int) a.placeValue);
					RowDataContainer.Spirit.DataSegment spiritSegmentGacha = TableManager.GetSpiritByIndex(a.idx);
					// Nothing is shown when the goods category has no rows or the spirit is not
					// found, so missing table data gives empty text instead of a partial line.
					if(goodSegment != null && goodSegment.Length > 0 && spiritSegmentGacha != null)
					{
						return TextInterpretor.LDStringParser.Format(TableManager.ParseUICode("Chatting_UI_21", false),
						                                      goodSegment[0].Name,
						                                      GetSpiritGradeLabel(spiritSegmentGacha.Grade), spiritSegmentGacha.Name);
					}
					break;
					
				case (int) LD.eNotifyTarget.STAGE:
					RowDataContainer.StageInfo.DataSegment stageSegment = TableManager.GetStageInfoByStageID(a.placeValue);
					RowDataContainer.Spirit.DataSegment spiritSegmentStage = TableManager.GetSpiritByIndex(a.idx);
					if(stageSegment != null && spiritSegmentStage != null)
					{
						return TextInterpretor.LDStringParser.Format(TableManager.ParseUICode("Chatting_UI_21", false), stageSegment.StageName,
						                                      GetSpiritGradeLabel(spiritSegmentStage.Grade), spiritSegmentStage.Name);
					}
					break;
					
				case (int) LD.eNotifyTarget.GACHA_SOUL:
					RowDataContainer.Spirit.DataSegment spiritSegmentWorld = TableManager.GetSpiritByIndex(a.idx);
					if(spiritSegmentWorld != null)
					{
						return TextInterpretor.LDStringParser.Format(TableManager.ParseUICode("Chatting_UI_21", false), TableManager.ParseUICode("Common_UI_18"),
						                                      GetSpiritGradeLabel(spiritSegmentWorld.Grade), spiritSegmentWorld.Name);
					}
					break;
					
				default:
					RowDataContainer.Spirit.DataSegment spiritSegmentDefault = TableManager.GetSpiritByIndex(a.idx);
					if(spiritSegmentDefault != null)
					{
						return TextInterpretor.LDStringParser.Format(TableManager.ParseUICode("Chatting_UI_21", false), GetCurrencyName((int) a.placeValue, 0),
						                                      GetSpiritGradeLabel(spiritSegmentDefault.Grade), spiritSegmentDefault.Name);
					}
					break;
				}
				break;
			}
			
		}
		else if (Msg.GetType() == typeof(LD.EFClanMsgList.Ack.Msg))
		{
			LD.EFClanMsgList.Ack.Msg a = (LD.EFClanMsgList.Ack.Msg) Msg;
			return a.msg;
		}
		else if(Msg.GetType() == typeof(LD.Event.Item))		// 이벤트 메일
		{
			LD.Event.Item a = (LD.Event.Item) Msg;
			// Event entries show their description in a fixed color tag, resolved through
			// EventManager.
			return "[66FF33]" + Singleton<GameManager>.instance.EventManager.GetString(a.desc.EventDesc) + "[-]";
		}
		else if(Msg.GetType() == typeof(LD.AckBase.FNty))
		{
			LD.AckBase.FNty a = (LD.AckBase.FNty) Msg;
			
			// Friend dungeon notices need the stage to exist in the table; if it is missing the
			// line is empty instead of showing an empty stage name.
			RowDataContainer.StageInfo.DataSegment segment = TableManager.GetStageInfoByStageID(a.idx);
			if(segment == null)
			{
				return string.Empty;
			}
			else
			{
				return "[24FCFF]" + TextInterpretor.LDStringParser.Format(TableManager.ParseUICode("Friend_Dungeon_Push_1", false), a.nick, segment.StageName) + "[-]";
			}
		}
		return string.Empty;
	}
	
	/// <summary>
	/// Text naming where a broadcast item came from: a goods name, a currency name, an event title
	/// or a fixed ranking label. Unhandled place types, and events not found, give an empty string.
	/// </summary>
	public static string GetItemBroadcastPlaceString(int placeType, long placeValue)
	{
		switch(placeType)
		{
		case (int) LD.eNotifyTarget.GACHA_ITEM:
			RowDataContainer.Goods.DataSegment[] segments = TableManager.GetGoodsByCategory((int) placeValue);
			if(segments != null)
			{
				// Only the first goods row of the category is used for the name.
				return TextInterpretor.LDStringParser.Format(segments[0].Name);
			}
			break;
			
		case (int) LD.eNotifyTarget.GACHA_SOUL:			
			return GetCurrencyName((int) placeValue, 0);
			
		case (int) LD.eNotifyTarget.EVENT_ITEM:
			LD.Event.Item item = Singleton<GameManager>.instance.EventManager.GetEventItem(placeValue);
			if (item != null)
			{
				return Singleton<GameManager>.instance.EventManager.GetString(item.title);
			}
			break;	
			
			
		case (int) LD.eNotifyTarget.PVP_RAID: //PVP RAID 랭킹
			return TableManager.ParseUICode("Bingo_Event_UI_01");
		}
		
		return string.Empty;
	}
	
	/// <summary>
	/// Assumes the rect uses coordinates centered on the screen, so the visible range is half the
	/// width and half the height either side of zero. Bounds are strict: on a 1080-wide screen,
	/// xMin must be above -540 and xMax below 540, and a rect touching the edge counts as outside.
	/// </summary>
	public static bool IsScreenInRect(Rect rc)
	{
		bool checkMineX = (rc.xMin > -Screen.width/2.0f);
		bool checkMaxX = (rc.xMax < Screen.width/2.0f);
		bool checkMinY = (rc.yMin > -Screen.height/2.0f);
		bool checkMaxY = (rc.yMax < Screen.height/2.0f);
		
		if(checkMineX && checkMaxX && checkMinY && checkMaxY)
		{
			return true;
		}
		
		return false;
	}
	
	/// <summary>
	/// Expects at least six characters in HHMMSS order and cuts them into pairs. "123045" gives 12,
	/// 30 and 45, each followed by its unit label. A shorter string throws from Substring.
	/// </summary>
	public static string ParseDateTimeHMS(string HHMMSS)
	{
		string str = HHMMSS.Substring(0,2) + TableManager.ParseUICode("VIP_UI_8") +
			HHMMSS.Substring(2, 2) + TableManager.ParseUICode("VIP_UI_9") +
				HHMMSS.Substring(4, 2) + TableManager.ParseUICode("VIP_UI_10");
		
		return str;
	}
	
	public static string ParseDateTimeYMD(DateTime dateTime)
	{
		// Numbers are not zero-padded, so 5 March prints as 3 and 5 with their labels.
		return dateTime.Year + TableManager.ParseUICode("Date_UI_1") + dateTime.Month + TableManager.ParseUICode("Date_UI_2") + dateTime.Day + TableManager.ParseUICode("Date_UI_3");
	}
	
	public static string ParseDateTimeYMDHM(DateTime dateTime)
	{
		// Same as ParseDateTimeYMD with spaces between the parts, and adds a zero-padded 24-hour
		// HH:mm time.
		return dateTime.Year + TableManager.ParseUICode("Date_UI_1") + " " + dateTime.Month + TableManager.ParseUICode("Date_UI_2") + " " + dateTime.Day + TableManager.ParseUICode("Date_UI_3") + " "
		+ string.Format("{0:00}:{1:00}", dateTime.Hour, dateTime.Minute);
	}
	
	public static string ParseDateTimeHMS_ByTotalSecond(double totalSecond)
	{
		TimeSpan ts = TimeSpan.FromSeconds(totalSecond);
		// Whole days are folded into the hour count so that nothing is lost. For example, 90061
		// seconds, which is 1 day 1h 1m 1s, prints as 25, 01 and 01 with their labels. Hours past
		// 99 print more than two digits.
		return (ts.Days * 24 + ts.Hours).ToString("00") + TableManager.ParseUICode("Date_UI_4") + ts.Minutes.ToString("00") + TableManager.ParseUICode("VIP_UI_9") + ts.Seconds.ToString("00") + TableManager.ParseUICode("VIP_UI_10");
	}
	
	public static string ParseDateTimeLastAccess(DateTime dateTime)
	{
		string str = string.Empty;
		
		
		
		// Elapsed time is measured from the given time up to the current server time, not the
		// device clock.
		TimeSpan ts = Singleton<GameManager>.instance.NetdataManager.GetServerTime() - dateTime;
		
		
		// Thirty days or more collapse to one fixed label. Below that, only the largest nonzero
		// unit is shown and the rest is cut off, so 2 days 23 hours shows as 2 days.
		if(ts.Days >= 30)
		{
			str += TableManager.ParseUICode("Date_UI_6");
		}
		else
		{
			if(ts.Days > 0)
			{
				str += ts.Days + TableManager.ParseUICode("Date_UI_3") + TableManager.ParseUICode("Date_UI_5");
			}
			else if(ts.Hours > 0)
			{
				str += ts.Hours + TableManager.ParseUICode("Date_UI_4") + TableManager.ParseUICode("Date_UI_5");
			}
			else
			{
				str += ts.Minutes + TableManager.ParseUICode("VIP_UI_9") + TableManager.ParseUICode("Date_UI_5");
			}
		}
		
		return str;
	}
	
	/// <summary>
	/// Unlike the last-access text, this rounds up by adding 1 to the largest unit shown. So 2 days
	/// 5 hours shows 3 days, exactly 2 days also shows 3, and 30 seconds shows 1 minute, so a
	/// remaining time never reads as zero.
	/// </summary>
	public static string ParseDateTimeRemain(TimeSpan ts)
	{
		string str = string.Empty;
		
		if(ts.Days >= 30)
		{
			str += TableManager.ParseUICode("Date_UI_6");
		}
		else
		{
			if(ts.Days > 0)
			{
				str += (ts.Days + 1) + TableManager.ParseUICode("Date_UI_3") + TableManager.ParseUICode("Date_UI_5");
			}
			else if(ts.Hours > 0)
			{
				str += (ts.Hours + 1) + TableManager.ParseUICode("Date_UI_4") + TableManager.ParseUICode("Date_UI_5");
			}
			else
			{
				str += (ts.Minutes + 1) + TableManager.ParseUICode("VIP_UI_9") + TableManager.ParseUICode("Date_UI_5");
			}
		}
		
		return str;
	}
	
	/// <summary>
	/// Same rules as the DateTime overload, but takes a span that is already computed instead of
	/// measuring against server time.
	/// </summary>
	public static string ParseDateTimeLastAccess(TimeSpan ts)
	{
		string str = string.Empty;
		if(ts.Days >= 30)
		{
			str += TableManager.ParseUICode("Date_UI_6");
		}
		else
		{
			if(ts.Days > 0)
			{
				str += ts.Days + TableManager.ParseUICode("Date_UI_3") + TableManager.ParseUICode("Date_UI_5");
			}
			else if(ts.Hours > 0)
			{
				str += ts.Hours + TableManager.ParseUICode("Date_UI_4") + TableManager.ParseUICode("Date_UI_5");
			}
			else
			{
				str += ts.Minutes + TableManager.ParseUICode("VIP_UI_9") + TableManager.ParseUICode("Date_UI_5");
			}
		}
		
		return str;
	}
	
	public static string ParseDateTimeEnd(DateTime dateTime)
	{
		string str = string.Empty;
		


		// English puts the label before the number, while other languages put it after. Both
		// branches measure the time from now to dateTime and show only the largest unit, with 30
		// days or more as one label.
		if(GetLanguage() == LANGUAGE_TYPE.ENG)	// 영어는 띄어써야함
		{
			TimeSpan ts = dateTime - Singleton<GameManager>.instance.NetdataManager.GetServerTime();
			if(ts.Days >= 30)
			{
				str = str + TableManager.ParseUICode("Event_UI_05") + TableManager.ParseUICode("Date_UI_6");
			}
			else
			{
				if(ts.Days > 0)
				{
					str += TableManager.ParseUICode("Event_UI_05") + ts.Days + TableManager.ParseUICode("Date_UI_3");
				}
				else if(ts.Hours > 0)
				{
					str += TableManager.ParseUICode("Event_UI_05") + ts.Hours + TableManager.ParseUICode("Date_UI_4");
				}
				else
				{
					str += TableManager.ParseUICode("Event_UI_05") + ts.Minutes + TableManager.ParseUICode("VIP_UI_9");
				}
			}
		}
		else
		{
			TimeSpan ts = dateTime - Singleton<GameManager>.instance.NetdataManager.GetServerTime();
			if(ts.Days >= 30)
			{
				str = str + TableManager.ParseUICode("Date_UI_6") + TableManager.ParseUICode("Event_UI_05");
			}
			else
			{
				if(ts.Days > 0)
				{
					str += ts.Days + TableManager.ParseUICode("Date_UI_3") + TableManager.ParseUICode("Event_UI_05");
				}
				else if(ts.Hours > 0)
				{
					str += ts.Hours + TableManager.ParseUICode("Date_UI_4") + TableManager.ParseUICode("Event_UI_05");
				}
				else
				{
					str += ts.Minutes + TableManager.ParseUICode("VIP_UI_9") + TableManager.ParseUICode("Event_UI_05");
				}
			}
		}
		
		return str;
	}
	
	/// <summary>
	/// Same layout and unit rules as ParseDateTimeEnd, but uses the start label.
	/// </summary>
	public static string ParseDateTimeStart(DateTime dateTime)
	{
		string str = string.Empty;
		
		if(GetLanguage() == LANGUAGE_TYPE.ENG)	// 영어는 띄어써야함
		{
			TimeSpan ts = dateTime - Singleton<GameManager>.instance.NetdataManager.GetServerTime();
			if(ts.Days >= 30)
			{
				str = str + TableManager.ParseUICode("Event_UI_18") + TableManager.ParseUICode("Date_UI_6");
			}
			else
			{
				if(ts.Days > 0)
				{
					str += TableManager.ParseUICode("Event_UI_18") + ts.Days + TableManager.ParseUICode("Date_UI_3");
				}
				else if(ts.Hours > 0)
				{
					str += TableManager.ParseUICode("Event_UI_18") + ts.Hours + TableManager.ParseUICode("Date_UI_4");
				}
				else
				{
					str += TableManager.ParseUICode("Event_UI_18") + ts.Minutes + TableManager.ParseUICode("VIP_UI_9");
				}
			}
		}
		else
		{
			TimeSpan ts = dateTime - Singleton<GameManager>.instance.NetdataManager.GetServerTime();
			if(ts.Days >= 30)
			{
				str = str + TableManager.ParseUICode("Date_UI_6") + TableManager.ParseUICode("Event_UI_18");
			}
			else
			{
				if(ts.Days > 0)
				{
					str += ts.Days + TableManager.ParseUICode("Date_UI_3") + TableManager.ParseUICode("Event_UI_18");
				}
				else if(ts.Hours > 0)
				{
					str += ts.Hours + TableManager.ParseUICode("Date_UI_4") + TableManager.ParseUICode("Event_UI_18");
				}
				else
				{
					str += ts.Minutes + TableManager.ParseUICode("VIP_UI_9") + TableManager.ParseUICode("Event_UI_18");
				}
			}
		}
		
		return str;
	}
	
	public static string ParseRemainTime(DateTime dateTime)
	{
		TimeSpan ts = dateTime - Singleton<GameManager>.instance.NetdataManager.GetServerTime();
		// Shows only the hours, minutes and seconds parts; whole days are dropped, so 1 day 2
		// hours left prints as 02:00:00.
		return string.Format("{0:00}:{1:00}:{2:00}", ts.Hours, ts.Minutes, ts.Seconds);
	}
	
	/// <summary>
	/// Adds units from largest to smallest and stops at the limit unit. Units that are zero are
	/// skipped, so 1 day 0 hours 5 minutes gives day and minute parts only. If nothing was added
	/// before the limit, it shows 1 of the limit unit: 45 seconds with the default limit gives 1
	/// minute. With LIMIT_HOUR, 1 day 3 hours 20 minutes gives 1 day 3 hours.
	/// </summary>
	public static string ParseRemainTime(TimeSpan timeSpan, REMAINTIME_LIMIT limitValue = REMAINTIME_LIMIT.LIMIT_MINUTE)
	{
		string retvalue = string.Empty;
		
		if(timeSpan.Days > 0)
		{
			retvalue += timeSpan.Days + TableManager.ParseUICode("Date_UI_3");
		}
		
		if(limitValue == REMAINTIME_LIMIT.LIMIT_DAY)
		{
			if(string.IsNullOrEmpty(retvalue))
			{
				retvalue = retvalue + 1 + TableManager.ParseUICode("Date_UI_3");
			}
			return retvalue;
		}
		
		if(timeSpan.Hours > 0)
		{
			retvalue += timeSpan.Hours + TableManager.ParseUICode("Date_UI_4");
		}
		
		if(limitValue == REMAINTIME_LIMIT.LIMIT_HOUR)
		{
			if(string.IsNullOrEmpty(retvalue))
			{
				retvalue = retvalue + 1 + TableManager.ParseUICode("Date_UI_4");
			}
			
			return retvalue;
		}
		
		if(timeSpan.Minutes > 0)
		{
			retvalue += timeSpan.Minutes + TableManager.ParseUICode("VIP_UI_9");
		}
		
		if(string.IsNullOrEmpty(retvalue))
		{
			retvalue = retvalue + 1 + TableManager.ParseUICode("VIP_UI_9");
		}
		return retvalue;
	}
	
	/// <summary>
	/// Turns a clan member grade code into its localized title; unknown grades return an empty
	/// string.
	/// </summary>
	public static string GetGuildGradeString(int grade)
	{
		switch((LD.Clan.eMemGrade) grade)
		{
		case LD.Clan.eMemGrade.eGRD_MASTER:
			return TableManager.ParseUICode("Guild_UI_5");
			
		case LD.Clan.eMemGrade.eGRD_ADMIN:
			return TableManager.ParseUICode("Guild_UI_6");
			
		case LD.Clan.eMemGrade.eGRD_NORMAL:
			return TableManager.ParseUICode("Guild_UI_7");
			
		default:
			return string.Empty;
		}
	}
	
	/// <summary>
	/// Localized label for a clan join type; types other than the two listed return an empty
	/// string.
	/// </summary>
	public static string GetGuildJoinTypeString(int type)
	{
		switch(type)
		{
		case (int) LD.Clan.eJoinType.eJOIN_AUTO:		// 바로가입
			return TableManager.ParseUICode("Guild_UI_9");
			
		case (int) LD.Clan.eJoinType.eJOIN_GRANT: 	// 승인가입
			return TableManager.ParseUICode("Guild_UI_38");
		}
		
		return string.Empty;
	}
	
	
	/** ** ** ** ** 팀, 전투시스템 시작 ** ** ** ** **/
	public static float GetCharacterAverageLevel(List<LD.Account.Team.Character> list) 
	{
		// Looks each member up among the player's own characters. Members not found add 0 but
		// still count in the divisor: levels 10 and 20 plus one missing member give 30/3 = 10. An
		// empty list gives 0/0, which is NaN in float division.
		float average = 0.0f;
		for(int i = 0; i < list.Count; i++)
		{
			LD.Character charInfo = Singleton<GameManager>.instance.NetdataManager.GetCharacter(list[i].charGrp);
			if(charInfo != null)
			{
				average += charInfo.level;
			}
		}
		return average/list.Count;
	}
	/// <summary>
	/// Same lookup and divisor rule as the level average, summing grade instead.
	/// </summary>
	public static float GetCharacterAverageGrade(List<LD.Account.Team.Character> list)
	{
		float average = 0.0f;
		for(int i = 0; i < list.Count; i++)
		{
			LD.Character charInfo = Singleton<GameManager>.instance.NetdataManager.GetCharacter(list[i].charGrp);
			if(charInfo != null)
			{
				average += charInfo.grade;
			}
		}
		return average/list.Count;
	}
	
	/// <summary>
	/// Opponent entries carry their level directly, so no lookup is needed. An empty list gives
	/// NaN.
	/// </summary>
	public static float GetCharacterAverageLevel(List<LD.Opponent.Character> list) 
	{
		float average = 0.0f;
		for(int i = 0; i < list.Count; i++)
		{
			average += list[i].level;
		}
		return average/list.Count;
	}
	
	/// <summary>
	/// Opponent grade comes from the evolution table row for each charIdx, not from the entry, so
	/// every charIdx needs a row in that table.
	/// </summary>
	public static float GetCharacterAverageGrade(List<LD.Opponent.Character> list)
	{
		float average = 0.0f;
		for(int i = 0; i < list.Count; i++)
		{
			RowDataContainer.Char_Evol_List.DataSegment charEvolInfo = TableManager.GetChar_Evol_ListByClassID(list[i].charIdx);
			average += charEvolInfo.Evolution_Grade;
		}
		return average/list.Count;
	}
	/** ** ** ** ** 팀, 전투시스템 끝 ** ** ** ** **/ 
	
	
	public static FRIEND_CP_STATE GetFriendCPState(LD.Friend friend)
	{
		// Checks both sides together: SEND_AND_RECEIVE when the send date has been reached and
		// received count is positive, SEND or RECEIVE when only one holds, and NONE otherwise. A
		// send date equal to the server time counts as reached.
		FRIEND_CP_STATE result = FRIEND_CP_STATE.NONE;
		
		if(friend.sendDate <= Singleton<GameManager>.instance.NetdataManager.GetServerTime() && friend.recvCnt > 0)
		{
			result = FRIEND_CP_STATE.SEND_AND_RECEIVE;
		}
		else if(friend.sendDate <= Singleton<GameManager>.instance.NetdataManager.GetServerTime())
		{
			result = FRIEND_CP_STATE.SEND;
		}
		else if(friend.recvCnt > 0)
		{
			result = FRIEND_CP_STATE.RECEIVE;
		}
		
		return result;
	}
}
