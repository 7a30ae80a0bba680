using System.Collections.Generic;

// Token: 0x020001D5 RID: 469
public class TARGET_NEAR_FOE : TargetBase
{
	// Token: 0x06001930 RID: 6448
	public override LDPlayerController[] FindTarget(LDPlayerController Seeker, TeamController OurTeam, TeamController OtherTeam)
	{
		// Only living foes within recognition range are considered.
		LDPlayerController[] array = base.FindTarget(Seeker, OurTeam, OtherTeam);
		List<LDPlayerController> list = new List<LDPlayerController>();
		if (array != null)
		{
			for (int i = 0; i < array.Length; i++)
			{
				bool inserted = false;
				// Insertion keeps the list ordered nearest first: a candidate goes before the
				// first entry that is farther than it.
				for (int j = 0; j < list.Count; j++)
				{
					if ((Seeker.GetPawnTransform().position - list[j].GetPawnTransform().position).magnitude > (Seeker.GetPawnTransform().position - array[i].GetPawnTransform().position).magnitude)
					{
						inserted = true;
						list.Insert(j, array[i]);
						break;
					}
				}
				if (!inserted)
				{
					list.Add(array[i]);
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
