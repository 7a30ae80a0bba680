/*
 * Shows intro guide steps on a timer. Each SetGuideButton call waits GuideStepDelay seconds, then
 * pauses both teams and shows the guide for steps 1 to 4, or clears the intro game at step 5.
 */
using UnityEngine;
using System.Collections;
using LD;

public class IntroLinkGroup : LinkGroup
{
    int GuideStep = 1;
    int MaxGuidStep = 5;
    float GuideStepDelay = 1.0F;
    public override void LinkStart(TeamController OtherTeamController)
    {
        base.LinkStart(OtherTeamController);
    }

    public void SetGuideButton( TeamController OtherTeamController)
    {
        // The current step is passed by value before the increment, so each delayed run keeps its
        // own number; calls after the fifth do nothing.
        StartCoroutine(DelaySetGuideButton(OtherTeamController, GuideStepDelay, GuideStep));
        GuideStep++;
    }

    private IEnumerator DelaySetGuideButton(TeamController OtherTeamController, float fTime, int guideStep )
    {
        yield return new WaitForSeconds(fTime);

        // Step 5 ends the intro instead of showing a guide.
        if (MaxGuidStep == guideStep)
        {
            IntroGame kIntroGame = Singleton<GameManager>.instance.AppStateManager.GetAppStateBase().GetComponent<APP_STATE_GAME>().GB as IntroGame;
            kIntroGame.ClearGame();
        }
        else if (MaxGuidStep > guideStep)
        {
            // 캐릭터 Pause
            foreach (LDPlayerController pcController in OtherTeamController.PlayerList)
            {
                pcController.Pause(true, false);
            }
            foreach (LDPlayerController pcController in LinkTeam.PlayerList)
            {
                pcController.Pause(true, false);
            }

            BaseGamePanel bp = Singleton<GameManager>.instance.UIManager.GetPanel(UI_PANEL.BASE_GAME_PANEL).GetComponent<BaseGamePanel>();
            IntroInGameUI inGameUI = bp.baseInGameUI as IntroInGameUI;

            inGameUI.SetGuide(guideStep);
        }
        
           
    }

}
