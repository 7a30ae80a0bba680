/*
 * Floating combat text that appears near a target, drifts, fades and then destroys itself.
 * SetPlayer must run first: it clears the secondary labels and caches the target's transform and
 * starting UI position, which later steps read. Each Set* call then chooses text and colour, gets
 * start and end points from SetPosition and scale from SetScale, and starts the timer. Most of
 * them also start a fade-in through SetAlpha. Update keeps the text attached to the moving target
 * through UpdatePosition. During phase one it moves the text toward DestPosition; during phase two
 * it fades every label out and then destroys the GameObject. SetSmite can be layered on top to
 * restyle the main label.
 */
using UnityEngine;

public class DamageInfoUI : MonoBehaviour
{
    /// <summary>
    /// Target object; SetPosition reads Player.collider bounds, so the target needs a collider.
    /// </summary>
    [HideInInspector]
    public GameObject Player;
    Transform playerCachedTrs;
    /// <summary>
    /// Target's UI-space position at the last UpdatePosition call, the base for each frame's
    /// movement delta.
    /// </summary>
    Vector3 prevPlayerUIPosition;
    Transform cachedTrs;
    public UILabel DamageLabel;
    public UILabel SmiteLabel;
    public UILabel LinkLabel;

    /// <summary>
    /// Colours for each kind of text. The Smite and Weak groups below are applied to the main label
    /// by SetSmite.
    /// </summary>
    public Color DamageColor;
    public Color CriticalDamageColor;
    public Color DotDamageColor;
    public Color DefenceColor;
    public Color HealColor;
    public Color MpHealColor;
    public Color CoinColor;
    public Color DodgeColor;
    public Color SkillColor;
    public Color SkillCriColor;
    public Color ImmuneColor;
    public Color ResistanceColor;
    public Color FailColor;
    public Color SmiteColor;
    public Color WeakColor;
    public Color LinkColor;

    public Color SmiteDmgColor;
    public Color SmiteCriDmgColor;
    public Color SmiteSkillDmgColor;
    public Color SmiteSkillCriDmgColor;

    public Color WeakDmgColor;
    public Color WeakCriDmgColor;
    public Color WeakSkillDmgColor;
    public Color WeakSkillCriDmgColor;

    /// <summary>
    /// Length in seconds of each of the two phases in Update, so the text lives about twice this
    /// long. The Set* fade-ins last half of it.
    /// </summary>
    public float DestroyTime = 0.3f;

    /// <summary>
    /// Uniform scale that SetScale applies for each kind of text.
    /// </summary>
    public float DamageScale;
    public float CriticalDamageScale;
    public float DotDamageScale;
    public float DefenceScale;
    public float HealScale;
    public float MpHealScale;
    public float CoinScale;
    public float DodgeScale;
    public float SkillScale;
    public float SkillCriScale;
    public float ImmuneScale;
    public float ResistanceScale;
    public float FailScale;

    public float SmiteDmgScale;
    public float SmiteCriDmgScale;
    public float SmiteSkillDmgScale;
    public float SmiteSkillCriDmgScale;
    public float WeakDmgScale;
    public float WeakCriDmgScale;
    public float WeakSkillDmgScale;
    public float WeakSkillCriDmgScale;

    float StartTime;

    /// <summary>
    /// Anchor on the target for each kind of text; SetPosition turns it into a height on the
    /// collider.
    /// </summary>
    public PositionType DamagePosition;
    public PositionType CriticalDamagePosition;
    public PositionType DefencePosition;
    public PositionType HealPosition;
    public PositionType CoinPosition;
    public PositionType DodgePosition;
    public PositionType SkillPosition;
    public PositionType SkillCriPosition;
    public PositionType ResistancePosition;
    public PositionType FailPosition;
    public PositionType DotDamagePosition;

    public bool bHorizonDirectionUse = true;


    /// <summary>
    /// Motion for each kind of text: rise, sink, stay, or stay while playing a zoom animation.
    /// </summary>
    public DirectionType DamageDirection = DirectionType.TYPE_UP;
    public DirectionType CriticalDamageDirection = DirectionType.TYPE_UP;
    public DirectionType DefenceDirection = DirectionType.TYPE_UP;
    public DirectionType HealDirection = DirectionType.TYPE_UP;
    public DirectionType CoinDirection = DirectionType.TYPE_UP;
    public DirectionType DodgeDirection = DirectionType.TYPE_UP;
    public DirectionType SkillDirection = DirectionType.TYPE_UP;
    public DirectionType SkillCriDirection = DirectionType.TYPE_UP;
    public DirectionType ResistanceDirection = DirectionType.TYPE_UP;
    public DirectionType FailDirection = DirectionType.TYPE_UP;
    public DirectionType DotDamageDirection = DirectionType.TYPE_UP;

    /// <summary>
    /// Duration of the phase-one move, fixed at 0.3 seconds whatever DestroyTime is.
    /// </summary>
    float MoveTime = 0.3f;

    /// <summary>
    /// Horizontal direction for each kind, filled from the int argument of the damage setters.
    /// </summary>
    HorizonDrection DamageHorizonDirection;
    HorizonDrection CriticalDamageHorizonDirection;
    HorizonDrection DefenceHorizonDirection;
    HorizonDrection HealHorizonDirection;
    HorizonDrection CoinHorizonDirection;
    HorizonDrection DodgeHorizonDirection;
    HorizonDrection SkillHorizonDirection;
    HorizonDrection SkillCriHorizonDirection;
    HorizonDrection ResistanceHorizonDirection;
    HorizonDrection FailHorizonDirection;

    /// <summary>
    /// UI-space start and end of the current motion. UpdatePosition shifts both as the target
    /// moves.
    /// </summary>
    Vector3 StartPosition;
    Vector3 DestPosition;
    /// <summary>
    /// bStart is set by the Set* calls and releases Update; bEnd marks the second, fading phase.
    /// </summary>
    bool bStart;
    bool bEnd;

    /// <summary>
    /// Blanks the secondary labels so that only the calls which fill them show text, and gives
    /// LinkLabel its colour.
    /// </summary>
    void Init()
    {
        if (SmiteLabel != null)
            SmiteLabel.text = string.Empty;

        if (LinkLabel != null)
        {
            LinkLabel.text = string.Empty;
            LinkLabel.color = LinkColor;
        }
    }

    /// <summary>
    /// Must be called before any Set* method, since they and Update read playerCachedTrs and
    /// cachedTrs.
    /// </summary>
    public void SetPlayer(GameObject player)
    {
        Init();

        Player = player;
        playerCachedTrs = player.transform;
        prevPlayerUIPosition = PlayerInfoUI.WorldToUIPosition(playerCachedTrs.position, this.transform, -2.0f);
        cachedTrs = this.transform;
    }

    public void SetCoinCount(int AddCoin)
    {
        DamageLabel.color = CoinColor;
        DamageLabel.text = "gold + " + AddCoin.ToString();
        SetPosition(CoinPosition, CoinDirection, CoinHorizonDirection);
        StartTime = Time.time;
        bStart = true;
        // Fades every label from 0 to 1 over half of DestroyTime: 0.15 seconds with the default
        // 0.3.
        SetAlpha(DestroyTime / 2.0f, 0.0f, 1.0f, 0.0f);
        SetScale(this.gameObject, CoinScale, CoinDirection);
    }

    public void SetHealCount(int AddHP)
    {
        DamageLabel.color = HealColor;
        DamageLabel.text = "+" + AddHP.ToString();
        SetPosition(HealPosition, HealDirection, HealHorizonDirection);
        StartTime = Time.time;
        bStart = true;
        SetAlpha(DestroyTime / 2.0f, 0.0f, 1.0f, 0.0f);
        SetScale(this.gameObject, HealScale, HealDirection);
    }

    public void SetMpHealCount(int AddMpHP)
    {
        DamageLabel.color = MpHealColor;
        DamageLabel.text = "+" + AddMpHP.ToString();
        // MP healing reuses the heal anchor and motion and differs only in colour and scale.
        SetPosition(HealPosition, HealDirection, HealHorizonDirection);
        StartTime = Time.time;
        bStart = true;
        SetAlpha(DestroyTime / 2.0f, 0.0f, 1.0f, 0.0f);
        SetScale(this.gameObject, MpHealScale, HealDirection);
    }

    public void SetDodge()
    {
        DamageLabel.color = DodgeColor;
        DamageLabel.text = TableManager.ParseUICode("In_Game_UI_9");
        SetPosition(DodgePosition, DodgeDirection, DodgeHorizonDirection);
        StartTime = Time.time;
        bStart = true;
        SetAlpha(DestroyTime / 2.0f, 0.0f, 1.0f, 0.0f);
        SetScale(this.gameObject, DodgeScale, DodgeDirection);
    }

    public void SetResistance()
    {
        DamageLabel.color = ResistanceColor;
        DamageLabel.text = TableManager.ParseUICode("Ingame_UI_5");
        SetPosition(ResistancePosition, ResistanceDirection, ResistanceHorizonDirection);
        StartTime = Time.time;
        bStart = true;
        SetAlpha(DestroyTime / 2.0f, 0.0f, 1.0f, 0.0f);
        SetScale(this.gameObject, ResistanceScale, ResistanceDirection);
    }

    public void SetFail()
    {
        DamageLabel.color = FailColor;
        DamageLabel.text = "FAIL";
        SetPosition(FailPosition, FailDirection, FailHorizonDirection);
        StartTime = Time.time;
        bStart = true;
        SetAlpha(DestroyTime / 2.0f, 0.0f, 1.0f, 0.0f);
        SetScale(this.gameObject, FailScale, FailDirection);
    }

    public void SetImmune()
    {
        DamageLabel.color = ImmuneColor;
        DamageLabel.text = TableManager.ParseUICode("In_Game_UI_10");
        // Immune reuses the dodge anchor, motion and horizontal direction.
        SetPosition(DodgePosition, DodgeDirection, DodgeHorizonDirection);
        StartTime = Time.time;
        bStart = true;
        SetAlpha(DestroyTime / 2.0f, 0.0f, 1.0f, 0.0f);
        SetScale(this.gameObject, ImmuneScale, DodgeDirection);
    }

    /// <summary>
    /// Hit kinds for SetSmite. Each link-action value is styled like its plain one, and DOT_DAMAGE
    /// falls through to the default case.
    /// </summary>
    public enum Damage
    {
        NORMAL_DAMAGE,
        NORMAL_DAMAGE_LINK_ACTION,
        CRITICAL_DAMAGE,
        CRITICAL_DAMAGE_LINK_ACTION,
        SKILL_NORMAL_DAMAGE,
        SKILL_NORMAL_DAMAGE_LINK_ACTION,
        SKILL_CRITICAL_DAMAGE,
        SKILL_CRITICAL_DAMAGE_LINK_ACTION,
        DOT_DAMAGE,
    }

    public void SetDamageCount(int Damage, int HorizonDir = (int)HorizonDrection.TYPE_NONE, bool bLinkAction = false)
    {
        DamageLabel.color = DamageColor;
        DamageLabel.text = Damage.ToString();
        // The link caption is set only for link actions and blanked otherwise, so no earlier
        // caption stays on the label.
        LinkLabel.text = bLinkAction ? TableManager.ParseUICode("Skill_Description_Added_05") : string.Empty;
        DamageHorizonDirection = (HorizonDrection)HorizonDir;
        SetPosition(DamagePosition, DamageDirection, DamageHorizonDirection);
        StartTime = Time.time;
        bStart = true;
        SetAlpha(DestroyTime / 2.0f, 0.0f, 1.0f, 0.0f);
        SetScale(this.gameObject, DamageScale, DamageDirection);
    }

    public void SetStringLabel(string valueString)
    {
        DamageLabel.color = Color.white;
        DamageLabel.text = valueString;
        // White text at the bottom anchor, rising, at scale 0.8. Unlike the other setters it
        // starts no fade-in, so the labels keep their current alpha until phase two.
        SetPosition(PositionType.TYPE_BOTTOM, DirectionType.TYPE_UP, HorizonDrection.TYPE_NONE);
        StartTime = Time.time;
        bStart = true;
        SetScale(this.gameObject, 0.8f, DirectionType.TYPE_UP);
    }

    /// <summary>
    /// hitAttributeType 1 picks the smite style, -1 the weak style, 0 clears the caption, and any
    /// other value changes nothing. It overwrites DamageLabel.color, so it has to run after the
    /// damage setter; called before, the setter's colour would replace it.
    /// </summary>
    public void SetSmite(int hitAttributeType, Damage damageType)
    {
        if (SmiteLabel == null)
        {
            return;
        }

        if (hitAttributeType == 0)
        {
            SmiteLabel.text = string.Empty;
        }
        else if (hitAttributeType == 1)
        {
            SmiteLabel.text = TableManager.ParseUICode("In_Game_UI_6");
            SmiteLabel.color = SmiteColor;
            // Only the smite branch restarts the timer and the fade-in; the weak branch keeps the
            // timing of the earlier Set* call.
            StartTime = Time.time;
            bStart = true;
            SetAlpha(DestroyTime / 2.0f, 0.0f, 1.0f, 0.0f);

            switch(damageType)
            {
                case Damage.NORMAL_DAMAGE:
                case Damage.NORMAL_DAMAGE_LINK_ACTION:
                    // Scales the main label's own GameObject on top of the root scale the damage
                    // setter applied, so the two multiply: 1.2 on the root and 1.5 here show at
                    // 1.8.
                    SetScale(DamageLabel.gameObject, SmiteDmgScale, CriticalDamageDirection);
                    DamageLabel.color = SmiteDmgColor;
                    break;
                case Damage.CRITICAL_DAMAGE:
                case Damage.CRITICAL_DAMAGE_LINK_ACTION:
                    SetScale(DamageLabel.gameObject, SmiteCriDmgScale, CriticalDamageDirection);
                    DamageLabel.color = SmiteCriDmgColor;
                    break;
                case Damage.SKILL_NORMAL_DAMAGE:
                case Damage.SKILL_NORMAL_DAMAGE_LINK_ACTION:
                    SetScale(DamageLabel.gameObject, SmiteSkillDmgScale, CriticalDamageDirection);
                    DamageLabel.color = SmiteSkillDmgColor;
                    break;
                case Damage.SKILL_CRITICAL_DAMAGE:
                case Damage.SKILL_CRITICAL_DAMAGE_LINK_ACTION:
                    SetScale(DamageLabel.gameObject, SmiteSkillCriDmgScale, CriticalDamageDirection);
                    DamageLabel.color = SmiteSkillCriDmgColor;
                    break;
                default:
                    SetScale(DamageLabel.gameObject, SmiteDmgScale, CriticalDamageDirection);
                    DamageLabel.color = SmiteDmgColor;
                    break;
            }
        }
        else if (hitAttributeType == -1)
        {
            SmiteLabel.text = TableManager.ParseUICode("In_Game_UI_7");
            SmiteLabel.color = WeakColor;

            switch (damageType)
            {
                case Damage.NORMAL_DAMAGE:
                case Damage.NORMAL_DAMAGE_LINK_ACTION:
                    SetScale(DamageLabel.gameObject, WeakDmgScale, DamageDirection);
                    DamageLabel.color = WeakDmgColor;
                    break;
                case Damage.CRITICAL_DAMAGE:
                case Damage.CRITICAL_DAMAGE_LINK_ACTION:
                    SetScale(DamageLabel.gameObject, WeakCriDmgScale, DamageDirection);
                    DamageLabel.color = WeakCriDmgColor;
                    break;
                case Damage.SKILL_NORMAL_DAMAGE:
                case Damage.SKILL_NORMAL_DAMAGE_LINK_ACTION:
                    SetScale(DamageLabel.gameObject, WeakSkillDmgScale, DamageDirection);
                    DamageLabel.color = WeakSkillDmgColor;
                    break;
                case Damage.SKILL_CRITICAL_DAMAGE:
                case Damage.SKILL_CRITICAL_DAMAGE_LINK_ACTION:
                    SetScale(DamageLabel.gameObject, WeakSkillCriDmgScale, DamageDirection);
                    DamageLabel.color = WeakSkillCriDmgColor;
                    break;
                default:
                    SetScale(DamageLabel.gameObject, WeakDmgScale, DamageDirection);
                    DamageLabel.color = WeakDmgColor;
                    break;
            }
        }
    }

    /// <summary>
    /// Shares SetDamageCount's colour, anchor, motion and scale, and leaves LinkLabel as it is.
    /// </summary>
    public void SetDotDamageCount(int Damage, int HorizonDir = (int)HorizonDrection.TYPE_NONE)
    {
        DamageLabel.color = DamageColor;
        DamageLabel.text = Damage.ToString();
        DamageHorizonDirection = (HorizonDrection)HorizonDir;
        SetPosition(DamagePosition, DamageDirection, DamageHorizonDirection);
        StartTime = Time.time;
        bStart = true;
        SetAlpha(DestroyTime / 2.0f, 0.0f, 1.0f, 0.0f);
        SetScale(this.gameObject, DamageScale, DamageDirection);
    }

    public void SetCriticalDamageCount(int Damage, int HorizonDir = (int)HorizonDrection.TYPE_NONE, bool bLinkAction = false)
    {
        DamageLabel.color = CriticalDamageColor;
        DamageLabel.text = Damage.ToString();

        // A critical hit always shows the critical caption; a link action adds its caption on a
        // second line.
        if (bLinkAction)
        {
            LinkLabel.text = TableManager.ParseUICode("Skill_Description_Added_07") + "\n" + TableManager.ParseUICode("Skill_Description_Added_05");
        }
        else
        {
            LinkLabel.text = TableManager.ParseUICode("Skill_Description_Added_07");
        }
        CriticalDamageHorizonDirection = (HorizonDrection)HorizonDir;
        SetPosition(CriticalDamagePosition, CriticalDamageDirection, CriticalDamageHorizonDirection);
        StartTime = Time.time;
        bStart = true;
        SetAlpha(DestroyTime / 2.0f, 0.0f, 1.0f, 0.0f);
        SetScale(this.gameObject, CriticalDamageScale, CriticalDamageDirection);
    }

    public void SetSkillDamageCount(int Damage, int HorizonDir = (int)HorizonDrection.TYPE_NONE, bool bLinkAction = false)
    {
        DamageLabel.color = SkillColor;
        DamageLabel.text = Damage.ToString();
        LinkLabel.text = bLinkAction ? TableManager.ParseUICode("Skill_Description_Added_05") : string.Empty;
        SkillHorizonDirection = (HorizonDrection)HorizonDir;
        SetPosition(SkillPosition, SkillDirection, SkillHorizonDirection);
        StartTime = Time.time;
        bStart = true;
        SetAlpha(DestroyTime / 2.0f, 0.0f, 1.0f, 0.0f);
        SetScale(this.gameObject, SkillScale, SkillDirection);
    }

    public void SetSkillCriticalDamageCount(int Damage, int HorizonDir = (int)HorizonDrection.TYPE_NONE, bool bLinkAction = false)
    {
        DamageLabel.color = SkillCriColor;
        DamageLabel.text = Damage.ToString();

        if (bLinkAction)
        {
            LinkLabel.text = TableManager.ParseUICode("Skill_Description_Added_07") + "\n" + TableManager.ParseUICode("Skill_Description_Added_05");
        }
        else
        {
            LinkLabel.text = TableManager.ParseUICode("Skill_Description_Added_07");
        }

        SkillHorizonDirection = (HorizonDrection)HorizonDir;
        SetPosition(SkillCriPosition, SkillCriDirection, SkillCriHorizonDirection);
        StartTime = Time.time;
        bStart = true;
        SetAlpha(DestroyTime / 2.0f, 0.0f, 1.0f, 0.0f);
        SetScale(this.gameObject, SkillCriScale, SkillCriDirection);
    }

    public void SetDefenceCount(int Damage)
    {
        DamageLabel.color = DefenceColor;
        // Shows the defence caption with the amount in parentheses.
        DamageLabel.text = TableManager.ParseUICode("In_Game_UI_11") + "(" + Damage.ToString() + ")";
        SetPosition(DefencePosition, DefenceDirection, DefenceHorizonDirection);
        StartTime = Time.time;
        bStart = true;
        SetAlpha(DestroyTime / 2.0f, 0.0f, 1.0f, 0.0f);
        SetScale(this.gameObject, DefenceScale, DefenceDirection);
    }

    /// <summary>
    /// Picks a world point on the target, converts it to UI space at z -2, and sets the end point
    /// from the motion type. A random x offset of -0.5, 0 or 0.5 world units spreads out texts that
    /// appear together.
    /// </summary>
    void SetPosition(PositionType CurType, DirectionType CurDir, HorizonDrection CurHorizonDir)
    {
        float looktime = 2.9f;
        Vector3 worldPos = Vector3.zero;
        float[] offsetXList = new float[] { -0.5f, 0.0f, 0.5f };
        float offsetX = offsetXList[Random.Range(0, 3)];

        switch (CurType)
        {
            case PositionType.TYPE_HEAD:
                // Head sits 2.9 times the collider's half height above the pivot: a half height of
                // 1 puts it 2.9 units up.
                worldPos = playerCachedTrs.position + Variable.GetVector3(offsetX, Player.collider.bounds.extents.y * looktime, 0);
                break;
            case PositionType.TYPE_BODY:
                worldPos = playerCachedTrs.position + Variable.GetVector3(offsetX, Player.collider.bounds.extents.y / 2, 0);
                break;
            case PositionType.TYPE_BOTTOM:
                worldPos = playerCachedTrs.position + Variable.GetVector3(offsetX, 0, 0);
                break;
            case PositionType.TYPE_CHEST:
                // Chest sits at half of the half height and is pushed toward -z by 80% of the
                // collider's half depth.
                worldPos = playerCachedTrs.position + Variable.GetVector3(offsetX, Player.collider.bounds.extents.y / 2, -(Player.collider.bounds.extents.z * 0.8f));
                break;
        }

        StartPosition = PlayerInfoUI.WorldToUIPosition(worldPos, cachedTrs, -2.0f);
        switch (CurDir)
        {
            case DirectionType.TYPE_NONE:
            case DirectionType.TYPE_SCALEDOWN:
                DestPosition = StartPosition;
                break;
            case DirectionType.TYPE_UP:
                // The rising end point is the half height plus 1.2 units above the start: with a
                // half height of 1, that is 2.2 units higher.
                DestPosition = PlayerInfoUI.WorldToUIPosition(worldPos + Variable.GetVector3(0, Player.collider.bounds.extents.y + 1.2f, 0), cachedTrs, -2.0f);
                break;
            case DirectionType.TYPE_DOWN:
                DestPosition = PlayerInfoUI.WorldToUIPosition(worldPos - Variable.GetVector3(0, Player.collider.bounds.extents.y / 2, 0), cachedTrs, -2.0f);
                break;
        }
        // Caps only upward travel, at 150 UI units. A start at y 100 with an end at 400 becomes an
        // end at 250.
        if (DestPosition.y - StartPosition.y > 150)
            DestPosition.y = StartPosition.y + 150;
    }

    /// <summary>
    /// Shifts the text, StartPosition and DestPosition by the target's UI movement since the last
    /// frame, so the lerps in Update stay relative to a moving target. If the target moves 10 UI
    /// units right, all three move 10 right.
    /// </summary>
    void UpdatePosition()
    {
        // Does nothing until SetPlayer has cached both transforms.
        if (playerCachedTrs == null || cachedTrs == null)
            return;

        Vector3 currentPlayerPos = cachedTrs.position;
        Vector3 playerUIPosition = PlayerInfoUI.WorldToUIPosition(playerCachedTrs.position, cachedTrs, -2.0f);
        Vector3 distance = playerUIPosition - prevPlayerUIPosition;
        StartPosition += distance;
        DestPosition += distance;
        cachedTrs.position = currentPlayerPos;
        cachedTrs.localPosition += distance;

        prevPlayerUIPosition = playerUIPosition;
    }

    /// <summary>
    /// Sets a uniform scale on GO; only TYPE_SCALEDOWN also starts the zoom animation.
    /// </summary>
    void SetScale(GameObject GO, float fScale, DirectionType CurDir = DirectionType.TYPE_NONE)
    {
        GO.transform.localScale = Variable.GetVector3(fScale, fScale, fScale);

        if (CurDir == DirectionType.TYPE_SCALEDOWN)
        {
            UIDirectionManager.SetAnimation(GO, UIDirectionManager.ANIMAIONTYPE.ZOOM_IN_OUT_IN_OUT);
        }
    }

    /// <summary>
    /// Starts a TweenAlpha on each label that exists, all with the same duration, start, end and
    /// delay.
    /// </summary>
    void SetAlpha(float duration, float from, float to, float delay = 0.0f)
    {
        TweenAlpha tweenAlpha = TweenAlpha.Begin(DamageLabel.gameObject, duration, to);
        tweenAlpha.delay = delay;
        tweenAlpha.from = from;

        if (SmiteLabel != null)
        {
            TweenAlpha tweenSmiteAlpha = TweenAlpha.Begin(SmiteLabel.gameObject, duration, to);
            tweenSmiteAlpha.delay = delay;
            tweenSmiteAlpha.from = from;
        }

        if (LinkLabel != null)
        {
            TweenAlpha tweenLinkAlpha = TweenAlpha.Begin(LinkLabel.gameObject, duration, to);
            tweenLinkAlpha.delay = delay;
            tweenLinkAlpha.from = from;
        }
    }

    /// <summary>
    /// Nothing moves or ends until a Set* call sets bStart. Phase one lerps from StartPosition to
    /// DestPosition over MoveTime. After DestroyTime it pins both points at the current spot and
    /// enters phase two. Phase two fades every label linearly from 1 to 0 over another DestroyTime
    /// and then destroys the GameObject.
    /// </summary>
    void Update()
    {
        UpdatePosition();

        if (bEnd == false && bStart == true)
        {
            if (bStart && (Time.time - StartTime) < MoveTime)
            {
                // If DestroyTime is longer than MoveTime, the text holds at DestPosition in
                // between. If it is shorter, phase two begins before the move completes.
                cachedTrs.localPosition = Variable.GetVector3(Mathf.Lerp(StartPosition.x, DestPosition.x, (Time.time - StartTime) / MoveTime),
                    Mathf.Lerp(StartPosition.y, DestPosition.y, (Time.time - StartTime) / MoveTime), -2.0f);
            }

            if ((Time.time - StartTime) >= DestroyTime)
            {
                bEnd = true;
                // Restarting the clock and pinning both points to the current spot keeps the
                // phase-two y lerp still, apart from UpdatePosition's tracking.
                StartTime = Time.time;
                StartPosition = cachedTrs.localPosition;
                DestPosition = cachedTrs.localPosition;
            }
        }
        else if (bEnd == true && bStart == true)
        {
            if ((Time.time - StartTime) < DestroyTime)
            {
                // Linear fade: 0.15 seconds into a 0.3 second phase gives alpha 0.5.
                DamageLabel.alpha = 1.0f - ((Time.time - StartTime) / DestroyTime);
                if (SmiteLabel != null)
                {
                    SmiteLabel.alpha = 1.0f - ((Time.time - StartTime) / DestroyTime);
                }
                if (LinkLabel != null)
                {
                    LinkLabel.alpha = 1.0f - ((Time.time - StartTime) / DestroyTime);
                }
                cachedTrs.localPosition = Variable.GetVector3(cachedTrs.localPosition.x,
                    Mathf.Lerp(StartPosition.y, DestPosition.y, (Time.time - StartTime) / DestroyTime), -2.0f);
            }

            if ((Time.time - StartTime) >= DestroyTime)
            {
                Destroy(this.gameObject);
            }
        }
    }

    /// <summary>
    /// Motion after the text appears. TYPE_SCALEDOWN stays in place and plays the zoom animation
    /// from SetScale.
    /// </summary>
    public enum DirectionType
    {
        TYPE_NONE = 0,
        TYPE_UP,
        TYPE_DOWN,
        TYPE_SCALEDOWN,
    }

    /// <summary>
    /// Anchor heights that SetPosition maps onto the target's collider.
    /// </summary>
    public enum PositionType
    {
        TYPE_HEAD = 0,
        TYPE_BODY,
        TYPE_BOTTOM,
        TYPE_CHEST,
    }

    /// <summary>
    /// Horizontal direction the damage setters receive as an int and cast to this type.
    /// </summary>
    public enum HorizonDrection
    {
        TYPE_NONE = 0,
        TYPE_LEFT,
        TYPE_RIGHT
    }

    public enum NoneDamage
    {
        DEFENCE = 0,
        HEAL,
        MP,
        DODGE,
        IMMUNE,
        RESISTANCE,
        FAIL,
    }
}
