/*
 * Shows a character portrait and skill name briefly and then fades it out. StartDirection fills
 * the display and starts the clock on scaled game time. Update checks only every 0.3 seconds.
 * After more than one second it starts a 0.2-second alpha tween to 0. When the tween finishes, the
 * object is destroyed and "ChangeSkillUseDirUI" is fired. Because of the 0.3-second polling, the
 * fade begins somewhere between about 1 and 1.3 seconds after the start.
 */
using System;
using UnityEngine;

public class SkillUseDirUI : MonoBehaviour
{
	public UISprite characterIconSprite;

	public UILabel skillNameLabel;

	private float startTime;

	[HideInInspector]
	public long classID;

	/// <summary>
	/// Set once the fade starts, so the tween and its callback are added only once.
	/// </summary>
	private bool bEnd;

	private float LastUpdateTime;

	public SkillUseDirUI()
		: base()
	{
	}

	public void StartDirection(long classID, string skillName)
	{
		this.classID = classID;
		LDCharacterProperty characterProperty = new LDCharacterProperty(classID);
		Singleton<GameManager>.instance.UIManager.SetIcon(this.characterIconSprite, characterProperty.CharacterIcon_Sq);
		this.skillNameLabel.text = skillName;
		this.startTime = Time.time;
		this.StartDirection1();
	}

	private void Update()
	{
		if (this.bEnd)
		{
			return;
		}
		if (Time.time - this.LastUpdateTime > 0.3f)
		{
			this.LastUpdateTime = Time.time;
			if (this.startTime + 1f < Time.time)
			{
				TweenAlpha tweenAlpha = TweenAlpha.Begin(base.gameObject, 0.2f, 0f);
				tweenAlpha.from = 1f;
				tweenAlpha.onFinished.Add(new EventDelegate(delegate
				{
					UnityEngine.Object.DestroyImmediate(base.gameObject);
					EventListener.TriggerEvent("ChangeSkillUseDirUI", new object[0]);
				}));
				this.bEnd = true;
			}
		}
	}

	private void StartDirection1()
	{
	}
}
