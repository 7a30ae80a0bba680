/// <summary>
/// Element of a character, monster or skill (the Attribute column of the tables). The number is
/// the n of the icon_Attridute_small_0n icons, of the dungeon IDs 10n1 and of the bit 1 &lt;&lt; (n - 1).
/// </summary>
public enum ATTRIBUTE {
	NONE = 0,
	FIRE = 1,
	AQUA = 2,
	EARTH = 3,
	WIND = 4,
	LIGHT = 5,
	DARK = 6,
	ALLTYPE = 7,
}

public enum ATTRIBUTE_RELATION {
	NORMAL = 0,
	UP = 1,
	DOWN = 2,
}

/// <summary>
/// Char_List.Position: 3 front, 2 middle, 1 rear; ALL (0) is the unfiltered tab.
/// </summary>
public enum CHARACTER_POSITION {
	ALL = 0,
	FIRST = 3,
	SECOND = 2,
	THIRD = 1,
}

/// <summary>
/// The multi-PVP team slots, 1 to 3 (FOURTH is the bound past the last).
/// </summary>
public enum CharactersPositionType {
	FIREST = 1,
	SECOND,
	THIRD,
	FOURTH,
}

/// <summary>
/// Char_List.Hero: 1 is a hero, 2 a fellow.
/// </summary>
public enum CHARACTER_TYPE {
	HERO = 1,
	FELLOW = 2,
	MONSTER = 3,
	BOSS_MONSTER = 4,
}

/// <summary>
/// Bit flags kept in LDPawnStatInfo.CurrentCondition.
/// </summary>
public enum CONDITION_TYPE {
	CONDITION_SILENCE = 1,
	CONDITION_CONFUSION = 2,
	CONDITION_BLIND = 4,
	CONDITION_IMMORTAL = 8,
	CONDITION_DAMAGE_IMMUNE = 16,
	CONDITION_ATTRIBUTE_WEAKEN = 32,
}

public enum EVENT_STATE {
	NONE = 0,
	READY = 1,
	ING = 2,
	COMPLETE = 3,
	REWARD = 4,
	END = 5,
}

public enum FRIEND_CP_STATE {
	NONE = 0,
	SEND = 1,
	RECEIVE = 2,
	SEND_AND_RECEIVE = 3,
}

/// <summary>
/// Dungeon mode: DungeonInfo.Type, GamedataManager's dungeon mode and the mode sent with a game
/// start. A skip sends the negative of its mode.
/// </summary>
public struct GAME_MODE {
	/// <summary>
	/// A stage played without the dungeon flow (test play) has no mode set.
	/// </summary>
	public const int TEST_PLAY = 0;
	public const int NORMAL = 1;
	public const int TOWER = 1001;
	public const int IMMORTAL = 1101;
	public const int TUTORIAL = 1201;
	/// <summary>
	/// The guided intro (IntroGame: its guide steps end it) whose monsters LinkGroup holds at the friend monster's
	/// health; no dungeon has it. The prologue (TUTORIAL) runs IntroGameNew, which ends when its links' monsters fall.
	/// </summary>
	public const int GUIDED_INTRO = 1202;
	public const int FRIEND_BOSS = 1401;
	public const int PVP = 1701;
	public const int MULTI_PVP = 1901;
	public const int GUILD_DUNGEON = 2001;
	public const int WEEKLY = 3001;
	public const int ST_DUNGEON = 3101;
	public const int SPIRIT_SANCTUM = 4001;

	public const int NORMAL_SKIP = -NORMAL;
	public const int TOWER_SKIP = -TOWER;
	public const int GUILD_DUNGEON_SKIP = -GUILD_DUNGEON;
	public const int WEEKLY_SKIP = -WEEKLY;
	public const int ST_DUNGEON_SKIP = -ST_DUNGEON;
}

/// <summary>
/// Asset currency codes (Asset.currency, Goods.Currency, Currency_UI_n).
/// </summary>
public struct CURRENCY_TYPE {
	public const int GOLD = 1;
	public const int DIA = 2;
	public const int CP = 3;
	public const int REAL_CASH = 4;
	public const int ITEM = 5;
	public const int FREE_DIA = 6;
	public const int ENERGY = 8;
	public const int SOUL_STONE = 9;
	public const int TRAINING_TICKET = 12;
	public const int SPIRIT = 13;
	public const int JEWEL = 14;
	public const int EXP = 16;
	public const int SKIP_TICKET = 17;
	public const int PVP_TICKET = 18;
	public const int PVP_COIN = 19;
	public const int CHARACTER = 21;
	public const int CHARACTER_PICK_TICKET = 23;
	public const int CHARACTER_CHOICE_TICKET = 24;
	public const int BINGO_COIN = 28;
	public const int JEWEL_GACHA_TICKET = 29;
	public const int JEWEL_CHOICE_TICKET = 30;
	public const int MULTI_PVP_TICKET = 31;
	public const int MULTI_PVP_COIN = 32;
	public const int SPIRIT_GACHA_TICKET = 34;
	public const int SPIRIT_CHOICE_TICKET = 35;
}

/// <summary>
/// Goods.Category / ShopCategory.Category_Type; the VIP info of a purchase is kept under the same
/// number. Numbers the code also writes as literals (2, 4, 5, 9, 17, 24, 25, 27, 59) keep their
/// meaning; the others take numbers no literal uses.
/// </summary>
public struct GOODS_CATEGORY {
	public const int DIA = 1;
	public const int PERIOD_DIA = 2;
	public const int MONTHLY = 3;
	public const int GIFT = 4;
	public const int GOLD = 5;
	public const int DIA_PIECE = 7;
	public const int STUFF = 8;
	public const int TIME_DIA = 9;
	public const int ELEMENT_SLOT = 10;
	public const int NORMAL_SHOP = 12;
	public const int CLAN_SHOP = 13;
	public const int PVP_SHOP = 14;
	public const int HIDDEN_SHOP = 15;
	public const int HEART_SHOP = 16;
	public const int TRAINING_TICKET = 17;
	public const int DARK_SHOP = 18;
	public const int MULTI_PVP_SHOP = 20;
	public const int NORMAL_SHOP_RENEW = 21;
	public const int CLAN_SHOP_RENEW = 22;
	public const int PVP_SHOP_RENEW = 23;
	public const int PVP_TICKET = 24;
	public const int RESOURCE = 25;
	public const int JEWEL_INVENTORY_ADD = 27;
	public const int HEART_SHOP_RENEW = 28;
	public const int MULTI_PVP_SHOP_RENEW = 29;
	public const int CHARACTER_SLOT = 32;
	public const int ENCHANT_SLOT = 33;
	public const int SKIP_TICKET = 34;
	public const int TOWER_RETRY = 35;
	public const int SPECIAL_ENTER = 36;
	public const int IMMORTAL_STEP = 37;
	public const int FRIEND_BOSS_ENTER = 38;
	public const int FRIEND_BOSS_ENTER_FREE = 39;
	public const int FRIEND_BOSS_REJOIN = 40;
	public const int WEEKLY_REJOIN = 47;
	public const int SANCTUM_TICKET = 48;
	public const int BUY_LEVEL_5X = 49;
	public const int BUY_LEVEL_10X = 50;
	public const int FREE_DIA = 54;
	public const int SLOT = 56;
	public const int TRAINING_SLOT = 57;
	public const int IMMORTAL_RESTART = 58;
	public const int MULTI_PVP_TICKET = 59;
	public const int LUCKY_GOLD = 60;
	public const int LUCKY_GOLD_10 = 61;
	public const int LUCKY_DIA = 62;
	public const int LUCKY_DIA_10 = 63;
	public const int SPECIAL_004 = 64;
	public const int SPECIAL_009 = 65;
	public const int SPECIAL_015 = 66;
	public const int SPECIAL_020 = 67;
	public const int VIP_SHIP = 68;
}

/// <summary>
/// Shop panel tab groups (ShopCategory.Category_Group, the tab object's name); 1, 7 and 20 are the
/// gem, consumable and resource tabs of Util.GetCategoryGroupIconName.
/// </summary>
public struct SHOP_CATEGORY_GROUP {
	public const int DIA = 1;
	public const int NORMAL = 2;
	public const int CLAN = 3;
	public const int PVP = 4;
	public const int HIDDEN = 5;
	public const int HEART = 6;
	public const int STUFF = 7;
	public const int DARK = 11;
	public const int MULTI_PVP = 12;
	public const int RESOURCE = 20;
	public const int ELEMENT_SLOT = 21;
	public const int CHARACTER_SLOT = 22;
	public const int ENCHANT_SLOT = 23;
}

/// <summary>
/// Char_List category a stage advice is worked out for: 1 attacker, 2 defender.
/// </summary>
public struct CHARACTER_CATEGORY {
	public const int DAMAGE = 1;
	public const int TANKER = 2;
}

/// <summary>
/// GetGameEndState: 0 while the game runs, the state given to GameEndReq afterwards.
/// BEFORE_PURCHASE_PUSH sends the player back to the main panel.
/// </summary>
public struct GameEndState {
	public const int BEFORE_PURCHASE_PUSH = 2;
}

/// <summary>
/// The success field of a game end answer.
/// </summary>
public struct WIN_OR_LOSE {
	public const int LOSE = 0;
	public const int WIN = 1;
}

/// <summary>
/// Where a reward comes from (second argument of SetGameRewardInfo); 0 is an ordinary reward.
/// </summary>
public struct REWARD_SOURCE {
	public const int VIP_PERIOD = 1;
	public const int FUNDOPEN = 2;
	public const int EVENT = 4;
}

/// <summary>
/// How a reward is shown (fourth argument of SetGameRewardInfo); 0 is the plain reward panel.
/// </summary>
public struct SHOWMODE {
	public const int SHOWMODE_SHOP = 1;
	public const int SHOWMODE_SALE = 3;
}

/// <summary>
/// Help popup kinds of UIManager.ShowHelpPopup.
/// </summary>
public struct HELP_BASECODE {
	public const int ENCHANT = 22;
	public const int ABILITY = 26;
}

public enum UI_PANEL_STATE {
	SHOW = 0,
	HIDE = 1,
}

/// <summary>
/// FastSaleShop.Category.
/// </summary>
public struct FAST_SALESHOP {
	public const int BINGO = 1;
}

/// <summary>
/// StoreService.Type: 0 is the achievement list, 1 stage clear, 2 account level.
/// </summary>
public struct STORE_SERVICE_TYPE {
	public const int ACHIEVEMENT = 0;
}

/// <summary>
/// StoreService.StoreType: only released rows are used.
/// </summary>
public struct StoreServiceShowType {
	public const int Release = 1;
}

/// <summary>
/// Achievement tabs (NONE counts every tab) and the StoreService sub types of the platform
/// achievements.
/// </summary>
public enum ACHIEVEMENT_TYPE {
	NONE = 0,
	DUNGEON = 1,
	BATTLE = 2,
	GROW = 3,
	RECORD = 4,
	MISSION = 5,
	ONE_TIME_SUPPORT_S = 6,
	ATTEMPTS_S = 7,
}

public enum GOOGLE_ACHIEVEMENT_TYPE {
	NORMAL = 0,
}

/// <summary>
/// Action code in the first column of a friend transfer row.
/// </summary>
public enum Friend_Transfer_Type {
	ADD = 1,
	UPT = 2,
	BASE = 3,
	RECV_CP = 4,
	DEL = 5,
}

/// <summary>
/// BuffIFF of the stat buffs that RemoveAffector takes off.
/// </summary>
public struct AFFECTOR_ID {
	public const int AFFECTOR_EVASION = 1;
}

public class TargetProperty {
	/// <summary>
	/// Target index of an instance effect; OWNER (0) keeps the skill's own targets.
	/// </summary>
	public enum Target {
		OWNER = 0,
	}
}

/// <summary>
/// Multi PVP limits: three teams of five, two active skills each.
/// </summary>
public class PVPCommon {
	public enum Values {
		MultiPVPMinListCount = 0,
		ActiveSkillCount = 2,
		TeamCount = 3,
		SlotCount = 5,
	}
}


public partial class Util
{
	/// <summary>
	/// Mail category: 1 is a letter, 2 a gift (MailManager.NewMailCount).
	/// </summary>
	public enum MAIL_TYPE
	{
		NORMAL = 1,
		ADMIN = 2,
		EVENT = 3,
		DM = 4,
	}

	/// <summary>
	/// Mail state: reading a letter sets 2.
	/// </summary>
	public enum MAIL_STATE
	{
		NEW = 1,
		READED = 2,
	}

	/// <summary>
	/// Argument kind of an event mail: a value as it is, or a UI code to look up.
	/// </summary>
	public enum PARAMETER_TYPE
	{
		ID = 1,
		STR = 2,
	}
}

namespace LD
{
	/// <summary>
	/// Asset kind of a heart-beat notice (EFHeartBeat.Notify.currency): 21 a hero (ChatManager's notices), 13 a spirit.
	/// </summary>
	public enum eNotifyCurrency
	{
		NTY_PLACE = 21,
		NTY_TICKET = 13,
	}

	/// <summary>
	/// Where a noticed item came from (EFHeartBeat.Notify.placeType); 0 is a plain gacha.
	/// </summary>
	public enum eNotifyTarget
	{
		GACHA_ITEM = 1,
		GACHA_SOUL = 2,
		EVENT_ITEM = 3,
		PVP_RAID = 4,
		STAGE = 5,
	}

	/// <summary>
	/// bFlag of a user search answer.
	/// </summary>
	public enum FriendBFlag
	{
		Not_In_DB = 0,
	}
}
