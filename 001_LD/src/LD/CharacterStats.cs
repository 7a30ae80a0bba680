/*
 * Battle figures for one character, held as plain number fields.
 */
namespace LD
{
	// 전투 통계
	public class CharacterStats
	{
		public long charIdx;
		public int level;
		public int itemAdvance;
		public long hp;
		public long maxHp;
		public long attack;
		public long damage;
		public long heal;
	}
}
