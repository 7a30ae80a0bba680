/*
 * Request and reply sent under the URL EFBPTest, which ReqBase takes from the enclosing class
 * name. The request carries a total BP, a team, and a TeamBP breakdown made of a spirit value plus
 * per-character entries. Each entry holds its BP parts, base stats, jewel stats and per-stat BP.
 * The reply has no fields.
 */
using System.Collections.Generic;

namespace LD
{
    public class EFBPTest
    {
        #region Req
        public class Req : ReqBase
        {
			public int totalBP;
			public GameStart.Req.Team team = new GameStart.Req.Team();
			public TeamBP teamBP = new TeamBP();

			public class TeamBP {
				public int spiritBP;
				public Dictionary<string, charBP> charBPs = new Dictionary<string, charBP>();

				public class charBP
				{
					public int basicBP;
					public int jewelBP;
					public int activeBP;
					public int passiveBP;
					public charStat charStat = new charStat();
					public charStat jewelStat = new charStat();

					public charStatBP charStatBP = new charStatBP();
				}
			}
        }
        #endregion

        #region Ack
        public class Ack : AckBase
        {
        }
		public class charStat
		{
			public int ATK;
			public int DEF;
			public int HP;
			public int MP;
			public int SPC;
			public int SPR;
		}
		public class charStatBP
		{
			public int ATKBP;
			public int DEFBP;
			public int HPBP;
			public int MPBP;
			public int SPCBP;
			public int SPRBP;
		}
        #endregion
    }
}
