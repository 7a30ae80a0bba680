/*
 * Shows a plain title from Params[0] and a gray description from Params[1]; both must be strings.
 */
using UnityEngine;

public class LDToDoTooltip : LDBaseTooltip
{
	public UILabel titleLabel;
	public UILabel descLabel;

	public override void SetData(object[] Params)
	{
		base.SetData(Params);

		titleLabel.text = (string)Params[0] ;
		descLabel.text = "[545454]" + (string)Params[1] + "[-]";
	}
}
