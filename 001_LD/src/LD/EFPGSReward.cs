namespace LD
{
    public class EFPGSReward
    {
		#region Req
        public class Req : ReqBase
        {
			/// <summary>
			/// gid is the Google account ID and is echoed back in the Ack.
			/// </summary>
			public string gid;	// 구글 계정 아이디
		}
		#endregion
		#region Ack
		public class Ack : AckBase
        {
			public string gid;	// 구글 계정 아이디
			public GameReward rewards = new GameReward();
		}
		#endregion
    }
}
