/*
 * Req sends a guide value; the Ack echoes that guide value back.
 */
namespace LD
{
	public class EFGuideSetStep
	{
		public class Req: ReqBase
		{
			public int guide;
		}

		public class Ack: AckBase
		{
			public int guide;
		}
	}
}
