namespace LD
{
	// 투자 펀드 상태
	public class EFFundInfo
	{
		public const int STATE_NONE = 0;		// 구매 전
		public const int STATE_CHARGE = 1;		// 구매, 보상 받는 중
		public const int STATE_COMPLETE = 2;	// 보상 모두 받음
	}
}
