/*
 * Picks living allies, players first and then spawned units, whose row is in the TargetValue[0]
 * bit mask. They are ordered by lowest share of maximum MP and cut to TargetCount.
 */
using System.Collections.Generic;

// Token: 0x020001D0 RID: 464
public class TARGET_COLUMN_FRIEND_MP : TargetBase
{
	// Token: 0x0600191A RID: 6426
	public override LDPlayerController[] FindTarget(LDPlayerController Seeker, TeamController OurTeam, TeamController OtherTeam)
	{
		// Returns null without a foe team, even though only OurTeam is searched.
		if (OtherTeam == null)
		{
			return null;
		}
		List<LDPlayerController> targets = new List<LDPlayerController>();
		int rowBit = 0;
		for (int i = 0; i < OurTeam.PlayerList.Count; i++)
		{
			if (OurTeam.PlayerList[i].GetLDPawnStat() != null && OurTeam.PlayerList[i].GetLDPawnStat().HP > 0f)
			{
				// The row bit is 1 shifted left by PositionType minus one, so PositionType 1, 2 or
				// 3 gives 1, 2 or 4. Mask 5 therefore selects rows 1 and 3.
				rowBit = 1;
				for (int j = 1; j < OurTeam.PlayerList[i].GetLDPawnStat().PositionType; j++)
				{
					rowBit <<= 1;
				}
				if ((rowBit & int.Parse(this.TargetValue[0])) == rowBit)
				{
					targets.Add(OurTeam.PlayerList[i]);
				}
			}
		}
		for (int k = 0; k < OurTeam.SpawnedList.Count; k++)
		{
			if (OurTeam.SpawnedList[k].GetLDPawnStat() != null && OurTeam.SpawnedList[k].GetLDPawnStat().HP > 0f)
			{
				rowBit = 1;
				for (int l = 1; l < OurTeam.SpawnedList[k].GetLDPawnStat().PositionType; l++)
				{
					rowBit <<= 1;
				}
				if ((rowBit & int.Parse(this.TargetValue[0])) == rowBit)
				{
					targets.Add(OurTeam.SpawnedList[k]);
				}
			}
		}
		for (int m = 0; m < targets.Count; m++)
		{
			for (int n = m + 1; n < targets.Count; n++)
			{
				// Each smaller MP ratio found after position m is moved to m. This leaves the list
				// in ascending order, with ties in input order.
				if (targets[m].GetLDPawnStat().MP / targets[m].GetLDPawnStat().GetMaxMP() > targets[n].GetLDPawnStat().MP / targets[n].GetLDPawnStat().GetMaxMP())
				{
					LDPlayerController value = targets[n];
					targets.RemoveAt(n);
					targets.Insert(m, value);
				}
			}
		}
		if (targets.Count > this.TargetCount)
		{
			targets.RemoveRange(this.TargetCount, targets.Count - this.TargetCount);
		}
		return targets.ToArray();
	}
}
