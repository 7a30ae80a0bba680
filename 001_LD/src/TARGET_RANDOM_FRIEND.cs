/*
 * Picks living allies, players first and then spawned units, whose row is in the TargetValue[0]
 * bit mask. They are returned in random order, keeping the first TargetCount.
 */
using System;
using System.Collections.Generic;

// Token: 0x020001D7 RID: 471
public class TARGET_RANDOM_FRIEND : TargetBase
{
	// Token: 0x06001936 RID: 6454
	public override LDPlayerController[] FindTarget(LDPlayerController Seeker, TeamController OurTeam, TeamController OtherTeam)
	{
		// Returns null without a foe team, though only OurTeam is read.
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
				rowBit = 1;
				for (int j = 1; j < OurTeam.PlayerList[i].GetLDPawnStat().PositionType; j++)
				{
					rowBit <<= 1;
				}
				// PositionType 1, 2 or 3 gives row bit 1, 2 or 4, so mask 3 keeps rows 1 and 2.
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
		// The list is shuffled before the trim, so any matching ally can be chosen.
		Shuffle(targets);
		if (targets.Count > this.TargetCount)
		{
			targets.RemoveRange(this.TargetCount, targets.Count - this.TargetCount);
		}
		return targets.ToArray();
	}
}
