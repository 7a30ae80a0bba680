/*
 * Shows a spirit as a two-faced card. The front shows the grade background, grade icon, level,
 * thumbnail, name and description from the spirit table, and the back is a separate group. Display
 * methods switch faces directly, flip them by tweening x scale, play every tweener on both groups,
 * or freeze the card in a front-facing resting state. Init sets both widgets to full alpha, shows
 * the front and disables all tweeners on the groups; SetData and SetEmptySpirit begin with it.
 * spiritData, set by SetData, also chooses the effect in ShowBackEff.
 */
using UnityEngine;

public class Common_SpiritBig : MonoBehaviour
{
    public GameObject frontGroup;
    public TweenScale frontTS;

    public UISprite backSprite;
    public UISprite gradeIconSprite;
    public UISprite iconSprite;
    public UILabel levelLabel;
    public UISprite nameBackSprite;
    public UILabel nameLabel;
    public UILabel descLabel;
    public GameObject backGroup;
    public GameObject backGroundOver;
    public TweenScale backTS;

    public GameObject BackEffRoot;
    public GameObject[] BackEff;

    /// <summary>
    /// Both fields are set by SetData. spiritData stays null when the table has no row for the
    /// index; the labels are then left untouched, and ShowBackEff returns early.
    /// </summary>
    [HideInInspector]
    public LD.Spirit spiritInfo;
    [HideInInspector]
    public RowDataContainer.Spirit.DataSegment spiritData;

    private void Init()
    {
        frontTS.GetComponent<UIWidget>().alpha = 1.0f;
        backTS.GetComponent<UIWidget>().alpha = 1.0f;
        frontGroup.SetActive(true);
        backGroup.SetActive(false);
        // Tweeners are disabled so none keeps animating scale or alpha after a reset.
        foreach(UITweener ts in frontGroup.GetComponents<UITweener>())
        {
            if (ts != null) ts.enabled = false;
        }
        foreach (UITweener ts in backGroup.GetComponents<UITweener>())
        {
            if (ts != null) ts.enabled = false;
        }
    }

    public void SetData(LD.Spirit spiritInfo)
    {
        Init();
        this.spiritInfo = spiritInfo;
        spiritData = TableManager.GetSpiritByIndex(spiritInfo.idx);
        if (spiritData != null)
        {
            backSprite.spriteName = GetBackSpriteName(spiritData.Grade);
            gradeIconSprite.spriteName = Util.GetSpiritGradeIconSpriteName(spiritData.Grade);
            levelLabel.text = spiritInfo.level.ToString();
            Singleton<GameManager>.instance.UIManager.SetIcon(this.iconSprite, spiritData.Thumbnail);
            nameBackSprite.spriteName = GetNameBackSpriteName(spiritData.Grade);
            nameLabel.text = spiritData.Name;
            nameLabel.color = Util.GetSpiritNameColor(spiritData.Grade);
            descLabel.text = spiritData.Description;
        }
    }

    /// <summary>
    /// Grades 1 to 5 map in reverse to the numbered backgrounds, so grade 5 gets 01. Any other
    /// grade returns an empty name.
    /// </summary>
    public string GetBackSpriteName(int grade)
    {
        switch (grade)
        {
            case 1: return "sp_bg_big_05";
            case 2: return "sp_bg_big_04";
            case 3: return "sp_bg_big_03";
            case 4: return "sp_bg_big_02";
            case 5: return "sp_bg_big_01";
            default: break;
        }
        return string.Empty;
    }

    /// <summary>
    /// Same reverse grade mapping as GetBackSpriteName, applied to the title strip.
    /// </summary>
    public string GetNameBackSpriteName(int grade)
    {
        switch (grade)
        {
            case 1: return "sp_bg_title_05";
            case 2: return "sp_bg_title_04";
            case 3: return "sp_bg_title_03";
            case 4: return "sp_bg_title_02";
            case 5: return "sp_bg_title_01";
            default: break;
        }
        return string.Empty;
    }

    /// <summary>
    /// Switches faces without animation and restores full alpha, undoing the alpha that
    /// ShowFrontWithAni sets.
    /// </summary>
    public void ShowFrontBack(bool isFront)
    {
        frontGroup.SetActive(isFront);
        backGroup.SetActive(!isFront);
        frontTS.GetComponent<UIWidget>().alpha = 1.0f;
        backTS.GetComponent<UIWidget>().alpha = 1.0f;
    }

    /// <summary>
    /// Flip sequence: the back shrinks x from 1 to 0.01 over 0.2 s. The front starts at alpha 0 and
    /// x 0.01, waits 0.2 s, then grows back to 1 over 0.2 s. The returned total is 0.4 s.
    /// </summary>
    public float ShowFrontWithAni()
    {
        frontGroup.SetActive(true);
        backGroup.SetActive(true);
        frontTS.GetComponent<UIWidget>().alpha = 0.0f;
        backTS.GetComponent<UIWidget>().alpha = 1.0f;
        frontTS.transform.localScale = Variable.GetVector3(0.01f, 1.0f, 1.0f);
        backTS.transform.localScale = Variable.GetVector3(1.0f, 1.0f, 1.0f);
        frontTS.from = frontTS.transform.localScale;
        backTS.from = backTS.transform.localScale;
        frontTS.to = Variable.GetVector3(1.0f, 1.0f, 1.0f);
        backTS.to = Variable.GetVector3(0.01f, 1.0f, 1.0f);
        frontTS.duration = 0.2f;
        backTS.duration = 0.2f;
        frontTS.delay = 0.2f;
        backTS.delay = 0.0f;

        // After the back's duration, the front becomes opaque and the back group is hidden,
        // completing the hand-over. The null check skips this when the card was destroyed first.
        Singleton<GameManager>.instance.timeModulator.CreateTimer(delegate (string obj)
        {
            if(backTS == null) return;

            frontTS.GetComponent<UIWidget>().alpha = 1.0f;
            backGroup.SetActive(false);
        }, "DelayShowFrontWithAni", backTS.duration);

        // Each tween is reset before PlayForward so every call restarts from the from values just
        // set.
        frontTS.ResetToBeginning();
        frontTS.PlayForward();

        backTS.ResetToBeginning();
        backTS.PlayForward();

        return (frontTS.duration + backTS.duration);
    }

    /// <summary>
    /// Plays every tweener on both groups from the start, then queues the spirit get effect on this
    /// card's parent.
    /// </summary>
    public void StartCardRotationDirection()
    {
        frontTS.GetComponent<UIWidget>().alpha = 1.0f;
        backTS.GetComponent<UIWidget>().alpha = 1.0f;
        frontGroup.SetActive(true);
        backGroup.SetActive(true);
        foreach (UITweener ts in frontGroup.GetComponents<UITweener>())
        {
            ts.ResetToBeginning();
            ts.PlayForward();
        }
        foreach (UITweener ts in backGroup.GetComponents<UITweener>())
        {
            ts.ResetToBeginning();
            ts.PlayForward();
        }
        Singleton<GameManager>.instance.timeModulator.CreateTimerToGroup(delegate (string obj)
        {
            // Skips the effect if the card was destroyed before the 0.01 s timer fired.
            if (transform != null)
            {
                UIDirectionManager.ShowSpiritGetEff(transform.parent.gameObject, 0.0f, 0.0f, 0.0f);
            }
        }, "CommonSpiritBigEff", 0.01f);
    }

    /// <summary>
    /// Stops all tweeners and forces the resting state: unit scale, full alpha, front shown and
    /// back hidden.
    /// </summary>
    public void EndCardRotationDirection()
    {
        frontTS.GetComponent<UIWidget>().alpha = 1.0f;
        backTS.GetComponent<UIWidget>().alpha = 1.0f;
        foreach (UITweener ts in frontGroup.GetComponents<UITweener>())
        {
            ts.enabled = false;
        }
        foreach (UITweener ts in backGroup.GetComponents<UITweener>())
        {
            ts.enabled = false;
        }
        frontGroup.transform.localScale = Vector3.one;
        backGroup.transform.localScale = Vector3.one;
        frontGroup.GetComponent<UIWidget>().alpha = 1.0f;
        backGroup.GetComponent<UIWidget>().alpha = 1.0f;
        frontGroup.SetActive(true);
        backGroup.SetActive(false);
    }

    public void ShowBackEff()
    {
        if (spiritData == null) return;
        GameObject eff = null;
        // Grades up to 2 use BackEff[0], grades 3 to 4 use BackEff[1], and higher grades use
        // BackEff[2]. A new instance is added under BackEffRoot on every call.
        if (spiritData.Grade <= 2) eff = BackEff[0];
        else if (spiritData.Grade <= 4) eff = BackEff[1];
        else eff = BackEff[2];
        GameObject go = NGUITools.AddChild(BackEffRoot, eff);
        go.GetComponent<EFXUIRenderQueue>().SetUIRenderQueue(0);
    }

    /// <summary>
    /// An empty slot shows only the back face, without its overlay.
    /// </summary>
    public void SetEmptySpirit()
    {
        Init();
        frontGroup.SetActive(false);
        backGroup.SetActive(true);
        backGroundOver.SetActive(false);
    }
}
