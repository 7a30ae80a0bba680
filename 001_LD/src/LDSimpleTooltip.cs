/*
 * Shows a gray title for a limited time. SetData records the start in real time. Update fades
 * ChildPanel out over the last half second and then asks UIManager to hide the tooltip.
 */
using UnityEngine;

public class LDSimpleTooltip : LDBaseTooltip
{
	public UILabel titleLabel;
	public UIPanel ChildPanel;

	private float StartTime;
	private float LimitTime = 2;

	public override void SetData(object[] Params)
	{
		base.SetData(Params);

		titleLabel.text = "[545454]" + (string)Params[0] + "[-]";
		StartTime = Time.realtimeSinceStartup;
		// Params[1] is an optional lifetime in seconds and must be a boxed float. Without it,
		// LimitTime keeps its current value, which is 2 on a new instance.
		if (Params.Length > 1) LimitTime = (float)Params[1];
	}

	public void Update()
	{
		if (Time.realtimeSinceStartup - StartTime > LimitTime)
		{
			Singleton<GameManager>.instance.UIManager.HideToolTip(gameObject);
		}
		
		ChildPanel.alpha = ((LimitTime - (Time.realtimeSinceStartup - StartTime)) > 0.5f) ? 1.0f : (LimitTime - (Time.realtimeSinceStartup - StartTime)) / 0.5f;
	}
}
