/*
 * Animates a skill-name banner through a fixed timeline on scaled game time, then destroys itself.
 * SetSkillInfo fills the labels and starts the clock. Update slides the banner in from the right
 * while fading it in, holds it, and then slides it out to the left while fading it out. Once
 * FadeInTime + AppearTime + FadeOutTime has passed (2 seconds with the defaults), Update destroys
 * the object and fires "ChangeSkillUseDirUI".
 */
using System;
using UnityEngine;

public class SkillDirectionItem : MonoBehaviour
{
	public Transform Root;

	public UISprite BackImage;

	public UILabel SkillNameLabel;

	public UILabel SkillPreNameLabel;

	private float startTime;

	public float FadeInTime = 0.5f;

	public float AppearTime = 1f;

	public float FadeOutTime = 0.5f;

	public SkillDirectionItem()
		: base()
	{
	}

	public void SetSkillInfo(string strSkillName, bool bComboSkill)
	{
		this.SkillNameLabel.text = strSkillName;
		// The prefix label is filled only for combo skills and is empty otherwise.
		this.SkillPreNameLabel.text = ((!bComboSkill) ? string.Empty : TableManager.ParseUICode("Skill_Description_Added_06", true));
		this.startTime = Time.time;
	}

	private void Update()
	{
		if (Time.time - this.startTime > this.FadeInTime + this.AppearTime + this.FadeOutTime)
		{
			UnityEngine.Object.Destroy(base.gameObject);
			EventListener.TriggerEvent("ChangeSkillUseDirUI", new object[0]);
		}
		else if (Time.time - this.startTime < this.FadeInTime)
		{
			float fadeInShare = (Time.time - this.startTime) / this.FadeInTime;
			this.SkillNameLabel.alpha = fadeInShare;
			this.SkillPreNameLabel.alpha = fadeInShare;
			this.BackImage.alpha = fadeInShare;
			// At fadeInShare 0.5 the banner is halfway in, at x = 200.
			this.Root.localPosition = Variable.GetVector3(Mathf.Lerp(400f, 0f, fadeInShare), 0f, 0f);
		}
		else
		{
			this.SkillNameLabel.alpha = 1f;
			this.SkillPreNameLabel.alpha = 1f;
			this.BackImage.alpha = 1f;
			this.Root.localPosition = Vector3.zero;
			if (Time.time - this.startTime >= this.FadeInTime + this.AppearTime)
			{
				// This is the share of the fade-out still remaining. With the defaults, at 1.75
				// seconds it is (2 - 1.75) / 0.5 = 0.5, which gives alpha 0.5 and x = -200. It
				// falls to 0 as the banner reaches -400.
				float fadeOutShare = (this.FadeInTime + this.AppearTime + this.FadeOutTime - (Time.time - this.startTime)) / this.FadeOutTime;
				this.SkillNameLabel.alpha = fadeOutShare;
				this.SkillPreNameLabel.alpha = fadeOutShare;
				this.BackImage.alpha = fadeOutShare;
				this.Root.localPosition = Variable.GetVector3(Mathf.Lerp(-400f, 0f, fadeOutShare), 0f, 0f);
			}
		}
	}
}
