/*
 * A spirit the account holds; NetDataManager keys spirits by gid as text.
 */
namespace LD
{
	public class Spirit
	{
		public long gid;
		public int idx;
		public int level;
		public int exp;
	}
}
