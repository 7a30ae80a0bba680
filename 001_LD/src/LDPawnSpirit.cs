/*
 * Drives a spirit pawn that follows an owning LDPawn and starts in the idle state. SetSpiritOwner
 * hands the owner's enable, disable and destroy notifications to this pawn. It also switches off
 * the child trail renderers and places the spirit at the owner's head locator. A coroutine then
 * snaps it there again after two end-of-frame waits and turns the trails back on two seconds
 * later. bDestryed, set in OnDestroy, stops the notify handlers and that coroutine from acting on
 * a destroyed object.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;
using BuffDataTableID = System.Int32;

public class LDPawnSpirit : Pawn
{
    public LDPawn kPawnOwner = null;
    public bool bInGameLook = false;

    protected bool bDestryed = false;
    public float fMoveSpeed = 2.0f;
    public Vector3 vPositionOffset = Vector3.zero;

    public float fDeflectionRange = 0.15f;
    public float fDeflectionSpeed = 1.0f;

    protected List<TrailRenderer> ltTrailRenderer = new List<TrailRenderer>();

    public override void OnInitStates()
    {
        // Both states are registered before the default is set, because OnInitDefaultState looks
        // up the idle state by its type name.
        RegisterPawnState<SpiritPawnState_Idle>();
        RegisterPawnState<SpiritPawnState_Destroy>();
        OnInitDefaultState();
    }

    public override void OnInitDefaultState()
    {
        SetPawnState(typeof(SpiritPawnState_Idle).ToString());
    }

    public virtual void OnNotify_Enable()
    {
        if (!bDestryed)
        {
            gameObject.SetActive(true);
        }
    }

    public virtual void OnNotify_Disable()
    {
        if (!bDestryed)
        {
            gameObject.SetActive(false);
        }
    }

    public virtual void OnNotify_Destory()
    {
        // A spirit with no owner ignores the call and stays alive.
        if (!bDestryed && kPawnOwner != null)
        {
            SetPawnState(typeof(SpiritPawnState_Destroy).ToString());
        }
    }

    public virtual void SetSpiritOwner(LDPawn kOwner)
    {
        kPawnOwner = kOwner;
        if (kPawnOwner != null)
        {
            // Once assigned, the owner's notifications decide when this spirit is shown, hidden or
            // destroyed.
            kPawnOwner.OnNotify_Enable = OnNotify_Enable;
            kPawnOwner.OnNotify_Disable = OnNotify_Disable;
            kPawnOwner.OnNotify_Destroy = OnNotify_Destory;

            TrailRenderer[] trails = GetComponentsInChildren<TrailRenderer>();
            if (trails != null && trails.Length > 0)
            {
                foreach (var kRenderer in trails)
                {
                    ltTrailRenderer.Add(kRenderer);

                    // Trails stay off until the coroutine turns them back on, so the move onto the
                    // head locator leaves no streak.
                    kRenderer.enabled = false;
                }
            }

            AttachToOwner();

            StartCoroutine(Coroutine_PostSetLocation());
        }
    }

    public virtual void AttachToOwner()
    {
        // If the owner has no head locator, the position is left where it was.
        LDEFXLocator kLocator = kPawnOwner.GetLocator(LDEFXAttachSlot.Attach_Head);
        if (kLocator != null)
        {
            transform.position = kLocator.transform.position;
        }
    }

    protected IEnumerator Coroutine_PostSetLocation()
    {
        yield return new WaitForEndOfFrame();
        yield return new WaitForEndOfFrame();

        if (!bDestryed && kPawnOwner != null)
        {
            AttachToOwner();
        }

        yield return new WaitForSeconds(2.0f);

        // The list is cleared afterwards, so each collected trail is re-enabled only once.
        foreach (var kRenderer in ltTrailRenderer.ToArray())
        {
            kRenderer.enabled = true;
        }
        ltTrailRenderer.Clear();
    }

    public override void OnDestroy()
    {
        base.OnDestroy();

        bDestryed = true;
    }
}
