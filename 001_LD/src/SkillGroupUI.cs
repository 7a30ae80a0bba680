/*
 * Shows one character's HUD block: the portrait, the attribute icon, up to two active-skill
 * buttons, and an MP gauge. SetSkillGroupUI binds the block to a player controller and builds the
 * skill buttons. SetSkillGroupUIEmpty builds a placeholder with no controller. LateUpdate polls
 * the bound character's stats each frame: it switches to the dead look once HP reaches 0, and
 * otherwise refreshes the MP display only when MP has changed.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class SkillGroupUI : MonoBehaviour
{
	public UISprite characterIconSprite;

	public GameObject skill1Root;

	public GameObject skill2Root;

	public GameObject commonSkillInGameObj;

	public UISlider mpSlider;

	public UILabel mpCountLabel;

	public GameObject mpMaxGroup;

	public UISprite attributeIconSprite;

	public UISprite charDieSprite;

	private LDPlayerController ldPlayerController;

	private bool isPlayerDie;

	/// <summary>
	/// Last MP shown. It starts at 0, so a character at 0 MP triggers no refresh until its MP
	/// changes.
	/// </summary>
	private float MPValue;

	public SkillGroupUI()
		: base()
	{
	}

	public void SetSkillGroupUI(LDPlayerController ldPlayerController)
	{
		this.ldPlayerController = ldPlayerController;
		LDCharacterProperty characterProperty = new LDCharacterProperty(ldPlayerController.GetLDPawnStat().ClassID);
		Singleton<GameManager>.instance.UIManager.SetIcon(this.characterIconSprite, characterProperty.CharacterIcon_C);
		Singleton<GameManager>.instance.UIManager.SetIconMakePixelPerfect(this.attributeIconSprite, Util.GetAttributeIconName((ATTRIBUTE)characterProperty.Attribute), 0.875f);
		// Only active-type skill slots are collected, in the dictionary's key order. The first
		// goes under skill2Root and the second under skill1Root, and any further slots get no
		// button.
		List<int> skillSlotKeys = new List<int>();
		using (Dictionary<int, UsableSlotAgent>.KeyCollection.Enumerator enumerator = this.ldPlayerController.skillController.dicSlotAgents.Keys.GetEnumerator())
		{
			while (enumerator.MoveNext())
			{
				int slotKey = enumerator.Current;
				if ((this.ldPlayerController.skillController.dicSlotAgents[slotKey] as LDUsableSlotAgent).kLDProperty.SkillType == SKILL_TYPE.SKILL_ACTIVE)
				{
					skillSlotKeys.Add(slotKey);
				}
			}
		}
		if (skillSlotKeys.Count > 0)
		{
			Common_SkillInGame firstSkill = NGUITools.AddChild(this.skill2Root, this.commonSkillInGameObj).GetComponent<Common_SkillInGame>();
			firstSkill.SetSkillSlotAgent(skillSlotKeys[0], this.ldPlayerController);
			UIEventListener.Get(firstSkill.gameObject).onPress = new UIEventListener.BoolDelegate(firstSkill.SkillOnPress);
		}
		if (skillSlotKeys.Count > 1)
		{
			Common_SkillInGame secondSkill = NGUITools.AddChild(this.skill1Root, this.commonSkillInGameObj).GetComponent<Common_SkillInGame>();
			secondSkill.SetSkillSlotAgent(skillSlotKeys[1], this.ldPlayerController);
			UIEventListener.Get(secondSkill.gameObject).onPress = new UIEventListener.BoolDelegate(secondSkill.SkillOnPress);
		}
		this.charDieSprite.gameObject.SetActive(false);
		this.attributeIconSprite.alpha = 1f;
		this.isPlayerDie = false;
	}

	/// <summary>
	/// Leaves ldPlayerController null, so LateUpdate returns at once for this placeholder.
	/// </summary>
	public void SetSkillGroupUIEmpty()
	{
		Singleton<GameManager>.instance.UIManager.SetIcon(this.characterIconSprite, "cha_05");
		Common_SkillInGame firstSkill = NGUITools.AddChild(this.skill2Root, this.commonSkillInGameObj).GetComponent<Common_SkillInGame>();
		firstSkill.SetSkillEmpty();
		Common_SkillInGame secondSkill = NGUITools.AddChild(this.skill1Root, this.commonSkillInGameObj).GetComponent<Common_SkillInGame>();
		secondSkill.SetSkillEmpty();
	}

	private void LateUpdate()
	{
		// Death is handled once: isPlayerDie then stops all further updates, including MP.
		if (!this.isPlayerDie && this.ldPlayerController != null && this.ldPlayerController.GetLDPawnStat().HP <= 0f)
		{
			this.isPlayerDie = true;
			this.PlayerDie();
		}
		if (this.isPlayerDie || this.ldPlayerController == null)
		{
			return;
		}
		if (this.MPValue != this.ldPlayerController.GetLDPawnStat().MP)
		{
			this.MPValue = this.ldPlayerController.GetLDPawnStat().MP;
			if (this.mpSlider != null)
			{
				// Fill is MP divided by max MP; for example, 30 of 120 gives 0.25.
				this.mpSlider.value = this.ldPlayerController.GetLDPawnStat().MP / this.ldPlayerController.GetLDPawnStat().GetMaxMP();
			}
			if (this.mpCountLabel != null)
			{
				// The label truncates, so MP 37.8 shows "37". The max group shows only when MP
				// exactly equals max MP.
				this.mpCountLabel.text = ((int)this.ldPlayerController.GetLDPawnStat().MP).ToString();
				if (this.ldPlayerController.GetLDPawnStat().MP != this.ldPlayerController.GetLDPawnStat().GetMaxMP())
				{
					this.mpMaxGroup.SetActive(false);
				}
				else
				{
					this.mpMaxGroup.SetActive(true);
				}
			}
		}
	}

	private void PlayerDie()
	{
		this.charDieSprite.gameObject.SetActive(true);
		this.mpSlider.value = 0.001f;
		this.mpCountLabel.text = string.Empty;
		this.mpMaxGroup.SetActive(false);
		this.attributeIconSprite.alpha = 0.5f;
	}
}
