/*
 * Plays a short tween animation and shows an OK button after a one-second timer. The Action passed
 * as data is kept and invoked once when the panel is destroyed.
 */
using System;
using UnityEngine;

public class SkipVictoryPanel : BasePanel
{
    public GameObject ShapeGroup;
    public GameObject OkButton;

    Action destoryCallback = null;

    public override void Init(UI_PANEL panel, object data)
    {
        base.Init(panel, data);

        // Data that is not an Action leaves the callback null, and OnDestroy then calls nothing.
        destoryCallback = data as Action;

        OkButton.SetActive(false);
        Singleton<GameManager>.instance.timeModulator.CreateTimer((string name) =>
        {
            // The timer can fire after the panel is destroyed, so this flag check keeps OkButton
            // from being touched then.
            if (bDestroy == true)
                return;

            OkButton.SetActive(true);

        }, "CarveInInvenReq", 1.0f, false, false);

        // 연출에 사용하는 트위너 clear, forward 재생
        foreach( var twr in ShapeGroup.GetComponentsInChildren<UITweener>() )
        {
            twr.ResetToBeginning();
            twr.PlayForward();
        }
        UIEventListener.Get(OkButton).onClick = (GameObject go) =>
        {
            CloseClick();
        };
    }

    public override void OnDestroy()
    {
        base.OnDestroy();

        if (destoryCallback != null)
        {
            destoryCallback();
            // Cleared after the call so that a second OnDestroy cannot invoke it again.
            destoryCallback = null;
        }
    }

    public override void OnEscape()
    {
        base.OnEscape();

        CloseClick();
    }

}
