/*
 * Once StartSliderSmoothValue has set it up, moves the UISlider on the same GameObject linearly
 * from a start to an end value over a duration. Each value is shown modulo 1, and the component
 * removes itself when done.
 */
using UnityEngine;

public class UISliderSmoothValue : MonoBehaviour {
	private UISlider uiSlider;
	
	float startValue;
	float endValue;
	float startTime;
	float duration;
	bool isFullShow = false;
	
	public void StartSliderSmoothValue(float startValue, float endValue, float duration, bool _isFullShow = false)
	{
		this.startValue = startValue ;
		this.endValue = endValue;
		this.duration = duration;
		this.isFullShow = _isFullShow;
		
		uiSlider = gameObject.GetComponent<UISlider>();
		uiSlider.value = startValue ;
		
		startTime = Time.time;
		
		if(endValue < 0.02f)
		{
			this.endValue += 0.001f;
		}
	}

	private float LastUpdateTime;
	
	void Update()
	{
		if(Time.time - LastUpdateTime > 0.01f)			//0.01초 단위로 다시 구함....
		{
			LastUpdateTime = Time.time;
			
			float totalDistance = endValue - startValue;
			float currentTime = Time.time - startTime;
			
			float fillValue = startValue + totalDistance * currentTime / duration;		
			
			if( fillValue <= endValue )
			{
				uiSlider.value = fillValue % 1.0f;
			}
			else
			{
				uiSlider.value = endValue % 1.0f;

				// A whole-number end such as 2.0 gives 0 after % 1, so with isFullShow the bar
				// shows full instead of empty.
				if (isFullShow && endValue % 1.0f == 0f)
				{
					uiSlider.value = 1.0f;
				}

				Destroy(this);
			}
		}
	}
}
