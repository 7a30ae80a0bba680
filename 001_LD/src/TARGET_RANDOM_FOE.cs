/*
 * Picks foes from the base range search whose row is in the TargetValue[0] mask, in random order,
 * and keeps the first TargetCount. When none match, the allowed rows are widened.
 */
using System;
using System.Collections.Generic;

// Token: 0x020001D8 RID: 472
public class TARGET_RANDOM_FOE : TargetBase
{
	// Token: 0x06001939 RID: 6457
	public override LDPlayerController[] FindTarget(LDPlayerController Seeker, TeamController OurTeam, TeamController OtherTeam)
	{
		LDPlayerController[] candidates = base.FindTarget(Seeker, OurTeam, OtherTeam);
		List<LDPlayerController> targets = new List<LDPlayerController>();
		int rowBit = 0;
		int rowMask = int.Parse(this.TargetValue[0]);
		if (candidates != null)
		{
			for (int i = 0; i < candidates.Length; i++)
			{
				rowBit = 1;
				for (int j = 1; j < candidates[i].GetLDPawnStat().PositionType; j++)
				{
					rowBit <<= 1;
				}
				if ((rowBit & rowMask) == rowBit)
				{
					targets.Add(candidates[i]);
				}
			}
		}
		if (targets.Count <= 0 && candidates != null && int.Parse(this.TargetValue[0]) != 7)
		{
			int fallbackMask = rowMask;
			// Fallback order: row 1 tries row 2, row 2 tries row 1 and row 3 tries row 2. Any
			// other mask goes straight to all rows (7), and a still-empty try that is not 7 then
			// takes all rows. Mask 7 with no match stays empty.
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
			for (int k = 0; k < candidates.Length; k++)
			{
				rowBit = 1;
				for (int l = 1; l < candidates[k].GetLDPawnStat().PositionType; l++)
				{
					rowBit <<= 1;
				}
				if ((rowBit & fallbackMask) == rowBit)
				{
					targets.Add(candidates[k]);
				}
			}
			if (targets.Count <= 0 && fallbackMask != 7)
			{
				fallbackMask = 7;
				for (int m = 0; m < candidates.Length; m++)
				{
					rowBit = 1;
					for (int n = 1; n < candidates[m].GetLDPawnStat().PositionType; n++)
					{
						rowBit <<= 1;
					}
					if ((rowBit & fallbackMask) == rowBit)
					{
						targets.Add(candidates[m]);
					}
				}
			}
		}
		// A second TargetValue entry names a buff parameter. The sort then puts units with that
		// buff ahead of the shuffled rest.
		if (this.TargetValue.Count > 1)
		{
			Shuffle(targets);
			targets.Sort(new Comparison<LDPlayerController>(this.SortByStateASRandom));
		}
		else
		{
			Shuffle(targets);
		}
		if (targets.Count > this.TargetCount)
		{
			targets.RemoveRange(this.TargetCount, targets.Count - this.TargetCount);
		}
		return targets.ToArray();
	}
}
