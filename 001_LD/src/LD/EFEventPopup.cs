namespace LD
{
	public class EFEventPopup
	{
		// 팝업을 보일 곳: Event.PopUp.Available 의 비트
		public struct ePopupType
		{
			public const int POPUP_TYPE_MAIN = 1;		// 로비 진입
			public const int POPUP_TYPE_END_GAME = 2;	// 게임 종료 후
		}
	}
}
