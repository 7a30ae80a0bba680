using System;
using UnityEngine;

/// <summary>
/// Runs the guide (tutorial) chain of the Guide tables. The account's guide value is the index of
/// the next guide; CheckTutorial opens its steps (GuideStep rows) in TutorialPanel once the
/// guide's start condition (GuideType, GuideValue) is met, NextTutorial moves the server's guide
/// value on, and IsUseableButton keeps buttons locked until their guide is reached.
/// </summary>
public class TutorialManager
{
	/// <summary>
	/// True when the current guide started (its steps were handed to TutorialPanel).
	/// </summary>
	public bool CheckTutorial(TutorialCheckType enCheckType, long lValue1 = 0, int iValue2 = 0, int iValue3 = 0)
	{
		int iGuide = Singleton<GameManager>.instance.NetdataManager.GetGuide();
		RowDataContainer.Guide.DataSegment guideData = TableManager.GetGuideByIndex(iGuide);
		if (guideData == null || IsStartCondition(enCheckType, guideData, lValue1, iValue2, iValue3) == false)
			return false;

		RowDataContainer.GuideStep.DataSegment[] guideSteps = TableManager.GetGuideStepByIndex(iGuide);
		if (guideSteps == null)
			return false;

		UIManager kUIManager = Singleton<GameManager>.instance.UIManager;
		if (kUIManager.GetPanel(UI_PANEL.PAUSE_PANEL) != null)
			kUIManager.GetPanel(UI_PANEL.PAUSE_PANEL).GetComponent<BasePanel>().OnEscape();

		GameObject kTutorialPanel = kUIManager.GetPanel(UI_PANEL.TUTORIAL_PANEL);
		if (kTutorialPanel != null)
			kTutorialPanel.GetComponent<TutorialPanel>().ProcessTutorial(guideSteps, null);
		else
			kUIManager.ShowPopupPanel(UI_PANEL.TUTORIAL_PANEL, guideSteps);

		return true;
	}

	/// <summary>
	/// In game the values are stage id, link number and 0 at a link's start or 1 at its clear;
	/// GuideValue holds the stage (and link) or, in the lobby, the level, stage, item or hero the
	/// guide waits for.
	/// </summary>
	private bool IsStartCondition(TutorialCheckType enCheckType, RowDataContainer.Guide.DataSegment guideData, long lStageID, int iLink, int iLinkEvent)
	{
		long[] arrValue = guideData.GuideValue;
		long lValue0 = arrValue.Length > 0 ? arrValue[0] : 0;
		long lValue1 = arrValue.Length > 1 ? arrValue[1] : 0;
		NetDataManager kNetData = Singleton<GameManager>.instance.NetdataManager;

		switch ((TUTORIAL_START_TYPE)guideData.GuideType)
		{
			case TUTORIAL_START_TYPE.LINK_START:
				return enCheckType == TutorialCheckType.CHECK_INGAME && lStageID == lValue0 && iLink == lValue1 && iLinkEvent == 0;
			case TUTORIAL_START_TYPE.LINK_CLEAR:
				return enCheckType == TutorialCheckType.CHECK_INGAME && lStageID == lValue0 && iLink == lValue1 && iLinkEvent == 1;
			case TUTORIAL_START_TYPE.STAGE_ENTER:
				return enCheckType == TutorialCheckType.CHECK_INGAME && lStageID == lValue0 && iLinkEvent == 0;
		}

		if (enCheckType != TutorialCheckType.CHECK_LOBBY)
			return false;

		switch ((TUTORIAL_START_TYPE)guideData.GuideType)
		{
			case TUTORIAL_START_TYPE.STAGE_CLEAR:
			{
				RowDataContainer.StageInfo.DataSegment kStage = TableManager.GetStageInfoByStageID(lValue0);
				return kStage != null && kNetData.IsClearStage(kStage);
			}
			case TUTORIAL_START_TYPE.ACCOUNT_LEVEL:
				return kNetData.GetAccLevel() >= lValue0;
			case TUTORIAL_START_TYPE.CHARACTER_LEVEL:
			{
				LD.Character kCharacter = kNetData.GetCharacter(lValue0);
				return kCharacter != null && kCharacter.level >= lValue1;
			}
			case TUTORIAL_START_TYPE.ACHIEVEMENT_COMPLETE:
			{
				LD.Achievement kAchievement = kNetData.GetAchievement((int)lValue0);
				return kAchievement != null && kAchievement.level > 1;
			}
			case TUTORIAL_START_TYPE.QUEST_COMPLETE:
				return kNetData.GetQuest().idx > lValue0;
			case TUTORIAL_START_TYPE.GET_ITEM:
				return kNetData.GetAccItemCountByItemID(lValue0) > 0;
			case TUTORIAL_START_TYPE.GET_SOUL_STONE:
			{
				LD.Character kCharacter = kNetData.GetCharacter(lValue0);
				return kCharacter != null && kCharacter.soulStone > 0;
			}
			case TUTORIAL_START_TYPE.SPAWN_CHARACTER:
				return kNetData.GetCharacter(lValue0) != null;
			default:
				// NONE and CLAER_GUIDE start as soon as the guide before is done.
				return true;
		}
	}

	/// <summary>
	/// The current guide is done: the server moves the guide value on, then kCallback runs.
	/// </summary>
	public void NextTutorial(Action kCallback = null)
	{
		LD.EFGuideSetStep.Req req = new LD.EFGuideSetStep.Req();
		req.guide = Singleton<GameManager>.instance.NetdataManager.GetGuide() + 1;
		req.SetCallBack((string data) =>
		{
			LD.EFGuideSetStep.Ack ack = NJson.Decode<LD.EFGuideSetStep.Ack>(data);
			Singleton<GameManager>.instance.NetdataManager.SetGuide(ack.guide);

			if (kCallback != null)
				kCallback();
		});
		Singleton<GameManager>.instance.NetworkManager.Send(NetworkManager.HTTPServerType.ServerType_Game, req, false);
	}

	/// <summary>
	/// A button opens once the guide value reaches the guide named for it in FixC
	/// ("GUIDE_OPEN_" + the button's name); a button without that row is always open. A locked
	/// button tells the player so when bShowMessage is set.
	/// </summary>
	public bool IsUseableButton(TUTORIAL_CHECK_BUTTON enButton, bool bShowMessage = true)
	{
		RowDataContainer.FixC.DataSegment kOpenGuide = TableManager.GetFixCByParameter("GUIDE_OPEN_" + enButton.ToString());
		if (kOpenGuide == null || Singleton<GameManager>.instance.NetdataManager.GetGuide() >= kOpenGuide.Value)
			return true;

		if (bShowMessage)
			Singleton<GameManager>.instance.PopupManager.ShowMessageByCode("Guide_Button_Lock");

		return false;
	}
}
