/*
 * ReqClan-based Req carrying a list of EFUpdateMyData.Req.UptData entries; the Ack adds no fields.
 */
using System.Collections.Generic;

namespace LD
{
	public class EFUpdateClanData
	{
		public class Req : ReqClan
		{
			public List<EFUpdateMyData.Req.UptData> uptDatas = new List<EFUpdateMyData.Req.UptData>();
		}

		public class Ack : AckBase
		{
		}
	}
}
