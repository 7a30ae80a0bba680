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
		int num = 0;
		int num2 = int.Parse(this.TargetValue[0]);
		if (array != null)
		{
			for (int i = 0; i < array.Length; i++)
			{
				num = 1;
				for (int j = 1; j < array[i].GetLDPawnStat().PositionType; j++)
				{
					num <<= 1;
				}
				if ((num & num2) == num)
				{
					list.Add(array[i]);
				}
			}
		}
		// With no foe in the requested rows, falls back to a neighbouring row, then to all rows
		// (mask 7). A mask of 7 already covers every row, so it skips the fallback.
		if (list.Count <= 0 && array != null && int.Parse(this.TargetValue[0]) != 7)
		{
			int num3 = num2;
			// Fallback row masks: 1 goes to 2, 2 to 1, 4 to 2, and anything else to 7.
			switch (num3)
			{
			case 1:
				num3 = 2;
				break;
			case 2:
				num3 = 1;
				break;
			case 4:
				num3 = 2;
				break;
			default:
				num3 = 7;
				break;
			}
			for (int k = 0; k < array.Length; k++)
			{
				num = 1;
				for (int l = 1; l < array[k].GetLDPawnStat().PositionType; l++)
				{
					num <<= 1;
				}
				if ((num & num3) == num)
				{
					list.Add(array[k]);
				}
			}
			if (list.Count <= 0 && num3 != 7)
			{
				num3 = 7;
				for (int m = 0; m < array.Length; m++)
				{
					num = 1;
					for (int n = 1; n < array[m].GetLDPawnStat().PositionType; n++)
					{
						num <<= 1;
					}
					if ((num & num3) == num)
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
			for (int num4 = list.Count - 1; num4 > 0; num4--)
			{
				int num5 = TargetBase.rnd.Next(num4 + 1);
				LDPlayerController value = list[num4];
				list[num4] = list[num5];
				list[num5] = value;
			}
		}
		if (list.Count > this.TargetCount)
		{
			list.RemoveRange(this.TargetCount, list.Count - this.TargetCount);
		}
		return list.ToArray();
	}
}
