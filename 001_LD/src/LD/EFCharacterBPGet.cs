/*
 * The request carries one GameStart.Req.Team.Character and is sent under the URL EFCharacterBPGet.
 * The reply returns a stat block, a per-stat BP breakdown with active, passive and jewel parts,
 * and totalBP.
 */
namespace LD
{
    public class EFCharacterBPGet
    {
        #region Req
        public class Req : ReqBase
        {
			public GameStart.Req.Team.Character character = new GameStart.Req.Team.Character();
        }
        #endregion

        #region Ack
        public class Ack : AckBase
        {
			/// <summary>
			/// stat and charBP have no initializer, so they stay null until deserialization fills
			/// them.
			/// </summary>
			public stat		stat;
			public statBP	charBP;
			public int		totalBP;
        }
		public class stat
		{
			public int ATK;
			public int DEF;
			public int HP;
			public int MP;
			public int SPC;
			public int SPR;
		}
		public class statBP
		{
			public int ATK;
			public int DEF;
			public int HP;
			public int MP;
			public int SPC;
			public int SPR;
			public int active;
			public int passive;
			public int jewel;
		}
        #endregion
    }
}
