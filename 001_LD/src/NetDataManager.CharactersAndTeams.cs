using System;
using System.Collections.Generic;

using LD;

/// <summary>
/// The account's characters: their skills and equipment, the teams they stand in and PvP.
/// </summary>
public partial class NetDataManager
{
	#region - 캐릭터 -
	/// <summary> Stores the characters an EFCharacterDetail ack brought, keyed by their group. </summary>
	public void SetCharacterList(Dictionary<string, Character> dicCharacter)
	{
		foreach (Character kCharacter in dicCharacter.Values)
		{
			SetCharacter(kCharacter);
		}
	}

	public void SetCharacter(Character kCharacter)
	{
		if (kCharacter == null)
			return;

		kNetData.CharacterList[kCharacter.charGrp] = kCharacter;
	}

	public Character GetCharacter(long lCharGrp)
	{
		Character kCharacter;
		kNetData.CharacterList.TryGetValue((int)lCharGrp, out kCharacter);
		return kCharacter;
	}

	public List<Character> GetCharacterList()
	{
		return new List<Character>(kNetData.CharacterList.Values);
	}

	/// <summary> Characters that can go into a team: the awakened ones (grade above 0). </summary>
	public List<Character> GetUseAbleCharacterList()
	{
		List<Character> listCharacter = new List<Character>();
		foreach (Character kCharacter in kNetData.CharacterList.Values)
		{
			if (kCharacter.grade > 0)
				listCharacter.Add(kCharacter);
		}
		return listCharacter;
	}

	/// <summary> Every character group the account holds, in the account's order, then those stored since. </summary>
	public int[] GetCharacterGroupIndexList()
	{
		List<int> listCharGrp = new List<int>(kNetData.Account.charGrps);
		foreach (int iCharGrp in kNetData.CharacterList.Keys)
		{
			if (!listCharGrp.Contains(iCharGrp))
				listCharGrp.Add(iCharGrp);
		}
		return listCharGrp.ToArray();
	}

	/// <summary> Drops the stored characters (the intro fills them with its own). </summary>
	public void ClearCharacter()
	{
		kNetData.CharacterList.Clear();
	}

	/// <summary> Experience progress inside the level the experience falls in, in percent. </summary>
	public float GetCharExpPercent(long lCharGrp, int iGrade, int iExp)
	{
		LDCharacterProperty kProperty = new LDCharacterProperty((int)lCharGrp, iGrade);
		RowDataContainer.Char_EXP.DataSegment kCurData = TableManager.GetCharExpDataByInclusionExp(kProperty.EXPGroup, iExp);
		RowDataContainer.Char_EXP.DataSegment kNextData = TableManager.GetCharExpData(kProperty.EXPGroup, kCurData.Level + 1);
		if (kNextData == null || kNextData.EXP <= 0)
			return 100f;

		return (float)(iExp - kCurData.AccEXP) / kNextData.EXP * 100f;
	}

	public float GetCharExpPercent(Character kCharacter, int iGrade, int iExp)
	{
		return GetCharExpPercent(kCharacter.charGrp, iGrade, iExp);
	}
	#endregion

	#region - 스킬 -
	/// <summary> The level of an active skill the character has learned, 0 when it has not. </summary>
	public int GetMyCharacterSkillLevel(long lCharGrp, long lSkillIdx)
	{
		return GetSkillLevel(GetCharacter(lCharGrp), false, lSkillIdx);
	}

	/// <summary> The level of a passive (aura) skill, 0 when it has not been learned. </summary>
	public int GetMyCharacterAuraLevel(long lCharGrp, long lSkillIdx)
	{
		return GetSkillLevel(GetCharacter(lCharGrp), true, lSkillIdx);
	}

	int GetSkillLevel(Character kCharacter, bool bPassive, long lSkillIdx)
	{
		if (kCharacter == null)
			return 0;

		Character.Skill kSkill;
		Dictionary<string, Character.Skill> dicSkill = bPassive ? kCharacter.passive : kCharacter.active;
		if (dicSkill.TryGetValue(lSkillIdx.ToString(), out kSkill))
			return kSkill.level;
		return 0;
	}

	public void SetSkillsLevel(long lCharGrp, long lSkillIdx, int iType, int iLevel)
	{
		Character kCharacter = GetCharacter(lCharGrp);
		if (kCharacter == null)
			return;

		Dictionary<string, Character.Skill> dicSkill = iType == LD.Protocol.Enum.CharSkillTypeInt.Aura ? kCharacter.passive : kCharacter.active;
		Character.Skill kSkill;
		if (!dicSkill.TryGetValue(lSkillIdx.ToString(), out kSkill))
		{
			kSkill = new Character.Skill();
			dicSkill[lSkillIdx.ToString()] = kSkill;
		}
		kSkill.level = iLevel;
	}
	#endregion

	#region - 장비 -
	public Character.Equip GetCharacterEquip(long lCharGrp, int iParts)
	{
		Character kCharacter = GetCharacter(lCharGrp);
		if (kCharacter == null)
			return null;

		Character.Equip kEquip;
		kCharacter.items.TryGetValue(iParts.ToString(), out kEquip);
		return kEquip;
	}

	public int GetItemAdvanceCount(long lCharGrp)
	{
		Character kCharacter = GetCharacter(lCharGrp);
		return kCharacter == null ? 0 : kCharacter.itemAdvance;
	}

	/// <summary> A part is ready for the advance once its grade has passed the advance count. </summary>
	public bool IsAbleAdvanceEquipment(int iGrade, int iItemAdvance)
	{
		return iGrade > iItemAdvance;
	}

	/// <summary> The equipment can advance when all six parts are ready and the top grade is not reached. </summary>
	public bool IsAbleAdvanceEquipment(long lCharGrp)
	{
		Character kCharacter = GetCharacter(lCharGrp);
		if (kCharacter == null || kCharacter.itemAdvance >= TableManager.GetMaxEquipmentGrade())
			return false;

		return GetPartsListByUnAbleAdvance(lCharGrp).Count == 0;
	}

	public bool IsAbleAdvanceEquipmentOne(long lCharGrp, int iParts)
	{
		return IsAbleAdvanceEquipmentOne(GetCharacter(lCharGrp), iParts);
	}

	public bool IsAbleAdvanceEquipmentOne(Character kCharacter, int iParts)
	{
		if (kCharacter == null)
			return false;

		Character.Equip kEquip;
		kCharacter.items.TryGetValue(iParts.ToString(), out kEquip);
		// A part with nothing equipped counts as grade 1.
		return IsAbleAdvanceEquipment(kEquip == null ? 1 : kEquip.grade, kCharacter.itemAdvance);
	}

	/// <summary> The parts (1 to 6) not yet ready for the advance. </summary>
	public List<int> GetPartsListByUnAbleAdvance(long lCharGrp)
	{
		List<int> listParts = new List<int>();
		Character kCharacter = GetCharacter(lCharGrp);
		for (int iParts = 1; iParts <= 6; iParts++)
		{
			if (!IsAbleAdvanceEquipmentOne(kCharacter, iParts))
				listParts.Add(iParts);
		}
		return listParts;
	}

	Character.Equip GetOrAddEquip(Character kCharacter, int iParts)
	{
		Character.Equip kEquip;
		if (!kCharacter.items.TryGetValue(iParts.ToString(), out kEquip))
		{
			kEquip = new Character.Equip { grade = 1, level = 1 };
			kCharacter.items[iParts.ToString()] = kEquip;
		}
		return kEquip;
	}

	public void SetItemEvolution(EFItemEvol.Ack kAck)
	{
		Character kCharacter = GetCharacter(kAck.charGrp);
		if (kCharacter == null)
			return;

		GetOrAddEquip(kCharacter, kAck.parts).grade = kAck.grade;

		foreach (GameReward.CItem kItem in kAck.materials)
		{
			SetCItemInfo(kItem);
		}
	}

	/// <summary> A fast evolve: the part's new grade (its gain, costs and currency come through their own Set calls). </summary>
	public void SetItemEvolution(EFItemAutoEvol.Ack kAck)
	{
		Character kCharacter = GetCharacter(kAck.charGrp);
		if (kCharacter == null)
			return;

		GetOrAddEquip(kCharacter, kAck.parts).grade = kAck.grade;

		foreach (GameReward.CItem kItem in kAck.materials)
		{
			SetCItemInfo(kItem);
		}
	}

	public void SetItemLevel(EFItemEnchant.Ack kAck)
	{
		Character kCharacter = GetCharacter(kAck.charGrp);
		if (kCharacter != null)
		{
			foreach (EFItemEnchant.item kItem in kAck.items)
			{
				GetOrAddEquip(kCharacter, kItem.parts).level = kItem.level;
			}
		}

		SetAssetInfo(kAck.asset);
	}

	/// <summary> Puts a jewel into a part of a character's equipment. </summary>
	public void SetJewelEquip(long lCharGrp, int iParts, Jewel kJewel)
	{
		Character kCharacter = GetCharacter(lCharGrp);
		if (kCharacter == null)
			return;

		GetOrAddEquip(kCharacter, iParts).jewel = kJewel;
	}
	#endregion

	#region - 팀 -
	public Account.Team GetAccLastTeamInfo()
	{
		return kNetData.Account.lastTeam;
	}

	public int[] GetAccLastTeamCharGroupArray()
	{
		List<int> listCharGrp = new List<int>();
		foreach (Account.Team.Character kSlot in kNetData.Account.lastTeam.slots)
		{
			listCharGrp.Add(kSlot.charGrp);
		}
		return listCharGrp.ToArray();
	}

	public void SetAccLastTeamCharGroupArray(Account.Team.Character[] arrSlot)
	{
		kNetData.Account.lastTeam.slots.Clear();
		kNetData.Account.lastTeam.slots.AddRange(arrSlot);
	}

	public Account.Team GetPVPTeamInfo()
	{
		return kNetData.Account.pvpTeam;
	}

	public void SetPVPTeamInfo(GameStart.Req.Team kTeam)
	{
		kNetData.Account.pvpTeam = ToAccountTeam(kTeam);
	}

	public Dictionary<string, Account.Team> GetMultiPVPTeamInfo()
	{
		return kNetData.Account.multiPvPTeam;
	}

	public void SetMultiPVPTeamInfo(int iTurn, GameStart.Req.Team kTeam, int iTeamBP)
	{
		Account.Team kAccTeam = ToAccountTeam(kTeam);
		kAccTeam.teamBP = iTeamBP;
		kNetData.Account.multiPvPTeam[iTurn.ToString()] = kAccTeam;
	}

	/// <summary> A team as sent in a request, as the account keeps it. </summary>
	Account.Team ToAccountTeam(GameStart.Req.Team kTeam)
	{
		Account.Team kAccTeam = new Account.Team();
		foreach (GameStart.Req.Team.Character kSlot in kTeam.slots)
		{
			Account.Team.Character kAccSlot = new Account.Team.Character();
			kAccSlot.charIdx = (int)kSlot.charIdx;
			kAccSlot.charGrp = new LDCharacterProperty(kSlot.charIdx).Evolution_Group_Index;
			kAccSlot.skills.AddRange(kSlot.skills);
			kAccSlot.stats.AddRange(kSlot.stats);

			Character kCharacter = GetCharacter(kAccSlot.charGrp);
			if (kCharacter != null)
			{
				kAccSlot.grade = kCharacter.grade;
				kAccSlot.level = kCharacter.level;
				kAccSlot.itemAdvance = kCharacter.itemAdvance;
			}
			kAccTeam.slots.Add(kAccSlot);
		}
		return kAccTeam;
	}

	/// <summary> The defence team (turn) a character stands in, -1 when in none. </summary>
	public int GetMultiPVPDeffenceTeamIndex(long lCharGrp)
	{
		foreach (KeyValuePair<string, Account.Team> pair in kNetData.Account.multiPvPTeam)
		{
			if (pair.Value.slots.Exists(x => x.charGrp == lCharGrp))
				return int.Parse(pair.Key);
		}
		return -1;
	}

	/// <summary> The attack team a character was saved in on this device for the dungeon entered, -1 when in none. </summary>
	public int GetMultiPVPAttackTeamIndex(long lCharGrp)
	{
		string strDungeonID = Singleton<GameManager>.instance.GamedataManager.GetLastSelectDungeonStageData().DungeonData.DungeonID.ToString();
		for (int iTeam = 1; iTeam <= (int)PVPCommon.Values.TeamCount; iTeam++)
		{
			string[] arrCharGrp = Singleton<GameManager>.instance.GamedataManager.GetSaveCharacterListPlayerPrefData(strDungeonID + iTeam);
			if (Array.IndexOf(arrCharGrp, lCharGrp.ToString()) >= 0)
				return iTeam;
		}
		return -1;
	}
	#endregion

	#region - PvP -
	public Account.PvP GetPvP()
	{
		return kNetData.Account.pvp;
	}

	public Account.PvP GetMultiPvP()
	{
		return kNetData.Account.multiPvP;
	}

	public void SetPVPRewards(int iRewards)
	{
		kNetData.Account.pvp.rewards = iRewards;
	}

	public void SetMultiPVPRewards(int iRewards)
	{
		kNetData.Account.multiPvP.rewards = iRewards;
	}

	public int GetMyPVPRanking()
	{
		return kNetData.myPVPRanking;
	}

	public void SetMyPVPRanking(int iRanking)
	{
		kNetData.myPVPRanking = iRanking;
	}

	public int GetMyMultiPVPRanking()
	{
		return kNetData.myMultiPVPRanking;
	}

	public void SetMyMultiPVPRanking(int iRanking)
	{
		kNetData.myMultiPVPRanking = iRanking;
	}

	public int GetGameEndState()
	{
		return kNetData.gameEndState;
	}

	public void SetGameEndState(int iState)
	{
		kNetData.gameEndState = iState;
	}
	#endregion
}
