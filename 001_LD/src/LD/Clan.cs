/*
 * Clan data in three layers: ClanBase names a clan, ClanSummary adds its shown details and
 * members, and Clan adds pending join requests.
 */
using System;
using System.Collections.Generic;

namespace LD
{
	// 클랜 요약 (다른 클랜의 정보에도 쓰인다)
	public class ClanBase
	{
		public long gid;
		public string name;
		public int emblemIdx;
	}

	public class ClanSummary : ClanBase
	{
		public string master;		// 마스터 닉네임
		public int level;
		public long exp;
		public long points;
		public int joinType;
		public int joinNum;
		public string notice;
		public Dictionary<string, ClanMember> members = new Dictionary<string, ClanMember>();		// uid 별
	}

	// 가입한 클랜
	public class Clan : ClanSummary
	{
		public Dictionary<string, ClanWaitMem> waitList = new Dictionary<string, ClanWaitMem>();	// uid 별

		// 0 은 가입하지 않음 (EFClanMemberListNew.Ack.Member.EN_CLAN_GRADE.NONE)
		public enum eMemGrade
		{
			/// <summary>
			/// Starting at 1 gives WAIT 1, NORMAL 2, ADMIN 3 and MASTER 4.
			/// </summary>
			eGRD_WAIT = 1,
			eGRD_NORMAL,
			eGRD_ADMIN,
			eGRD_MASTER,
		}

		public enum eJoinType
		{
			/// <summary>
			/// Declaration order gives AUTO 0 and GRANT 1.
			/// </summary>
			eJOIN_AUTO,
			eJOIN_GRANT,
		}

		// 가입 신청자
		public class ClanWaitMem
		{
			public long uid;
			public string nick;
			public int grade;
			public int level;
			/// <summary>
			/// Applicants and members both carry a Delegatee, created empty when the object is
			/// built.
			/// </summary>
			public Account.Delegatee delegatee = new Account.Delegatee();
			public DateTime date;
		}
	}

	public class ClanMember
	{
		public long uid;
		public string nick;
		public int grade;
		public int level;
		public long points;
		public Account.Delegatee delegatee = new Account.Delegatee();
		public DateTime lastAccess;
	}

	public enum ClanMRank
	{
		MEMBER,
	}
}
