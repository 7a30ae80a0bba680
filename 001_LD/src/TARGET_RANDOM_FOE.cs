using System;
using System.Collections.Generic;

// Token: 0x020001D8 RID: 472
public class TARGET_RANDOM_FOE : TargetBase
{
	// Token: 0x06001939 RID: 6457
	public override LDPlayerController[] FindTarget(LDPlayerController Seeker, TeamController OurTeam, TeamController OtherTeam)
	{
		// Only living foes within recognition range are considered.
		LDPlayerController[] array = base.FindTarget(Seeker, OurTeam, OtherTeam);
		List<LDPlayerController> list = new List<LDPlayerController>();
		int rowBit = 0;
		int rowMask = int.Parse(this.TargetValue[0]);
		if (array != null)
		{
			for (int i = 0; i < array.Length; i++)
			{
				rowBit = 1;
				for (int j = 1; j < array[i].GetLDPawnStat().PositionType; j++)
				{
					rowBit <<= 1;
				}
				if ((rowBit & rowMask) == rowBit)
				{
					list.Add(array[i]);
				}
			}
		}
		// With no foe in the requested rows, falls back to a neighbouring row, then to all rows
		// (mask 7). A mask of 7 already covers every row, so it skips the fallback.
		if (list.Count <= 0 && array != null && int.Parse(this.TargetValue[0]) != 7)
		{
			int fallbackMask = rowMask;
			// Fallback row masks: 1 goes to 2, 2 to 1, 4 to 2, and anything else to 7.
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
			for (int k = 0; k < array.Length; k++)
			{
				rowBit = 1;
				for (int l = 1; l < array[k].GetLDPawnStat().PositionType; l++)
				{
					rowBit <<= 1;
				}
				if ((rowBit & fallbackMask) == rowBit)
				{
					list.Add(array[k]);
				}
			}
			if (list.Count <= 0 && fallbackMask != 7)
			{
				fallbackMask = 7;
				for (int m = 0; m < array.Length; m++)
				{
					rowBit = 1;
					for (int n = 1; n < array[m].GetLDPawnStat().PositionType; n++)
					{
						rowBit <<= 1;
					}
					if ((rowBit & fallbackMask) == rowBit)
					{
						list.Add(array[m]);
					}
				}
			}
		}
		// A second value names a buff; foes carrying it go first and the rest stay random.
		if (this.TargetValue.Count > 1)
		{
			list.Sort(new Comparison<LDPlayerController>(this.SortByStateASRandom));
		}
		else
		{
			// Shuffles the candidates into a uniform random order.
			for (int lastIndex = list.Count - 1; lastIndex > 0; lastIndex--)
			{
				int swapIndex = TargetBase.rnd.Next(lastIndex + 1);
				LDPlayerController value = list[lastIndex];
				list[lastIndex] = list[swapIndex];
				list[swapIndex] = value;
			}
		}
		if (list.Count > this.TargetCount)
		{
			list.RemoveRange(this.TargetCount, list.Count - this.TargetCount);
		}
		return list.ToArray();
	}
}
