/// <summary>
/// Timer that also writes the time left into a label every update, between a prefix and a suffix.
/// </summary>
public class LDLabelTimeLayer : TimerLayer
{
	public UILabel		kTimeLabel		= null;
	public UILabel		kSubTimeLabel	= null;
	public FormatType	enFormatType	= FormatType.Format_HourMinuteSec;
	public string		strPrefix		= string.Empty;
	public string		strSuffix		= string.Empty;

	public void SetLDLabelTimeLayer(UILabel kLabel, FormatType enFormat, string strFront = "", string strBack = "", UILabel kSubLabel = null)
	{
		kTimeLabel = kLabel;
		enFormatType = enFormat;
		strPrefix = strFront;
		strSuffix = strBack;
		kSubTimeLabel = kSubLabel;

		UpdateLabel();
	}

	public override void Update(float fDeltaTime)
	{
		base.Update(fDeltaTime);

		UpdateLabel();
	}

	private void UpdateLabel()
	{
		string strText = strPrefix + BuildTimeFormatFromRemainSec(enFormatType) + strSuffix;

		if (kTimeLabel != null)
			kTimeLabel.text = strText;

		if (kSubTimeLabel != null)
			kSubTimeLabel.text = strText;
	}
}
