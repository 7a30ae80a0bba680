/*
 * Drops a configured span of occupied foe rows, keeps the foes in the remaining rows, orders them
 * and keeps the first TargetCount.
 */
using System;
using System.Collections.Generic;

// Token: 0x020001D6 RID: 470
public class TARGET_NEARCOLUMN_FOE : TargetBase
{
	// Token: 0x06001932 RID: 6450
	public int SortByNearPosition(int a, int b)
	{
		// Sorts in descending order, so the highest row bit comes first.
		if (a > b)
		{
			return -1;
		}
		if (a < b)
		{
			return 1;
		}
		return 0;
	}

	// Token: 0x06001933 RID: 6451
	public override LDPlayerController[] FindTarget(LDPlayerController Seeker, TeamController OurTeam, TeamController OtherTeam)
	{
		LDPlayerController[] candidates = base.FindTarget(Seeker, OurTeam, OtherTeam);
		List<LDPlayerController> targets = new List<LDPlayerController>();
		int rowBit = 0;
		int firstDroppedRow = int.Parse(this.TargetValue[0]);
		List<int> occupiedRows = new List<int>();
		if (candidates != null)
		{
			for (int i = 0; i < candidates.Length; i++)
			{
				rowBit = 1;
				for (int j = 1; j < candidates[i].GetLDPawnStat().PositionType; j++)
				{
					rowBit <<= 1;
				}
				if (!occupiedRows.Contains(rowBit))
				{
					occupiedRows.Add(rowBit);
				}
			}
			occupiedRows.Sort(new Comparison<int>(this.SortByNearPosition));
			int droppedRowCount = int.Parse(this.TargetValue[1]);
			// Example: foes in rows 1 and 3 give [4, 1], and TargetValue 1 and 1 drop index 0,
			// leaving row 1. When too few rows are occupied to cover the span, no row is dropped.
			if (occupiedRows.Count >= firstDroppedRow - 1 + droppedRowCount)
			{
				occupiedRows.RemoveRange(firstDroppedRow - 1, droppedRowCount);
			}
			for (int k = 0; k < candidates.Length; k++)
			{
				rowBit = 1;
				for (int l = 1; l < candidates[k].GetLDPawnStat().PositionType; l++)
				{
					rowBit <<= 1;
				}
				for (int m = 0; m < occupiedRows.Count; m++)
				{
					if ((rowBit & occupiedRows[m]) == rowBit)
					{
						targets.Add(candidates[k]);
					}
				}
			}
		}
		// CheckParameter is reset on every call. A third TargetValue entry switches the sort to
		// SortByState with that buff parameter; otherwise SortByDefault is used. Both read the
		// kSeeker stored by the base search.
		this.CheckParameter = string.Empty;
		if (this.TargetValue.Count > 2)
		{
			this.CheckParameter = this.TargetValue[2];
		}
		if (this.CheckParameter != string.Empty)
		{
			targets.Sort(new Comparison<LDPlayerController>(this.SortByState));
		}
		else
		{
			targets.Sort(new Comparison<LDPlayerController>(this.SortByDefault));
		}
		if (targets.Count > this.TargetCount)
		{
			targets.RemoveRange(this.TargetCount, targets.Count - this.TargetCount);
		}
		return targets.ToArray();
	}
}
