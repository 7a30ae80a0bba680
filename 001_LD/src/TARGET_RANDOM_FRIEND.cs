using System;
using System.Collections.Generic;

// Token: 0x020001D7 RID: 471
public class TARGET_RANDOM_FRIEND : TargetBase
{
	// Token: 0x06001936 RID: 6454
	public override LDPlayerController[] FindTarget(LDPlayerController Seeker, TeamController OurTeam, TeamController OtherTeam)
	{
		// Returns null when there is no opposing team, even though only allies are searched here.
		if (OtherTeam == null)
		{
			return null;
		}
		List<LDPlayerController> list = new List<LDPlayerController>();
		int num = 0;
		for (int i = 0; i < OurTeam.PlayerList.Count; i++)
		{
			if (OurTeam.PlayerList[i].GetLDPawnStat() != null && OurTeam.PlayerList[i].GetLDPawnStat().HP > 0f)
			{
				num = 1;
				for (int j = 1; j < OurTeam.PlayerList[i].GetLDPawnStat().PositionType; j++)
				{
					num <<= 1;
				}
				// TargetValue[0] is a row bitmask; each PositionType n is tested as bit n-1.
				if ((num & int.Parse(this.TargetValue[0])) == num)
				{
					list.Add(OurTeam.PlayerList[i]);
				}
			}
		}
		for (int k = 0; k < OurTeam.SpawnedList.Count; k++)
		{
			if (OurTeam.SpawnedList[k].GetLDPawnStat() != null && OurTeam.SpawnedList[k].GetLDPawnStat().HP > 0f)
			{
				num = 1;
				for (int l = 1; l < OurTeam.SpawnedList[k].GetLDPawnStat().PositionType; l++)
				{
					num <<= 1;
				}
				if ((num & int.Parse(this.TargetValue[0])) == num)
				{
					list.Add(OurTeam.SpawnedList[k]);
				}
			}
		}
		// Shuffles the candidates into a uniform random order.
		for (int num2 = list.Count - 1; num2 > 0; num2--)
		{
			int num3 = TargetBase.rnd.Next(num2 + 1);
			LDPlayerController value = list[num2];
			list[num2] = list[num3];
			list[num3] = value;
		}
		if (list.Count > this.TargetCount)
		{
			list.RemoveRange(this.TargetCount, list.Count - this.TargetCount);
		}
		return list.ToArray();
	}
}
