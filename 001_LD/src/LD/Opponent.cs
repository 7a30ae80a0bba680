using System.Collections.Generic;

namespace LD
{
	/// <summary>
	/// An opponent's team as the server sends it for PvP, sanctum and friend battles.
	/// </summary>
	public class Opponent
	{
		public long teamBP;
		public List<Character> slots = new List<Character>();

		public class Character
		{
			public int charGrp;
			public long charIdx;
			public int gid;
			public int grade;
			public int level;
			public long exp;
			public int itemAdvance;
			public int soulStone;
			public Dictionary<string, LD.Character.Equip> items = new Dictionary<string, LD.Character.Equip>();
			public Dictionary<string, LD.Character.Skill> active = new Dictionary<string, LD.Character.Skill>();
			public Dictionary<string, LD.Character.Skill> passive = new Dictionary<string, LD.Character.Skill>();
			public Spirit spirit;
		}
	}
}
