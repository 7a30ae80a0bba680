/*
 * The request sends a receipt string and a recvGift int. The reply echoes both and adds a product
 * id, a goods id, a limit count, basic and benefit rewards, and VIP grade data.
 */
namespace LD
{
	public class EFIAPGainRewards
	{
		#region Req
        public class Req : ReqBase
		{
			public string receipt;
			public int	recvGift;
		}
		#endregion

		#region Ack
		public class Ack : AckBase
		{
			public int		recvGift;
			public string	receipt;
			public string	productId;
			/// <summary>
			/// limit has no initializer and stays null unless the reply fills it, unlike the
			/// GameReward and VIP fields.
			/// </summary>
			public Account.Limit.Count limit;
			public int		goodsId;
			public GameReward basic = new GameReward();
			public GameReward benefit = new GameReward();

			public VIP vip = new VIP();
			public class VIP
			{
				public int	grade;
				public int	points;
				public int  gain;	// vip 점수 획득량
			}
		}
		#endregion
	}
}
