/*
 * Clan grade codes for the member-list reply; REQUEST shares eGRD_WAIT's value, 1.
 */
namespace LD
{
	public class EFClanMemberListNew
	{
		public class Ack : AckBase
		{
			public class Member
			{
				// 가입한 클랜에서의 등급 (Account.JoinClan.grade)
				public enum EN_CLAN_GRADE
				{
					NONE = 0,
					REQUEST = Clan.eMemGrade.eGRD_WAIT,
				}
			}
		}
	}
}
