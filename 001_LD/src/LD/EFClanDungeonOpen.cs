/*
 * Req names a stage to open; the Ack returns a long points value.
 */
namespace LD
{
	public class EFClanDungeonOpen
	{
		public class Req: ReqClan
		{
			public long stageIdx;
		}

		public class Ack: AckBase
		{
			public long points;
		}
	}
}
