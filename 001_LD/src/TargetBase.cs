/*
 * Base target selector for skills. FindTarget gathers living foes within the seeker's recognition
 * range, and subclasses filter, order and trim that list, or build their own from the seeker's
 * team, down to TargetCount. TargetGenerator sets TargetCount and the string list TargetValue.
 * SortByDefault, and SortByLOWHP and SortByState through it, read kSeeker, which FindTarget
 * stores, so they need a base search first. Shuffle draws from the shared static rnd.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

// Token: 0x020001D1 RID: 465
public class TargetBase
{
	// Token: 0x04000F5D RID: 3933
	protected LDPlayerController kSeeker;

	// Token: 0x04000F5E RID: 3934
	public int TargetCount = 1;

	// Token: 0x04000F5F RID: 3935
	public List<string> TargetValue = new List<string>();

	// Token: 0x04000F60 RID: 3936
	protected string CheckParameter = string.Empty;

	// Token: 0x04000F61 RID: 3937
	public static System.Random rnd = new System.Random();

	// Token: 0x0600191C RID: 6428
	public virtual void Init()
	{
	}

	// Token: 0x0600191D RID: 6429
	public virtual LDPlayerController[] FindTarget(LDPlayerController Seeker, TeamController OurTeam, TeamController OtherTeam)
	{
		// Returns null when there is no foe team; the subclasses shown treat null as no
		// candidates.
		if (OtherTeam == null)
		{
			return null;
		}
		// The seeker is stored for SortByDefault, which measures attribute and distance from it.
		this.kSeeker = Seeker;
		List<LDPlayerController> inRange = new List<LDPlayerController>();
		for (int i = 0; i < OtherTeam.PlayerList.Count; i++)
		{
			if (OtherTeam.PlayerList[i].GetLDPawnStat() != null && OtherTeam.PlayerList[i].GetLDPawnStat().HP > 0f)
			{
				// Only the z gap is compared with the seeker's RecognitionRange. A seeker at z 2
				// with range 5 takes a foe at z 6.5 (gap 4.5) but not one at z -4 (gap 6).
				if (Mathf.Abs(Seeker.GetPawnPosition().z - OtherTeam.PlayerList[i].GetPawnPosition().z) <= Seeker.GetLDPawnStat().RecognitionRange)
				{
					inRange.Add(OtherTeam.PlayerList[i]);
				}
			}
		}
		for (int j = 0; j < OtherTeam.SpawnedList.Count; j++)
		{
			if (OtherTeam.SpawnedList[j].GetLDPawnStat() != null && OtherTeam.SpawnedList[j].GetLDPawnStat().HP > 0f)
			{
				if (Mathf.Abs(Seeker.GetPawnPosition().z - OtherTeam.SpawnedList[j].GetPawnPosition().z) <= Seeker.GetLDPawnStat().RecognitionRange)
				{
					inRange.Add(OtherTeam.SpawnedList[j]);
				}
			}
		}
		// TargetCount is not applied here. The result holds living players first, then spawned
		// units, in list order.
		return inRange.ToArray();
	}

	// Token: 0x0600191E RID: 6430
	public int SortByDefault(LDPlayerController a, LDPlayerController b)
	{
		if (object.ReferenceEquals(a, b))
		{
			return 0;
		}
		// The keys apply in turn: lower Target_Priority first, then the higher attribute value of
		// the seeker's attribute against the unit's in the current dungeon mode, then the nearer
		// unit. When none of them decides, 1 is returned.
		if (a.GetLDPawnStat().Target_Priority < b.GetLDPawnStat().Target_Priority)
		{
			return -1;
		}
		if (a.GetLDPawnStat().Target_Priority > b.GetLDPawnStat().Target_Priority)
		{
			return 1;
		}
		if (TableManager.GetAttributeValue(this.kSeeker.GetLDPawnStat().AttributeIndex, a.GetLDPawnStat().AttributeIndex, Singleton<GameManager>.instance.GamedataManager.GetDungeonMode()) > TableManager.GetAttributeValue(this.kSeeker.GetLDPawnStat().AttributeIndex, b.GetLDPawnStat().AttributeIndex, Singleton<GameManager>.instance.GamedataManager.GetDungeonMode()))
		{
			return -1;
		}
		if (TableManager.GetAttributeValue(this.kSeeker.GetLDPawnStat().AttributeIndex, a.GetLDPawnStat().AttributeIndex, Singleton<GameManager>.instance.GamedataManager.GetDungeonMode()) < TableManager.GetAttributeValue(this.kSeeker.GetLDPawnStat().AttributeIndex, b.GetLDPawnStat().AttributeIndex, Singleton<GameManager>.instance.GamedataManager.GetDungeonMode()))
		{
			return 1;
		}
		if ((this.kSeeker.GetPawnPosition() - a.GetPawnPosition()).magnitude < (this.kSeeker.GetPawnPosition() - b.GetPawnPosition()).magnitude)
		{
			return -1;
		}
		return 1;
	}

	// Token: 0x0600191F RID: 6431
	public int SortByLOWHP(LDPlayerController a, LDPlayerController b)
	{
		// The lower share of maximum HP comes first, so 30 of 100 sorts before 50 of 80. Equal
		// shares fall back to SortByDefault.
		if (a.GetLDPawnStat().HP / a.GetLDPawnStat().GetMaxHP() < b.GetLDPawnStat().HP / b.GetLDPawnStat().GetMaxHP())
		{
			return -1;
		}
		if (a.GetLDPawnStat().HP / a.GetLDPawnStat().GetMaxHP() > b.GetLDPawnStat().HP / b.GetLDPawnStat().GetMaxHP())
		{
			return 1;
		}
		return this.SortByDefault(a, b);
	}

	// Token: 0x06001921 RID: 6433
	public int SortByState(LDPlayerController a, LDPlayerController b)
	{
		if (object.ReferenceEquals(a, b))
		{
			return 0;
		}
		bool aHasBuff = false;
		bool bHasBuff = false;
		// Every affector of every set is checked for a stat buff whose parameter equals
		// CheckParameter.
		AffectorSet[] aAffectorSets = a.affectorController.GetAffectorSetsToArray();
		for (int i = 0; i < aAffectorSets.Length; i++)
		{
			foreach (Affector affector in aAffectorSets[i].GetAffectorsToArray())
			{
				LDAffector_StatBuff statBuff = affector as LDAffector_StatBuff;
				if (statBuff != null)
				{
					if (statBuff.kProperty.Parameter == this.CheckParameter)
					{
						aHasBuff = true;
					}
				}
			}
		}
		AffectorSet[] bAffectorSets = b.affectorController.GetAffectorSetsToArray();
		for (int j = 0; j < bAffectorSets.Length; j++)
		{
			foreach (Affector affector in bAffectorSets[j].GetAffectorsToArray())
			{
				LDAffector_StatBuff statBuff = affector as LDAffector_StatBuff;
				if (statBuff != null)
				{
					if (statBuff.kProperty.Parameter == this.CheckParameter)
					{
						bHasBuff = true;
					}
				}
			}
		}
		// Only a buffed and unbuffed pair is decided here; when both or neither have the buff,
		// SortByDefault decides.
		if (aHasBuff && !bHasBuff)
		{
			return -1;
		}
		if (!aHasBuff && bHasBuff)
		{
			return 1;
		}
		return this.SortByDefault(a, b);
	}

	// Token: 0x06001922 RID: 6434
	public int SortByRandom(LDPlayerController a, LDPlayerController b)
	{
		// The int overload excludes 3, so -1, 1 and 0 each come with equal chance.
		switch (UnityEngine.Random.Range(0, 3))
		{
		case 1:
			return -1;
		case 2:
			return 1;
		default:
			return 0;
		}
	}

	// Shuffles the candidates into a uniform random order.
	protected static void Shuffle(List<LDPlayerController> targets)
	{
		for (int lastIndex = targets.Count - 1; lastIndex > 0; lastIndex--)
		{
			// Next excludes its bound, so the swap index runs from 0 to lastIndex inclusive. Empty
			// and single-item lists are left unchanged.
			int swapIndex = rnd.Next(lastIndex + 1);
			LDPlayerController value = targets[lastIndex];
			targets[lastIndex] = targets[swapIndex];
			targets[swapIndex] = value;
		}
	}

	// Token: 0x06001923 RID: 6435
	public int SortByStateASRandom(LDPlayerController a, LDPlayerController b)
	{
		// Buffed units go before unbuffed ones; two alike compare equal, so the shuffle before the sort keeps their order random.
		bool aHasBuff = false;
		AffectorSet[] aAffectorSets = a.affectorController.GetAffectorSetsToArray();
		for (int i = 0; i < aAffectorSets.Length; i++)
		{
			foreach (Affector affector in aAffectorSets[i].GetAffectorsToArray())
			{
				LDAffector_StatBuff statBuff = affector as LDAffector_StatBuff;
				if (statBuff != null)
				{
					// The parameter comes from TargetValue[1], so callers must supply at least two
					// values.
					if (statBuff.kProperty.Parameter == this.TargetValue[1])
					{
						aHasBuff = true;
					}
				}
			}
		}
		AffectorSet[] bAffectorSets = b.affectorController.GetAffectorSetsToArray();
		for (int j = 0; j < bAffectorSets.Length; j++)
		{
			foreach (Affector affector in bAffectorSets[j].GetAffectorsToArray())
			{
				LDAffector_StatBuff statBuff = affector as LDAffector_StatBuff;
				if (statBuff != null)
				{
					if (statBuff.kProperty.Parameter == this.TargetValue[1])
					{
						// b has the buff, so the result is equal if a has it too; otherwise a goes
						// after b.
						return aHasBuff ? 0 : 1;
					}
				}
			}
		}
		return aHasBuff ? -1 : 0;
	}
}
