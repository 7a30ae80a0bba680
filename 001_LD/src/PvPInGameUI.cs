/*
 * Sets up the in-game HUD for PvP matches on top of the shared in-game UI. InitInGameUI saves the
 * player's "SkillDirection" preference and forces it to 1 for the match. OnDestroy writes the
 * saved value back. The two button-setup overrides choose which HUD buttons show, apply the stored
 * camera mode and set Time.timeScale from table values. The minimap overrides do nothing, so
 * minimap updates have no effect here.
 */
using System;
using UnityEngine;

public class PvPInGameUI : BaseInGameUI
{
	/// <summary>
	/// True when the preference was 1 before the match; any other stored value counts as off and is
	/// restored as 0.
	/// </summary>
	protected bool bSavedDirectionStatus;

	public PvPInGameUI()
		: base()
	{
	}

	public override void InitInGameUI(BaseGamePanel _panel)
	{
		base.InitInGameUI(_panel);
		this.bSavedDirectionStatus = ((Singleton<GameManager>.instance.NetdataManager.GetPlayerPref("SkillDirection", 1) != 1) ? false : true);
		Singleton<GameManager>.instance.NetdataManager.SetPlayerPref("SkillDirection", 1);
	}

	protected override void InitTopRightButton()
	{
		this.panel.viewButton.SetActive(true);
		this.panel.chatButton.SetActive(true);
		this.panel.autoButton.SetActive(false);
		this.panel.TotalPointGroup.SetActive(false);
		this.panel.SkipButton.SetActive(false);
		UIEventListener.Get(this.panel.viewButton).onClick = new UIEventListener.VoidDelegate(base.SeletViewButton);
		UIEventListener.Get(this.panel.chatButton).onClick = new UIEventListener.VoidDelegate(base.SelectChatButton);
		UIEventListener.Get(this.panel.pauseButton).onClick = new UIEventListener.VoidDelegate(base.SelectPauseButton);
		// Enum.Parse throws if the stored camera string is not a member name of CameraModeType.
		// The default "AUTO" is used when no value is saved.
		string @string = PlayerPrefs.GetString("CameraType", "AUTO");
		LDCameraController.CameraModeType type = (LDCameraController.CameraModeType)Enum.Parse(typeof(LDCameraController.CameraModeType), @string);
		base.SetCameraModeViewType(type);
		this.panel.pauseButton.SetActive(true);
		// The chat button's final visibility comes from the tutorial check on the pause button,
		// replacing the earlier SetActive(true).
		this.panel.chatButton.SetActive(Singleton<GameManager>.instance.TutorialManager.IsUseableButton(TUTORIAL_CHECK_BUTTON.INGAME_PAUSE_BUTTON, false));
		this.panel.TopRightGrid.repositionNow = true;
	}

	protected override void InitBottomLeftButton()
	{
		this.panel.DirectionButton.SetActive(false);
		// With GAMEPLAY_ONOFF at 0, the speed control is hidden and speed is forced to normal.
		// Otherwise a stored speed of 0 maps to GAMEPLAY_SPEED_1, and any other value maps to
		// GAMEPLAY_SPEED_2.
		if ((int)TableManager.GetFixCByParameter("GAMEPLAY_ONOFF").Value == 0)
		{
			this.panel.speedButton.SetActive(false);
			Singleton<GameManager>.instance.GamedataManager.SetGameSpeed(0);
			Time.timeScale = 1f;
		}
		else
		{
			this.panel.speedButton.SetActive(true);
			Time.timeScale = ((Singleton<GameManager>.instance.GamedataManager.GetGameSpeed() != 0) ? TableManager.GetFixCByParameter("GAMEPLAY_SPEED_2").Value : TableManager.GetFixCByParameter("GAMEPLAY_SPEED_1").Value);
		}
		// Only the stored value 0 reads "OFF"; any other value reads "ON".
		int playerPref = Singleton<GameManager>.instance.NetdataManager.GetPlayerPref("SkillDirection", 1);
		if (playerPref == 0)
		{
			this.panel.DirectionOnOffLabel.text = "OFF";
		}
		else
		{
			this.panel.DirectionOnOffLabel.text = "ON";
		}
		UIEventListener.Get(this.panel.DirectionButton).onClick = new UIEventListener.VoidDelegate(base.SelectDirectionOnOffButton);
		UIEventListener.Get(this.panel.speedButton).onClick = new UIEventListener.VoidDelegate(base.SelectGameSpeedButton);
		base.UpdateGameSpeedButton();
		this.panel.BottomLeftGrid.repositionNow = true;
	}

	public override void SetMiniMap(int LinkCount)
	{
	}

	public override void MoveMiniMap(int MoveLink)
	{
	}

	public override void OnDestroy()
	{
		base.OnDestroy();
		// The preference is restored only while the GameManager singleton still exists.
		if (Singleton<GameManager>.HasReferences())
		{
			Singleton<GameManager>.instance.NetdataManager.SetPlayerPref("SkillDirection", (!this.bSavedDirectionStatus) ? 0 : 1);
		}
	}
}
