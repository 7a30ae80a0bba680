/// <summary>
/// Lobby UI constants. UI_SOUND indexes UIManager.UISoundList after the common UISound entries.
/// </summary>
public static class LobbyUIManager
{
	public enum UI_SOUND
	{
		FRIEND_ORE_RELIC_BLESS = UISound.MAX,
		FRIEND_ORE_RELIC_OPEN,
	}
}
