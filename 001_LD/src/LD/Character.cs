using System.Collections.Generic;

namespace LD
{
	/// <summary>
	/// One character the account owns. The maps are keyed by string: skill index for active and
	/// passive, equipment part for items.
	/// </summary>
	public class Character
	{
		public int charGrp;
		public int grade;
		public int level;
		public long exp;
		public int itemAdvance;
		public int soulStone;
		public Dictionary<string, Skill> active = new Dictionary<string, Skill>();
		public Dictionary<string, Skill> passive = new Dictionary<string, Skill>();
		public Dictionary<string, Equip> items = new Dictionary<string, Equip>();
		public Spirit spirit;

		public class Skill
		{
			public int level;
		}

		public class Equip
		{
			public int grade;
			public int level;
			public Jewel jewel;
		}
	}
}
