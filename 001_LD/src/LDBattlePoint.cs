using System;
using System.Collections.Generic;

namespace LD
{
	// A character's six stats and battle power from the reference table: stats are the class's
	// base plus its rise for each level past 1; battle power adds each stat times its weight, the
	// active skills' levels (only the chosen ones when a choice is given), the passive levels and
	// the equipped jewels' levels.
	public class LDBattlePoint
	{
		public static readonly string[] arrStatNames = { "ATK", "DEF", "HP", "MP", "SPC", "SPR" };

		public class Result
		{
			public Dictionary<string, float> stats = new Dictionary<string, float>();
			public int totalBp;
		}

		public static Result CalculateBP(Character kCharacter, List<long> ltSelectActiveSkill, BpRef kBpRef)
		{
			return CalculateBP(kCharacter.charGrp, kCharacter.grade, kCharacter.level, kCharacter.active, kCharacter.passive, kCharacter.items, ltSelectActiveSkill, kBpRef);
		}

		// An opponent's character (PvP and friend battles) is scored the same way.
		public static Result CalculateBP(Opponent.Character kCharacter, List<long> ltSelectActiveSkill, BpRef kBpRef)
		{
			return CalculateBP(kCharacter.charGrp, kCharacter.grade, kCharacter.level, kCharacter.active, kCharacter.passive, kCharacter.items, ltSelectActiveSkill, kBpRef);
		}

		static Result CalculateBP(int iCharGrp, int iGrade, int iLevel, Dictionary<string, Character.Skill> dicActive, Dictionary<string, Character.Skill> dicPassive,
			Dictionary<string, Character.Equip> dicItems, List<long> ltSelectActiveSkill, BpRef kBpRef)
		{
			Result kResult = new Result();
			BpRef.CharRef kCharRef = null;
			if (kBpRef != null)
				kBpRef.chars.TryGetValue(iCharGrp + "_" + iGrade, out kCharRef);

			float fBp = 0.0f;
			foreach (string strStat in arrStatNames)
			{
				float fBase = 0.0f, fLevel = 0.0f, fWeight = 0.0f;
				if (kCharRef != null)
				{
					kCharRef.baseStat.TryGetValue(strStat, out fBase);
					kCharRef.levelStat.TryGetValue(strStat, out fLevel);
				}
				if (kBpRef != null)
					kBpRef.statBP.TryGetValue(strStat, out fWeight);

				float fStat = fBase + fLevel * Math.Max(0, iLevel - 1);
				kResult.stats.Add(strStat, fStat);
				fBp += fStat * fWeight;
			}

			if (kBpRef != null)
			{
				foreach (KeyValuePair<string, Character.Skill> kPair in dicActive)
				{
					if (ltSelectActiveSkill == null || ltSelectActiveSkill.Contains(long.Parse(kPair.Key)))
						fBp += kPair.Value.level * kBpRef.activeBP;
				}
				foreach (KeyValuePair<string, Character.Skill> kPair in dicPassive)
					fBp += kPair.Value.level * kBpRef.passiveBP;

				foreach (KeyValuePair<string, Character.Equip> kPair in dicItems)
				{
					if (kPair.Value.jewel != null)
						fBp += kPair.Value.jewel.level * kBpRef.jewelBP;
				}
			}

			kResult.totalBp = (int)fBp;
			return kResult;
		}
	}
}
