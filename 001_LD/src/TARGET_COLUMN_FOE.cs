/*
 * Picks enemy targets whose position type falls inside a bit mask taken from the first target
 * value, and widens the mask when nothing matches. The candidates come from the base FindTarget,
 * and the result is sorted and then trimmed to TargetCount.
 */
using System.Collections.Generic;
using UnityEngine;

public class TARGET_COLUMN_FOE : TargetBase
{
	public override LDPlayerController[] FindTarget(LDPlayerController Seeker, TeamController OurTeam, TeamController OtherTeam)
	{
		LDPlayerController[] Target = base.FindTarget(Seeker, OurTeam, OtherTeam);
		List<LDPlayerController> TargetList = new List<LDPlayerController>();

		int iServePosition = 0;
		// Position type p maps to bit 1 << (p - 1), so types 1, 2 and 3 give 1, 2 and 4, and a
		// mask of 5 keeps only types 1 and 3. A type of 0 or less also maps to 1.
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

		// When the result is empty and the mask is not 7, it retries once with a mapped mask: 1
		// and 4 become 2, 2 becomes 1, and any other value becomes 7. If that still finds nothing,
		// it retries with 7, which covers types 1 to 3.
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
		

		CheckParameter = string.Empty;
		if (TargetValue.Count > 1)
			CheckParameter = TargetValue[1];

		// With a second target value the list is sorted by SortByState, otherwise by
		// SortByDefault. CheckParameter holds that second value, or is empty when there is none.
		if (CheckParameter != string.Empty)
			TargetList.Sort(SortByState);
		else
			TargetList.Sort(SortByDefault);

		// Trimming happens after sorting, so the first TargetCount entries in sorted order are
		// kept.
		if (TargetList.Count > TargetCount) 
			TargetList.RemoveRange(TargetCount, TargetList.Count - TargetCount);

		return TargetList.ToArray();
	}
}
