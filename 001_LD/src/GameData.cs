/*
 * Holds the mutable state of one play session as public fields and has no methods of its own. It
 * covers the dungeon and stage rows chosen for each mode, the chosen character groups and their
 * skill id lists, play timers, per-id damage and heal tallies for both sides, clan, friend and
 * immortal mode data, and request or response objects for ending modes. Other code reads and
 * writes these fields directly, so what each field means depends on its callers. Collections and
 * request objects are created up front, so they start empty rather than null; the row, link and
 * opponent references start null.
 */
using System.Collections.Generic;
using UnityEngine;
using LD;

/// <summary>
/// Per-battle data for one monster: two long identifiers, buff values keyed by name, and a long
/// health that stays 0 until a caller sets it.
/// </summary>
public class ClanMonsterData
{
    public long monIdx = 0;
    public long monGid = 0;
    
    public Dictionary<string, double> buffs = new Dictionary<string, double>();

    public long health = 0;
}


/// <summary>
/// Carries only a name-to-value buff map; unlike ClanMonsterData it has no identifiers or health.
/// </summary>
public class ImmortalMonsterData
{
    public Dictionary<string, double> buffs = new Dictionary<string, double>();
}


public class GameData
{
    //  스테이지 및 던전 선택 정보
    public RowDataContainer.DungeonInfo.DataSegment SelectDungeonData;
    /// <summary>
    /// Each mode keeps its own dungeon/stage pair, so choosing a stage in one mode leaves the other
    /// modes' selections in place.
    /// </summary>
    public RowDataContainer.StageInfo.DataSegment SelectStageData;

    //마지막으로 선택한 던전/스테이지 정보
    public LastDungeonData LastSelectDungeonData = new LastDungeonData();

    public RowDataContainer.DungeonInfo.DataSegment SelectTowerDungeonData;
    public RowDataContainer.StageInfo.DataSegment SelectTowerStageData;
    public int SelectTowerAttribute;

    public RowDataContainer.DungeonInfo.DataSegment SelectGuildDungeonData;
    public RowDataContainer.StageInfo.DataSegment SelectGuildStageData;

    public RowDataContainer.DungeonInfo.DataSegment SelectImmortalDungeonData;
    public RowDataContainer.StageInfo.DataSegment   SelectImmortalStageData;

    public RowDataContainer.DungeonInfo.DataSegment SelectPVPDungeonData;
    public RowDataContainer.StageInfo.DataSegment   SelectPVPStageData;

    public RowDataContainer.DungeonInfo.DataSegment SelectMultiPVPDungeonData;
    public RowDataContainer.StageInfo.DataSegment   SelectMultiPVPStageData;

    public RowDataContainer.DungeonInfo.DataSegment SelectFriendBossDungeonData;
    public RowDataContainer.StageInfo.DataSegment   SelectFriendBossStageData;

    public RowDataContainer.DungeonInfo.DataSegment SelectHeroesBattleDungeonData;
    public RowDataContainer.StageInfo.DataSegment SelectHeroesBattleStageData;

    public RowDataContainer.DungeonInfo.DataSegment SelectWeeklyDungeonData;
    public RowDataContainer.StageInfo.DataSegment   SelectWeeklyStageData;

    public RowDataContainer.DungeonInfo.DataSegment SelectSpiritSanctumDungeonData;
    public RowDataContainer.StageInfo.DataSegment SelectSpiritSanctumStageData;

    //선택한 정령사원의 정보
    public LD.EFSanctumList.Ack spiritSanctumListAck;

    //  게임 및 캐릭터 정보
	public List<int>            SelectCharacterGroupList = new List<int>();
    //selectCharacter 스킬
    public Dictionary<int, List<long>> SelectCharacterActiveSkillGroupList = new Dictionary<int, List<long>>();
    /// <summary>
    /// The active and passive maps give each int key a list of long skill ids, while the normal map
    /// below holds a single id per key.
    /// </summary>
    public Dictionary<int, List<long>> SelectCharacterPassiveSkillGroupList = new Dictionary<int, List<long>>();
    public Dictionary<int, long> SelectCharacterNormalSkillGroupList = new Dictionary<int, long>();
    
    //게임시작 상태(게임시작이 움직일 수 있는상태)에서 설정되는 TOWN 이아닌 Dungeion키.
    public long GameKey;
    
    public bool bPause;

    //  게임 관련 시간 정보
	public float PlayTime;          //실제 시간 = float.Time 누적
    public float TotalPlayTime;     //접속 종료 / 게임 클리어시까지 지속 누적
    public float PauseTime;         //일시 정지된 만큼 감소하는 변수.

    //---------------------------------------------------------
    // 공격/받은/힐 Damage
    //---------------------------------------------------------
    public Dictionary<long, long> TotalAttackDamageDic = new Dictionary<long, long>();
    /// <summary>
    /// Totals per long key, stored as long so sums beyond the int range fit; the Enemy-prefixed set
    /// below keeps the opposing side's figures apart.
    /// </summary>
    public Dictionary<long, long> TotalTakeDamageDic = new Dictionary<long, long>();
    public Dictionary<long, long> TotalHealDic = new Dictionary<long, long>();
    
    public Dictionary<long, long> EnemyTotalAttackDamageDic = new Dictionary<long, long>();
    public Dictionary<long, long> EnemyTotalTakeDamageDic = new Dictionary<long, long>();
    public Dictionary<long, long> EnemyTotalHealDic = new Dictionary<long, long>();

    public Dictionary<long, int> MonsterInfoDic = new Dictionary<long, int>();
    public ClanMonsterData clanMonsterData = new ClanMonsterData();
    public ClanMonsterData friendMonsterData = new ClanMonsterData();

    /// <summary>
    /// Null until assigned, so readers must check it before use.
    /// </summary>
    public LD.EFImmortalLinkStart.Ack.Link ImmortalLink = null;
    public List<LD.EFImmortalGameStart.Ack.Character>   ImmortalCharInfos = new List<EFImmortalGameStart.Ack.Character>();

    public int ImmortalLinkClearBuff = 0;
    public int ImmortalAttributeIndex = 0;
    public int ImmortalIndex = 0;

    /// <summary>
    /// Created at construction, so it can be filled in field by field without a null check.
    /// </summary>
    public LD.EFClanDungeonEnd.Req clanDungeonEndInfo	=	new LD.EFClanDungeonEnd.Req();

    public List< LD.GameEnd.Req.Death > DeathInfolist = new List<LD.GameEnd.Req.Death>();

    public LD.EFClanDungeonDetail.Ack clanDungeonDetailInfo = new LD.EFClanDungeonDetail.Ack();

    public LD.EFFriendBossEnd.Req friendBossEndInfo = new LD.EFFriendBossEnd.Req();

    //재료비던전에서 사용되는 정보
    public MakeDataClass materialData;

    // 실제 Number Dungeon Mode는 Server참조.
    public int dungeonMode;

    public Dictionary<string,int> UseLinkSkillList = new Dictionary<string, int>();

    public int ContinuePalyCount = 0;

    /// <summary>
    /// Null when no PVP opponent is set.
    /// </summary>
    public LD.Opponent PVPVersusData = null;

    public RowDataContainer.StageItem.DataSegment firstRewardStageItemData;

    public int AutoPlayCount = 0;

    public bool bPauseExit = false;

    public int SelectMultiPVPTeamIndex = 0;
}
