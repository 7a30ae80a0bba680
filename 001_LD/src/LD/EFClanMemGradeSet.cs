/*
 * Req sets a grade for a target; the Ack echoes both target and grade.
 */
namespace LD
{
	public class EFClanMemGradeSet
	{
		public class Req: ReqClan
		{
			public long target;
			public int grade;
		}

		public class Ack: AckBase
		{
			public long target;
			public int grade;
		}
	}
}
