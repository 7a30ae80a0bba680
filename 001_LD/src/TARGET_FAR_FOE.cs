using System.Collections.Generic;

// Token: 0x020001D2 RID: 466
public class TARGET_FAR_FOE : TargetBase
{
	// Token: 0x06001920 RID: 6432
	public override LDPlayerController[] FindTarget(LDPlayerController Seeker, TeamController OurTeam, TeamController OtherTeam)
	{
		// Starts from the living foes within recognition range; null from the base means no
		// opposing team.
		LDPlayerController[] array = base.FindTarget(Seeker, OurTeam, OtherTeam);
		List<LDPlayerController> list = new List<LDPlayerController>();
		if (array != null)
		{
			for (int i = 0; i < array.Length; i++)
			{
				bool inserted = false;
				// Insertion keeps the list ordered farthest first: a candidate goes before the
				// first entry that is nearer than it.
				for (int j = 0; j < list.Count; j++)
				{
					if ((Seeker.GetPawnTransform().position - list[j].GetPawnTransform().position).magnitude < (Seeker.GetPawnTransform().position - array[i].GetPawnTransform().position).magnitude)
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
