using System;
using System.Collections.Generic;

// Token: 0x020001D4 RID: 468
public class TARGET_NEAR_FRIEND : TargetBase
{
	// Token: 0x0600192C RID: 6444
	public override LDPlayerController[] FindTarget(LDPlayerController Seeker, TeamController OurTeam, TeamController OtherTeam)
	{
		// Dead and stat-less allies are not filtered here, unlike the other friend selectors.
		List<LDPlayerController> list = new List<LDPlayerController>();
		for (int i = 0; i < OurTeam.PlayerList.Count; i++)
		{
			// With TargetValue[0] equal to "1" the seeker excludes itself; otherwise it may pick
			// itself.
			if (this.TargetValue.Count <= 0 || !(this.TargetValue[0] == "1") || !object.ReferenceEquals(OurTeam.PlayerList[i], Seeker))
			{
				bool inserted = false;
				for (int j = 0; j < list.Count; j++)
				{
					if ((Seeker.GetPawnTransform().position - list[j].GetPawnTransform().position).magnitude > (Seeker.GetPawnTransform().position - OurTeam.PlayerList[i].GetPawnTransform().position).magnitude)
					{
						inserted = true;
						list.Insert(j, OurTeam.PlayerList[i]);
						break;
					}
				}
				if (!inserted)
				{
					list.Add(OurTeam.PlayerList[i]);
				}
			}
		}
		for (int k = 0; k < OurTeam.SpawnedList.Count; k++)
		{
			// The same self-exclusion rule applies to spawned units.
			if (this.TargetValue.Count <= 0 || !(this.TargetValue[0] == "1") || !object.ReferenceEquals(OurTeam.SpawnedList[k], Seeker))
			{
				bool inserted = false;
				for (int l = 0; l < list.Count; l++)
				{
					if ((Seeker.GetPawnTransform().position - list[l].GetPawnTransform().position).magnitude > (Seeker.GetPawnTransform().position - OurTeam.SpawnedList[k].GetPawnTransform().position).magnitude)
					{
						inserted = true;
						list.Insert(l, OurTeam.SpawnedList[k]);
						break;
					}
				}
				if (!inserted)
				{
					list.Add(OurTeam.SpawnedList[k]);
				}
			}
		}
		if (list.Count > this.TargetCount)
		{
			list.RemoveRange(this.TargetCount, list.Count - this.TargetCount);
		}
		return list.ToArray();
	}
}
