/*
 * Orders every unit of the seeker's own team, players first and then spawned units, nearest first
 * from the seeker, and keeps the first TargetCount. No HP, row or OtherTeam check is made.
 */
using System;
using System.Collections.Generic;

// Token: 0x020001D4 RID: 468
public class TARGET_NEAR_FRIEND : TargetBase
{
	// Token: 0x0600192C RID: 6444
	public override LDPlayerController[] FindTarget(LDPlayerController Seeker, TeamController OurTeam, TeamController OtherTeam)
	{
		List<LDPlayerController> targets = new List<LDPlayerController>();
		for (int i = 0; i < OurTeam.PlayerList.Count; i++)
		{
			// The seeker is skipped only when TargetValue[0] is "1". Otherwise it is a candidate
			// at distance zero.
			if (this.TargetValue.Count <= 0 || !(this.TargetValue[0] == "1") || !object.ReferenceEquals(OurTeam.PlayerList[i], Seeker))
			{
				bool inserted = false;
				for (int j = 0; j < targets.Count; j++)
				{
					// A unit is inserted before the first placed unit that is farther away. Ties
					// keep insertion order, so a player stays ahead of an equally near spawned
					// unit.
					if ((Seeker.GetPawnTransform().position - targets[j].GetPawnTransform().position).magnitude > (Seeker.GetPawnTransform().position - OurTeam.PlayerList[i].GetPawnTransform().position).magnitude)
					{
						inserted = true;
						targets.Insert(j, OurTeam.PlayerList[i]);
						break;
					}
				}
				if (!inserted)
				{
					targets.Add(OurTeam.PlayerList[i]);
				}
			}
		}
		for (int k = 0; k < OurTeam.SpawnedList.Count; k++)
		{
			if (this.TargetValue.Count <= 0 || !(this.TargetValue[0] == "1") || !object.ReferenceEquals(OurTeam.SpawnedList[k], Seeker))
			{
				bool inserted = false;
				for (int l = 0; l < targets.Count; l++)
				{
					if ((Seeker.GetPawnTransform().position - targets[l].GetPawnTransform().position).magnitude > (Seeker.GetPawnTransform().position - OurTeam.SpawnedList[k].GetPawnTransform().position).magnitude)
					{
						inserted = true;
						targets.Insert(l, OurTeam.SpawnedList[k]);
						break;
					}
				}
				if (!inserted)
				{
					targets.Add(OurTeam.SpawnedList[k]);
				}
			}
		}
		if (targets.Count > this.TargetCount)
		{
			targets.RemoveRange(this.TargetCount, targets.Count - this.TargetCount);
		}
		return targets.ToArray();
	}
}
