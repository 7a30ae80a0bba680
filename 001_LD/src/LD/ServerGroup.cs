using System.Collections.Generic;

namespace LD
{
	/// <summary>
	/// The server list (groups.&lt;version&gt;.json on the CDN), keyed by group.
	/// </summary>
	public class ServerGroup
	{
		public Dictionary<string, ServerList> group = new Dictionary<string, ServerList>();

		public class ServerList
		{
			public string domain;
			public List<Item> items = new List<Item>();

			public class Item
			{
				public int idx;
				public string name;
				public int label;
			}
		}
	}
}
