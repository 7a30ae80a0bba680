/*
 * Orders the foes from the base range search farthest first from the seeker and keeps the first
 * TargetCount.
 */
using System.Collections.Generic;

// Token: 0x020001D2 RID: 466
public class TARGET_FAR_FOE : TargetBase
{
	// Token: 0x06001920 RID: 6432
	public override LDPlayerController[] FindTarget(LDPlayerController Seeker, TeamController OurTeam, TeamController OtherTeam)
	{
		LDPlayerController[] candidates = base.FindTarget(Seeker, OurTeam, OtherTeam);
		List<LDPlayerController> targets = new List<LDPlayerController>();
		if (candidates != null)
		{
			for (int i = 0; i < candidates.Length; i++)
			{
				bool inserted = false;
				for (int j = 0; j < targets.Count; j++)
				{
					// A candidate goes before the first placed foe that is nearer than it. Equal
					// distances keep input order, and a candidate nearer than all is appended.
					if ((Seeker.GetPawnTransform().position - targets[j].GetPawnTransform().position).magnitude < (Seeker.GetPawnTransform().position - candidates[i].GetPawnTransform().position).magnitude)
					{
						inserted = true;
						targets.Insert(j, candidates[i]);
						break;
					}
				}
				if (!inserted)
				{
					targets.Add(candidates[i]);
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
