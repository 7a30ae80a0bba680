/*
 * Six symmetric ease-in-out curves, each split at the half-way factor; a value outside the enum
 * falls back to linear interpolation.
 */
using UnityEngine;

/// <summary>
/// Easing curves: ProcessEasyMethod maps a factor of 0-1 to a value between fStart and fEnd.
/// </summary>
public static class Interpolations
{
	public enum EaseType
	{
		easeInOutQuad,
		easeInOutCubic,
		easeInOutQuart,
		easeInOutQuint,
		easeInOutSine,
		easeInOutExpo,
	}

	public static float ProcessEasyMethod(EaseType enEaseType, float fStart, float fEnd, float fFactor)
	{
		float fChange = fEnd - fStart;
		// Doubling the factor makes t below 1 the first half; the second half works on t shifted
		// down by 1 or 2.
		float t = fFactor * 2.0f;

		switch (enEaseType)
		{
			case EaseType.easeInOutQuad:
				if (t < 1.0f) return fChange * 0.5f * t * t + fStart;
				t -= 1.0f;
				// Quad at factor 0.75 from 0 to 1: t is 0.5 here, and the result is 0.875.
				return -fChange * 0.5f * (t * (t - 2.0f) - 1.0f) + fStart;
			case EaseType.easeInOutCubic:
				if (t < 1.0f) return fChange * 0.5f * t * t * t + fStart;
				t -= 2.0f;
				return fChange * 0.5f * (t * t * t + 2.0f) + fStart;
			case EaseType.easeInOutQuart:
				if (t < 1.0f) return fChange * 0.5f * t * t * t * t + fStart;
				t -= 2.0f;
				return -fChange * 0.5f * (t * t * t * t - 2.0f) + fStart;
			case EaseType.easeInOutQuint:
				if (t < 1.0f) return fChange * 0.5f * t * t * t * t * t + fStart;
				t -= 2.0f;
				return fChange * 0.5f * (t * t * t * t * t + 2.0f) + fStart;
			case EaseType.easeInOutSine:
				return -fChange * 0.5f * (Mathf.Cos(Mathf.PI * fFactor) - 1.0f) + fStart;
			case EaseType.easeInOutExpo:
				// The endpoints are returned directly because the power form gives about 0.0005 of
				// the change at factor 0, not 0.
				if (fFactor <= 0.0f) return fStart;
				if (fFactor >= 1.0f) return fEnd;
				if (t < 1.0f) return fChange * 0.5f * Mathf.Pow(2.0f, 10.0f * (t - 1.0f)) + fStart;
				t -= 1.0f;
				return fChange * 0.5f * (-Mathf.Pow(2.0f, -10.0f * t) + 2.0f) + fStart;
			default:
				return Mathf.Lerp(fStart, fEnd, fFactor);
		}
	}
}
