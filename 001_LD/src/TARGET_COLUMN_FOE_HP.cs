/*
 * Selects enemies with the same position-mask filter and two-step widening as the column foe
 * target, but always sorts the result with SortByLOWHP before trimming it to TargetCount.
 */
using System.Collections.Generic;

public class TARGET_COLUMN_FOE_HP : TargetBase
{
	public override LDPlayerController[] FindTarget(LDPlayerController Seeker, TeamController OurTeam, TeamController OtherTeam)
	{
		LDPlayerController[] Target = base.FindTarget(Seeker, OurTeam, OtherTeam);
		List<LDPlayerController> TargetList = new List<LDPlayerController>();

		int iServePosition = 0;
		// Example: a pawn with position type 3 has bit 4, so a mask of 6 accepts it and a mask of
		// 3 rejects it.
		int iServePostionToBinary = int.Parse(TargetValue[0]);
		
		if (Target != null)
		{
			for (int i = 0; i < Target.Length; i++)
			{
				iServePosition = 1;
				for (int j = 1; j < Target[i].GetLDPawnStat().PositionType; j++)
					iServePosition = iServePosition << 1;
				
				if ((iServePosition & iServePostionToBinary) == iServePosition)
					TargetList.Add(Target[i]);
			}
		}
		
		// Example: mask 4 with no type-3 enemy retries with 2, then with 7 if there is no type-2
		// enemy either. Mask 7 itself never retries.
		if (TargetList.Count <= 0 && Target != null && int.Parse(TargetValue[0]) != 7)
		{
			int fallbackMask = iServePostionToBinary;
			
			switch (fallbackMask)
			{
			case 1:
				fallbackMask = 2;
				break;
			case 2:
				fallbackMask = 1;
				break;
			case 4:
				fallbackMask = 2;
				break;
			default:
				fallbackMask = 7;
				break;
			}
			
			for (int i = 0; i < Target.Length; i++)
			{
				iServePosition = 1;
				for (int j = 1; j < Target[i].GetLDPawnStat().PositionType; j++)
					iServePosition = iServePosition << 1;
				
				if ((iServePosition & fallbackMask) == iServePosition)
					TargetList.Add(Target[i]);
			}
			
			if (TargetList.Count <= 0 && fallbackMask != 7)
			{
				fallbackMask = 7;
				for (int i = 0; i < Target.Length; i++)
				{
					iServePosition = 1;
					for (int j = 1; j < Target[i].GetLDPawnStat().PositionType; j++)
						iServePosition = iServePosition << 1;
					
					if ((iServePosition & fallbackMask) == iServePosition)
						TargetList.Add(Target[i]);
				}
			}
		}
		
		// Sorting comes before trimming, so the kept entries are the first TargetCount in
		// SortByLOWHP order.
		TargetList.Sort(SortByLOWHP);

		if (TargetList.Count > TargetCount) 
			TargetList.RemoveRange(TargetCount, TargetList.Count - TargetCount);

		return TargetList.ToArray();
	}
}
