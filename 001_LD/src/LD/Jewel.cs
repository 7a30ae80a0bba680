/*
 * A jewel the account owns, with grade, level, experience and stat list.
 */
using System.Collections.Generic;

namespace LD
{
	public class Jewel
	{
		public long gid;
		public int idx;
		public int grade;
		public int superGrade;
		public int level;
		public long exp;
		public List<int> stats = new List<int>();
	}
}
