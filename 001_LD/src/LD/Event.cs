/*
 * Plain data classes the event catalogue is read into: events and popups keyed by string,
 * per-language text tables and a three-level URL map. Nested constant structs name the codes held
 * in the int fields.
 */
using System;
using System.Collections.Generic;

namespace LD
{
	/// <summary>
	/// The event catalogue (event.&lt;version&gt;.json on the CDN): events, popups, their texts per
	/// language and their URLs per language and market.
	/// </summary>
	public class Event
	{
		public long version;
		public Dictionary<string, Item> data = new Dictionary<string, Item>();
		public Dictionary<string, PopUp> popUp = new Dictionary<string, PopUp>();
		public Dictionary<string, Dictionary<string, string>> language = new Dictionary<string, Dictionary<string, string>>();
		public Dictionary<string, Dictionary<string, Dictionary<string, string>>> urls = new Dictionary<string, Dictionary<string, Dictionary<string, string>>>();

		/// <summary>
		/// Codes run from 1 to 18 without gaps, so 0 matches no category.
		/// </summary>
		public struct CATEGORY
		{
			public const int LOGIN = 1;
			public const int LEVEL = 2;
			public const int STAGE_CLEAR = 3;
			public const int DUNGEON_ENTRANCE = 4;
			public const int DAILY_ATTENDANCE = 5;
			public const int DUNGEON_MAX_WAVE = 6;
			public const int EQUIment_LEVEL_UP = 7;
			public const int NECKLACE_LEVEL_UP = 8;
			public const int RINGS_LEVEL_UP = 9;
			public const int HEAD_LEVEL_UP = 10;
			public const int BOOTS_LEVEL_UP = 11;
			public const int GLOVES_LEVEL_UP = 12;
			public const int WAND_LEVEL_UP = 13;
			public const int AMULET_LEVEL_UP = 14;
			public const int BELT_LEVEL_UP = 15;
			public const int NECKLACE_LEGEND_UP = 16;
			public const int RING_LEGEND_UP = 17;
			public const int HEAD_LEGEND_UP = 18;
		}

		/// <summary>
		/// Only 1 and 3 are named here; 2 has no constant.
		/// </summary>
		public struct REWARD_TYPE
		{
			public const int ONE_TIME = 1;
			public const int TIME_ATTACK = 3;
		}

		public class Item
		{
			public long idx;
			public int category;
			public long type1;
			public long type2;
			public long type3;
			public int rewardType;
			public int rewardValue;
			public string title;
			public Desc desc = new Desc();
			/// <summary>
			/// Each rewards value is an Ary, which holds its Reward list under iList.
			/// </summary>
			public Dictionary<string, Ary> rewards = new Dictionary<string, Ary>();
			public Date date = new Date();
			public string domain;
			public int serverGroup;
		}

		public class Desc
		{
			/// <summary>
			/// Desc and PopUp share ImageIdx, URL_IDX and the three Direction fields.
			/// </summary>
			public string ImageIdx;
			public string EventDesc;
			public string URL_IDX;
			public int DirectionType;
			public string DirectionValue;
			public string DirectionValue2;
		}

		// expose 부터 보이고 start 부터 end 까지 진행
		public class Date
		{
			public DateTime expose;
			public DateTime start;
			public DateTime end;
		}

		/// <summary>
		/// Wraps the reward list in a class, so each rewards value is an object holding iList
		/// rather than a bare list.
		/// </summary>
		public class Ary
		{
			public List<Reward> iList = new List<Reward>();
		}

		public class Reward
		{
			public int type;
			public int value;
			public long num;
			public long count;
		}

		public class PopUp
		{
			public int Index;
			public int Type;
			/// <summary>
			/// A bit set of EFEventPopup.ePopupType values: 3 (1 | 2) shows the popup both on
			/// entering the lobby and after a game.
			/// </summary>
			public int Available;
			public int Condition;
			public int ConditionValue;
			/// <summary>
			/// One begin-to-end window, unlike Item's Date with its separate expose, start and end
			/// times.
			/// </summary>
			public DateTime BeginDate;
			public DateTime EndDate;
			/// <summary>
			/// Domain and ServerGroup mirror Item's domain and serverGroup.
			/// </summary>
			public string Domain;
			public int ServerGroup;
			public string ImageIdx;
			public string PopupMessage;
			public string URL_IDX;
			public int DirectionType;
			public string DirectionValue;
			public string DirectionValue2;
		}
	}
}
