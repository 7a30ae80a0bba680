/*
 * Req sends an idx and value; the Ack returns one int value.
 */
namespace LD
{
	public class EFQuestUpdate
	{
		public class Req: ReqBase
		{
			public int idx;
			public int value;
		}

		public class Ack: AckBase
		{
			public int value;
		}
	}
}
