/*
 * Static entry points reach the single component through Runner and start their coroutines on it,
 * not on the animated object. Unity stops those coroutines if the GameManager object is disabled
 * or destroyed. PlayAnimation and PlayDirection build on the private Fade, Move and Scale
 * coroutines. Each of those checks its target every frame and stops quietly once the target is
 * destroyed. End callbacks run only if the target still exists. Effect prefabs set in the
 * inspector are copied under a parent and destroyed after fEffectLifeTime.
 */
using System;
using System.Collections;
using UnityEngine;
using Object = UnityEngine.Object;

/// <summary>
/// Small UI movements and effects (fades, moves, blinking, slider count-ups, "got it" effects).
/// The component sits on the GameManager object, runs the animations as its coroutines and holds
/// the effect prefabs set in the inspector.
/// </summary>
public class UIDirectionManager : MonoBehaviour
{
	public enum ANIMAIONTYPE
	{
		FADE_IN,
		FADE_OUT,
		TWEEN_ALPHA_PINGPONG,
		HIGHLIGHT_TWINKLE,
		CUSTOM_MOVE,
		TWEEN_SCALE_X,
		ZOOM_IN_OUT_IN_OUT,
	}

	/// <summary>
	/// Direction kinds handed to JewelDirectionPanel as the first element of its data.
	/// </summary>
	public enum Type
	{
		/// <summary>
		/// The values are JewelDirectionPanel.TYPE's own, so a cast gives the matching panel type
		/// directly.
		/// </summary>
		ENCHANT = JewelDirectionPanel.TYPE.UPGRADE,
		EVOL = JewelDirectionPanel.TYPE.EVOLUTION,
	}

	/// <summary>
	/// All times are in seconds; fades and normal moves take 0.3 s, fast moves and zoom steps 0.15
	/// s.
	/// </summary>
	public const float fFadeTime			= 0.3f;
	public const float fMoveTime			= 0.3f;
	public const float fFastMoveTime		= 0.15f;
	/// <summary>
	/// Horizontal offset in local units of the off-screen point that the right-side directions
	/// slide from or to.
	/// </summary>
	public const float fDirectionDistance	= 300.0f;
	public const float fEffectLifeTime		= 2.0f;

	public GameObject GetUpgradeEffObj;
	public GameObject GetGoldEnergyEffObj;
	public GameObject SpiritGetEffObj;
	public GameObject SpiritGetBackEffObj;

	/// <summary>
	/// Every static method depends on GameManager having this component, because coroutines are
	/// started here.
	/// </summary>
	private static UIDirectionManager Runner
	{
		get { return Singleton<GameManager>.instance.UIDirectionManager; }
	}

	#region effects
	/// <summary>
	/// Puts an effect under kParent at vPosition with the rotation and scale given; iDepth is the
	/// sorting order of its renderers.
	/// </summary>
	public static GameObject ShowUIEff(GameObject kParent, GameObject kEffect, Vector3 vPosition, Vector3 vRotation, float fScale, int iDepth = 0)
	{
		if (kEffect == null)
			return null;

		// Moves the given object itself rather than a copy, and, unlike AddTimedEffect, never
		// schedules its destruction.
		kEffect.transform.parent = kParent.transform;
		kEffect.transform.localPosition = vPosition;
		kEffect.transform.localEulerAngles = vRotation;
		kEffect.transform.localScale = Vector3.one * fScale;

		// The true argument includes inactive children, so renderers switched on later keep the
		// same sorting order.
		foreach (Renderer kRenderer in kEffect.GetComponentsInChildren<Renderer>(true))
			kRenderer.sortingOrder = iDepth;

		return kEffect;
	}

	/// <summary>
	/// The upgrade effect with its text (none when empty); a depth above 0 sets its panel depth.
	/// </summary>
	public static void ShowGetUpgradeEff(GameObject kParent, float x, float y, float z, string strText, int iDepth = 0)
	{
		// Null when the prefab or parent is missing, and then no text or depth is applied.
		GameObject kEffect = AddTimedEffect(Runner.GetUpgradeEffObj, kParent, x, y, z);
		if (kEffect == null)
			return;

		if (string.IsNullOrEmpty(strText) == false)
		{
			UILabel kLabel = kEffect.GetComponentInChildren<UILabel>();
			if (kLabel != null)
				kLabel.text = strText;
		}

		// A depth of 0 or below keeps whatever panel depth the prefab already has.
		if (iDepth > 0)
			UIManager.SetPanelDepth(kEffect, iDepth);
	}

	public static void ShowGetGoldEnergyEff(GameObject kParent, float x, float y, float z)
	{
		AddTimedEffect(Runner.GetGoldEnergyEffObj, kParent, x, y, z);
	}

	public static void ShowSpiritGetEff(GameObject kParent, float x, float y, float z)
	{
		AddTimedEffect(Runner.SpiritGetEffObj, kParent, x, y, z);
	}

	public static void ShowSpiritGetBackEff(GameObject kParent, float x, float y, float z)
	{
		AddTimedEffect(Runner.SpiritGetBackEffObj, kParent, x, y, z);
	}

	private static GameObject AddTimedEffect(GameObject kPrefab, GameObject kParent, float x, float y, float z)
	{
		if (kPrefab == null || kParent == null)
			return null;

		GameObject kEffect = Object.Instantiate(kPrefab) as GameObject;
		// Setting parent keeps the world transform and so changes localScale; the next two lines
		// put the local position and prefab scale back.
		kEffect.transform.parent = kParent.transform;
		kEffect.transform.localPosition = new Vector3(x, y, z);
		kEffect.transform.localScale = kPrefab.transform.localScale;
		// Destroyed after 2 seconds whether or not its own animation has finished.
		Object.Destroy(kEffect, fEffectLifeTime);

		return kEffect;
	}
	#endregion

	#region animations
	public static void SetAnimation(GameObject kTarget, ANIMAIONTYPE enType, Action kEndCallback = null, CUSTOM_ANIMATION_DATA kData = null)
	{
		if (kTarget == null)
			return;

		// A default CUSTOM_ANIMATION_DATA lets PlayAnimation read delayTime and ToPosition without
		// null checks.
		Runner.StartCoroutine(Runner.PlayAnimation(kTarget, enType, kEndCallback, kData != null ? kData : new CUSTOM_ANIMATION_DATA()));
	}

	public static void SetAnimationDirection(GameObject kTarget, BasePanel.DIRECTERTYPE enType, Action kEndCallback)
	{
		if (kTarget == null)
			return;

		Runner.StartCoroutine(Runner.PlayDirection(kTarget, enType, kEndCallback));
	}

	/// <summary>
	/// Counts the slider from fFrom to fTo; values past 1 wrap round (a level gained), so 0.3 to 1.4
	/// fills once and ends at 0.4. With bEndFull the bar ends full.
	/// </summary>
	public static void StartSliderSmoothValue(UISlider kSlider, float fFrom, float fTo, float fDuration, bool bEndFull = false)
	{
		if (kSlider == null)
			return;

		Runner.StartCoroutine(Runner.PlaySlider(kSlider, fFrom, fTo, fDuration, bEndFull));
	}

	private IEnumerator PlaySlider(UISlider kSlider, float fFrom, float fTo, float fDuration, bool bEndFull)
	{
		// A duration of 0 or less skips the loop and sets the final value at once.
		for (float fTime = 0.0f; fTime < fDuration; fTime += Time.deltaTime)
		{
			if (kSlider == null)
				yield break;

			float fValue = Mathf.Lerp(fFrom, fTo, fTime / fDuration);
			// Wrapping applies only above 1, so exactly 1.0 shows a full bar. For example, 0.3 to
			// 1.4 at 80% of the time gives 1.18, which shows as 0.18.
			kSlider.value = fValue > 1.0f ? Mathf.Repeat(fValue, 1.0f) : fValue;
			yield return null;
		}

		if (kSlider == null)
			yield break;

		if (bEndFull)
			kSlider.value = 1.0f;
		else
			kSlider.value = fTo > 1.0f ? Mathf.Repeat(fTo, 1.0f) : fTo;
	}

	private IEnumerator PlayAnimation(GameObject kTarget, ANIMAIONTYPE enType, Action kEndCallback, CUSTOM_ANIMATION_DATA kData)
	{
		// The target may be destroyed during this wait, hence the null-safe kTrans.
		if (kData.delayTime > 0.0f)
			yield return new WaitForSeconds(kData.delayTime);

		Transform kTrans = kTarget != null ? kTarget.transform : null;
		switch (enType)
		{
			case ANIMAIONTYPE.FADE_IN:
				yield return StartCoroutine(Fade(kTarget, 0.0f, 1.0f, fFadeTime));
				break;
			case ANIMAIONTYPE.FADE_OUT:
				yield return StartCoroutine(Fade(kTarget, 1.0f, 0.0f, fFadeTime));
				break;
			// Loops until the target is destroyed, so the end callback below never runs for this
			// type; the same holds for HIGHLIGHT_TWINKLE.
			case ANIMAIONTYPE.TWEEN_ALPHA_PINGPONG:
				// Runs as long as the object lives.
				while (kTarget != null)
				{
					yield return StartCoroutine(Fade(kTarget, 1.0f, 0.3f, fFadeTime * 2.0f));
					yield return StartCoroutine(Fade(kTarget, 0.3f, 1.0f, fFadeTime * 2.0f));
				}
				break;
			case ANIMAIONTYPE.HIGHLIGHT_TWINKLE:
				while (kTarget != null)
				{
					yield return StartCoroutine(Fade(kTarget, 0.0f, 1.0f, fFadeTime));
					yield return StartCoroutine(Fade(kTarget, 1.0f, 0.0f, fFadeTime));
				}
				break;
			case ANIMAIONTYPE.CUSTOM_MOVE:
				if (kTrans != null)
					yield return StartCoroutine(Move(kTrans, kTrans.localPosition, kData.ToPosition, fMoveTime));
				break;
			case ANIMAIONTYPE.TWEEN_SCALE_X:
				if (kTrans != null)
				{
					Vector3 vScale = kTrans.localScale;
					// Grows X from 0 back to the scale the object had when the step began.
					yield return StartCoroutine(Scale(kTrans, new Vector3(0.0f, vScale.y, vScale.z), vScale, fMoveTime));
				}
				break;
			case ANIMAIONTYPE.ZOOM_IN_OUT_IN_OUT:
				if (kTrans != null)
				{
					Vector3 vScale = kTrans.localScale;
					// Two pulses to 1.3 times the current scale and back, four 0.15 s steps, 0.6 s
					// in total.
					for (int i = 0; i < 2; ++i)
					{
						yield return StartCoroutine(Scale(kTrans, vScale, vScale * 1.3f, fFastMoveTime));
						yield return StartCoroutine(Scale(kTrans, vScale * 1.3f, vScale, fFastMoveTime));
					}
				}
				break;
		}

		if (kTarget != null && kEndCallback != null)
			kEndCallback();
	}

	private IEnumerator PlayDirection(GameObject kTarget, BasePanel.DIRECTERTYPE enType, Action kEndCallback)
	{
		// The current local position is the resting point: entering slides from 300 units to its
		// right into it, and leaving slides out from it.
		Transform kTrans = kTarget.transform;
		Vector3 vPosition = kTrans.localPosition;
		Vector3 vRight = vPosition + new Vector3(fDirectionDistance, 0.0f, 0.0f);

		switch (enType)
		{
			case BasePanel.DIRECTERTYPE.FADEIN_AND_MOVE_FROM_RIGHT:
			case BasePanel.DIRECTERTYPE.FAST_FADEIN_AND_MOVE_FROM_RIGHT:
			{
				float fTime = enType == BasePanel.DIRECTERTYPE.FAST_FADEIN_AND_MOVE_FROM_RIGHT ? fFastMoveTime : fMoveTime;
				// The fade is not awaited, so it runs alongside Move for the same duration.
				StartCoroutine(Fade(kTarget, 0.0f, 1.0f, fTime));
				yield return StartCoroutine(Move(kTrans, vRight, vPosition, fTime));
				break;
			}
			case BasePanel.DIRECTERTYPE.FADEOUT_AND_MOVE_TO_RIGHT:
				StartCoroutine(Fade(kTarget, 1.0f, 0.0f, fMoveTime));
				// The object is left 300 units to the right at alpha 0; it is not moved back here.
				yield return StartCoroutine(Move(kTrans, vPosition, vRight, fMoveTime));
				break;
		}

		// Other DIRECTERTYPE values skip the switch, so with no yield the callback runs during
		// StartCoroutine itself.
		if (kTarget != null && kEndCallback != null)
			kEndCallback();
	}

	private IEnumerator Fade(GameObject kTarget, float fFrom, float fTo, float fDuration)
	{
		for (float fTime = 0.0f; fTime < fDuration; fTime += Time.deltaTime)
		{
			if (kTarget == null)
				yield break;

			SetAlpha(kTarget, Mathf.Lerp(fFrom, fTo, fTime / fDuration));
			yield return null;
		}

		// The loop can stop just short of fTo, so the last value is set exactly; Move and Scale do
		// the same.
		if (kTarget != null)
			SetAlpha(kTarget, fTo);
	}

	private IEnumerator Move(Transform kTrans, Vector3 vFrom, Vector3 vTo, float fDuration)
	{
		for (float fTime = 0.0f; fTime < fDuration; fTime += Time.deltaTime)
		{
			if (kTrans == null)
				yield break;

			kTrans.localPosition = Vector3.Lerp(vFrom, vTo, fTime / fDuration);
			yield return null;
		}

		if (kTrans != null)
			kTrans.localPosition = vTo;
	}

	private IEnumerator Scale(Transform kTrans, Vector3 vFrom, Vector3 vTo, float fDuration)
	{
		for (float fTime = 0.0f; fTime < fDuration; fTime += Time.deltaTime)
		{
			if (kTrans == null)
				yield break;

			kTrans.localScale = Vector3.Lerp(vFrom, vTo, fTime / fDuration);
			yield return null;
		}

		if (kTrans != null)
			kTrans.localScale = vTo;
	}

	/// <summary>
	/// Only the object itself is read, with UIWidget first and then UIPanel; an object with neither
	/// is left unchanged.
	/// </summary>
	private static void SetAlpha(GameObject kTarget, float fAlpha)
	{
		UIWidget kWidget = kTarget.GetComponent<UIWidget>();
		if (kWidget != null)
		{
			kWidget.alpha = fAlpha;
			return;
		}

		UIPanel kPanel = kTarget.GetComponent<UIPanel>();
		if (kPanel != null)
			kPanel.alpha = fAlpha;
	}
	#endregion
}
