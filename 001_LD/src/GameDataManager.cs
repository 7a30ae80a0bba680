/*
 * Holds the client's per-session gameplay state inside one GameData object, which Init creates and
 * Clear drops. That state covers the dungeon and stage chosen for each dungeon type, play timers,
 * per-battle damage and heal tallies, and the end-of-battle reports for clan and friend bosses.
 * Selections come in through SetSelectDungeonData and SetSelectStageData. Both record the latest
 * pick in LastSelectDungeonData and copy it into a per-type slot, and later methods (skill
 * preference keys, time limits) read the dungeon type back from that latest pick, so a dungeon,
 * and for some modes a stage, must be selected before them. Party, skill and last-entered-stage
 * choices are saved in PlayerPrefs under keys that begin with the account UID; readers check saved
 * values against the tables and delete or rewrite stale ones. GameReady resets the per-battle data
 * before a run, while account level checks and the sanctum list go to the server and finish in
 * callbacks that update NetdataManager and the UI.
 */
using UnityEngine;
using System.Collections.Generic;
using System;


public class GameDataManager
{
	/// <summary>
	/// Dungeon type codes compared against DungeonInfo.Type; each one picks its own pair of dungeon
	/// and stage slots in GameData. A type not listed here is ignored by the setters and mapped to
	/// the normal slots by the getters.
	/// </summary>
	private const int DUNGEON_TYPE_NORMAL = 1;
	private const int DUNGEON_TYPE_TOWER = 1001;
	private const int DUNGEON_TYPE_CLAN = 2001;
	private const int DUNGEON_TYPE_IMMORTAL = 1101;
	private const int DUNGEON_TYPE_PVP = 1701;
	private const int DUNGEON_TYPE_REALTIMEPVP = 1901;
	private const int DUNGEON_TYPE_SANCTUM = 4001;
	private const int DUNGEON_TYPE_RAID = 1401;
	private const int DUNGEON_TYPE_HEROESBATTLE = 3101;
	private const int DUNGEON_TYPE_WEEKLY = 3001;

	/// <summary>
	/// Shop category groups opened by Util.ShowShop_CategoryGroup when the player presses the left
	/// button of the shop-open popup outside the game state.
	/// </summary>
	private const int SHOP_TYPE_HIDDEN = 10;
	private const int SHOP_TYPE_DARK = 24;

	/// <summary>
	/// Upper bound on active skills kept per character; when fewer are found, the saved string is
	/// padded with a trailing "0" for the empty slot.
	/// </summary>
	private const int ACTIVE_SKILL_COUNT = 2;

	/// <summary>
	/// Asset bundle names gathered for the current run; the Add methods keep each name at most
	/// once, and GameReady empties all three lists.
	/// </summary>
	public List<string> CharacterBundleList = new List<string>();
	public List<string> EffectBundleList = new List<string>();
	public List<string> SceneBundleList = new List<string>();

	/// <summary>
	/// Backing store for every accessor below; it is null until Init and again after Clear, and any
	/// accessor that dereferences it throws NullReferenceException in that window.
	/// </summary>
	private GameData gameData = null;

	// 히든 상점 오픈 여부
	private bool isHiddenShopOpen = false;
	/// <summary>
	/// Set to true by SawHiddenShopOpenMessage once the popup has been requested; no code in this
	/// class sets it back to false.
	/// </summary>
	public bool isAbleGetHiddenGoodsList = false;
	// 암흑 상점 오픈 여부
	private bool isDarkShopOpen = false;
	/// <summary>
	/// Set to true by SawDarkShopOpenMessage in the same way as the hidden-shop flag, and never
	/// reset here.
	/// </summary>
	public bool isAbleGetDarkGoodsList = false;

	// 계정 렙업 여부
	private bool isAccLevelUp = false;

	/// <summary>
	/// When true, the next lobby check (in CheckAccLevelUp or in the level-check callback when
	/// bFlag is not 1) runs once and clears it.
	/// </summary>
	public bool IsStateEnterCheck = false;

	/// <summary>
	/// Session gate for IsSkillAutoActive: while false, the saved auto-skill preference is ignored
	/// and false is returned.
	/// </summary>
	private bool bAutoSkillUse = false;

	// 성소 리스트용 callback
	System.Action SpiritSanctumListAckCallback = null;

	/// <summary>
	/// Replaces any existing GameData, so every selection, timer and tally kept so far is
	/// discarded.
	/// </summary>
	public void Init()
	{
		gameData = new GameData();
	}
	
	public void Clear()
	{
		// After this, every accessor that touches gameData throws until Init runs again.
		gameData = null;
	}

	public GameData GetGameData()
	{
		return gameData;
	}

	/// <summary>
	/// The stored mode is what GetLeftPlayTimeSecond, SetDragonDamage and SetFriendBossDamage
	/// compare against the raid and clan codes.
	/// </summary>
	public void SetDungeonMode(int type)
	{
		gameData.dungeonMode = type;
	}

	public int GetDungeonMode()
	{
		return gameData.dungeonMode;
	}

	public void ClearSelectDungeonData() {
		// Clears only the last-selected pointer; the per-type slot filled by SetSelectDungeonData
		// keeps its value.
		gameData.LastSelectDungeonData.DungeonData = null;
	}

	public void ClearSelectStageData() {
		gameData.LastSelectDungeonData.StageData = null;
	}

	/// <summary>
	/// Records data as the last selection first and only then routes it by Type, so an unrecognised
	/// type still becomes the last selection while no per-type slot changes.
	/// </summary>
	public void SetSelectDungeonData(RowDataContainer.DungeonInfo.DataSegment data)
	{
		gameData.LastSelectDungeonData.DungeonData = data;

		switch(data.Type)
		{
		case DUNGEON_TYPE_NORMAL:
			gameData.SelectDungeonData = data;
			break;
		case DUNGEON_TYPE_TOWER:
			gameData.SelectTowerDungeonData = data;
			break;
		case DUNGEON_TYPE_CLAN:
			gameData.SelectGuildDungeonData = data;
			break;
		case DUNGEON_TYPE_IMMORTAL:
			gameData.SelectImmortalDungeonData = data;
			break;
		case DUNGEON_TYPE_PVP:
			gameData.SelectPVPDungeonData = data;
			break;
		case DUNGEON_TYPE_REALTIMEPVP:
			gameData.SelectMultiPVPDungeonData = data;
			break;
		case DUNGEON_TYPE_SANCTUM:
			gameData.SelectSpiritSanctumDungeonData = data;
			break;
		case DUNGEON_TYPE_RAID:
			gameData.SelectFriendBossDungeonData = data;
			break;
		case DUNGEON_TYPE_HEROESBATTLE:
			gameData.SelectHeroesBattleDungeonData = data;
			break;
		case DUNGEON_TYPE_WEEKLY:
			gameData.SelectWeeklyDungeonData = data;
			break;
		}
	}

	/// <summary>
	/// Reads back the per-type slot; an unknown type returns the normal dungeon slot rather than
	/// null, so callers cannot tell an unknown type from a normal one.
	/// </summary>
	public RowDataContainer.DungeonInfo.DataSegment GetSelectDungeonData(int dungeonType)
	{
		switch(dungeonType)
		{
		case DUNGEON_TYPE_NORMAL:
			return gameData.SelectDungeonData;
		case DUNGEON_TYPE_TOWER:
			return gameData.SelectTowerDungeonData;
		case DUNGEON_TYPE_CLAN:
			return gameData.SelectGuildDungeonData;
		case DUNGEON_TYPE_IMMORTAL:
			return gameData.SelectImmortalDungeonData;
		case DUNGEON_TYPE_PVP:
			return gameData.SelectPVPDungeonData;
		case DUNGEON_TYPE_REALTIMEPVP:
			return gameData.SelectMultiPVPDungeonData;
		case DUNGEON_TYPE_SANCTUM:
			return gameData.SelectSpiritSanctumDungeonData;
		case DUNGEON_TYPE_RAID:
			return gameData.SelectFriendBossDungeonData;
		case DUNGEON_TYPE_HEROESBATTLE:
			return gameData.SelectHeroesBattleDungeonData;
		case DUNGEON_TYPE_WEEKLY:
			return gameData.SelectWeeklyDungeonData;
		default:
			return gameData.SelectDungeonData;
		}
	}

	/// <summary>
	/// A stage row holds no type of its own, so its dungeon is looked up by DungeonID to choose the
	/// slot; the last-selected stage is set before that lookup.
	/// </summary>
	public void SetSelectStageData( RowDataContainer.StageInfo.DataSegment stageData)
	{
		gameData.LastSelectDungeonData.StageData = stageData;
		RowDataContainer.DungeonInfo.DataSegment mstDungeonData = TableManager.GetDungeonInfoByDungeonID(stageData.DungeonID);
		
		switch(mstDungeonData.Type)
		{
		case DUNGEON_TYPE_NORMAL:
			gameData.SelectStageData = stageData;
			break;
		case DUNGEON_TYPE_TOWER:
			gameData.SelectTowerStageData = stageData;
			break;
		case DUNGEON_TYPE_CLAN:
			gameData.SelectGuildStageData = stageData;
			break;
		case DUNGEON_TYPE_IMMORTAL:
			gameData.SelectImmortalStageData = stageData;
			break;
		case DUNGEON_TYPE_PVP:
			gameData.SelectPVPStageData = stageData;
			break;
		case DUNGEON_TYPE_REALTIMEPVP:
			gameData.SelectMultiPVPStageData = stageData;
			break;
		case DUNGEON_TYPE_SANCTUM:
			gameData.SelectSpiritSanctumStageData = stageData;
			break;
		case DUNGEON_TYPE_RAID:
			gameData.SelectFriendBossStageData = stageData;
			break;
		case DUNGEON_TYPE_HEROESBATTLE:
			gameData.SelectHeroesBattleStageData = stageData;
			break;
		case DUNGEON_TYPE_WEEKLY:
			gameData.SelectWeeklyStageData = stageData;
			break;
		}
	}

	/// <summary>
	/// Mirror of SetSelectStageData; like GetSelectDungeonData, any unknown type falls back to the
	/// normal stage slot.
	/// </summary>
	public RowDataContainer.StageInfo.DataSegment GetSelectStage(int dungeonType)
	{
		switch(dungeonType)
		{
		case DUNGEON_TYPE_NORMAL:
			return gameData.SelectStageData;
		case DUNGEON_TYPE_TOWER:
			return gameData.SelectTowerStageData;
		case DUNGEON_TYPE_CLAN:
			return gameData.SelectGuildStageData;
		case DUNGEON_TYPE_IMMORTAL:
			return gameData.SelectImmortalStageData;
		case DUNGEON_TYPE_PVP:
			return gameData.SelectPVPStageData;
		case DUNGEON_TYPE_REALTIMEPVP:
			return gameData.SelectMultiPVPStageData;
		case DUNGEON_TYPE_SANCTUM:
			return gameData.SelectSpiritSanctumStageData;
		case DUNGEON_TYPE_RAID:
			return gameData.SelectFriendBossStageData;
		case DUNGEON_TYPE_HEROESBATTLE:
			return gameData.SelectHeroesBattleStageData;
		case DUNGEON_TYPE_WEEKLY:
			return gameData.SelectWeeklyStageData;
		default:
			return gameData.SelectStageData;
		}
	}

	public LastDungeonData GetLastSelectDungeonStageData()
	{
		return gameData.LastSelectDungeonData;
	}


	/// <summary>
	/// Plain storage; nothing in this class reads it besides the getter below.
	/// </summary>
	public void SetSelectTowerAttribute(int attribute)
	{
		gameData.SelectTowerAttribute = attribute;
	}

	public int GetSelectTowerAttribute()
	{
		return gameData.SelectTowerAttribute;
	}


	/// <summary>
	/// Saved per account: with UID 123 the key is "123LastEnterNormalStage", so different accounts
	/// on one device keep separate values.
	/// </summary>
	public void SetLastEnterNormalStageID(string stageID)
	{
		PlayerPrefs.SetString(Singleton<GameManager>.instance.NetdataManager.GetAccountUID().ToString() + "LastEnterNormalStage" ,stageID);
	}

	/// <summary>
	/// Returns the saved stage only while it is still valid; otherwise it returns the first stage
	/// of the first normal dungeon. A missing key reads as "" and goes straight to that fallback,
	/// and a saved value that is not numeric makes long.Parse throw.
	/// </summary>
	public string GetLastEnterNormalStageID()
	{
		string strStageID = PlayerPrefs.GetString(Singleton<GameManager>.instance.NetdataManager.GetAccountUID().ToString() + "LastEnterNormalStage");

		if(strStageID != string.Empty)
		{
			RowDataContainer.StageInfo.DataSegment selectData = TableManager.GetStageInfoByStageID(long.Parse(strStageID));
			
			// Short-circuit order matters: the dungeon's Type is read only after the lookup has
			// been checked for null, and any failed test deletes the saved key before the
			// fallback.
			if(Util.EnterAbleStageCheck(selectData) == false
			   || TableManager.GetDungeonInfoByDungeonID(selectData.DungeonID) == null
			   || TableManager.GetDungeonInfoByDungeonID(selectData.DungeonID).Type != DUNGEON_TYPE_NORMAL)
			{
				PlayerPrefs.DeleteKey(Singleton<GameManager>.instance.NetdataManager.GetAccountUID().ToString() + "LastEnterNormalStage");
			}
			else
			{
				// Reads the same key again, so the value returned equals strStageID.
				return PlayerPrefs.GetString(Singleton<GameManager>.instance.NetdataManager.GetAccountUID().ToString() + "LastEnterNormalStage");
			}
		}

		// Fallback takes element 0 of both table results, so at least one normal dungeon with at
		// least one stage must exist or the indexing throws.
		RowDataContainer.DungeonInfo.DataSegment firstDungeonData = TableManager.GetDungeonInfoByType(DUNGEON_TYPE_NORMAL)[0];
		RowDataContainer.StageInfo.DataSegment firstStageData = TableManager.GetStageInfoByDungeonID(firstDungeonData.DungeonID)[0];
		return firstStageData.StageID.ToString();
	}

	/// <summary>
	/// Tower progress is saved per dungeon: UID 123 and dungeonID "1005" give the key
	/// "123LastEnterTowerDungeon1005".
	/// </summary>
	public void SetLastEnterTowerStageID(string dungeonID, string StageID)
	{
		PlayerPrefs.SetString(Singleton<GameManager>.instance.NetdataManager.GetAccountUID().ToString() + "LastEnterTowerDungeon" + dungeonID ,StageID);
	}
	
	/// <summary>
	/// Unlike the normal-stage version, only Util.EnterAbleStageCheck is tested. A stale entry is
	/// deleted, and both the stale and the missing cases return the first stage of this tower
	/// dungeon; dungeonID must parse as a long.
	/// </summary>
	public string GetLastEnterTowerStageID(string dungeonID)
	{
		string strStageID = PlayerPrefs.GetString(Singleton<GameManager>.instance.NetdataManager.GetAccountUID().ToString() + "LastEnterTowerDungeon" + dungeonID);
		Debug.Log("stageID: " + strStageID);

		if (strStageID != string.Empty)
		{
			RowDataContainer.StageInfo.DataSegment selectData = TableManager.GetStageInfoByStageID(long.Parse(strStageID));

			if (Util.EnterAbleStageCheck(selectData) == false)
			{
				Debug.Log("delect");
				PlayerPrefs.DeleteKey(Singleton<GameManager>.instance.NetdataManager.GetAccountUID().ToString() + "LastEnterTowerDungeon" + dungeonID);
				RowDataContainer.StageInfo.DataSegment firstStageData = TableManager.GetStageInfoByDungeonID(long.Parse(dungeonID))[0];
				return firstStageData.StageID.ToString();
			}
			else
			{
				return PlayerPrefs.GetString(Singleton<GameManager>.instance.NetdataManager.GetAccountUID().ToString() + "LastEnterTowerDungeon" + dungeonID);
			}
		}

		RowDataContainer.StageInfo.DataSegment firstDungeonData = TableManager.GetStageInfoByDungeonID(long.Parse(dungeonID))[0];
		return firstDungeonData.StageID.ToString();
	}

	/// <summary>
	/// Saves the party as ids joined by commas under the key UID + dungeonID, then replaces the
	/// in-memory list in the same order. For example {101, 205, 307} becomes "101,205,307", and an
	/// empty array saves "".
	/// </summary>
	public void SetSelectCharacterList(int[] SelectCharArray, string dungeonID)
	{
		//PlayerPrefs string으로 저장
		string strSelectCharacter = string.Empty;

		for(int i=0;i<SelectCharArray.Length;i++)
		{
			// A comma follows every element except the last, so the saved string has no trailing
			// comma.
			if((SelectCharArray.Length - 1) != i)
				strSelectCharacter += (SelectCharArray[i].ToString() + ",");
			else
				strSelectCharacter += (SelectCharArray[i].ToString());
		}
		PlayerPrefs.SetString(Singleton<GameManager>.instance.NetdataManager.GetAccountUID().ToString() + dungeonID.ToString() , strSelectCharacter);

		gameData.SelectCharacterGroupList.Clear();
		gameData.SelectCharacterGroupList.AddRange(SelectCharArray);
	}

	/// <summary>
	/// ToArray hands out a copy, so callers cannot change the stored party through the result.
	/// </summary>
	public int[] GetSelectCharacterList()
	{
		return gameData.SelectCharacterGroupList.ToArray();
	}

	/// <summary>
	/// Resolves each id in party order through NetdataManager.GetCharacter; the results are not
	/// filtered, so an id with no character yields a null entry.
	/// </summary>
	public List<LD.Character> GetSelectLDCharacterDATAList()
	{
		List<LD.Character> list = new List<LD.Character>();

		int[] charGIDs = GetSelectCharacterList();

		foreach(int charGID in charGIDs)
			list.Add(Singleton<GameManager>.instance.NetdataManager.GetCharacter(charGID));

		return list;
	}


	/// <summary>
	/// Reads the string saved by SetSelectCharacterList, so index must equal the dungeonID used
	/// when saving. RemoveEmptyEntries turns "" into an empty result and "101,,205" into two
	/// tokens, and int.Parse throws on a non-numeric token. The order of the saved ids is kept.
	/// </summary>
	public string[] GetSaveCharacterListPlayerPrefData(string index)
	{
		string[] strNewList = PlayerPrefs.GetString(Singleton<GameManager>.instance.NetdataManager.GetAccountUID().ToString() + index.ToString()).Split(new string[] { "," }, System.StringSplitOptions.RemoveEmptyEntries);

		List<string> newList = new List<string>();

		foreach(var item in strNewList)
		{
			// A token survives only if the character list table knows it, the player owns that
			// character and its grade is above 0; any other token is dropped silently and the
			// saved string itself is left unchanged.
			if(TableManager.GetChar_ListByCharGroupIndex(int.Parse(item)) != null)
			{
				if(Singleton<GameManager>.instance.NetdataManager.GetCharacter(int.Parse(item)) != null)
				{
					// 혹시 모르는 상황을 대비하기 위해 추가. 무조건 기사에서 배운다면 지우도 될 부분
					if(Singleton<GameManager>.instance.NetdataManager.GetCharacter(int.Parse(item)).grade > 0)
					{
						newList.Add(item);
					}
				}
			}
		}

		return newList.ToArray();
	}

	/// <summary>
	/// Rebuilds the three in-memory skill dictionaries for the ids in charIDList and saves each
	/// character's active skills. Every id must be a key in all three input dictionaries, and a
	/// repeated id makes Dictionary.Add throw. The save key depends on the last selected dungeon,
	/// and for clan, raid and immortal on the last selected stage, so those must be set first.
	/// </summary>
	public void SetSelectCharacterSkillList(List<int> charIDList, Dictionary<int, List<long>> activeSkillDic, Dictionary<int, List<long>> passiveSkillDic, Dictionary<int, long> normalSkillDic)
	{
		gameData.SelectCharacterActiveSkillGroupList.Clear();
		gameData.SelectCharacterPassiveSkillGroupList.Clear();
		gameData.SelectCharacterNormalSkillGroupList.Clear();



		//empty PlayerPrefData helper, 플레이어 프랩에 빈 데이터가 들어왔을 경우 끝부분에 0을 붙여서 값을 채워주는 helper
		foreach(int charGID in charIDList)
		{
			gameData.SelectCharacterActiveSkillGroupList.Add(charGID , activeSkillDic[charGID]);
			gameData.SelectCharacterPassiveSkillGroupList.Add(charGID , passiveSkillDic[charGID]);
			gameData.SelectCharacterNormalSkillGroupList.Add(charGID , normalSkillDic[charGID]);

			string strSkillList = string.Empty;

			// Saved format is each id followed by a comma, plus "0" when fewer than two: [5001]
			// gives "5001,0", [5001, 5002] gives "5001,5002,", and an empty list gives "0"; the
			// reader's RemoveEmptyEntries drops the trailing comma.
			foreach(long skillID in activeSkillDic[charGID])
			{
				strSkillList += (skillID.ToString() + ",");
			}

			if(activeSkillDic[charGID].Count < 2)
			{
				strSkillList += "0";
			}

			// Scope of the saved loadout: immortal, raid and clan use the stage id, so each stage
			// keeps its own; real-time PVP uses the dungeon id plus the selected team index; every
			// other type uses the dungeon id. The same scheme must be rebuilt in
			// GetSaveSkillPlayerPrefData.
			switch(Singleton<GameManager>.instance.GamedataManager.GetLastSelectDungeonStageData().DungeonData.Type)
			{
			case DUNGEON_TYPE_IMMORTAL:
			case DUNGEON_TYPE_RAID:
			case DUNGEON_TYPE_CLAN:
				PlayerPrefs.SetString(Singleton<GameManager>.instance.NetdataManager.GetAccountUID().ToString() + Singleton<GameManager>.instance.GamedataManager.GetLastSelectDungeonStageData().StageData.StageID + charGID.ToString() , strSkillList);
				break;
			
			case DUNGEON_TYPE_REALTIMEPVP:
				PlayerPrefs.SetString(Singleton<GameManager>.instance.NetdataManager.GetAccountUID().ToString() + Singleton<GameManager>.instance.GamedataManager.GetLastSelectDungeonStageData().DungeonData.DungeonID + Singleton<GameManager>.instance.GamedataManager.GetSelectMultiPVPTeamIndex() + charGID.ToString() , strSkillList);
				break;

			default:
				PlayerPrefs.SetString(Singleton<GameManager>.instance.NetdataManager.GetAccountUID().ToString() + Singleton<GameManager>.instance.GamedataManager.GetLastSelectDungeonStageData().DungeonData.DungeonID +  charGID.ToString() , strSkillList);
				break;
			}
		}
	}

	/// <summary>
	/// Gets the select character active skill list.
	/// </summary>
	/// <returns>The select character active skill list.</returns>
	public Dictionary<int, List<long>>GetSelectCharacterActiveSkillList()
	{
		// Returns the live dictionary, so changes made by the caller change GameData directly.
		return gameData.SelectCharacterActiveSkillGroupList;
	}


	/// <summary>
	/// Returns a copy as an array, or null when the character has no entry.
	/// </summary>
	public long[] GetSelectCharacterActiveSkillList(int CharacterGroupIdx)
	{
		if(gameData.SelectCharacterActiveSkillGroupList.ContainsKey(CharacterGroupIdx))
			return gameData.SelectCharacterActiveSkillGroupList[CharacterGroupIdx].ToArray();

		return null;
	}

	/// <summary>
	/// Gets the select character passive skill list.
	/// </summary>
	/// <returns>The select character passive skill list.</returns>
	public Dictionary<int, List<long>> GetSelectCharacterPassiveSkillList()
	{
		return gameData.SelectCharacterPassiveSkillGroupList;
	}

	/// <summary>
	/// Gets the select character passive skill.
	/// </summary>
	/// <returns>The select character passive skill.</returns>
	/// <param name="CharacterGroupIdx">그룹 인덱스가 아닌 독립 인덱스입니다</param>
	public List<long> GetSelectCharacterPassiveSkill(int CharacterGroupIdx)
	{
		// Returns the stored list itself, not a copy, or null when the character has no entry.
		if(gameData.SelectCharacterPassiveSkillGroupList.ContainsKey(CharacterGroupIdx))
			return gameData.SelectCharacterPassiveSkillGroupList[CharacterGroupIdx];

		return null;
	}

	public Dictionary<int, long> GetSelectCharacterNormalSkillList()
	{
		return gameData.SelectCharacterNormalSkillGroupList;
	}

	/// <summary>
	/// Gets the select character normal skill.
	/// </summary>
	/// <returns>The select character normal skill.</returns>
	/// <param name="CharacterGroupIdx">그룹 인덱스가 아닌 독립 인덱스입니다</param>
	public long GetSelectCharacterNormalSkill(int CharacterGroupIdx)
	{
		// 0 is returned both when the character has no entry and when its stored normal skill is
		// 0.
		if(gameData.SelectCharacterNormalSkillGroupList.ContainsKey(CharacterGroupIdx))
			return gameData.SelectCharacterNormalSkillGroupList[CharacterGroupIdx];

		return 0;
	}

	/// <summary>
	/// Loads a character's saved active skills, checks each one, and repairs the saved value when
	/// it is bad. DungeonType -1 means the type of the last selected dungeon; dungeonID is used
	/// only in the real-time PVP case. The clan, raid, immortal and default keys are always built
	/// from the last selected stage or dungeon, whatever is passed in.
	/// </summary>
	public string[] GetSaveSkillPlayerPrefData(int charGID, int DungeonType = -1, long dungeonID = -1)
	{

		string strSkillList = string.Empty;

		if(DungeonType == -1)
			DungeonType = Singleton<GameManager>.instance.GamedataManager.GetLastSelectDungeonStageData().DungeonData.Type;


		switch(DungeonType)
		{
		case DUNGEON_TYPE_IMMORTAL:
		case DUNGEON_TYPE_RAID:
		case DUNGEON_TYPE_CLAN:
			strSkillList = Singleton<GameManager>.instance.NetdataManager.GetAccountUID().ToString() + Singleton<GameManager>.instance.GamedataManager.GetLastSelectDungeonStageData().StageData.StageID.ToString() + charGID.ToString();
			break;

		case DUNGEON_TYPE_REALTIMEPVP:
			if(dungeonID == -1)
				dungeonID = Singleton<GameManager>.instance.GamedataManager.GetLastSelectDungeonStageData().DungeonData.DungeonID;

			strSkillList = Singleton<GameManager>.instance.NetdataManager.GetAccountUID().ToString() + dungeonID.ToString() + Singleton<GameManager>.instance.GamedataManager.GetSelectMultiPVPTeamIndex() + charGID.ToString();
			break;
		default:
			strSkillList = Singleton<GameManager>.instance.NetdataManager.GetAccountUID().ToString() + Singleton<GameManager>.instance.GamedataManager.GetLastSelectDungeonStageData().DungeonData.DungeonID +  charGID.ToString();
			break;
		}
		bool isErrorData = false;
		// Example: the saved "5001,0" splits into ["5001", "0"]; a missing key gives "" and an
		// empty array.
		string[] strNewList = PlayerPrefs.GetString(strSkillList).Split(new string[] { "," }, System.StringSplitOptions.RemoveEmptyEntries);
		List<string> newList = new List<string>();

		// With nothing saved, the checks below are skipped and the method goes straight to
		// rebuilding a default set.
		if(strNewList.Length == 0)
		{
			isErrorData = true;
		}
		long skillID = 0;

		//업데이트로 인해 기획에서 넣어준 소스. 수정이 필요함, 스킬 테이블 데이터 삭제 데이터 삭제
		// 기사의 경우 배우지 못한 스킬이 올수도 있음.
		if(isErrorData == false)
		{
			// The first slot must parse, exist in the skill table and appear among the character's
			// Skill-type skills at or below its grade (skillCheck). Any failure deletes the saved
			// key and switches to the rebuild path.
			if(long.TryParse(strNewList[0], out skillID) == false || TableManager.GetSkillBySkillID(skillID) == null || skillCheck(charGID, skillID, LD.Protocol.Enum.CharSkillTypeInt.Skill) == false)
			{
				PlayerPrefs.DeleteKey(strSkillList);
				isErrorData = true;
			}
		}

		if(isErrorData == false)
			newList.Add(strNewList[0]);
		
		// When the second slot is missing or "0", the result is the first id plus "0", for example
		// ["5001", "0"], and no further checks run.
		if(isErrorData == false && (strNewList.Length < 2 || strNewList[1] == "0"))
		{
			newList.Add("0");

			return newList.ToArray();
		}

		if(isErrorData == false)
		{
			// The second slot gets the same three checks; a failure here also deletes the key,
			// even though the first slot passed.
			if(long.TryParse(strNewList[1], out skillID) == false || TableManager.GetSkillBySkillID(skillID) == null  || skillCheck(charGID, skillID, LD.Protocol.Enum.CharSkillTypeInt.Skill) == false)
			{
				PlayerPrefs.DeleteKey(strSkillList);
				isErrorData = true;
			}
		}
		
		if(isErrorData == false)
			newList.Add(strNewList[1]);

		// Rebuild path: walks the character's skill rows up to its grade and keeps up to
		// ACTIVE_SKILL_COUNT distinct Skill-type rows whose LDSkillProperty reports SKILL_ACTIVE,
		// in table order. The level passed in comes from the character's active map keyed by the
		// skill index string, and is 1 when that key is absent.
		if(isErrorData)
		{
			LD.Character selectedLDCharacter = Singleton<GameManager>.instance.NetdataManager.GetCharacter(charGID);
			RowDataContainer.Char_Skill.DataSegment[] skillList = TableManager.GetCharSkillsByBelowGrade(selectedLDCharacter.charGrp, selectedLDCharacter.grade);

			List<long> activeSkillList = new List<long>();

			for(int i=0;i<skillList.Length;i++)
			{
				if(skillList[i].SkillType == LD.Protocol.Enum.CharSkillTypeInt.Skill)
				{
					LDSkillProperty sp = new LDSkillProperty(skillList[i].skill_index, selectedLDCharacter.active.ContainsKey(skillList[i].skill_index.ToString()) ? selectedLDCharacter.active[skillList[i].skill_index.ToString()].level : 1);
					if(sp.SkillType == SKILL_TYPE.SKILL_ACTIVE)
					{
						if(activeSkillList.Count < ACTIVE_SKILL_COUNT && activeSkillList.Contains(skillList[i].skill_index) == false)
							activeSkillList.Add(skillList[i].skill_index);
					}
				}
			}

			// When at least one skill is found, the result is replaced by the rebuilt ids and
			// saved back; [5001] saves "5001,0" but returns just ["5001"] with no "0". When none
			// is found, nothing is saved and the result keeps whatever passed before the failure:
			// empty if the first slot failed, one id if the second did.
			if(activeSkillList.Count > 0)
			{
				newList.Clear();

				string skillListString = string.Empty;
				foreach(long activeSkill in activeSkillList)
				{
					skillListString += activeSkill.ToString() + ",";
					newList.Add(activeSkill.ToString());
				}

				if(activeSkillList.Count < ACTIVE_SKILL_COUNT)
				{
					skillListString += "0";
				}

				PlayerPrefs.SetString(strSkillList, skillListString);
			}

		}

		return newList.ToArray();
	}


	/// <summary>
	/// Returns true when skillID appears with the given type among the rows from
	/// GetCharSkillsByBelowGrade for the character's group and grade. GetCharacter must find the
	/// character, because its fields are read without a null check.
	/// </summary>
	public bool skillCheck(int charGID, long skillID, int type)
	{
		LD.Character selectedLDCharacter = Singleton<GameManager>.instance.NetdataManager.GetCharacter(charGID);
		RowDataContainer.Char_Skill.DataSegment[] skillList = TableManager.GetCharSkillsByBelowGrade(selectedLDCharacter.charGrp, selectedLDCharacter.grade);
		
		for(int i=0;i<skillList.Length;i++)
		{
			if(type == skillList[i].SkillType && skillList[i].skill_index == skillID)
			{
				return true;
			}
		}
		return false;
	}


	public void SetIsHiddenShopOpen(bool _isHiddenShopOpen)
	{
		isHiddenShopOpen = _isHiddenShopOpen;
	}


	public bool GetHiddenShopOpenStatus()
	{
		return isHiddenShopOpen;
	}

	/// <summary>
	/// Allows the goods list to be fetched and clears the open flag, so the open popup is requested
	/// only once for each time the flag is set.
	/// </summary>
	public void SawHiddenShopOpenMessage()
	{
		isAbleGetHiddenGoodsList = true;
		isHiddenShopOpen = false;
	}

	/// <summary>
	/// Does nothing unless the open flag is set. In the game state the popup uses the caller's
	/// button actions; in any other state the left button opens the hidden-shop category and
	/// "SetCategoryGroupTab" is raised. In both cases the flag is cleared right after the popup is
	/// requested, not when it is closed.
	/// </summary>
	public void CheckHiddenShopOpen(System.Action PopupLeftButtonAction = null, System.Action PopupCancleButtonAction = null)
	{
		if (Singleton<GameManager>.instance.AppStateManager.GetAppState() == AppStateManager.APP_STATE.APP_STATE_GAME)
		{
			if (isHiddenShopOpen)
			{
				Singleton<GameManager>.instance.PopupManager.ShowMessageByCode("Secret_Shop_Open", null, PopupLeftButtonAction, PopupCancleButtonAction, true);
				SawHiddenShopOpenMessage();
			}
		}			
		else
		{
			if (isHiddenShopOpen)
			{
                Singleton<GameManager>.instance.PopupManager.ShowMessageByCode("Secret_Shop_Open", null, () => 
                {
                    Util.ShowShop_CategoryGroup(SHOP_TYPE_HIDDEN);
                }, 
                null, true);

				SawHiddenShopOpenMessage();

				EventListener.TriggerEvent("SetCategoryGroupTab");
			}
		}
	}


	public void SetIsDakShopOpen(bool _isDarkShopOpen)
	{
		isDarkShopOpen = _isDarkShopOpen;
	}
	
	
	public bool GetDarkShopOpenStatus()
	{
		return isDarkShopOpen;
	}
	
	public void SawDarkShopOpenMessage()
	{
		isAbleGetDarkGoodsList = true;
		isDarkShopOpen = false;
	}
	
	/// <summary>
	/// Same flow as CheckHiddenShopOpen, using the dark-shop message code and category group.
	/// </summary>
	public void CheckDarkShopOpen(System.Action PopupLeftButtonAction = null, System.Action PopupCancleButtonAction = null)
	{
		if (Singleton<GameManager>.instance.AppStateManager.GetAppState() == AppStateManager.APP_STATE.APP_STATE_GAME)
		{
			if (isDarkShopOpen)
			{
				Singleton<GameManager>.instance.PopupManager.ShowMessageByCode("Dark_Shop_Open", null, PopupLeftButtonAction, PopupCancleButtonAction, true);
				SawDarkShopOpenMessage();
			}
		}			
		else
		{
			if (isDarkShopOpen)
			{
                Singleton<GameManager>.instance.PopupManager.ShowMessageByCode("Dark_Shop_Open", null, () => 
                {
                    Util.ShowShop_CategoryGroup(SHOP_TYPE_DARK);
                }, 
                null, true);

				SawDarkShopOpenMessage();
				EventListener.TriggerEvent("SetCategoryGroupTab");
			}
		}
	}


	/// <summary>
	/// Only sets the level-up flag, which stays set until CheckAccLevelUp consumes it, so calls
	/// made while it is pending return at once. For example, if the table maps 950 exp to level 4
	/// and 1020 to level 5, UpdateAccExp(950, 1020) sets the flag.
	/// </summary>
	public void UpdateAccExp(int beforeExp, int afterExp)
	{
		if (isAccLevelUp == true)
			return;

		RowDataContainer.Account_Level.DataSegment beforeLevel = TableManager.GetAccountLevelExp(beforeExp);
		RowDataContainer.Account_Level.DataSegment afterLevel = TableManager.GetAccountLevelExp(afterExp);

		if (beforeLevel.Level < afterLevel.Level)
		{
			isAccLevelUp = true;
		}
	}


	/// <summary>
	/// A pending flag is cleared and a server level check is sent. Without the flag, a check is
	/// still sent when the experience percent is 100 or more. Otherwise the pending lobby check
	/// runs here; on the server paths that work moves to the callback.
	/// </summary>
	public void CheckAccLevelUp()
	{
		if (isAccLevelUp == true)
		{
			isAccLevelUp = false;

			LD.EFAccountLvlCheck.Req req = new LD.EFAccountLvlCheck.Req();
			req.SetCallBack(EFAccountLvlCheckCallback);
			Singleton<GameManager>.instance.NetworkManager.Send(NetworkManager.HTTPServerType.ServerType_Game, req);
		}
		else if (Singleton<GameManager>.instance.NetdataManager.GetAccExpPercent() >= 100)
		{
			LD.EFAccountLvlCheck.Req req = new LD.EFAccountLvlCheck.Req();
			req.SetCallBack(EFAccountLvlCheckCallback);
			Singleton<GameManager>.instance.NetworkManager.Send(NetworkManager.HTTPServerType.ServerType_Game, req);
		}
		else
		{
			if (IsStateEnterCheck == true)
			{
				IsStateEnterCheck = false;

				// If the main panel exists, its CheckStart runs; otherwise the lobby tutorial is
				// checked only when CheckMainQuest returns false.
				if (Singleton<GameManager>.instance.UIManager.GetPanel(UI_PANEL.MAIN_PANEL) != null)
				{
					Singleton<GameManager>.instance.UIManager.GetPanel(UI_PANEL.MAIN_PANEL).GetComponent<MainPanel>().CheckStart();
				}
				else
				{
					if(Singleton<GameManager>.instance.QuestManager.CheckMainQuest() == false)
						Singleton<GameManager>.instance.TutorialManager.CheckTutorial(TutorialCheckType.CHECK_LOBBY,0);
				}
			}
		}
	}

	/// <summary>
	/// bFlag 1 means a confirmed level-up: level and exp are synced, analytics events are sent, the
	/// level-up popup opens, and the survey and achievement steps follow. Any other value only
	/// syncs level and exp and runs the pending lobby check. On the level-up path IsStateEnterCheck
	/// is left as it is.
	/// </summary>
	private void EFAccountLvlCheckCallback(string data)
	{
		LD.EFAccountLvlCheck.Ack ack = NJson.Decode<LD.EFAccountLvlCheck.Ack>(data);

		if (ack.bFlag == 1)
		{
			Singleton<GameManager>.instance.NetdataManager.SetAccLevel(ack.level);
			// Narrows ack.exp to int with an explicit cast; any part beyond the int range is lost.
			Singleton<GameManager>.instance.NetdataManager.SetAccTotalExp((int)ack.exp);

			Kochava.FireEvent("Achieve_level", ack.level.ToString());
			ValuePotionManager.TrackEvent("LEVEL_UP", ack.level);
            
			//레벨업 완료창 팝업 오픈
			Singleton<GameManager>.instance.UIManager.ShowPopupPanel(UI_PANEL.ACCOUNT_LEVELUP_PANEL, ack);


			//계정 레벨업 시 서베이 띄워줌
			//tb_fix_c 에 설정 가능함.
			if (TableManager.GetFixCByParameter("SURVEY_LEVEL").Value <= ack.level)
			{
				// The survey shows at most once per account: the stored int goes from 0 to 1 once
				// the popup opens, and only when the account level has reached the SURVEY_LEVEL
				// parameter.
				if(PlayerPrefs.GetInt(Singleton<GameManager>.instance.NetdataManager.GetAccountUID().ToString() + "Servey", 0) == 0)
				{
					Singleton<GameManager>.instance.UIManager.ShowPopupPanel(UI_PANEL.SERVEY_POPUP_PANEL, null);
					PlayerPrefs.SetInt(Singleton<GameManager>.instance.NetdataManager.GetAccountUID().ToString() + "Servey",1);
				}
			}


			// 플랫폼 로그인 상태이면 GooglePlayGameService 에 업적 전송
			if (Singleton<GameManager>.instance.CurPlatformType == SDK_PLATFORM_TYPE.WELMEZA)
			{
				if (Welmeza.PlayGameService.DradevoPlayGameService.IsAuthenticated())
				{
					// Looks up the store-service row for type 2 at the new level. With GoogleType
					// 1, SubType 0 reports progress 100 and SubType 1 reports 1; the results are
					// only logged.
					RowDataContainer.StoreService.DataSegment temp = TableManager.GetStoreServiceByTypeAndCondition(2, ack.level);
					if (temp != null)
					{
						// 시스템 서브는 100나누기.
						if (temp.SubType == 0 && temp.GoogleType == 1)
						{
							Welmeza.PlayGameService.DradevoPlayGameService.ReportProgress(temp.GID, 100, (success, exception) => 
							{
								if (success)
								{
									Debug.Log("Social.ReportProgress success!");
								}
								else
								{
									Debug.Log("Social.ReportProgress Failed ");
								}
							});
						}
						// 그냥 일반예약
						if (temp.SubType == 1 && temp.GoogleType == 1)
						{
							Welmeza.PlayGameService.DradevoPlayGameService.ReportProgress(temp.GID, 1, (success, exception) => 
							{
								if (success)
								{
									Debug.Log("Social.ReportProgress success!");
								}
								else
								{
									Debug.Log("Social.ReportProgress Failed ");
								}
							});
						}
					}
				}
			}
		}
		else
		{
			Singleton<GameManager>.instance.NetdataManager.SetAccLevel(ack.level);
			Singleton<GameManager>.instance.NetdataManager.SetAccTotalExp((int)ack.exp);

			// 스테이터 체크
			if (IsStateEnterCheck == true)
			{
				IsStateEnterCheck = false;

				if (Singleton<GameManager>.instance.UIManager.GetPanel(UI_PANEL.MAIN_PANEL) != null)
				{
					Singleton<GameManager>.instance.UIManager.GetPanel(UI_PANEL.MAIN_PANEL).GetComponent<MainPanel>().CheckStart();
				}
				else
				{
					if(Singleton<GameManager>.instance.QuestManager.CheckMainQuest() == false)
						Singleton<GameManager>.instance.TutorialManager.CheckTutorial(TutorialCheckType.CHECK_LOBBY,0);
				}
			}
		}
	}

	/// <summary>
	/// Plain storage of the key for the current game; GameReady does not reset it.
	/// </summary>
	public void SetGameKey(long NewKey)
	{
		gameData.GameKey = NewKey;
	}

	public long GetGameKey()
	{
		return gameData.GameKey;
	}

	public void SetPlayTime(float NewPlayTime)
	{
		gameData.PlayTime = NewPlayTime;
	}

	/// <summary>
	/// Time goes into PauseTime while paused and into PlayTime otherwise, and the total always
	/// grows. For example, a 0.016 s frame while paused adds 0.016 to PauseTime and TotalPlayTime
	/// and leaves PlayTime unchanged.
	/// </summary>
	public void AddPlayTime(float fDeltaTime)
	{
		if(gameData.bPause)
		{
			gameData.PauseTime += fDeltaTime;
		}
		else
		{
			gameData.PlayTime += fDeltaTime;
		}

		AddTotalPlayTime(fDeltaTime);
	}


	public float GetPlayTime()
	{
		return gameData.PlayTime;
	}

	/// <summary>
	/// Remaining time is TimeLimit minus whole seconds played: a 180 s limit with PlayTime 59.7
	/// gives 180 − 59 = 121, and the truncation is the -0.9 s margin the note below refers to. In
	/// raid mode the value is capped by the time left until the friend dungeon's ttl, and the
	/// result is never below 0.
	/// </summary>
	public float GetLeftPlayTimeSecond()
	{
		float PaseTime = 0.0f;

		// Only a null LastSelectDungeonData is guarded; its DungeonData is read without a check.
		if(Singleton<GameManager>.instance.GamedataManager.GetLastSelectDungeonStageData() == null)
			return 0.0f;

		PaseTime = Singleton<GameManager>.instance.GamedataManager.GetLastSelectDungeonStageData().DungeonData.TimeLimit;

		// -0.9 초가 되면 시간이 초과한 걸로 본다.
		float LeftTime = PaseTime - (int)Singleton<GameManager>.instance.GamedataManager.GetPlayTime();

		// 친구 보스 체크
		if (GetDungeonMode() == DUNGEON_TYPE_RAID)
		{
			if(Singleton<GameManager>.instance.NetdataManager.GetSelectedFriendDungeonData() != null)
			{
				float Left = 0f;
				// An expired ttl gives 0 seconds; otherwise the seconds until ttl by server time.
				// The smaller of this and the stage time wins.
				if(Singleton<GameManager>.instance.NetdataManager.GetSelectedFriendDungeonData().ttl < Singleton<GameManager>.instance.NetdataManager.GetServerTime())
				{
					Left = 0.0f;
				}
				else
				{
					Left = (float)(Singleton<GameManager>.instance.NetdataManager.GetSelectedFriendDungeonData().ttl - Singleton<GameManager>.instance.NetdataManager.GetServerTime()).TotalSeconds;
				}

				if(Left < LeftTime)
				{
					LeftTime = Left;
				}
			}
		}


		if(LeftTime < 0)
			return 0.0f;

		return LeftTime;
	}

	/// <summary>
	/// True when a dungeon is selected and its TimeLimit is non-zero; 0 means the dungeon has no
	/// time limit.
	/// </summary>
	public bool IsUseAbleTimeOver()
	{
		if(Singleton<GameManager>.instance.GamedataManager.GetLastSelectDungeonStageData() == null)
			return false;

		if(Singleton<GameManager>.instance.GamedataManager.GetLastSelectDungeonStageData().DungeonData.TimeLimit == 0)
			return false;
		
		return true;
	}


	public void SetTotalPlayTime(float NewPlayTime)
	{
		gameData.TotalPlayTime = NewPlayTime;
	}
	
	/// <summary>
	/// Adds fDeltaTime whatever the pause state, so TotalPlayTime counts both paused and unpaused
	/// time.
	/// </summary>
	public void AddTotalPlayTime(float fDeltaTime)
	{
		if(gameData.bPause == true)
		{
			gameData.TotalPlayTime += fDeltaTime;
		}
		else
		{
			gameData.TotalPlayTime += fDeltaTime;
		}
	}

	public float GetTotalPlayTime()
	{
		return gameData.TotalPlayTime;
	}

	public float GetPauseTime()
	{
		return gameData.PauseTime;
	}

	public void SetPause(bool bPause)
	{
		gameData.bPause = bPause;
	}

	public void ClearMonsterInfo()
	{
		gameData.MonsterInfoDic.Clear();
	}

	/// <summary>
	/// Inserts or overwrites, so the last Gid recorded for a link index wins.
	/// </summary>
	public void AddMonsterInfo(long MonsterLinkIndex, int Gid)
	{
		if(!gameData.MonsterInfoDic.ContainsKey(MonsterLinkIndex))
		{
			gameData.MonsterInfoDic.Add(MonsterLinkIndex, Gid);
		}
		else
		{
			gameData.MonsterInfoDic[MonsterLinkIndex] = Gid;
		}
	}

	public Dictionary<long, int> GetMonsterInfoList()
	{
		return gameData.MonsterInfoDic;
	}

	/// <summary>
	/// 몬스터 GID를 찾습니다.
	/// </summary>
	/// <returns>The monster gid.</returns>
	/// <param name="MonsterLinkIndex">Monster link index.</param>
	public int PopMonsterGid(long MonsterLinkIndex)
	{
		// Returns -1 for an unknown link index; the entry stays in the dictionary either way.
		if(gameData.MonsterInfoDic.ContainsKey(MonsterLinkIndex))
		{
			return gameData.MonsterInfoDic[MonsterLinkIndex];
		}

		return -1;
	}

	/// <summary>
	/// Overwrites the three scalar fields and merges the buffs: keys in buff replace their values,
	/// keys absent from buff keep earlier values. GameReady does not reset this data; only a new
	/// GameData does.
	/// </summary>
	public void SetClanMonsterData(long monIdx, long monGid, long health, Dictionary<string, double> buff)
	{
		gameData.clanMonsterData.monIdx = monIdx;
		gameData.clanMonsterData.monGid = monGid;
		gameData.clanMonsterData.health = health;

		foreach(string temp in buff.Keys)
		{
			if(gameData.clanMonsterData.buffs.ContainsKey(temp))
			{
				gameData.clanMonsterData.buffs[temp] = buff[temp];
			}
			else
			{
				gameData.clanMonsterData.buffs.Add(temp, buff[temp]);
			}
		}
	}

	public ClanMonsterData GetClanMonsterData()
	{
		return gameData.clanMonsterData;
	}

	/// <summary>
	/// Same merge as SetClanMonsterData, written to the friend-boss copy.
	/// </summary>
	public void SetFriendMonsterData(long monIdx, long monGid, long health, Dictionary<string, double> buff)
	{
		gameData.friendMonsterData.monIdx = monIdx;
		gameData.friendMonsterData.monGid = monGid;
		gameData.friendMonsterData.health = health;

		foreach(string temp in buff.Keys)
		{
			if(gameData.friendMonsterData.buffs.ContainsKey(temp))
			{
				gameData.friendMonsterData.buffs[temp] = buff[temp];
			}
			else
			{
				gameData.friendMonsterData.buffs.Add(temp, buff[temp]);
			}
		}
	}

	public ClanMonsterData GetFriendMonsterData()
	{
		return gameData.friendMonsterData;
	}

	/// <summary>
	/// The link and its clear buff are set together here, and GameReady resets both (to null and
	/// 0).
	/// </summary>
	public void SetImmortalLink(LD.EFImmortalLinkStart.Ack.Link NewLinkInfo, int ClearBuff)
	{
		gameData.ImmortalLink = NewLinkInfo;
		gameData.ImmortalLinkClearBuff = ClearBuff;
	}

	public LD.EFImmortalLinkStart.Ack.Link GetImmortalLink()
	{
		return gameData.ImmortalLink;
	}

	public int GetImmortalLinkClearBuff()
	{
		return gameData.ImmortalLinkClearBuff;
	}

	public int GetImmortalIndex()
	{
		return gameData.ImmortalIndex;
	}
	/// <summary>
	/// GameReady resets this index to 1, while the attribute index is reset to 0.
	/// </summary>
	public void SetImmortalIndex(int SetIndex)
	{
		gameData.ImmortalIndex = SetIndex;
	}


	public void SetImmortalAttributeIndex(int iAttributeIndex)
	{
		gameData.ImmortalAttributeIndex = iAttributeIndex;
	}

	public int GetImmortalAttributeIndex()
	{
		return gameData.ImmortalAttributeIndex;
	}

	
	/// <summary>
	/// Copies the elements into the stored list; the getter returns a fresh array each time.
	/// </summary>
	public void SetImmortalCharInfos(LD.EFImmortalGameStart.Ack.Character[] NewImmortalCharInfos)
	{
		gameData.ImmortalCharInfos.Clear();
		gameData.ImmortalCharInfos.AddRange(NewImmortalCharInfos);
	}

	public LD.EFImmortalGameStart.Ack.Character[] GetImmortalCharInfos()
	{
		return gameData.ImmortalCharInfos.ToArray();
	}

	public void SetPvpVersusData(LD.Opponent NewVersusData)
	{
		gameData.PVPVersusData = NewVersusData;
	}
	
	public LD.Opponent GetPvpVersusData()
	{
		return gameData.PVPVersusData;
	}

	/// <summary>
	/// The team index is part of the real-time PVP skill save key, so changing it switches which
	/// saved loadout is read.
	/// </summary>
	public void SetSelectMultiPVPTeamIndex(int iMultiTeamIndex)
	{
		gameData.SelectMultiPVPTeamIndex = iMultiTeamIndex;
	}

	public int GetSelectMultiPVPTeamIndex()
	{
		return gameData.SelectMultiPVPTeamIndex;
	}

	public void ClearDeathInfo()
	{
		gameData.DeathInfolist.Clear();
	}

	/// <summary>
	/// Appends one kill record; seqNo holds DeathTime, and records stay in the order they were
	/// added.
	/// </summary>
	public void AddDeathInfo(int DieMonsterGid, int KillerGroupIdx, long KillerLastSkill, long DeathTime)
	{
		LD.GameEnd.Req.Death NewDeath = new LD.GameEnd.Req.Death();
		NewDeath.seqNo = DeathTime;
		NewDeath.charGrp = KillerGroupIdx;
		NewDeath.gid = DieMonsterGid;
		NewDeath.skill = KillerLastSkill;
		gameData.DeathInfolist.Add(NewDeath);
	}

	public List<LD.GameEnd.Req.Death> GetDeathInfoList()
	{
		// Returns a new list (a shallow copy), so adding to or removing from the result does not
		// change the stored records.
		return new List<LD.GameEnd.Req.Death>(gameData.DeathInfolist);
	}

	public void ClearClanEndInfo()
	{
		// A fresh request object per run; GameReady calls this, so tallies from an earlier clan
		// battle are dropped.
		gameData.clanDungeonEndInfo = new LD.EFClanDungeonEnd.Req();
	}

	/// <summary>
	/// The field holds twice the accumulated damage: starting at 0, SetDragonDamage(100) stores
	/// 200, then SetDragonDamage(50) stores (100 + 50) * 2 = 300, and GetDragonDamage returns 150.
	/// The UI total is updated only in clan mode.
	/// </summary>
	public void SetDragonDamage(long damage)
	{
		// 실데미지 * 2 보정을 위해서 추가
		gameData.clanDungeonEndInfo.damage = (GetDragonDamage() + damage) * 2;

		// 클랜 게임에서만 갱신.
		if (GetDungeonMode() == DUNGEON_TYPE_CLAN)
		{
			UITransitionor.SetTotalPointUpdate(GetDragonDamage());
		}
	}

	/// <summary>
	/// Integer division halves the stored value; values written by SetDragonDamage are always even,
	/// so nothing is lost.
	/// </summary>
	public long GetDragonDamage()
	{
		// 데미지 보정을 위해서 추가
		return gameData.clanDungeonEndInfo.damage / 2;
	}

	/// <summary>
	/// Adds damage under the skill id string of the character's entry, creating the entry on first
	/// use. The loop does not break, so every entry with the same charIdx receives the damage.
	/// </summary>
	public void SetCharacterDamage(int charId, long skilID, long damage)
	{
		bool isAdd = true;

		foreach(LD.EFClanDungeonEnd.Req.Character temp in gameData.clanDungeonEndInfo.characters)
		{
			if(temp.charIdx == charId)
			{
				isAdd = false;

				if(temp.damages.ContainsKey(skilID.ToString()))
				{
					temp.damages[skilID.ToString()] += damage;
				}
				else
				{
					temp.damages.Add(skilID.ToString(), damage);
				}
			}
		}

		if(isAdd)
		{
			LD.EFClanDungeonEnd.Req.Character tempChar = new LD.EFClanDungeonEnd.Req.Character();
			tempChar.charIdx = charId;
			tempChar.damages.Add(skilID.ToString(), damage);
			gameData.clanDungeonEndInfo.characters.Add(tempChar);
		}
	}

	/// <summary>
	/// Sets hp on the first matching entry or creates one. When the controller and its pawn stat
	/// exist, a set of verification stats from Util.GetCharacterVerifyStat is appended; each call
	/// appends another set and nothing clears earlier ones before ClearClanEndInfo.
	/// </summary>
	public void SetCharacterHealth(int charId, int health, LDPlayerController playercontroller)
	{
		bool isAdd = true;

		foreach(LD.EFClanDungeonEnd.Req.Character temp in gameData.clanDungeonEndInfo.characters)
		{
			if(temp.charIdx == charId)
			{
				isAdd = false;

				temp.hp = health;
				break;
			}
		}

		if(isAdd)
		{
			LD.EFClanDungeonEnd.Req.Character tempChar = new LD.EFClanDungeonEnd.Req.Character();
			tempChar.charIdx = charId;
			tempChar.hp = health;
			gameData.clanDungeonEndInfo.characters.Add(tempChar);
		}

		if(playercontroller !=null && playercontroller.GetLDPawnStat() != null)
		{
			LDCharacterProperty charCP = new LDCharacterProperty(playercontroller.GetLDPawnStat().ClassID);
			LD.Character tempData = Singleton<GameManager>.instance.NetdataManager.GetCharacter(playercontroller.GetLDPawnStat().GroupIdx);

			foreach(LD.EFClanDungeonEnd.Req.Character temp in gameData.clanDungeonEndInfo.characters)
			{
				if(temp.charIdx == charId)
				{
					temp.stats.AddRange(Util.GetCharacterVerifyStat(tempData, charCP, playercontroller.GetLDPawnStat()));
					break;
				}
			}
		}
	}

	/// <summary>
	/// Appends rather than replaces, so repeated calls in one run keep growing the list until
	/// ClearClanEndInfo.
	/// </summary>
	public void SetBossStat(int[] stats)
	{
		gameData.clanDungeonEndInfo.stats.AddRange(stats);
	}

	public LD.EFClanDungeonEnd.Req GetClanEndInfo()
	{
		return gameData.clanDungeonEndInfo;
	}

	public void ClearFriendBossEndInfo()
	{
		gameData.friendBossEndInfo = new LD.EFFriendBossEnd.Req();
	}

	/// <summary>
	/// Damage is ignored while the game end state is 1. Otherwise raw damage is summed with no
	/// doubling, unlike the clan version, and the UI total is updated only in raid mode.
	/// </summary>
	public void SetFriendBossDamage(long damage)
	{
		//결과 대기 상황일떄는 데미지를 추가하지 못하도록 설정
		if(Singleton<GameManager>.instance.NetdataManager.GetGameEndState() != 1)
		{
			gameData.friendBossEndInfo.damage += damage;
			// 게임에서만 갱신.
			if (GetDungeonMode() == DUNGEON_TYPE_RAID)
			{
				UITransitionor.SetTotalPointUpdate(gameData.friendBossEndInfo.damage);
			}
		}
	}
	
	/// <summary>
	/// Same per-skill accumulation as SetCharacterDamage, written to the friend-boss report; here
	/// too, every entry with a matching charIdx is updated.
	/// </summary>
	public void SetFriendBossCharacterDamage(int charId, long skilID, long damage)
	{
		bool isAdd = true;
		
		foreach(LD.EFFriendBossEnd.Req.Character temp in gameData.friendBossEndInfo.characters)
		{
			if(temp.charIdx == charId)
			{
				isAdd = false;
				
				if(temp.damages.ContainsKey(skilID.ToString()))
				{
					temp.damages[skilID.ToString()] += damage;
				}
				else
				{
					temp.damages.Add(skilID.ToString(), damage);
				}
			}
		}
		
		if(isAdd)
		{
			LD.EFFriendBossEnd.Req.Character tempChar = new LD.EFFriendBossEnd.Req.Character();
			tempChar.charIdx = charId;
			tempChar.damages.Add(skilID.ToString(), damage);
			gameData.friendBossEndInfo.characters.Add(tempChar);
		}
	}
	
	/// <summary>
	/// Same steps as SetCharacterHealth, using the friend-boss report's health field; each call
	/// with a valid controller appends another stat set.
	/// </summary>
	public void SetFriendBossCharacterHealth(int charId, int health, LDPlayerController playercontroller)
	{
		bool isAdd = true;
		
		foreach(LD.EFFriendBossEnd.Req.Character temp in gameData.friendBossEndInfo.characters)
		{
			if(temp.charIdx == charId)
			{
				isAdd = false;
				
				temp.health = health;
				break;
			}
		}
		
		if(isAdd)
		{
			LD.EFFriendBossEnd.Req.Character tempChar = new LD.EFFriendBossEnd.Req.Character();
			tempChar.charIdx = charId;
			tempChar.health = health;
			gameData.friendBossEndInfo.characters.Add(tempChar);
		}


		if(playercontroller !=null && playercontroller.GetLDPawnStat() != null)
		{
			LDCharacterProperty charCP = new LDCharacterProperty(playercontroller.GetLDPawnStat().ClassID);
			LD.Character tempData = Singleton<GameManager>.instance.NetdataManager.GetCharacter(playercontroller.GetLDPawnStat().GroupIdx);
			
			// This looks up the friend boss end info characters.
			foreach(LD.EFFriendBossEnd.Req.Character temp in gameData.friendBossEndInfo.characters)
			{
				if(temp.charIdx == charId)
				{
					temp.stats.AddRange(Util.GetCharacterVerifyStat(tempData, charCP, playercontroller.GetLDPawnStat()));
					break;
				}
			}
		}
	}
	
	public LD.EFFriendBossEnd.Req GetFriendBossEndInfo()
	{
		return gameData.friendBossEndInfo;
	}
	
	public void SetClanDetailInfo(LD.EFClanDungeonDetail.Ack bossData)
	{
		gameData.clanDungeonDetailInfo = bossData;
	}
	
	public LD.EFClanDungeonDetail.Ack GetClanDetailInfo()
	{
		return gameData.clanDungeonDetailInfo;
	}

	/// <summary>
	/// GameReady sets this to 0; IsAbleContinuePlay is true only while it is 0, so one PlayContinue
	/// call uses up the only continue of the run.
	/// </summary>
	public void SetPlayContineCount(int count)
	{
		gameData.ContinuePalyCount = count;
	}

	public void PlayContinue()
	{
		gameData.ContinuePalyCount++;
	}

	public bool IsAbleContinuePlay()
	{
		if(gameData.ContinuePalyCount == 0)
			return true;

		return false;
	}

	/// <summary>
	/// The first use adds the id with 0 and then increments it, so it reads 1; every later use adds
	/// one.
	/// </summary>
	public void UseLinkSkill(string SkillId)
	{
		if(!gameData.UseLinkSkillList.ContainsKey(SkillId))
		{
			gameData.UseLinkSkillList.Add(SkillId, 0);
		}

		gameData.UseLinkSkillList[SkillId] ++;
	}

	public Dictionary<string, int> GetUseLinkSkill()
	{
		return gameData.UseLinkSkillList;
	}

	/// <summary>
	/// Resets per-run state and must run before each battle, or timers, kill records and boss
	/// tallies carry over. It leaves the dungeon and stage selections, skill loadouts, clan and
	/// friend monster data, the PVP opponent and the game key untouched.
	/// </summary>
	public void GameReady()
	{
		ClearMonsterInfo();
		ClearDeathInfo();
		ClearClanEndInfo();
		ClearFriendBossEndInfo();

		SetPlayTime(0.0f);
		SetTotalPlayTime(0.0f);
		SetPlayContineCount(0);
		InitGameTotalStatsDic();

		gameData.bPause = false;
		gameData.PauseTime = 0.0f;
		gameData.ImmortalAttributeIndex = 0;
		gameData.ImmortalIndex = 1;
		gameData.ImmortalLink = null;
		gameData.ImmortalCharInfos.Clear();
		gameData.ImmortalLinkClearBuff = 0;
		gameData.UseLinkSkillList.Clear();
		gameData.AutoPlayCount = 0;

		ClearBundleInfos();

		gameData.bPauseExit = false;
	}

	/// <summary>
	/// Clears all six per-team tallies that the Set/Get pairs below fill.
	/// </summary>
	public void InitGameTotalStatsDic()
	{
		gameData.TotalAttackDamageDic.Clear();
		gameData.TotalTakeDamageDic.Clear();
		gameData.TotalHealDic.Clear();
		gameData.EnemyTotalAttackDamageDic.Clear();
		gameData.EnemyTotalTakeDamageDic.Clear();
		gameData.EnemyTotalHealDic.Clear();
	}

	/// <summary>
	/// Sums damage per character gid into the player or enemy dictionary; a team value other than
	/// those two enum values is ignored.
	/// </summary>
	public void SetTotalAttackDamageDic(long charGid, int team, long damage)
	{
		if (team == (int)LDPlayerController.EnumTeam.Team_Player)
		{
			if (gameData.TotalAttackDamageDic.ContainsKey(charGid))
				gameData.TotalAttackDamageDic[charGid] += damage;
			else
				gameData.TotalAttackDamageDic.Add(charGid, damage);
		}
		else if (team == (int)LDPlayerController.EnumTeam.Team_Enemy)
		{
			if (gameData.EnemyTotalAttackDamageDic.ContainsKey(charGid))
				gameData.EnemyTotalAttackDamageDic[charGid] += damage;
			else
				gameData.EnemyTotalAttackDamageDic.Add(charGid, damage);
		}
	}

	/// <summary>
	/// Returns 0 both for an unknown gid and for an unrecognised team.
	/// </summary>
	public long GetTotalAttackDamegeDic(long key, int team)
	{
		if (team == (int)LDPlayerController.EnumTeam.Team_Player)
		{
			if (gameData.TotalAttackDamageDic.ContainsKey(key))
				return gameData.TotalAttackDamageDic[key];
		}
		else if (team == (int)LDPlayerController.EnumTeam.Team_Enemy)
		{
			if (gameData.EnemyTotalAttackDamageDic.ContainsKey(key))
				return gameData.EnemyTotalAttackDamageDic[key];
		}

		return 0;
	}

	/// <summary>
	/// Same accumulation as SetTotalAttackDamageDic, for damage taken.
	/// </summary>
	public void SetTotalTakeDamageDic(long charGid, int team, long damage)
	{
		if (team == (int)LDPlayerController.EnumTeam.Team_Player)
		{
			if (gameData.TotalTakeDamageDic.ContainsKey(charGid))
				gameData.TotalTakeDamageDic[charGid] += damage;
			else
				gameData.TotalTakeDamageDic.Add(charGid, damage);
		}
		else if (team == (int)LDPlayerController.EnumTeam.Team_Enemy)
		{
			if (gameData.EnemyTotalTakeDamageDic.ContainsKey(charGid))
				gameData.EnemyTotalTakeDamageDic[charGid] += damage;
			else
				gameData.EnemyTotalTakeDamageDic.Add(charGid, damage);
		}
	}

	public long GetTotalTakeDamageDic(long key, int team)
	{
		if (team == (int)LDPlayerController.EnumTeam.Team_Player)
		{
			if (gameData.TotalTakeDamageDic.ContainsKey(key))
				return gameData.TotalTakeDamageDic[key];
		}
		else if (team == (int)LDPlayerController.EnumTeam.Team_Enemy)
		{
			if (gameData.EnemyTotalTakeDamageDic.ContainsKey(key))
				return gameData.EnemyTotalTakeDamageDic[key];
		}

		return 0;
	}

	/// <summary>
	/// Same accumulation again, for healing done.
	/// </summary>
	public void SetTotalHealDic(long charGid, int team, long heal)
	{
		if (team == (int)LDPlayerController.EnumTeam.Team_Player)
		{
			if (gameData.TotalHealDic.ContainsKey(charGid))
				gameData.TotalHealDic[charGid] += heal;
			else
				gameData.TotalHealDic.Add(charGid, heal);
		}
		else if (team == (int)LDPlayerController.EnumTeam.Team_Enemy)
		{
			if (gameData.EnemyTotalHealDic.ContainsKey(charGid))
				gameData.EnemyTotalHealDic[charGid] += heal;
			else
				gameData.EnemyTotalHealDic.Add(charGid, heal);
		}
	}

	public long GetTotalHealDic(long key, int team)
	{
		if (team == (int)LDPlayerController.EnumTeam.Team_Player)
		{
			if (gameData.TotalHealDic.ContainsKey(key))
				return gameData.TotalHealDic[key];
		}
		else if (team == (int)LDPlayerController.EnumTeam.Team_Enemy)
		{
			if (gameData.EnemyTotalHealDic.ContainsKey(key))
				return gameData.EnemyTotalHealDic[key];
		}

		return 0;
	}

	/// <summary>
	/// Builds UID + "_" + nickname + suffix: UID 123, nickname "Hero" and "SkillAutoButton" give
	/// "123_HeroSkillAutoButton". A changed nickname therefore gives a different key, and earlier
	/// settings are not found.
	/// </summary>
	public string GetPlayerPrefsKey(string NewKey)
	{
		return Singleton<GameManager>.instance.NetdataManager.GetAccountUID().ToString() + "_" + Singleton<GameManager>.instance.NetdataManager.GetNickName() + NewKey;
	}

	/// <summary>
	/// True only when the session gate bAutoSkillUse is on and the saved value is 1; a missing
	/// saved value reads as 0.
	/// </summary>
	public bool IsSkillAutoActive(bool bUseSave = false)
	{
		if (bAutoSkillUse == true)
		{
			return PlayerPrefs.GetInt(GetPlayerPrefsKey("SkillAutoButton"), 0) == 1 ? true : false;
		}
		return false;
	}

	public void SetSkillAutoActive(bool bActive)
	{
		PlayerPrefs.SetInt(GetPlayerPrefsKey("SkillAutoButton"), bActive == true ? 1 : 0);
	}

	public void SetUseSkillAuto(bool bUse)
	{
		bAutoSkillUse = bUse;
	}

	/// <summary>
	/// 게임 설정에 사용될 속도 값을 설정합니다.
	/// </summary>
	/// <param name="ispeed">0 == 보통 , 1 == 배속, 2 == 자동</param>
	public void SetGameSpeed(int ispeed)
	{
		PlayerPrefs.SetInt(GetPlayerPrefsKey("GameSpeedButton"), ispeed);
	}

	/// <summary>
	/// 게임 설정 속도 값을 반환합니다..
	/// </summary>
	/// <returns>0 == 보통 , 1 == 배속, 2 == 자동</returns>
	public int GetGameSpeed()
	{
		// Returns 0 (normal speed) when no value has been saved for this account and nickname.
		return PlayerPrefs.GetInt(GetPlayerPrefsKey("GameSpeedButton"), 0);
	}

	/// <summary>
	/// Called from GameReady, so bundle names never carry over between runs.
	/// </summary>
	public void ClearBundleInfos()
	{
		CharacterBundleList.Clear();
		EffectBundleList.Clear();
		SceneBundleList.Clear();
	}

	/// <summary>
	/// Contains is a linear scan, which keeps each name at most once; the same holds for the effect
	/// and scene lists.
	/// </summary>
	public void AddCharacterBundle(string BundleName)
	{
		if(!CharacterBundleList.Contains(BundleName))
			CharacterBundleList.Add(BundleName);
	}

	public void RemoveCharacterBundle(string BundleName)
	{
		if(CharacterBundleList.Contains(BundleName))
			CharacterBundleList.Remove(BundleName);
	}

	public void AddEffectBundle(string BundleName)
	{
		if(!EffectBundleList.Contains(BundleName))
			EffectBundleList.Add(BundleName);
	}

	public void AddSceneBundle(string BundleName)
	{
		if(!SceneBundleList.Contains(BundleName))
			SceneBundleList.Add(BundleName);
	}

	public string[] GetCharacterBundleArray()
	{
		return CharacterBundleList.ToArray();
	}

	public string[] GetEffectBundleArray()
	{
		return EffectBundleList.ToArray();
	}

	public string[] GetSceneBundleArray()
	{
		return SceneBundleList.ToArray();
	}

	/// <summary>
	/// Clears the previous reward and loads the stage's item row only when NetdataManager does not
	/// yet mark the stage as first-cleared; a null result means no first-clear reward to show.
	/// </summary>
	public void SetFirstClearStageReward(long stageID)
	{
		gameData.firstRewardStageItemData = null;
		// Stage 데이터는 바로 Clear 하지 말고 결과 떠야 하니까 바로 Stage 업데이트 하지 않음.
		if(Singleton<GameManager>.instance.NetdataManager.IsFirstClearStage(stageID) == false)
		{
			gameData.firstRewardStageItemData = TableManager.GetStageItemByStageID(stageID);
		}
	}

	public RowDataContainer.StageItem.DataSegment GetFirstClearStageItemData()
	{
		return gameData.firstRewardStageItemData;
	}

	/// <summary>
	/// GameReady sets this count back to 0.
	/// </summary>
	public int GetAutoPlayCount()
	{
		return gameData.AutoPlayCount;
	}

	public void SetAutoPlayCount(int NewCount)
	{
		gameData.AutoPlayCount = NewCount;
	}

	/// <summary>
	/// Set here and reset to false by GameReady; nothing else in this class clears it.
	/// </summary>
	public void SetPauseExit()
	{
		gameData.bPauseExit = true;
	}

	public bool GetPauseExit()
	{
		return gameData.bPauseExit;
	}

	/// <summary>
	/// With resetValue 0 and a cached list, the callback runs at once without a request. Otherwise
	/// the callback is stored and the request is sent; only one callback is kept, so a second
	/// request sent before the first answer replaces the first callback.
	/// </summary>
	public void SpiritSanctumListReq(int resetValue, System.Action callback = null)
	{
		// 리셋을 요청하지 않고 한번이라도 ack을 받은 경우 해당 리스트로 보여준다.
		if (resetValue == 0 && gameData.spiritSanctumListAck != null)
		{
			if (callback != null)
				callback.Invoke();
		}
		else
		{
			SpiritSanctumListAckCallback = callback;

			LD.EFSanctumList.Req req = new LD.EFSanctumList.Req();
			req.reset = resetValue;
			req.SetCallBack(SpiritSanctumListAck);
			Singleton<GameManager>.instance.NetworkManager.Send(NetworkManager.HTTPServerType.ServerType_Game, req);
		}
	}

	/// <summary>
	/// Caches the decoded list, syncs the sanctum ticket count, then runs the pending callback once
	/// and clears it so a later answer cannot run it again.
	/// </summary>
	private void SpiritSanctumListAck(string data)
	{
		LD.EFSanctumList.Ack ack = NJson.Decode<LD.EFSanctumList.Ack>(data);
		gameData.spiritSanctumListAck = ack;
		Singleton<GameManager>.instance.NetdataManager.SetSanctumTicket(ack.sanctumTicket);

		if (SpiritSanctumListAckCallback != null)
		{
			SpiritSanctumListAckCallback.Invoke();
			SpiritSanctumListAckCallback = null;
		}
	}

	/// <summary>
	/// Writes into the cached list, so a list must already be cached or this throws.
	/// </summary>
	public void SetSpiritSanctumOpponent(LD.Opponent NewVersusData)
	{
		gameData.spiritSanctumListAck.opponent.teams = NewVersusData;
	}

	/// <summary>
	/// Clears the cached list, so the next SpiritSanctumListReq with reset 0 asks the server again.
	/// </summary>
	public void SetSpiritSanctumOpInfoByGameEndAck(LD.EFSanctumList.opInfo info)
	{
		SpiritSanctumLickAckRefresh();
	}
	
	public LD.EFSanctumList.Ack GetSpiritSanctumLickAck()
	{
		return gameData.spiritSanctumListAck;
	}

	public void SpiritSanctumLickAckRefresh()
	{
		gameData.spiritSanctumListAck = null;
	}


	/// <summary>
	/// Returns bit flags. 0x20 marks an enemy win or a win over an empty slot (nick "0"). Exactly
	/// one of 0x01 (won), 0x02 (current open position) or 0x04 (default) is set, then either 0x08
	/// (reward claimable) or 0x10 (stage button). Examples: bWin 1, nick "0", reward 0 gives 0x29;
	/// bWin 0 at the current pos gives 0x12; bWin 2, reward 0 and all earlier rewards claimed gives
	/// 0x2C.
	/// </summary>
	public int GetSanctumStageState(LD.EFSanctumList.opInfo opInfo, int pos)
	{
		int resultValue = 0x00;

		// 승리상태
		if (opInfo.bWin == 2)
		{
			resultValue |= 0x20;		// 적 승리
		}
		else if (opInfo.bWin == 1 && opInfo.nick == "0")
		{
			resultValue |= 0x20;		// 사람이 없는데 이긴 경우 처리
		}

		// Reads pos from the cached list, so a list must be cached before this is called.
		int currentPos = Singleton<GameManager>.instance.GamedataManager.GetSpiritSanctumLickAck().pos;

		if (opInfo.bWin == 1)
		{
			resultValue |= 0x01;		// 내 승리
		}
		else if (opInfo.bWin == 0 && currentPos == pos)
		{
			resultValue |= 0x02;		// 노출 메시지 나타남
		}
		else
		{
			resultValue |= 0x04;		// 기본
		}
			
		bool isPrevCompleteStage = true;
		// Scans positions 1 to pos − 1 by string key; any listed earlier stage with reward 0
		// blocks the reward for an enemy-won stage, and missing keys count as complete.
		for (int i = 1; i < pos; ++i)
		{
			if (gameData.spiritSanctumListAck.listInfo.ContainsKey(i.ToString()) == true
				&& gameData.spiritSanctumListAck.listInfo[i.ToString()].reward == 0)
			{
				isPrevCompleteStage = false;
			}
		}

		if (opInfo.reward == 0 && (resultValue & 0x01) == 0x01)
		{
			resultValue |= 0x08;		// 스테이지 보상 수령 가능
		}
		else if (opInfo.reward == 0 && (resultValue & 0x20) == 0x20 && isPrevCompleteStage == true)
		{
			resultValue |= 0x08;		// 스테이지 보상 수령 가능
		}
		else
		{
			resultValue |= 0x10;		// 스테이지 버튼
		}

		return resultValue;
	}

	/// <summary>
	/// Marks the reward as claimed only in the cached list; a pos that is not listed is ignored.
	/// </summary>
	public void SetSpiritSanctumListOpInfoReward(int pos)
	{
		if (gameData.spiritSanctumListAck.listInfo.ContainsKey(pos.ToString()) == true)
		{
			gameData.spiritSanctumListAck.listInfo[pos.ToString()].reward = 1;
		}
	}
}
