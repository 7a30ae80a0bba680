/*
 * Counts players entering a link: the first entry announces a boss if one is present and moves the
 * camera.
 */
using UnityEngine;
using LD;
public class IntroGameTeamController : TeamController
{
    public override void LinkEnter(LDPlayerController EnterPlayer, LinkGroup CurLink)
    {
        EnterCount++;

        CurrentLinkGroup = CurLink;
        if (CurrentLinkGroup != null && EnterCount == 1)
        {
            if (CurrentLinkGroup.BossPlayerController != null)
            {
                UITransitionor.ShowBossAppear();
            }
            CurrentLinkGroup.UpdateCamera(this);
        }

        // Once every player has entered, the link's team becomes the opponent.
        if (EnterCount >= PlayerList.Count)
        {
            OtherTeam = CurrentLinkGroup.LinkTeam;
            AllPlayerEnteredLink();
        }

    }

}
