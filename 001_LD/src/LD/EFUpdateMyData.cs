/*
 * Req carries a list of UptData entries, each a key, three string values and a charGid; the Ack
 * returns an Account.
 */
using System.Collections.Generic;

namespace LD
{
	public class EFUpdateMyData
	{
		public class Req : ReqBase
		{
			public class UptData
			{
				public string key;
				public string value1;
				public string value2;
				public string value3;
				public string charGid;
			}

			public List<UptData> uptDatas;
			/// <summary>
			/// Both constructors create their member, so a new Req has an empty list and a new Ack
			/// has an Account.
			/// </summary>
			public Req()
			{
				uptDatas= new List<UptData>();
			}
		}

		public class Ack : AckBase
		{
			public Account account;
			public Ack()
			{
				account = new Account();
			}
		}
	}
}
