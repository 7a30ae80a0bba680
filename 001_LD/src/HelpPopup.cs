/// <summary>
/// Help page codes for UIManager.RegistHelpPopup / ShowHelpPopup.
/// </summary>
public static class HelpPopup
{
	public struct STATE
	{
		public const int UPGRADE_ITEM = 4;
		public const int PRODUCT_ITEM = 5;
		public const int UPGRADE_SKILL = 13;
	}
}
