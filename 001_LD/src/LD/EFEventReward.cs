namespace LD
{
	public class EFEventReward
	{
		#region Req
        public class Req : ReqBase
		{
			public int idx;		
			/// <summary>
			/// tags is the minimum threshold being claimed, one of 1, 30, 60, 90, 120, 150, 180.
			/// </summary>
			public int tags;		//수령 최소 값 (1, 30, 60, 90, 120, 150, 180)
		}
		#endregion
		#region Ack
		public class Ack : AckBase
		{
			public GameReward rewards = new GameReward();
			/// <summary>
			/// The event item as it stands after the claim, for replacing the local copy.
			/// </summary>
			public EFEventList.Item item = new EFEventList.Item();	// 보상 수령했을 때의 이벤트 아이템 정보업데이트.
		}
		#endregion
	}
}
