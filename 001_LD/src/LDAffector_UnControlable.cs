/*
 * Puts the player into the uncontrollable control state for as long as this affector lasts, using
 * a style converted from Parameter. Entering starts a coroutine on the GameManager that waits 0.1
 * seconds before it spawns the effect and switches state. Finishing sets a flag that cancels that
 * pending step and returns the effect. It then either gives the state the style of another
 * uncontrollable affector in the set or sends the player back to Idle.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;

/*

#LDAffector_UnControlable

강제 이동 패킷을 받을 때 갱신한다. Velocity: 초기 속도, distance: 이동할 거리,
acceleration: 가속도(양수는 점점 느려지고, 음수는 점점 빨라짐, 탄성 제외)
OnEnterAffector()할 때 지정하는 state에 대해 타당한지 확인하고, UnCotrollable을 Push해준다.

param[0]=속도
param[1]=이동(넉백)거리
param[2]=가속도
param[3]=속도어펙션타입 (0-넉백 1-넉다운 2-스턴)
*/

public class LDAffector_UnControlable : LDAffector_StatBuff
{
    private bool bFinished;
    public override void OnWasOverlaped(Affector kOverlapedAffector)
    {
        // Returns without calling the base, so overlapping another affector of this kind runs none
        // of the base overlap logic.
        return;
    }

    public override void OnPostInitialize()
    {
        base.OnPostInitialize();
    }

    public override void OnEnterAffector()
    {
        bFinished = false;
        Singleton<GameManager>.instance.StartCoroutine(WaitOneFrame());
    }

    IEnumerator WaitOneFrame()
    {
        yield return new WaitForSeconds(0.1f);
        // These checks stop the delayed step if the affector finished during the wait, the
        // controller is gone or the pawn has no HP left.
        if (!bFinished && kPlayerController != null && kPlayerController.GetLDPawnStat().HP > 0)
        {
            if (!string.IsNullOrEmpty(kProperty.BuffEffect) && kProperty.BuffEffect != "0")
            {
                kEFXObject = LDResourceManager.LoadBundlePrefabUsingPool(kProperty.BuffEffect, Variable.GetVector3(1000.0f, 0.0f, 1000.0f), Quaternion.Euler(Vector3.one));
                if (kEFXObject != null)
                {
                    kPawn.EFXAttachToLocator(kEFXObject);
                }
            }
            LDControlState_UnControlable kUnControlableState = (kPlayerController.GetControlState(EnumUtility.GetEnumNameByType(LDPlayerStateCollection.LDControlState_UnControlable)) as LDControlState_UnControlable);
            // If the player is already uncontrollable, the current style is switched off and this
            // affector's style is switched on, rather than entering the state again.
            if (kPlayerController.GetCurrentState() is LDControlState_UnControlable)
            {
                kUnControlableState.SetAffectionStyle(kUnControlableState.enCurrentStyle, true);
                kUnControlableState.SetAffectionStyle(TypeConverter.ConvertType(kProperty.Parameter), false);
            }
            else
            {
                kUnControlableState.enCurrentStyle = TypeConverter.ConvertType(kProperty.Parameter);
                kPlayerController.SetControlState(EnumUtility.GetEnumNameByType(LDPlayerStateCollection.LDControlState_UnControlable), true);
            }
        }
    }

    public override void OnFinishAffector()
    {
        bFinished = true;
        if (kEFXObject != null)
        {
            if( !Singleton<GameManager>.instance.LDPoolManager.ReturnPoolObject(kEFXObject))
				UnityEngine.Object.Destroy( kEFXObject ) ;
            kEFXObject = null;
        }

        // Nothing below runs once the affector is no longer attached to a set.
        if (kAffectorSet != null)
        {
            LDControlState_UnControlable unControlableState = (kPlayerController.GetControlState(EnumUtility.GetEnumNameByType(LDPlayerStateCollection.LDControlState_UnControlable)) as LDControlState_UnControlable);
            if (unControlableState != null)
            {
                // If the set still reports uncontrollable affectors, the last one's style replaces
                // the current style. If it reports none, control goes back to Idle.
                LDAffector_UnControlable[] affectors = kAffectorSet.GetAffectorsToArray<LDAffector_UnControlable>();
                if (affectors.Length > 0)
                {
                    unControlableState.SetAffectionStyle(unControlableState.enCurrentStyle, true);
                    unControlableState.SetAffectionStyle(TypeConverter.ConvertType(affectors[affectors.Length - 1].kProperty.Parameter), false);
                }
                else
                {
                    kPlayerController.SetControlState(EnumUtility.GetEnumNameByType(LDPlayerStateCollection.LDControlState_Idle), true);
                }
            }
        }
    }
}
