/*
 * Keeps a name, grade, level, battle-point and attribute widget floating above a target object.
 * SetInfo fills the labels, stores the target's Transform and places the widget once, and
 * LateUpdate then re-places it every frame through PlayerInfoUI.WorldToUIPosition. When fTimer is
 * positive the widget fades out over its last half second and then destroys itself. It also
 * destroys itself as soon as the target is gone or inactive.
 */
using UnityEngine;
using LitJson;

/// <summary>
/// PlayerInfo UI.
/// </summary>
public class MainPlayerInfo : MonoBehaviour
{
    // 대상의 Transform.
    protected Transform playerTrans;
    /// <summary>
    /// The StartTime.
    /// </summary>
    private float StartTime;
    /// <summary>
    /// 대상이 사라지는 시간.(0=무한히 존재) (초)
    /// </summary>
    public float fTimer = 2f;
    /// <summary>
    /// CachedTrans.
    /// </summary>
    private Transform CachedTrans;
    /// <summary>
    /// CachedUIWidget.
    /// </summary>
    private UIWidget CachedUIWidget;
    public LDGrade ldGrade;
    public UILabel NameLabel;
    public UILabel LevelLabel;
    public UILabel BattlePointLabel;
    public UISprite AttributeIcon;
    public float GradeScale = 1f;

    private void Awake()
    {
        CachedTrans = transform;
        CachedUIWidget = GetComponent<UIWidget>();
    }

    /// <summary>
    /// Player must be non-null, because its Transform is stored and read before placement. The
    /// battle-point label is left untouched when iBattlePoint is 0, but the level label is written
    /// even for level 0.
    /// </summary>
    public void SetInfo(GameObject Player, string Name, int iGrade, int iLevel = 0, int iBattlePoint = 0, int iAttributeIndex = 0)
    {
        NameLabel.text = Name;
        ldGrade.SetGrade(iGrade, GradeScale);

        if (LevelLabel != null)
        {
            LevelLabel.text = "Lv." + iLevel.ToString();
        }

        if (BattlePointLabel != null && iBattlePoint != 0)
        {
            BattlePointLabel.text = Variable.GetString(TableManager.ParseUICode("Battle_Point_2"), ": ", iBattlePoint.ToString());
        }

        if (AttributeIcon != null)
        {
            Singleton<GameManager>.instance.UIManager.SetIcon(AttributeIcon, Util.GetAttributeIconName((ATTRIBUTE)iAttributeIndex));
        }

        // The target is stored before ChangePosition because that method reads it. StartTime is
        // reset so that a repeated call restarts the fade.
        playerTrans = Player.transform;
        ChangePosition();
        StartTime = Time.time;

        UIPanel parentpanel = NGUITools.FindInParents<UIPanel>(ldGrade.gameObject);

        if (parentpanel != null)
        {
            // Raises the grade widget's panel one step above the enclosing panel so it draws on
            // top of it.
            UIManager.SetPanelDepth(ldGrade.gameObject, parentpanel.depth + 1);
        }
    }

    /// <summary>
    /// The changeposition.
    /// </summary>
    public virtual void ChangePosition()
    {
        // 대상의 좌표.
        Vector3 TargetScreenPos = playerTrans.position;
        Vector3 orgPos = PlayerInfoUI.WorldToUIPosition(TargetScreenPos, CachedTrans);

        Vector3 ColliderWorldPoint = TargetScreenPos;
        // The collider is switched on only long enough to read its bounds, since a disabled
        // collider reports empty bounds. Its previous state is restored right after.
        bool colliderMode = playerTrans.collider.enabled;
        playerTrans.collider.enabled = true;
        ColliderWorldPoint.y += playerTrans.collider.bounds.extents.y + 1.5f;
        playerTrans.collider.enabled = colliderMode;
        Vector3 ColliderUIPoint = PlayerInfoUI.WorldToUIPosition(ColliderWorldPoint, CachedTrans);

        // Adding the UI height difference places the widget at the UI point of a spot half the
        // collider's height plus 1.5 world units above the target's pivot. z is zeroed to keep the
        // widget on the UI plane.
        float Height = ColliderUIPoint.y - orgPos.y;
        orgPos.y += Height;
        orgPos.z = 0;
        CachedTrans.localPosition = orgPos;
    }

    /// <summary>
    /// The LateUpdate.
    /// </summary>
    private void LateUpdate()
    {
        if (playerTrans == null || playerTrans.gameObject.activeSelf == false)
        {
            Destroy(gameObject);
            return;
        }

        if (playerTrans != null)
        {
            ChangePosition();
        }

        if (fTimer > 0)
        {
            if (Time.time - StartTime < fTimer)
            {
                // Remaining lifetime. For example, with fTimer 2 and 1.8 s elapsed, time is 0.2
                // and alpha becomes 0.2 / 0.5 = 0.4.
                float time = fTimer - (Time.time - StartTime);
                if (time > 0.5f)
                {
                    CachedUIWidget.alpha = 1.0f;
                }
                else
                {
                    CachedUIWidget.alpha = (float)(time / 0.5f);
                }
            }
            else
            {
                Destroy(gameObject);
            }
        }
    }
}
