/// <summary>
/// An empty panel type with no behaviour beyond BasePanel.
/// </summary>
public class InputBlockPanel : BasePanel
{
	public InputBlockPanel()
		: base()
	{
	}
}
