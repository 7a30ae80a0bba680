/*
 * Picks living allies, players first and then spawned units, whose position bit lies in the mask
 * from the first target value. A second target value, when present, also requires a matching
 * attribute index. No widening or sorting is applied, so trimming to TargetCount keeps the
 * earliest matches in list order.
 */
using System.Collections.Generic;

public class TARGET_COLUMN_FRIEND : TargetBase
{
	public override LDPlayerController[] FindTarget(LDPlayerController Seeker, TeamController OurTeam, TeamController OtherTeam)
	{
		List<LDPlayerController> TargetList = new List<LDPlayerController>();
		int iServePosition = 0;
		
		for (int i = 0; i < OurTeam.PlayerList.Count; i++)
		{
			// Controllers with no stats, or with HP at or below zero, are skipped.
			if (OurTeam.PlayerList[i].GetLDPawnStat () == null || OurTeam.PlayerList[i].GetLDPawnStat ().HP <= 0)
			{
				continue;
			}

			if( 1 < TargetValue.Count )
			{
				if( int.Parse(TargetValue[1]) != OurTeam.PlayerList[i].GetLDPawnStat ().AttributeIndex )
				{
					continue;
				}
			}

			iServePosition = 1;
			// Example: position type 2 gives bit 2, which mask 3 accepts and mask 4 rejects.
			for (int j = 1; j < OurTeam.PlayerList[i].GetLDPawnStat ().PositionType; j++)
				iServePosition = iServePosition << 1;
			
			if ((iServePosition & int.Parse(TargetValue[0])) == iServePosition)
				TargetList.Add(OurTeam.PlayerList[i]);
		}

		// Spawned units go through the same filters and are appended after the players, so they
		// are the first to be dropped by trimming.
		for (int i = 0; i < OurTeam.SpawnedList.Count; i++)
		{
			if (OurTeam.SpawnedList[i].GetLDPawnStat () == null || OurTeam.SpawnedList[i].GetLDPawnStat ().HP <= 0)
			{
				continue;
			}
			
			if( 1 < TargetValue.Count )
			{
				if( int.Parse(TargetValue[1]) != OurTeam.SpawnedList[i].GetLDPawnStat ().AttributeIndex )
				{
					continue;
				}
			}
			
			iServePosition = 1;
			for (int j = 1; j < OurTeam.SpawnedList[i].GetLDPawnStat ().PositionType; j++)
				iServePosition = iServePosition << 1;
			
			if ((iServePosition & int.Parse(TargetValue[0])) == iServePosition)
				TargetList.Add(OurTeam.SpawnedList[i]);
		}

		if (TargetList.Count > TargetCount) 
			TargetList.RemoveRange(TargetCount, TargetList.Count - TargetCount);

		return TargetList.ToArray();
	}
}
