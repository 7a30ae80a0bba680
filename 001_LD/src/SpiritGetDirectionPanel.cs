/*
 * Presents a newly gained spirit: a big rotating card plus name and skill panels that are parked
 * offscreen until the card's rise animation ends. RootUpAniEnd then stops the rotation, slides the
 * card left and tweens the info panels in with staggered delays. Closing is ignored for the first
 * 1.5 s; after that it either calls ShowSpiritGetDirection(null) on the UI manager, when that
 * manager reports the direction is shown, or closes this panel. Destroying the panel fires the
 * "SpiritGetDirectionPanelHide" event.
 */
using LD;
using UnityEngine;

public class SpiritGetDirectionPanel : BasePanel
{
	public GameObject spiritCardRoot;

	public GameObject commonSpiritBigObj;

	public UILabel nameLabel;

	public UILabel abilityTitleLabel;

	public UILabel abilityLabel;

	public UILabel overrideLabel;

	public GameObject closeButton;

	public GameObject rightInfoRoot;

	public GameObject botInfoRoot;

	private GameObject spiritBigObj;

	/// <summary>
	/// Real time when the direction started, used for the 1.5 s close gate.
	/// </summary>
	private float updateTime;

	public override void Init(UI_PANEL panel, object data)
	{
		base.Init(panel, data);
		UIEventListener.Get(this.closeButton).onClick = new UIEventListener.VoidDelegate(this.CloseClick);
		this.StartSpiritGetDirection(data as Spirit);
		NGUITools.PlaySound(Singleton<GameManager>.instance.UIManager.UISoundList[UISound.Get_Spirit]);
	}

	private void InitDirection()
	{
		Util.RemoveAllChild(this.spiritCardRoot, false);
	}

	public void StartSpiritGetDirection(Spirit spiritInfo)
	{
		this.InitDirection();
		this.updateTime = Time.realtimeSinceStartup;
		this.SetSpirit(spiritInfo);
		UITweener[] cardTweens = this.spiritCardRoot.GetComponents<UITweener>();
		for (int i = 0; i < cardTweens.Length; i++)
		{
			UITweener tween = cardTweens[i];
			tween.ResetToBeginning();
			tween.PlayForward();
		}
		// Both info panels are moved far offscreen with their tweens disabled, so they stay hidden
		// until RootUpAniEnd restarts the tweens.
		this.rightInfoRoot.transform.localPosition = Variable.GetVector3(2000f, 2000f, 0f);
		UITweener[] rightInfoTweens = this.rightInfoRoot.GetComponents<UITweener>();
		for (int j = 0; j < rightInfoTweens.Length; j++)
		{
			UITweener tween = rightInfoTweens[j];
			tween.enabled = false;
		}
		this.botInfoRoot.transform.localPosition = Variable.GetVector3(2000f, 2000f, 0f);
		UITweener[] botInfoTweens = this.botInfoRoot.GetComponents<UITweener>();
		for (int k = 0; k < botInfoTweens.Length; k++)
		{
			UITweener tween = botInfoTweens[k];
			tween.enabled = false;
		}
	}

	/// <summary>
	/// data must be a Spirit whose idx has a table row; both are used without null checks.
	/// </summary>
	private void SetSpirit(Spirit spiritInfo)
	{
		RowDataContainer.Spirit.DataSegment spiritByIndex = TableManager.GetSpiritByIndex(spiritInfo.idx);
		this.spiritBigObj = NGUITools.AddChild(this.spiritCardRoot, this.commonSpiritBigObj);
		this.spiritBigObj.GetComponent<Common_SpiritBig>().SetData(spiritInfo);
		this.spiritBigObj.GetComponent<Common_SpiritBig>().StartCardRotationDirection();
		this.nameLabel.text = spiritByIndex.Name;
		this.abilityTitleLabel.text = Util.GetSpiritSkillTilte(spiritByIndex);
		this.abilityLabel.text = Util.GetSpiritSkillDesc(spiritByIndex, 1);
	}

	/// <summary>
	/// Clicks within 1.5 s of the start are ignored: a click at 1.2 s does nothing, one at 1.6 s
	/// proceeds.
	/// </summary>
	private void CloseClick(GameObject go)
	{
		if (Time.realtimeSinceStartup - this.updateTime >= 1.5f)
		{
			if (Singleton<GameManager>.instance.UIManager.IsShowSpiritGetDirection())
			{
				Singleton<GameManager>.instance.UIManager.ShowSpiritGetDirection(null);
			}
			else
			{
				this.CloseClick();
			}
		}
	}

	/// <summary>
	/// Timeline after the rise: the card slides from x 0 to -300 over 0.7 s after a 0.3 s delay,
	/// the right info starts at 0.3 s, the bottom info at 1.8 s, and the back effect is added at
	/// 0.7 s if the card still exists.
	/// </summary>
	public void RootUpAniEnd()
	{
		this.spiritBigObj.GetComponent<Common_SpiritBig>().EndCardRotationDirection();
		TweenPosition tweenPosition = TweenPosition.Begin(this.spiritBigObj, 0.7f, Vector3.zero);
		tweenPosition.delay = 0.3f;
		tweenPosition.from = Variable.GetVector3(0f, 0f, 0f);
		tweenPosition.to = Variable.GetVector3(-300f, 0f, 0f);
		UITweener[] rightInfoTweens = this.rightInfoRoot.GetComponents<UITweener>();
		for (int i = 0; i < rightInfoTweens.Length; i++)
		{
			UITweener tween = rightInfoTweens[i];
			tween.delay = 0.3f;
			tween.ResetToBeginning();
			tween.PlayForward();
		}
		UITweener[] botInfoTweens = this.botInfoRoot.GetComponents<UITweener>();
		for (int j = 0; j < botInfoTweens.Length; j++)
		{
			UITweener tween = botInfoTweens[j];
			tween.delay = 1.8f;
			tween.ResetToBeginning();
			tween.PlayForward();
		}
		this.spiritCardRoot.transform.localScale = Vector3.one;
		Singleton<GameManager>.instance.timeModulator.CreateTimerToGroup(delegate(string obj)
		{
			if (this.spiritBigObj != null)
			{
				UIDirectionManager.ShowSpiritGetBackEff(this.spiritBigObj, 0f, 0f, 100f);
			}
		}, "SpiritGetDirecionPanel", 0.7f, false, false);
	}

	public override void OnDestroy()
	{
		base.OnDestroy();
		EventListener.TriggerEvent("SpiritGetDirectionPanelHide");
	}

	public override void OnEscape()
	{
		base.OnEscape();
		// Escape goes through the same 1.5 s gate as the close button.
		this.CloseClick(null);
	}
}
