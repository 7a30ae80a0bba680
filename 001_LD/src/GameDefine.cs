/// <summary>
/// Defines the game's shared numeric codes. Some are enums; others are structs that hold only
/// public constants, all ints except one float. Nothing here runs: other code compares and passes
/// these values. The const structs give no type checking, so a constant from one group compiles
/// anywhere an int is expected. Names such as JEWEL, ELITE and LIVE recur with different values in
/// different groups. A few groups are bit flags combined with OR, while most are plain sequential
/// codes.
/// </summary>
public struct IMMORTAL_STATE {
	public const int NONE = 0;
	public const int START = 1;
	public const int FIRST_LINK_CLEAR = 2;
	public const int END = 3;
	/// <summary>
	/// Values jump from END (3) to RETRY_PURCHASE (6), and 4 and 5 have no name here, so a range
	/// check such as state &lt;= END leaves RETRY_PURCHASE out.
	/// </summary>
	public const int RETRY_PURCHASE = 6;
}

/// <summary>
/// Runs 1 to 4 without gaps and has no zero member, so an int field left at its default 0 matches
/// no temple.
/// </summary>
public struct IMMORTAL_STATE_ORDER {
	public const int EARTH_TEMPLE = 1;
	public const int WARTER_TEMPLE = 2;
	public const int FIRE_TEMPLE = 3;
	public const int WIND_TEMPLE = 4;
}

/// <summary>
/// NONE_INDICATOR is 3 rather than 0, and INPUT_ANI_FAST follows it at 4, so an int left at its
/// default 0 reads as INPUT_ANI, not as the no-indicator case.
/// </summary>
public struct INDICATOR_TYPE {
	public const int INPUT_ANI = 0;
	public const int INPUT = 1;
	public const int INPUT_ANI_BACK = 2;
	public const int NONE_INDICATOR = 3;
	public const int INPUT_ANI_FAST = 4;
}

public struct INVEN_ADD_TYPE {
	/// <summary>
	/// JEWEL is 5 here while ITEM_TYPE.JEWEL is 14. Both are plain ints, so the compiler accepts
	/// either where the other is meant.
	/// </summary>
	public const int JEWEL = 5;
	/// <summary>
	/// 16 is also ITEM_TYPE.USE_ONLY_MULTIPLE_GOLD, so a bare 16 can only be read once its group is
	/// known.
	/// </summary>
	public const int SPIRIT = 16;
}

public struct ITEM_TYPE {
	public const int EQUIP = 1;
	public const int JEWEL = 14;
	public const int TRAINING_TICKET = 15;
	public const int USE_ONLY_MULTIPLE_GOLD = 16;
}

public struct JEWELTREE_TYPE {
	public const int NORMAL = 0;
	public const int RARE = 1;
}

/// <summary>
/// Powers of two, so states combine as bit flags: MAX_LEVEL | SHINE is 5, and (state &amp; SHINE)
/// != 0 tests one flag. NONE (0) is the empty set and cannot be tested with &amp;.
/// </summary>
public struct JEWEL_STATE {
	public const int NONE = 0;
	public const int MAX_LEVEL = 1;
	public const int MAX_GRADE = 2;
	public const int SHINE = 4;
	public const int MAX_SUPER_GRADE = 8;
	public const int SAME_CUREXP_MAXEXP = 16;
}

/// <summary>
/// NONE is 0, the enum's default, so an uninitialised field reads as NONE.
/// </summary>
public enum JEWEL_TYPE {
	NONE = 0,
	RED = 1,
	BLUE = 2,
	GREEN = 3,
}

/// <summary>
/// Starts at KOR = 0, while LanguageType starts at GAME_LANG_EN = 1 in a different order, so
/// converting between the two needs an explicit map, not a cast: (LanguageType)LANGUAGE_TYPE.JPN is
/// 2, which is GAME_LANG_KO.
/// </summary>
public enum LANGUAGE_TYPE {
	KOR = 0,
	ENG = 1,
	JPN = 2,
	CHN = 3,
	TW = 4,
}

/// <summary>
/// Attach_Root is 0 and the default, and the seven slots run 0 to 6 without gaps.
/// </summary>
public enum LDEFXAttachSlot {
	Attach_Root = 0,
	Attach_Head = 1,
	Attach_Hand_Left = 2,
	Attach_Hand_Right = 3,
	Attach_Weapon = 4,
	Attach_Spine = 5,
	Attach_Pelvis = 6,
}

/// <summary>
/// The first four members share names and values with LDStateCollection, so a cast between the two
/// keeps Idle, Run, Attack and Damage, while values 4 to 10 have no LDStateCollection name.
/// </summary>
public enum LDPlayerStateCollection {
	LDControlState_Idle = 0,
	LDControlState_Run = 1,
	LDControlState_Attack = 2,
	LDControlState_Damage = 3,
	LDControlState_Ready = 4,
	LDControlState_StageMove = 5,
	LDControlState_Die = 6,
	LDControlState_SkillCast = 7,
	LDControlState_Skill = 8,
	LDControlState_UnControlable = 9,
	LDControlState_Direction = 10,
}

public enum LDStateCollection {
	LDControlState_Idle = 0,
	LDControlState_Run = 1,
	LDControlState_Attack = 2,
	LDControlState_Damage = 3,
}

public struct LOCAL_PUSH_INDEX {
	public const int ENERGY_FULL = 1;
	public const int SHOP_READY = 2;
	public const int COMEBACK = 3;
	public const int TRAINING = 4;
	public const int WEEKLYGACHAFREE = 5;
	public const int JEWELTREE = 6;
}

/// <summary>
/// Counts from AppStore = 0, while SERVER_MARKET_TYPE has COMMON at 0, PLAY_STORE at 1 and
/// APP_STORE at 2, so (int)MARKET_TYPE.AppStore equals SERVER_MARKET_TYPE.COMMON and the two need
/// mapping.
/// </summary>
public enum MARKET_TYPE {
	AppStore = 0,
	PlayStore = 1,
	GoogleStore = 2,
}

/// <summary>
/// No member is 0, so default(MONSTER_GRADE) matches none, and values skip 4 and 6. MONSTER_TYPE
/// numbers its members 0 to 2, so a cast lands on a different member:
/// (MONSTER_TYPE)MONSTER_GRADE.EAZY is ELITE.
/// </summary>
public enum MONSTER_GRADE {
	EAZY = 1,
	NOMARL = 2,
	ELITE = 3,
	BOSS = 5,
	RAID_BOSS = 7,
}

public enum MONSTER_TYPE {
	NORMAL = 0,
	ELITE = 1,
	BOSS = 2,
}

/// <summary>
/// NONE (0) is kept apart from HIDE (2), so an int left at its default 0 reads as NONE, not HIDE.
/// </summary>
public struct NEW_LABEL_STATE {
	public const int NONE = 0;
	public const int SHOW = 1;
	public const int HIDE = 2;
}

public struct PART_TYPE {
	public const int PART_WEAPON = 1;
	public const int PART_HELMET = 2;
	public const int PART_ARMOR = 3;
	public const int PART_EARRING = 4;
	public const int PART_NECKLACE = 5;
	public const int PART_BRACELET = 6;
	/// <summary>
	/// PART_MAX equals PART_BRACELET, the highest part, so a loop from PART_WEAPON to PART_MAX
	/// inclusive visits all six parts.
	/// </summary>
	public const int PART_MAX = 6;
}

public struct PGS_TYPE {
	public const int NONE = 0;
	public const int STAGEID = 1;
	public const int ACCOUNT_LEVEL = 2;
	public const int TRAINING = 3;
	public const int CHARACTER_GET = 4;
	public const int DUNGEONID = 5;
}

/// <summary>
/// Runs 1 to 16 with no gap and no zero, so a value of 0 names no price rate.
/// </summary>
public struct PRICE_RATE_TYPE {
	public const int GOLD = 1;
	public const int ENERGY = 2;
	public const int NORMAL_SHOP = 3;
	public const int CLAN_SHOP = 4;
	public const int PVP_SHOP = 5;
	public const int HIDDEN_SHOP = 6;
	public const int PVP_RE_ENTER = 7;
	public const int TOWER_RE_ENTER = 8;
	public const int CP_SHOP = 9;
	public const int ADD_JEWEL_SLOT = 10;
	public const int TRAINING_TICKET = 11;
	public const int DARK_SHOP = 12;
	public const int SANCTUM_TICKET = 13;
	public const int ADD_SPIRIT_STASH = 14;
	public const int MULTI_PVP_RE_ENTER = 15;
	public const int MULTI_PVP_SHOP_RENEW = 16;
}

/// <summary>
/// Powers of two, so restrictions combine: 5 is PROHIBIT_NICK_NAME | PROHIBIT_CHAT, and (flags
/// &amp; PROHIBIT_CHAT) != 0 checks one of them.
/// </summary>
public struct PROHIBIT {
	public const int PROHIBIT_NICK_NAME = 1;
	public const int PROHIBIT_GUILD_NAME = 2;
	public const int PROHIBIT_CHAT = 4;
}

public struct PVP_BATTLE_LIST_TYPE {
	public const int NORMAL = 1;
	public const int REFRESH = 2;
	public const int DIA = 3;
}

public enum QUICK_DIRECTION_TYPE {
	TYPE_NONE = 0,
	TYPE_STAGE = 1,
	TYPE_UI = 2,
	TYPE_DUNGEON = 3,
}

/// <summary>
/// Has no 0 member and leaves 10, 11 and 19 unnamed. A cast from an int such as 10 still compiles
/// and yields an unnamed value, for which Enum.IsDefined returns false.
/// </summary>
public enum QUICK_DIRECTION_UI {
	UI_WORLDMAP = 1,
	UI_TOWER = 2,
	UI_PVP1VS1 = 3,
	UI_PVP3VS3 = 4,
	UI_FRIEND_DUNGEON = 5,
	UI_INFINITY_DUNGEON = 6,
	UI_GUILD_RAID = 7,
	UI_GUILD_DUNGEON = 8,
	UI_FRIEND = 9,
	UI_TRAINING = 12,
	UI_WORLDBOSS = 13,
	UI_GUILD = 14,
	UI_GOLD_SHOP = 15,
	UI_LUCKY_SHOP = 16,
	UI_SHOP = 17,
	UI_CHARACTER_PANEL = 18,
	UI_ENERGY_SHOP = 20,
	UI_WEEKLY_DUNGEON = 21,
	UI_HERO_BATTLE = 22,
	UI_FUND = 23,
	UI_SALE_SHOP = 24,
	UI_VICTORY_BATTLE_PANEL = 25,
	UI_SPIRIT_SANCTUM = 26,
}

public struct RANK_TYPE {
	public const int PVP_RANK = 1;
	public const int PVP_RATE = 2;
	/// <summary>
	/// A clan dungeon reward by rank; 1 and 2 there are the join and time rewards.
	/// </summary>
	public const int CLAN = 3;
}

/// <summary>
/// Sparse codes that do not work as bit flags even though several are powers of two: GUILD_DUNGEONE
/// | FRIEND_BOSS is 2 | 4 = 6, the same as SINGLE_PVP_DAILY.
/// </summary>
public struct REWARD_CLASS {
	public const int IMMORTAL = 1;
	public const int GUILD_DUNGEONE = 2;
	public const int FRIEND_BOSS = 4;
	public const int SINGLE_PVP_DAILY = 6;
	public const int SINGLE_PVP_WEEKLY = 7;
	public const int MULTI_PVP_DAILY = 16;
	public const int MULTI_PVP_WEEKLY = 17;
	public const int PVP_DAILY = 90;
	public const int PVP_WEEKLY = 91;
}

public struct REWARD_VIEW_TYPE {
	public const int VIEW_REWARD_PANEL = 1;
	public const int VIEW_REWARD_CHARACTER_PANEL = 2;
	public const int VIEW_REWARD_SPIRIT_PANEL = 2;
}

public struct SANCTUMLIST_RESET {
	public const int NONE_RESET = 0;
	public const int TICKET_RESET = 1;
}

/// <summary>
/// Bit flags from 1 to 32, so one stage state can hold several: CLEAR | REWARD_ABLE is 9, and each
/// flag is tested with &amp;. NONE (0) means no bit is set.
/// </summary>
public struct SANCTUM_STAGE_STATE {
	public const int NONE = 0;
	public const int CLEAR = 1;
	public const int JOIN_ABLE = 2;
	public const int JOIN_UNABLE = 4;
	public const int REWARD_ABLE = 8;
	public const int REWARD_UNABLE = 16;
	public const int SECESSION = 32;
}

public enum SDK_PLATFORM_TYPE {
	PRIVITIA = 0,
	WELMEZA = 1,
}

public struct SERVER_MARKET_TYPE {
	public const int COMMON = 0;
	public const int PLAY_STORE = 1;
	public const int APP_STORE = 2;
}

/// <summary>
/// Values 0 to 3 carry the PRIVITIA prefix and 4 to 11 WELMEZA, matching SDK_PLATFORM_TYPE by name
/// prefix only.
/// </summary>
public enum SERVER_TYPE {
	PRIVITIA_DEV_KOREA_SERVER = 0,
	PRIVITIA_DEV_GLOBAL_SERVER = 1,
	PRIVITIA_QA_SERVER = 2,
	PRIVITIA_QA_SCRIPT_SERVER = 3,
	WELMEZA_QA_SERVER = 4,
	WELMEZA_REV_SERVER = 5,
	WELMEZA_LIVE_KOREA_SERVER = 6,
	WELMEZA_LIVE_GLOBAL_SERVER = 7,
	WELMEZA_BRANCH_QA_SERVER = 8,
	WELMEZA_BRANCH_REV_SERVER = 9,
	WELMEZA_BRANCH_LIVE_KOREA_SERVER = 10,
	WELMEZA_BRANCH_LIVE_GLOBAL_SERVER = 11,
}

/// <summary>
/// Starts at DEV = 1, while ServerInfo has SANDBOX = 0, REVIEW = 1 and LIVE = 2, so SERVICE.LIVE
/// (3) and ServerInfo.LIVE (2) differ and cannot be swapped by cast.
/// </summary>
public struct SERVICE {
	public const int DEV = 1;
	public const int REVIEW = 2;
	public const int LIVE = 3;
}

public struct SKILL_COST_TYPE {
	/// <summary>
	/// COST_MANA is 0, so an int cost type left at its default reads as mana.
	/// </summary>
	public const int COST_MANA = 0;
	public const int COST_HP = 1;
}

public struct SKILL_TYPE {
	public const int SKILL_ACTIVE = 1;
	public const int SKILL_NORMALATTACK = 2;
}

/// <summary>
/// Uses 1 and 2, while SortOptionType1 uses 0 and 1 for AscendingOrder and DescendingOrder, so
/// (int)SORT_ORDER.ASCENDING equals (int)SortOptionType1.DescendingOrder. No member here is 0.
/// </summary>
public enum SORT_ORDER {
	ASCENDING = 1,
	DESCENDING = 2,
}

/// <summary>
/// Numeric order runs from C = 1 up to SS = 5, so comparing the ints, for example S (4) &gt; A (3),
/// orders grades in that sequence.
/// </summary>
public struct SPIRIT_GRADE {
	public const int C = 1;
	public const int B = 2;
	public const int A = 3;
	public const int S = 4;
	public const int SS = 5;
}

public struct SPIRIT_REPLACE_TYPE {
	public const int EQUIP = 0;
	public const int OVERLAY = 1;
	public const int CHANGE = 2;
}

/// <summary>
/// NONE 0 and MAX_LEVEL 1 match the first two JEWEL_STATE values.
/// </summary>
public struct SPIRIT_STATE {
	public const int NONE = 0;
	public const int MAX_LEVEL = 1;
}

/// <summary>
/// Values skip 10: JEWEL is 11, and the TEAMPANEL pair follows at 12 and 13.
/// </summary>
public struct STAGE_ADVICE_TYPE {
	public const int NONE = 0;
	public const int TRAINNING = 1;
	public const int ITEM_UPGRADE = 2;
	public const int ITEM_MAKE = 3;
	public const int TEAM_ATTRIBUTE = 4;
	public const int TANKER_ADVICE_HEROES = 5;
	public const int DEALER_ADVICE_HEROES = 6;
	public const int TANKER_ADVICE_LUCKYBOX = 7;
	public const int DEALER_ADVICE_LUCKYBOX = 8;
	public const int PACKAGE = 9;
	public const int JEWEL = 11;
	public const int TANKER_ADVICE_TEAMPANEL = 12;
	public const int DEALER_ADVICE_TEAMPANEL = 13;
}

/// <summary>
/// NONE is 0 and the default, and the four difficulties run 1 to 4.
/// </summary>
public enum STAGE_DIFFICULTY {
	NONE = 0,
	EAZY = 1,
	NORMAL = 2,
	HARD = 3,
	HELL = 4,
}

public enum STAGE_REWARD_TYPE {
	FIRST_REWARD = 0,
	COMMON_REWARD = 1,
}

/// <summary>
/// Names only the ends, NONE (0) and MAX (3). Counts 1 and 2 are legal casts with no member name,
/// so (STAGE_STAR)2 gives "2" from ToString.
/// </summary>
public enum STAGE_STAR {
	NONE = 0,
	MAX = 3,
}

public enum SortOptionType1 {
	AscendingOrder = 0,
	DescendingOrder = 1,
}

/// <summary>
/// Shares LEVEL, GRADE and BATTLE_POINT at 0 to 2 with SortOptionType3. From 3 on the two diverge:
/// 3 is EARTH here and SOULSTONE there.
/// </summary>
public enum SortOptionType2 {
	LEVEL = 0,
	GRADE = 1,
	BATTLE_POINT = 2,
	EARTH = 3,
	WATER = 4,
	FIRE = 5,
	WIND = 6,
	LIGHT = 7,
	DARK = 8,
}

public enum SortOptionType3 {
	LEVEL = 0,
	GRADE = 1,
	BATTLE_POINT = 2,
	SOULSTONE = 3,
}

public struct TIMEef {
	/// <summary>
	/// The only float among these constants, and like the ints it is baked into each caller at
	/// compile time, so a change takes effect only where callers are rebuilt.
	/// </summary>
	public const float PressDelay = 0.6f;
}

public enum TOOLTIP_TYPE {
	TitleOneDescOne = 0,
	SimpleTip = 1,
	Energy = 2,
	Monseter = 3,
	CharInfo = 4,
	Spirit = 5,
	Jewel = 6,
	Skill = 7,
}

public struct TRAINING {
	public const int GUILD_TRAINING_SLOT = 99;
}

/// <summary>
/// Numbered 0 to 22 without gaps, 23 members in all, so a bit mask built with 1 &lt;&lt; value fits
/// every member in a 32-bit int.
/// </summary>
public enum TUTORIAL_CHECK_BUTTON {
	LUCKY_SHOP_GOLD_BUTTON = 0,
	CHARACTER_SPAWN_BUTTON = 1,
	TEAM_SET_BUTTON = 2,
	EQUIP_UPGRADE_BUTTON = 3,
	EQUIP_EVOLUTION_BUTTON = 4,
	SKILL_UPGRADE_BUTTON = 5,
	LUCKY_SHOP_DIA_BUTTON = 6,
	INGAME_PAUSE_BUTTON = 7,
	RESULT_RETRY_BUTTON = 8,
	RESULT_NEXTSTAGE_BUTTON = 9,
	TRAINING_BUTTON = 10,
	PVP_BUTTON = 11,
	IMMORTALTEMPLE_BUTTON = 12,
	HEROTOWER_BUTTON = 13,
	SPIRIT_BUTTON = 14,
	SKILL_AUTO_BUTTON = 15,
	TRAINING_RESULT_PANEL = 16,
	SKILL_RESERVE_BUTTON = 17,
	WEEKLY_DUNGEON_BUTTON = 18,
	HERO_BATTLE_BUTTON = 19,
	JEWEL_TREE_BUTTON = 20,
	SPIRIT_SANCTUM_BUTTON = 21,
	MULTI_PVP_BUTTON = 22,
}

/// <summary>
/// NONE is 0, and the twelve start conditions run 1 to 12 without gaps.
/// </summary>
public enum TUTORIAL_START_TYPE {
	NONE = 0,
	LINK_CLEAR = 1,
	STAGE_ENTER = 2,
	STAGE_CLEAR = 3,
	ACCOUNT_LEVEL = 4,
	CHARACTER_LEVEL = 5,
	ACHIEVEMENT_COMPLETE = 6,
	QUEST_COMPLETE = 7,
	GET_ITEM = 8,
	GET_SOUL_STONE = 9,
	SPAWN_CHARACTER = 10,
	CLAER_GUIDE = 11,
	LINK_START = 12,
}

public enum TutorialCheckType {
	CHECK_LOBBY = 0,
	CHECK_INGAME = 1,
}

public struct UISound {
	public const int SmallButton = 0;
	public const int BigButton = 1;
	public const int Buy_Reward = 2;
	public const int Upgrade01 = 3;
	public const int LevelUp = 4;
	public const int GetReward = 5;
	public const int Skill_Upgrade = 6;
	public const int Equip_Upgrade = 7;
	public const int Get_Spirit = 8;
	public const int Get_Character = 9;
	public const int Character_LevelUp = 10;
	public const int Character_Evolve = 11;
	public const int Skip_Count = 12;
	public const int Skip_Reward_Item = 13;
	public const int Training_Hit = 14;
	public const int End_Star = 15;
	public const int End_Get_Item = 16;
	public const int Stage_Succ = 17;
	public const int Stage_Fail = 18;
	public const int EnchantSound = 19;
	public const int NpcShop = 20;
	public const int Ring = 21;
	public const int Summon = 22;
	public const int Item_pos_1 = 23;
	/// <summary>
	/// MAX is 24, one past Item_pos_1 (23), so it equals the number of sounds, 0 to 23, and fits as
	/// an array length or as a loop bound with &lt;.
	/// </summary>
	public const int MAX = 24;
}

/// <summary>
/// NONE is 0, and the UI objects run 1 to 9 without gaps.
/// </summary>
public enum UI_OBJECT {
	NONE = 0,
	PLAYER_INFO_UI = 1,
	ENEMY_PAWN_INFO_UI = 2,
	ELITE_PAWN_INFO_UI = 3,
	BOSS_PAWN_INFO_UI = 4,
	DAMAGE_INFO_UI = 5,
	ENEMY_DAMAGE_INFO_UI = 6,
	BOSS_DAMAGE_INFO_UI = 7,
	SKILL_GROUP_UI = 8,
	SKILL_USE_DIRECTION_UI = 9,
}

/// <summary>
/// Numbered 0 to 175 without gaps, so an array of length 176 indexed by (int)panel has one slot for
/// each member, NONE included. A panel added at 176 would need that length raised.
/// </summary>
public enum UI_PANEL {
	NONE = 0,
	LOGIN_PANEL = 1,
	TEST_PANEL = 2,
	TEST_PANEL_2 = 3,
	MAIN_PANEL = 4,
	ASSET_PANEL = 5,
	CHARACTER_LIST_PANEL = 6,
	STAGE_MAP_PANEL = 7,
	STAGE_MAP_ENTER_PAENL = 8,
	STAGE_ENTER_TEAM_SET_PANEL = 9,
	ENTER_TEAM_SELECT_PANEL = 10,
	ENTER_TEAM_SKILL_SET_PANEL = 11,
	ENTER_TEAM_MODIFY_PANEL = 12,
	POPUP_PANEL = 13,
	BASE_GAME_PANEL = 14,
	INDICATOR_PANEL = 15,
	VIP_INFO_PANEL = 16,
	RESULT_PANEL = 17,
	STAGE_FAIL_PANEL = 18,
	NORMAL_FAIL_RESULT_PANEL = 19,
	NORMAL_CONTINUE_PANEL = 20,
	CHEAT_PANEL = 21,
	ACCOUNT_LEVELUP_PANEL = 22,
	ACCOUNT_INFO_PANEL = 23,
	NICKNAME_CHANGE_PANEL = 24,
	ACCOUNT_IMG_SELECT_PANEL = 25,
	TRAINING_PANEL = 26,
	CHARACTER_DETAIL_PANEL = 27,
	CHARACTER_DETAIL_SPIRIT_PANEL = 28,
	TRAINING_SLOT_UPGRADE_PANEL = 29,
	GAME_LOADING_PANEL = 30,
	COMMON_REWARD_PANEL = 31,
	OPTION_PANEL = 32,
	PAUSE_PANEL = 33,
	HEROES_TOWER_MAP_PANEL = 34,
	HEROES_TOWER_PANEL = 35,
	SKIP_RESULT_PANEL = 36,
	SKIP_RESULT_ONE_PANEL = 37,
	SKIP_VICTORY_PANEL = 38,
	HEROES_TOWER_TODAY_PANEL = 39,
	IMMORTAL_TEMPLE_MAP_PANEL = 40,
	IMMORTAL_RANK_PANEL = 41,
	IMMORTAL_JUMP_PANEL = 42,
	IMMORTAL_REWARD_PANEL = 43,
	QUEST_PANEL = 44,
	SHOP_PANEL = 45,
	SALE_SHOP_PANEL = 46,
	SHOP_POPUP_PANEL = 47,
	BOX_LIST_PANEL = 48,
	GOLD_SHOP_PANEL = 49,
	SANCTUN_TICKET_SHOP_PANEL = 50,
	ENERGY_SHOP_PANEL = 51,
	ENERGY_TIP_PANEL = 52,
	DAILY_QUEST_PANEL = 53,
	MAIL_PANEL = 54,
	MAIL_WRITE_PANEL = 55,
	MAIL_READ_PANEL = 56,
	ACHIEVEMENT_PANEL = 57,
	FIND_USER_PANEL = 58,
	ACHIEVEMENT_COMPLETE_PANEL = 59,
	ACHIEVEMENT_POPUP_PANEL = 60,
	GUIDE_PANEL = 61,
	GUILD_CREATE_PANEL = 62,
	GUILD_MAIN_PANEL = 63,
	BATTLE_MAP_PANEL = 64,
	COMMON_INPUT_PANEL = 65,
	GUILD_DUNGEON_MAP_PANEL = 66,
	TUTORIAL_PANEL = 67,
	GUILD_DUNGEON_ENTER_PANEL = 68,
	GUILD_DUNGEON_REWARD_PANEL = 69,
	CHAT_PANEL = 70,
	GUILD_CREATE_POPUP_PANEL = 71,
	GUILD_FIND_POPUP_PANEL = 72,
	GUILD_NOTICE_POPUP_PANEL = 73,
	GUILD_EMBLEM_PANEL = 74,
	LOGO_PANEL = 75,
	PVP_BATTLE_LIST_PAENL = 76,
	PVP_READY_PANEL = 77,
	PVP_VIEW_PANEL = 78,
	PVP_RANK_REWARD_PANEL = 79,
	PVP_RECORD_PANEL = 80,
	FRIEND_MAIN_PANEL = 81,
	UIHELP_POPUP_PANEL = 82,
	MILEAGE_HELP_POPUP_PANEL = 83,
	GUILD_BOSS_INFO_POPUP_PANEL = 84,
	ENDING_POPUP_PANEL = 85,
	INTRO_END_PANEL = 86,
	CHARACTER_GET_DIRECTION_PANEL = 87,
	SPIRIT_GET_DIRECTION_PANEL = 88,
	VISIT_PANEL = 89,
	VISIT_CHARACTER_LIST_PANEL = 90,
	VISIT_CHARACTER_DETAIL_PANEL = 91,
	VISIT_SPIRIT_DETAIL_PANEL = 92,
	CHARACTER_SIMPLE_INFO_PANEL = 93,
	VIP_LEVELUP_PANEL = 94,
	BATTLE_STATS_PANEL = 95,
	PRESENT_POPUP_PANEL = 96,
	EVENT_MAIN_PAENL = 97,
	EVENT_POPUP_PANEL = 98,
	RANKING_PANEL = 99,
	NOTICE_POPUP_PANEL = 100,
	VIP_BOX_HELP_POPUP_PANEL = 101,
	COUPON_PANEL = 102,
	JEWEL_ADMIN_PANEL = 103,
	JEWEL_CARVE_PANEL = 104,
	JEWEL_SUPER_GRADE_PANEL = 105,
	ATTENDANCE_PANEL = 106,
	SHOP_PERIOD_PANEL = 107,
	TRAINING_RESULT_PANEL = 108,
	SUPPORT_BOARD_PANEL = 109,
	ITEM_PREVIEW_PANEL = 110,
	ITEM_SELL_PANEL = 111,
	SERVER_SELECT_PANEL = 112,
	COLLECTION_PANEL = 113,
	FADE_OUT_PANEL = 114,
	MAKE_DIRECTION_PANEL = 115,
	JEWEL_DIRECTION_PANEL = 116,
	CHARACTER_TOOLTIP_PANEL = 117,
	SOULSTONE_TOOLTIP_PANEL = 118,
	ITEM_TOOLTIP_PANEL = 119,
	SPIRIT_TOOLTIP_PANEL = 120,
	COLLECTION_DETAIL_PANEL = 121,
	SKILL_TOOLTIP_PANEL = 122,
	REVIEW_POPUP_PANEL = 123,
	REWARD_CHARACTER_POPUP = 124,
	SERVEY_POPUP_PANEL = 125,
	DAILY_QUEST_NEW_PANEL = 126,
	NOTIFICATION_PANEL = 127,
	USER_SUMMARY_POPUP_PANEL = 128,
	CHARACTER_SELECT_PANEL = 129,
	JEWEL_SELECT_PANEL = 130,
	SPIRIT_SELECT_PANEL = 131,
	WEEKLY_GACHA_PANEL = 132,
	INPUT_BLOCK_PANEL = 133,
	CHAT_NOTIFICATION_PANEL = 134,
	FRIENDBOSS_MAIN_PANEL = 135,
	FRIENDBOSS_RUINS_PANEL = 136,
	FRIENDBOSS_FOUND_POPUP_PANEL = 137,
	FRIENDBOSS_REWARD_POPUP_PANEL = 138,
	WEEKLY_DUNGEON_MAP_PANEL = 139,
	JEWEL_FOREST_PANEL = 140,
	JEWELTREE_INFO_PANEL = 141,
	INDUCTION_PAYMENT_PANEL = 142,
	DAILY_QUEST_NOTIFICATION_PANEL = 143,
	HEROES_BATTLE_MAIN_PANEL = 144,
	RECOMMEND_SKILL_COMBO_PANEL = 145,
	FUND_PANEL = 146,
	FUND_EXPLAIN_PANEL = 147,
	LUCKY_BOX_PANEL = 148,
	LUCKY_BOX_RESULT_PANEL = 149,
	SPIRIT_LUCKY_BOX_PANEL = 150,
	SPIRIT_LUCKY_BOX_RESULT_PANEL = 151,
	CHARACTER_BIG_PANEL = 152,
	DIALOGUE_PANEL = 153,
	GUILD_DUNGEON_RANK_PANEL = 154,
	BINGO_PANEL = 155,
	BINGO_CLEAR_RESULT_PANEL = 156,
	BINGO_REWARD_PANEL = 157,
	SPLASH_LOGO_PANEL = 158,
	GOOGLE_LOGO_PANEL = 159,
	AUTO_PLAY_PANEL = 160,
	RECOMMEND_CHARACTER_PANEL = 161,
	STAGE_CLEAR_TEAM_PANEL = 162,
	LUCKYBOX_CHARACTER_HELP_POPUP_PANEL = 163,
	CHARACTER_CHANGE_PANEL = 164,
	SPIRIT_SANCTUM_MAP_PANEL = 165,
	SPIRIT_SANCTUM_READY_PANEL = 166,
	SOULSTONE_SUCTION_PANEL = 167,
	SPIRIT_ADMIN_PANEL = 168,
	SPIRIT_DIRECTION_PANEL = 169,
	MULTI_PVP_PANEL = 170,
	MULTI_PVP_BATTLE_LIST_PANEL = 171,
	MULTI_PVP_READY_PANEL = 172,
	MULTI_PVP_VIEW_PANEL = 173,
	MAIN_CAMERA_RENDER_TARGET_PANEL = 174,
	BLUR_PANEL = 175,
}
