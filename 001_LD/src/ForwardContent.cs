using System.Collections.Generic;

/// <summary>
/// The redirection sheet (JSON): which branch server each client version connects to.
/// </summary>
public class ForwardContent
{
	/// <summary>
	/// The branch servers a version can be sent to.
	/// </summary>
	public enum ValidateType
	{
		QA,
		REV,
		LIVE_KOREA,
		LIVE_GLOBAL,
	}

	public List<ConnectionProperty> properties = new List<ConnectionProperty>();

	/// <summary>
	/// The row for the version, or null when the sheet has none.
	/// </summary>
	public ConnectionProperty GetConnectionPropertyByVersion(string strVersion)
	{
		return properties.Find(x => x.strVersion == strVersion);
	}

	public static SERVER_TYPE ConvValidateTypeToServerType(ValidateType enValidateType)
	{
		switch (enValidateType)
		{
			case ValidateType.QA:
				return SERVER_TYPE.WELMEZA_BRANCH_QA_SERVER;
			case ValidateType.REV:
				return SERVER_TYPE.WELMEZA_BRANCH_REV_SERVER;
			case ValidateType.LIVE_KOREA:
				return SERVER_TYPE.WELMEZA_BRANCH_LIVE_KOREA_SERVER;
			default:
				return SERVER_TYPE.WELMEZA_BRANCH_LIVE_GLOBAL_SERVER;
		}
	}
}
