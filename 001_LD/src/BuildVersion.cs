/// <summary>
/// Version stamp of this build, and which team's servers it runs against (taken from
/// GameManager.CurServerType).
/// </summary>
public static class BuildVersion
{
	public enum TeamVersion
	{
		DEV,
		QA,
		LIVE,
	}

	public const string strVersion = "1.0.0";

	public static string GetVersion()
	{
		return strVersion;
	}

	/// <summary>
	/// The version as the client login request reports it.
	/// </summary>
	public static string GetVersionByClientLoginReq()
	{
		return strVersion;
	}

	public static TeamVersion GetTeamVersion()
	{
		switch (Singleton<GameManager>.instance.CurServerType)
		{
			case SERVER_TYPE.PRIVITIA_DEV_KOREA_SERVER:
			case SERVER_TYPE.PRIVITIA_DEV_GLOBAL_SERVER:
				return TeamVersion.DEV;
			case SERVER_TYPE.PRIVITIA_QA_SERVER:
			case SERVER_TYPE.PRIVITIA_QA_SCRIPT_SERVER:
			case SERVER_TYPE.WELMEZA_QA_SERVER:
			case SERVER_TYPE.WELMEZA_BRANCH_QA_SERVER:
				return TeamVersion.QA;
			default:
				return TeamVersion.LIVE;
		}
	}

	public static bool ISVERSION(TeamVersion enTeamVersion)
	{
		return GetTeamVersion() == enTeamVersion;
	}

	/// <summary>
	/// Mark put before the version on screen: "D" for development, "Q" for QA servers, none for live.
	/// </summary>
	public static string GetServerVersion()
	{
		switch (GetTeamVersion())
		{
			case TeamVersion.DEV:
				return "D";
			case TeamVersion.QA:
				return "Q";
			default:
				return string.Empty;
		}
	}
}
