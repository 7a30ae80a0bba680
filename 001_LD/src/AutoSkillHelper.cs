/*
 * Ranks two usable skill slots for auto-casting, as comparison functions whose negative result
 * puts A first in an ascending sort such as List.Sort. SortBySkillType settles the skill-type
 * rules and passes every remaining pair that has an instance effect to SortByInstanceEffect.
 * SortByInstanceEffect then ranks by the effect table row, the buffs inside it, the slot's added
 * buffs and the condition type, in that order.
 */
using UnityEngine;

public class AutoSkillHelper {
	/// <summary>
	/// Heal skills come first, then summon skills, then the rest. For example, A = SKILL_HEAL and B
	/// = SKILL_SUMMON returns -1 at the first test, before the summon rule is reached.
	/// </summary>
	public static int SortBySkillType(LDUsableSlotAgent A, LDUsableSlotAgent B)
	{
		if(A.kLDProperty.TypeClassName == "SKILL_HEAL" && B.kLDProperty.TypeClassName != "SKILL_HEAL")
		{
			return -1;
		}

		if(A.kLDProperty.TypeClassName != "SKILL_HEAL" && B.kLDProperty.TypeClassName == "SKILL_HEAL")
		{
			return 1;
		}

		if(A.kLDProperty.TypeClassName == "SKILL_SUMMON" && B.kLDProperty.TypeClassName != "SKILL_SUMMON")
		{
			return -1;
		}
		
		if(A.kLDProperty.TypeClassName != "SKILL_SUMMON" && B.kLDProperty.TypeClassName == "SKILL_SUMMON")
		{
			return 1;
		}

		// Two slots with no instance effect tie here, so SortByInstanceEffect is only reached when
		// at least one ID is non-zero.
		if(A.kLDProperty.InstanceEffectID == 0 && B.kLDProperty.InstanceEffectID == 0)
		{
			return 0;
		}

		return SortByInstanceEffect(A,B);
	}

	/// <summary>
	/// Any slot with an instance effect ranks before one without, so the two table lookups below
	/// run only when both IDs are non-zero, given the entry check in SortBySkillType.
	/// </summary>
	public static int SortByInstanceEffect(LDUsableSlotAgent A, LDUsableSlotAgent B)
	{
		if(A.kLDProperty.InstanceEffectID != 0 &&  B.kLDProperty.InstanceEffectID == 0)
		{
			return -1;
		}
		
		if(A.kLDProperty.InstanceEffectID == 0 &&  B.kLDProperty.InstanceEffectID != 0)
		{
			return 1;
		}
		
		RowDataContainer.Skills_InstanceEffect.DataSegment kAEffectData = TableManager.GetInstanceEffectByID(A.kLDProperty.InstanceEffectID);
		RowDataContainer.Skills_InstanceEffect.DataSegment kBEffectData = TableManager.GetInstanceEffectByID(B.kLDProperty.InstanceEffectID);

		// Effects of type BUFFID rank before every other effect type.
		if(kAEffectData.Type == "BUFFID" && kBEffectData.Type != "BUFFID")
		{
			return -1;
		}
		
		if(kAEffectData.Type != "BUFFID" && kBEffectData.Type == "BUFFID")
		{
			return 1;
		}

		bool bHasDebuff = false;
		bool bHasBuff = false;

		// Each Value entry is parsed as a buff ID with long.Parse, which throws on non-numeric
		// text, and the buff is built at the owning slot's level. A buff whose Parameter names
		// CUR_HP counts as a heal, so heal buff effects rank before those without one.
		if(kAEffectData.Type == "BUFFID" && kBEffectData.Type == "BUFFID")
		{
			bool bHasHealA = false;
			for(int i = 0; i < kAEffectData.Value.Length; i++)
			{
				LDBuffProperty kBuffInfo = new LDBuffProperty(long.Parse(kAEffectData.Value[i]), A.kLDProperty.Level);
				if(kBuffInfo.Parameter == TypeConverter.TYPE.CUR_HP.ToString())
				{
					bHasHealA = true;
				}
				else if(kBuffInfo.BuffIFF == 0)
				{
					bHasDebuff = true;
				}
			}
			bool bHasHealB = false;
			for(int i = 0; i < kBEffectData.Value.Length; i++)
			{
				LDBuffProperty kBuffInfo = new LDBuffProperty(long.Parse(kBEffectData.Value[i]), B.kLDProperty.Level);
				if(kBuffInfo.Parameter == TypeConverter.TYPE.CUR_HP.ToString())
				{
					bHasHealB = true;
				}
				else if(kBuffInfo.BuffIFF == 0)
				{
					bHasBuff = true;
				}
			}

			if(bHasHealA && !bHasHealB)
			{
				return -1;
			}
			
			if(!bHasHealA && bHasHealB)
			{
				return 1;
			}
			
			if(bHasDebuff && !bHasBuff)
			{
				return -1;
			}
			
			if(!bHasDebuff && bHasBuff)
			{
				return 1;
			}
		}
		// The flags are cleared here so that the added-buff pass below starts from its own state
		// and does not reuse the effect-table results.
		bHasDebuff = false;
		bHasBuff = false;

		for(int i = 0; i < A.AddBuffList.Count; i++)
		{
			LDBuffProperty kBuffInfo = new LDBuffProperty(A.AddBuffList[i].BuffID, A.AddBuffList[i].BuffLevel);
			if(kBuffInfo.BuffIFF == 0)
			{
				bHasBuff = true;
			}
		}

		for(int i = 0; i < B.AddBuffList.Count; i++)
		{
			LDBuffProperty kBuffInfo = new LDBuffProperty(B.AddBuffList[i].BuffID, B.AddBuffList[i].BuffLevel);
			if(kBuffInfo.BuffIFF == 0)
			{
				bHasDebuff = true;
			}
		}
		
		if(bHasBuff && !bHasDebuff)
		{
			return -1;
		}
		
		if(!bHasBuff && bHasDebuff)
		{
			return 1;
		}

		// Effects with a Condition_Type other than "0" rank before unconditional ones.
		if(kAEffectData.Condition_Type != "0" && kBEffectData.Condition_Type == "0")
		{
			return -1;
		}
		
		if(kAEffectData.Condition_Type == "0" && kBEffectData.Condition_Type != "0")
		{
			return 1;
		}

		// A slot with added buffs ranks before one without. Pairs equal on every rule return 0.
		if(A.AddBuffList.Count > 0 && B.AddBuffList.Count <= 0)
		{
			return -1;
		}
		
		if(A.AddBuffList.Count <= 0 && B.AddBuffList.Count > 0)
		{
			return 1;
		}

		return 0;
	}
	
}
