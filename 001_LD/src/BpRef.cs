using System;
using System.Collections.Generic;

namespace LD
{
	// The battle-power reference (bpRef.<ver>.dat, decoded by TableManager.LoadBpTable): each
	// class's six base stats by "charGrp_grade" with their rise per level, the battle power of one
	// point of each stat, and the battle power of a skill level and of a jewel level.
	public class BpRef
	{
		public Dictionary<string, CharRef> chars = new Dictionary<string, CharRef>();
		public Dictionary<string, float> statBP = new Dictionary<string, float>();
		public float activeBP;
		public float passiveBP;
		public float jewelBP;

		public class CharRef
		{
			public Dictionary<string, float> baseStat = new Dictionary<string, float>();
			public Dictionary<string, float> levelStat = new Dictionary<string, float>();
		}
	}
}
