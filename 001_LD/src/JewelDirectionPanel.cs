/*
 * Plays the short effect sequence shown after a jewel upgrade, evolution, carve, inventory upgrade
 * or super grade up, then closes itself. Init reads the effect kind from the first element of an
 * object array and passes the remaining elements to the matching Start method. Each sequence
 * chains its steps through grouped timers, and every step returns early once bDestroy is set. The
 * caller's end callback is kept in EndCallback so that a background tap or escape can run it
 * early. The timed steps run it at a fixed point, and most of them clear the field afterwards.
 */
using UnityEngine;

public class JewelDirectionPanel : BasePanel
{
    /// <summary>
    /// Effect kind codes read from element 0 of the Init payload. NONE and any unknown code match
    /// no case, so every group stays hidden and the panel waits for a background tap or escape.
    /// </summary>
    public struct TYPE
    {
        public const int NONE = 0;
        public const int UPGRADE = 1;
        public const int EVOLUTION = 2;
        public const int CARVE = 3;
        public const int INVEN_UPGRADE = 4;

        public const int SUPER_GRADE_UP = 5;
    }

    public GameObject BgCollider;

    public GameObject UpgradeGroup;
    public GameObject UpgradeThrowEffRoot;
    public GameObject UpgradeThrowEffPref;
    public GameObject UpgradeJewelSpark;
    public GameObject UpgradeArrowSprite;

    public GameObject EvolutionGroup;
    public GameObject EvolutionBg;
    public GameObject EvolutionSparkBg;
    public GameObject EvolutionEffRoot;
    public GameObject EvolutionEffPref;
    public GameObject ThrowAccentLabelPref;

    public GameObject InvenUpgradeGroup;
    public GameObject InvenUpgradeThrowEffRoot;
    public GameObject InvenUpgradeThrowEffPref;
    public GameObject InvenUpgradeJewelSpark;
    public GameObject InvenUpgradeArrowSprite;

    public GameObject CarveGroup;
    public GameObject ThrowCarvePref;

    public GameObject SuperGradeUpGroup;
    public GameObject SuperGradeUpThrowEffRoot;
    public GameObject SuperGradeUpThrowEffPref;
    public GameObject SuperGradeUpBg;
    public GameObject SuperGradeUpSparkBg;
    public GameObject SuperGradeUpEffRoot;
    public GameObject SuperGradeUpEffPref;
    public GameObject SuperGradeUpArrowSprite;

    /// <summary>
    /// Set by every Start method; the background tap and OnEscape run it if it is still set, and
    /// OnDestroy clears it.
    /// </summary>
    System.Action EndCallback;
    public override void Init(UI_PANEL panel, object data)
    {
        base.Init(panel, data);

        // Payload layouts: UPGRADE, INVEN_UPGRADE and SUPER_GRADE_UP take an Action at index 1.
        // EVOLUTION takes a Vector2, a Vector2 array and an Action. CARVE takes source positions,
        // stat values, label positions and an Action. Element 0 must be a boxed int for the cast
        // in the switch.
        object[] obj = data as object[];

        // All groups are hidden first, so only the group for the chosen kind is shown.
        UpgradeGroup.SetActive(false);
        EvolutionGroup.SetActive(false);

        CarveGroup.SetActive(false);

        InvenUpgradeGroup.SetActive(false);

        SuperGradeUpGroup.SetActive(false);

        switch ((int)obj[0])
        {
            case TYPE.UPGRADE:
                StartUpgradeDirection(obj[1] as System.Action);
                break;

            case TYPE.EVOLUTION:
                StartEvolutionDirection((Vector2)obj[1], obj[2] as Vector2[], obj[3] as System.Action);
                break;

            case TYPE.CARVE:
                StartCarveDirection(obj[1] as Vector2[], obj[2] as int[], obj[3] as Vector2[], obj[4] as System.Action);
                break;

            case TYPE.INVEN_UPGRADE:
                StartInvenUpgradeDirection(obj[1] as System.Action);
                break;

            case TYPE.SUPER_GRADE_UP:
                StartSuperGradeUpDirection(obj[1] as System.Action);
                break;

        }

        // Tapping the background skips the effect. Timers that run the callback before the panel
        // closes clear it after the call, so it does not run again here.
        UIEventListener.Get(BgCollider).onClick = delegate (GameObject go)
        {
            if (EndCallback != null)
                EndCallback();

            CloseClick();
        };
    }

    /// <summary>
    /// Super grade up runs three steps: 0.5 s of the throw effect, 1.7 s of the main effect, then
    /// 2.1 s of accent labels before closing, for 4.3 s in all.
    /// </summary>
    void StartSuperGradeUpDirection(System.Action endCallback)
    {
        NGUITools.PlaySound(Singleton<GameManager>.instance.UIManager.UISoundList[UISound.EnchantSound]);

        SuperGradeUpGroup.SetActive(true);
        SuperGradeUpBg.SetActive(false);
        SuperGradeUpSparkBg.SetActive(false);
        SuperGradeUpArrowSprite.SetActive(false);
        this.EndCallback = endCallback;

        Util.RemoveAllChild(SuperGradeUpThrowEffRoot);
        NGUITools.AddChild(SuperGradeUpThrowEffRoot, SuperGradeUpThrowEffPref);

        // Each step is scheduled as a grouped timer, and its body checks bDestroy before touching
        // any objects.
        Singleton<GameManager>.instance.timeModulator.CreateTimerToGroup(delegate (string obj)
        {
            if (bDestroy)
                return;

            StartSuperGradeUpDirection_2();

        }, "StartSuperGradeUpDirection", 0.5f);
    }
    void StartSuperGradeUpDirection_2()
    {
        SuperGradeUpBg.SetActive(true);

        Util.RemoveAllChild(SuperGradeUpThrowEffRoot);
        Util.RemoveAllChild(SuperGradeUpEffRoot);
        NGUITools.AddChild(SuperGradeUpEffRoot, SuperGradeUpEffPref);

        Singleton<GameManager>.instance.timeModulator.CreateTimerToGroup(delegate (string obj)
        {
            if (bDestroy)
                return;

            // The caller's update runs as the main effect ends, before the accent labels appear.
            if (EndCallback != null)
            {
                EndCallback();
                EndCallback = null;
            }

            StartSuperGradeUpDirection_3();

        }, "StartSuperGradeUpDirection_2", 1.7f);
    }
    void StartSuperGradeUpDirection_3()
    {
        SuperGradeUpBg.SetActive(false);
        SuperGradeUpSparkBg.SetActive(true);
        SuperGradeUpArrowSprite.SetActive(true);

        Util.RemoveAllChild(SuperGradeUpThrowEffRoot);

        GameObject go;

        // Two labels are placed at y 56 and -13, then four rows spaced 21.8 apart from y -78, so
        // the last row sits at -78 - 3 × 21.8 = -143.4. All of them are drawn two depths above
        // this panel.
        go = NGUITools.AddChild(SuperGradeUpThrowEffRoot, ThrowAccentLabelPref);
        go.transform.localPosition = Variable.GetVector3(-300f, 56.0f, -500);
        go.GetComponent<Common_ThrowAccentLabel>().StartAni(GetComponent<UIPanel>().depth + 2, Variable.GetColor(255, 214, 54), 1.2f, 0.35f);

        go = NGUITools.AddChild(SuperGradeUpThrowEffRoot, ThrowAccentLabelPref);
        go.transform.localPosition = Variable.GetVector3(-300f, -13f, -500);
        go.GetComponent<Common_ThrowAccentLabel>().StartAni(GetComponent<UIPanel>().depth + 2, Variable.GetColor(255, 214, 54), 1.0f, 0.35f);

        for (int i = 0; i < 4; i++)
        {
            go = NGUITools.AddChild(SuperGradeUpThrowEffRoot, ThrowAccentLabelPref);
            go.transform.localPosition = Variable.GetVector3(-303.0f, -78.0f + (i*-21.8f), -500);
            go.GetComponent<Common_ThrowAccentLabel>().StartAni(GetComponent<UIPanel>().depth + 2, Variable.GetColor(255, 214, 54), 0.7f, 0.35f);
        }

        Singleton<GameManager>.instance.timeModulator.CreateTimerToGroup(delegate (string obj)
        {
            if (bDestroy)
                return;

            CloseClick();

        }, "StartSuperGradeUpDirection_3", 2.1f);
    }

    /// <summary>
    /// Two steps: 0.5 s of the throw effect, then tweens on the spark and the arrow, whose timings
    /// decide when the callback runs and the panel closes.
    /// </summary>
    void StartInvenUpgradeDirection(System.Action endCallback)
    {
        InvenUpgradeGroup.SetActive(true);
        InvenUpgradeJewelSpark.SetActive(false);
        InvenUpgradeArrowSprite.SetActive(false);
        this.EndCallback = endCallback;

        Util.RemoveAllChild(InvenUpgradeThrowEffRoot);
        NGUITools.AddChild(InvenUpgradeThrowEffRoot, InvenUpgradeThrowEffPref);

        NGUITools.PlaySound(Singleton<GameManager>.instance.UIManager.UISoundList[UISound.EnchantSound]);

        Singleton<GameManager>.instance.timeModulator.CreateTimerToGroup(delegate (string obj)
        {
            if (bDestroy)
                return;

            StartInvenUpgradeDirection_2(endCallback);

        }, "StartInvenUpgradeDirection", 0.5f);
    }

    void StartInvenUpgradeDirection_2(System.Action endCallback)
    {
        InvenUpgradeJewelSpark.SetActive(true);
        InvenUpgradeArrowSprite.SetActive(true);

        // Each tween is reset before it plays, so a reused object starts from the first frame
        // instead of where it last stopped.
        foreach (UITweener tweener in InvenUpgradeJewelSpark.GetComponents<UITweener>())
        {
            tweener.ResetToBeginning();
            tweener.PlayForward();
        }

        foreach (UITweener tweener in InvenUpgradeArrowSprite.GetComponents<UITweener>())
        {
            tweener.ResetToBeginning();
            tweener.PlayForward();
        }

        // The arrow stays invisible until its TweenPosition delay has passed, and is then shown at
        // full alpha.
        InvenUpgradeArrowSprite.GetComponent<UISprite>().alpha = 0.0f;
        Singleton<GameManager>.instance.timeModulator.CreateTimerToGroup(delegate (string obj)
        {
            if (bDestroy)
                return;

            InvenUpgradeArrowSprite.GetComponent<UISprite>().alpha = 1.0f;

        }, "StartInvenUpgradeDirection_2Alpha", InvenUpgradeArrowSprite.GetComponent<TweenPosition>().delay);

        // Closes when the arrow's TweenAlpha ends (its delay plus its duration). The endCallback
        // captured from the first step is run here, not the EndCallback field.
        Singleton<GameManager>.instance.timeModulator.CreateTimerToGroup(delegate (string obj)
        {
            if (bDestroy)
                return;

            if (endCallback != null)
                endCallback();

            CloseClick();

        }, "StartInvenUpgradeDirection_2", InvenUpgradeArrowSprite.GetComponent<TweenAlpha>().duration + InvenUpgradeArrowSprite.GetComponent<TweenAlpha>().delay);
    }

    /// <summary>
    /// Creates one carve effect per entry of carveEffLocalPos, each given the stat value at the
    /// same index, so statArray must be at least as long. After 0.1 s the callback runs and the
    /// accent labels start, and the panel closes 0.6 s later, for 0.7 s in all.
    /// </summary>
    void StartCarveDirection(Vector2[] carveEffLocalPos, int[] statArray, Vector2[] accentLabelLocalPosArray, System.Action endCallback)
    {
        NGUITools.PlaySound(Singleton<GameManager>.instance.UIManager.UISoundList[UISound.EnchantSound]);

        CarveGroup.SetActive(true);
        // Clearing the group removes effects and labels left over from an earlier carve.
        Util.RemoveAllChild(CarveGroup);
        this.EndCallback = endCallback;

        for (int i = 0; i < carveEffLocalPos.Length; i++)
        {
            GameObject go = NGUITools.AddChild(CarveGroup, ThrowCarvePref);
            go.transform.localPosition = Variable.GetVector3(carveEffLocalPos[i].x, carveEffLocalPos[i].y, -500);

            go.GetComponent<Common_ThrowCarveEff>().StartAni(GetComponent<UIPanel>().depth + 2, statArray[i]);
        }

        Singleton<GameManager>.instance.timeModulator.CreateTimerToGroup(delegate (string obj)
        {
            if (bDestroy)
                return;

            if (endCallback != null)
                endCallback();
            EndCallback = null;

            StartCarveDirection2(accentLabelLocalPosArray);

        }, "StartCarveDirection", 0.1f);
    }

    void StartCarveDirection2(Vector2[] accentLabelLocalPosArray)
    {
        // A null label array skips the loop, and the panel simply closes after the delay.
        for (int i = 0; accentLabelLocalPosArray != null && i < accentLabelLocalPosArray.Length; i++)
        {
            GameObject go = NGUITools.AddChild(CarveGroup, ThrowAccentLabelPref);
            go.transform.localPosition = Variable.GetVector3(accentLabelLocalPosArray[i].x, accentLabelLocalPosArray[i].y, -500);
            // Carve labels are white with no delay argument, unlike the gold labels used by
            // evolution and super grade up.
            go.GetComponent<Common_ThrowAccentLabel>().StartAni(GetComponent<UIPanel>().depth + 2, Variable.GetColor(255, 255, 255), 0.7f, 0);
        }

        Singleton<GameManager>.instance.timeModulator.CreateTimerToGroup(delegate (string obj)
        {
            if (bDestroy)
                return;

            CloseClick();

        }, "StartCarveDirection", 0.6f);
    }

    /// <summary>
    /// The evolution effect plays at effLocalPos for 1.7 s. Then the callback runs, the background
    /// switches to the spark version, and the labels play for 2.1 s before the panel closes.
    /// </summary>
    void StartEvolutionDirection(Vector2 effLocalPos, Vector2[] accentLabelLocalPosArray, System.Action endCallback)
    {
        EvolutionGroup.SetActive(true);
        EvolutionBg.SetActive(true);
        this.EndCallback = endCallback;

        NGUITools.PlaySound(Singleton<GameManager>.instance.UIManager.UISoundList[UISound.EnchantSound]);

        Util.RemoveAllChild(EvolutionEffRoot);
        GameObject go = NGUITools.AddChild(EvolutionEffRoot, EvolutionEffPref);
        go.transform.localPosition = Variable.GetVector3(effLocalPos.x, effLocalPos.y, -500);

        Singleton<GameManager>.instance.timeModulator.CreateTimerToGroup(delegate (string obj)
        {
            if (bDestroy)
                return;

            if (endCallback != null)
                endCallback();
            EndCallback = null;

            StartEvolutionDirection_2(accentLabelLocalPosArray);

        }, "StartEvolutionDirection", 1.7f);
    }

    //내부 함수
    void StartEvolutionDirection_2(Vector2[] accentLabelLocalPosArray)
    {
        EvolutionBg.SetActive(false);
        EvolutionSparkBg.SetActive(true);

        // A null label array is tolerated here in the same way as in the carve sequence.
        for (int i = 0; accentLabelLocalPosArray != null && i < accentLabelLocalPosArray.Length; i++)
        {
            GameObject go = NGUITools.AddChild(EvolutionEffRoot, ThrowAccentLabelPref);
            go.transform.localPosition = Variable.GetVector3(accentLabelLocalPosArray[i].x, accentLabelLocalPosArray[i].y, -500);
            go.GetComponent<Common_ThrowAccentLabel>().StartAni(GetComponent<UIPanel>().depth + 2, Variable.GetColor(255, 214, 54), 1.0f, 0.35f);
        }

        Singleton<GameManager>.instance.timeModulator.CreateTimerToGroup(delegate (string obj)
        {
            if (bDestroy)
                return;

            CloseClick();

        }, "StartEvolutionDirection_2", 2.1f);
    }

    /// <summary>
    /// Follows the same two-step timeline as the inventory upgrade, using the upgrade group's own
    /// objects.
    /// </summary>
    void StartUpgradeDirection(System.Action endCallback)
    {
        UpgradeGroup.SetActive(true);
        UpgradeJewelSpark.SetActive(false);
        UpgradeArrowSprite.SetActive(false);
        this.EndCallback = endCallback;

        Util.RemoveAllChild(UpgradeThrowEffRoot);
        NGUITools.AddChild(UpgradeThrowEffRoot, UpgradeThrowEffPref);

        NGUITools.PlaySound(Singleton<GameManager>.instance.UIManager.UISoundList[UISound.EnchantSound]);

        Singleton<GameManager>.instance.timeModulator.CreateTimerToGroup(delegate (string obj)
        {
            if (bDestroy)
                return;

            StartUpgradeDirection_2(endCallback);

        }, "StartUpgradeDirection", 0.5f);
    }

    void StartUpgradeDirection_2(System.Action endCallback)
    {
        UpgradeJewelSpark.SetActive(true);
        UpgradeArrowSprite.SetActive(true);

        foreach (UITweener tweener in UpgradeJewelSpark.GetComponents<UITweener>())
        {
            tweener.ResetToBeginning();
            tweener.PlayForward();
        }

        foreach (UITweener tweener in UpgradeArrowSprite.GetComponents<UITweener>())
        {
            tweener.ResetToBeginning();
            tweener.PlayForward();
        }

        UpgradeArrowSprite.GetComponent<UISprite>().alpha = 0.0f;
        Singleton<GameManager>.instance.timeModulator.CreateTimerToGroup(delegate (string obj)
        {
            if (bDestroy)
                return;

            UpgradeArrowSprite.GetComponent<UISprite>().alpha = 1.0f;

        }, "StartUpgradeDirection_2Alpha", UpgradeArrowSprite.GetComponent<TweenPosition>().delay);

        Singleton<GameManager>.instance.timeModulator.CreateTimerToGroup(delegate (string obj)
        {
            if (bDestroy)
                return;

            if (endCallback != null)
                endCallback();

            CloseClick();

        }, "StartUpgradeDirection_2", UpgradeArrowSprite.GetComponent<TweenAlpha>().duration + UpgradeArrowSprite.GetComponent<TweenAlpha>().delay);
    }

    /// <summary>
    /// Escape runs a pending end callback first, so the caller's update still happens when the
    /// effect is cut short.
    /// </summary>
    public override void OnEscape()
    {
        base.OnEscape();

        if (EndCallback != null)
            EndCallback();

        CloseClick();
    }

    public override void OnDestroy()
    {
        base.OnDestroy();
        // Drops the reference to the caller's callback once the panel is destroyed.
        EndCallback = null;
    }
}
