/*
 * Shows a full-screen loading indicator whose ring animation grows and then shrinks. ShowIndicator
 * is the entry point. It reuses the existing indicator panel or opens a new one, then calls Reset
 * with the requested type and sets the delay before the animation appears. Reset restarts the
 * shared clock (StartTime), and Update reads it to decide when the animation appears. Callers end
 * the indicator by setting bEnd. Update then hides the panel once at least MinLimitTime has passed
 * since the last Reset, so it never flashes for less than that long.
 */
using UnityEngine;

public class IndicatorPanel : BasePanel
{
	public GameObject aniGroup;

	public GameObject backGround;

	/// <summary>
	/// Driven through a fill that rises and falls as sliderValue runs from 0 to 2. Image.invert
	/// tells the two halves apart.
	/// </summary>
	public UISlider slider;

	public UISprite Image;

	/// <summary>
	/// Animation phase in the range 0 to 2, reset to 0 by each Reset and each wraparound.
	/// </summary>
	private float sliderValue;

	/// <summary>
	/// Real-time stamp of the last Reset, used for both the minimum display time and the animation
	/// delay.
	/// </summary>
	private float StartTime;

	/// <summary>
	/// Starts at 0, so the first Update after creation always passes the throttle check.
	/// </summary>
	private float LastUpdateTime;

	[HideInInspector]
	public bool bEnd;

	[HideInInspector]
	public float UpdateTime = 0.01f;

	[HideInInspector]
	public float MinLimitTime = 0.5f;

	[HideInInspector]
	public float MinAniDelayTime = 0.5f;

	private int IndicatorType = 2;

	public IndicatorPanel()
		: base()
	{
	}

	public override void Init(UI_PANEL panel, object data)
	{
		base.Init(panel, data);
		this.Reset(2);
	}

	/// <summary>
	/// Restarts the indicator. The background collider is enabled for every type, so input stays
	/// blocked. Only the dimming changes: 0.7 alpha by default, and nearly transparent for the
	/// input-style types. The animation is hidden until Update shows it again after
	/// MinAniDelayTime.
	/// </summary>
	public void Reset(int _IndicatorType = 2)
	{
		this.sliderValue = 0f;
		this.StartTime = Time.realtimeSinceStartup;
		this.bEnd = false;
		this.backGround.collider.enabled = true;
		this.backGround.GetComponent<UISprite>().alpha = 0.7f;
		this.aniGroup.SetActive(false);
		this.IndicatorType = _IndicatorType;
		if (this.IndicatorType == INDICATOR_TYPE.INPUT_ANI || this.IndicatorType == INDICATOR_TYPE.INPUT_ANI_FAST)
		{
			this.backGround.GetComponent<UISprite>().alpha = 0.01f;
		}
		else if (this.IndicatorType == INDICATOR_TYPE.INPUT)
		{
			this.backGround.GetComponent<UISprite>().alpha = 0.01f;
		}
	}

	private void Update()
	{
		// Throttled by UpdateTime on realtimeSinceStartup, so the animation speed and time limits
		// ignore Time.timeScale.
		if (Time.realtimeSinceStartup - this.LastUpdateTime > this.UpdateTime)
		{
			this.LastUpdateTime = Time.realtimeSinceStartup;
			if (this.bEnd && Time.realtimeSinceStartup - this.StartTime > this.MinLimitTime)
			{
				Singleton<GameManager>.instance.UIManager.HidePanel(UI_PANEL.INDICATOR_PANEL);
			}
			// The INPUT type never shows the animation; it only blocks input.
			if (this.IndicatorType != INDICATOR_TYPE.INPUT && Time.realtimeSinceStartup - this.StartTime > this.MinAniDelayTime)
			{
				this.aniGroup.SetActive(true);
				// Each tick adds 0.03. For example, at sliderValue 1.3 the second branch sets
				// invert and the fill is 1 - 0.3 = 0.7. Past 2 the phase wraps to 0.
				this.sliderValue += 0.03f;
				float fillValue = this.sliderValue;
				if (this.sliderValue > 2f)
				{
					this.sliderValue = 0f;
					fillValue = this.sliderValue;
				}
				else if (this.sliderValue > 1f)
				{
					this.Image.invert = true;
					fillValue = 1f - (this.sliderValue - 1f);
				}
				else
				{
					this.Image.invert = false;
				}
				this.slider.value = fillValue;
			}
		}
	}

	/// <summary>
	/// The default of -1 means "read the delay from the table", falling back to 0 when the
	/// parameter row is missing. The two fields are set after Reset, which does not touch them.
	/// </summary>
	public static GameObject ShowIndicator(int IndicatorType, float minAniDelayTime = -1f)
	{
		if (minAniDelayTime == -1f)
		{
			if (TableManager.GetFixCByParameter("Dragon_Loading_Floating_Time") != null)
			{
				minAniDelayTime = TableManager.GetFixCByParameter("Dragon_Loading_Floating_Time").Value;
			}
			else
			{
				minAniDelayTime = 0f;
			}
		}
		GameObject gameObject = Singleton<GameManager>.instance.UIManager.GetPanel(UI_PANEL.INDICATOR_PANEL);
		if (gameObject == null)
		{
			gameObject = Singleton<GameManager>.instance.UIManager.ShowPanel(UI_PANEL.INDICATOR_PANEL, null);
		}
		IndicatorPanel component = gameObject.GetComponent<IndicatorPanel>();
		component.Reset(IndicatorType);
		component.MinAniDelayTime = minAniDelayTime;
		component.MinLimitTime = 0.5f;
		return gameObject;
	}
}
