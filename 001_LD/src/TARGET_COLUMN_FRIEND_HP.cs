/*
 * Picks living allies, players and then spawned units, whose position bit lies in the mask from
 * the first target value. It orders them by HP over max HP, lowest first, and keeps the first
 * TargetCount. It returns null rather than an empty array when OtherTeam is null, although
 * OtherTeam is not used otherwise.
 */
using System.Collections.Generic;

public class TARGET_COLUMN_FRIEND_HP : TargetBase
{
	public override LDPlayerController[] FindTarget(LDPlayerController Seeker, TeamController OurTeam, TeamController OtherTeam)
	{
		if (OtherTeam == null)
			return null;

		List<LDPlayerController> TargetList = new List<LDPlayerController>();
		int iServePosition = 0;
		
		for (int i = 0; i < OurTeam.PlayerList.Count; i++)
		{
			if (OurTeam.PlayerList[i].GetLDPawnStat () == null || OurTeam.PlayerList[i].GetLDPawnStat ().HP <= 0)
			{
				continue;
			}
			
			iServePosition = 1;
			for (int j = 1; j < OurTeam.PlayerList[i].GetLDPawnStat ().PositionType; j++)
				iServePosition = iServePosition << 1;
			
			if ((iServePosition & int.Parse(TargetValue[0])) == iServePosition)
				TargetList.Add(OurTeam.PlayerList[i]);
		}
		
		for (int i = 0; i < OurTeam.SpawnedList.Count; i++)
		{
			if (OurTeam.SpawnedList[i].GetLDPawnStat () == null || OurTeam.SpawnedList[i].GetLDPawnStat ().HP <= 0)
			{
				continue;
			}
			
			iServePosition = 1;
			for (int j = 1; j < OurTeam.SpawnedList[i].GetLDPawnStat ().PositionType; j++)
				iServePosition = iServePosition << 1;
			
			if ((iServePosition & int.Parse(TargetValue[0])) == iServePosition)
				TargetList.Add(OurTeam.SpawnedList[i]);
		}

		// For each slot i, any later entry with a lower HP ratio is moved into slot i and the
		// entries in between shift right. After the inner loop, slot i holds the lowest ratio from
		// i onward, so the list ends up in ascending order.
		for (int i = 0; i < TargetList.Count; ++i)
		{
			for (int j = i + 1; j < TargetList.Count; ++j)
			{
				// Example: with ratios a > b > c in list order, pass i = 0 gives b, a, c and then
				// c, b, a.
				if ((TargetList [i].GetLDPawnStat ().HP / TargetList [i].GetLDPawnStat().GetMaxHP()) > 
				    (TargetList [j].GetLDPawnStat ().HP / TargetList [j].GetLDPawnStat().GetMaxHP()))
				{
					LDPlayerController Swap = TargetList[j];
					TargetList.RemoveAt(j);
					TargetList.Insert(i, Swap);
				}
			}
		}

		// The list is already ordered by ratio, so the lowest-ratio allies are the ones that
		// survive trimming.
		if (TargetList.Count > TargetCount) 
			TargetList.RemoveRange(TargetCount, TargetList.Count - TargetCount);

		return TargetList.ToArray();
	}
}
