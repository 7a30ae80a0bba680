/*
 * Plays a timed upgrade effect, then runs a callback from the caller and closes. Init reads an
 * object[] holding a type and an Action; UPGRADE and INVEN_UPGRADE run the same sequence on two
 * separate sets of objects: a throw effect with sound, then after 0.5 s the spark and arrow
 * tweens, then closing once the arrow's fade ends. Tapping the background or pressing escape skips
 * ahead, running the stored EndCallback and closing. Each timer callback returns early once
 * bDestroy is set, and OnDestroy drops the stored callback.
 */
using System;
using UnityEngine;

public class SpiritDirectionPanel : BasePanel
{
	/// <summary>
	/// Plain int constants, so args[0] must be a boxed int; the unboxing cast on it throws for any
	/// other type.
	/// </summary>
	public struct TYPE
	{
		public const int NONE = 0;

		public const int UPGRADE = 1;

		public const int INVEN_UPGRADE = 2;
	}

	public GameObject BgCollider;

	public GameObject UpgradeGroup;

	public GameObject UpgradeThrowEffRoot;

	public GameObject UpgradeThrowEffPref;

	public GameObject UpgradeJewelSpark;

	public GameObject UpgradeArrowSprite;

	public GameObject InvenUpgradeGroup;

	public GameObject InvenUpgradeThrowEffRoot;

	public GameObject InvenUpgradeThrowEffPref;

	public GameObject InvenUpgradeJewelSpark;

	public GameObject InvenUpgradeArrowSprite;

	private Action EndCallback;

	public override void Init(UI_PANEL panel, object data)
	{
		base.Init(panel, data);
		object[] args = data as object[];
		this.UpgradeGroup.SetActive(false);
		this.InvenUpgradeGroup.SetActive(false);
		// NONE or an unknown type shows neither group and leaves EndCallback null, so a tap just
		// closes the panel.
		int directionType = (int)args[0];
		if (directionType != TYPE.UPGRADE)
		{
			if (directionType == TYPE.INVEN_UPGRADE)
			{
				this.StartInvenUpgradeDirection(args[1] as Action);
			}
		}
		else
		{
			this.StartUpgradeDirection(args[1] as Action);
		}
		UIEventListener.Get(this.BgCollider).onClick = delegate
		{
			if (this.EndCallback != null)
			{
				this.EndCallback();
			}
			this.CloseClick();
		};
	}

	/// <summary>
	/// Stores the callback for the skip path, spawns a new throw effect after clearing old ones,
	/// and queues stage two half a second later.
	/// </summary>
	private void StartInvenUpgradeDirection(Action endCallback)
	{
		this.InvenUpgradeGroup.SetActive(true);
		this.InvenUpgradeJewelSpark.SetActive(false);
		this.InvenUpgradeArrowSprite.SetActive(false);
		this.EndCallback = endCallback;
		Util.RemoveAllChild(this.InvenUpgradeThrowEffRoot, false);
		NGUITools.AddChild(this.InvenUpgradeThrowEffRoot, this.InvenUpgradeThrowEffPref);
		NGUITools.PlaySound(Singleton<GameManager>.instance.UIManager.UISoundList[UISound.EnchantSound]);
		float dur = 0.5f;
		Singleton<GameManager>.instance.timeModulator.CreateTimerToGroup(delegate(string obj)
		{
			if (this.bDestroy)
			{
				return;
			}
			this.StartInvenUpgradeDirection_2(endCallback);
		}, "StartInvenUpgradeDirection", dur, false, false);
	}

	private void StartInvenUpgradeDirection_2(Action endCallback)
	{
		this.InvenUpgradeJewelSpark.SetActive(true);
		this.InvenUpgradeArrowSprite.SetActive(true);
		UITweener[] sparkTweens = this.InvenUpgradeJewelSpark.GetComponents<UITweener>();
		for (int i = 0; i < sparkTweens.Length; i++)
		{
			UITweener tween = sparkTweens[i];
			tween.ResetToBeginning();
			tween.PlayForward();
		}
		UITweener[] arrowTweens = this.InvenUpgradeArrowSprite.GetComponents<UITweener>();
		for (int j = 0; j < arrowTweens.Length; j++)
		{
			UITweener tween = arrowTweens[j];
			tween.ResetToBeginning();
			tween.PlayForward();
		}
		// The arrow is kept invisible until its TweenPosition delay passes, when the timer below
		// sets its alpha back to 1.
		this.InvenUpgradeArrowSprite.GetComponent<UISprite>().alpha = 0f;
		Singleton<GameManager>.instance.timeModulator.CreateTimerToGroup(delegate(string obj)
		{
			if (this.bDestroy)
			{
				return;
			}
			this.InvenUpgradeArrowSprite.GetComponent<UISprite>().alpha = 1f;
		}, "StartInvenUpgradeDirection_2Alpha", this.InvenUpgradeArrowSprite.GetComponent<TweenPosition>().delay, false, false);
		// Closes after the arrow's TweenAlpha delay plus duration, e.g. a 0.2 s delay and 0.8 s
		// duration close 1.0 s after stage two starts.
		Singleton<GameManager>.instance.timeModulator.CreateTimerToGroup(delegate(string obj)
		{
			if (this.bDestroy)
			{
				return;
			}
			if (endCallback != null)
			{
				endCallback();
			}
			this.CloseClick();
		}, "StartInvenUpgradeDirection_2", this.InvenUpgradeArrowSprite.GetComponent<TweenAlpha>().duration + this.InvenUpgradeArrowSprite.GetComponent<TweenAlpha>().delay, false, false);
	}

	/// <summary>
	/// Same sequence as the inventory version, driven by the Upgrade objects and timer names.
	/// </summary>
	private void StartUpgradeDirection(Action endCallback)
	{
		this.UpgradeGroup.SetActive(true);
		this.UpgradeJewelSpark.SetActive(false);
		this.UpgradeArrowSprite.SetActive(false);
		this.EndCallback = endCallback;
		Util.RemoveAllChild(this.UpgradeThrowEffRoot, false);
		NGUITools.AddChild(this.UpgradeThrowEffRoot, this.UpgradeThrowEffPref);
		NGUITools.PlaySound(Singleton<GameManager>.instance.UIManager.UISoundList[UISound.EnchantSound]);
		float dur = 0.5f;
		Singleton<GameManager>.instance.timeModulator.CreateTimerToGroup(delegate(string obj)
		{
			if (this.bDestroy)
			{
				return;
			}
			this.StartUpgradeDirection_2(endCallback);
		}, "StartUpgradeDirection", dur, false, false);
	}

	private void StartUpgradeDirection_2(Action endCallback)
	{
		this.UpgradeJewelSpark.SetActive(true);
		this.UpgradeArrowSprite.SetActive(true);
		UITweener[] sparkTweens = this.UpgradeJewelSpark.GetComponents<UITweener>();
		for (int i = 0; i < sparkTweens.Length; i++)
		{
			UITweener tween = sparkTweens[i];
			tween.ResetToBeginning();
			tween.PlayForward();
		}
		UITweener[] arrowTweens = this.UpgradeArrowSprite.GetComponents<UITweener>();
		for (int j = 0; j < arrowTweens.Length; j++)
		{
			UITweener tween = arrowTweens[j];
			tween.ResetToBeginning();
			tween.PlayForward();
		}
		this.UpgradeArrowSprite.GetComponent<UISprite>().alpha = 0f;
		Singleton<GameManager>.instance.timeModulator.CreateTimerToGroup(delegate(string obj)
		{
			if (this.bDestroy)
			{
				return;
			}
			this.UpgradeArrowSprite.GetComponent<UISprite>().alpha = 1f;
		}, "StartUpgradeDirection_2Alpha", this.UpgradeArrowSprite.GetComponent<TweenPosition>().delay, false, false);
		Singleton<GameManager>.instance.timeModulator.CreateTimerToGroup(delegate(string obj)
		{
			if (this.bDestroy)
			{
				return;
			}
			if (endCallback != null)
			{
				endCallback();
			}
			this.CloseClick();
		}, "StartUpgradeDirection_2", this.UpgradeArrowSprite.GetComponent<TweenAlpha>().duration + this.UpgradeArrowSprite.GetComponent<TweenAlpha>().delay, false, false);
	}

	/// <summary>
	/// Escape behaves like a background tap: run the end callback, then close.
	/// </summary>
	public override void OnEscape()
	{
		base.OnEscape();
		if (this.EndCallback != null)
		{
			this.EndCallback();
		}
		this.CloseClick();
	}

	public override void OnDestroy()
	{
		base.OnDestroy();
		this.EndCallback = null;
	}
}
