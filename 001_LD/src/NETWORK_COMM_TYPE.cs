/// <summary>
/// What a network indicator waits for; the value is the INDICATOR_TYPE it shows.
/// </summary>
public enum NETWORK_COMM_TYPE
{
	OTHER = INDICATOR_TYPE.INPUT_ANI_BACK,		// 게임 서버 요청이 아닌 통신 (SDK 등)
}
