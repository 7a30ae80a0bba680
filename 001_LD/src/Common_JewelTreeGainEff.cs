/*
 * Flies an effect from one local position to another along a sideways arc, timed by unscaled real
 * time, so it keeps moving when Time.timeScale is zero. StartAni sets the path and the time base,
 * and Update then places the object each frame until the duration has passed.
 */
using UnityEngine;

/// <summary>
/// Jewel Tree Gain Point Effect 시작 지점에서 끝 지점으로 이동 
/// </summary>
public class Common_JewelTreeGainEff : MonoBehaviour
{
    struct STATE
    {
        public const int NONE = 0;
        public const int START = 1;
    }

    int state = STATE.NONE;
    Vector3 StartPos = Vector3.zero;
    Vector3 EndPos = Vector3.zero;
    float LerpHeight = 0;
    float startTime = 0;
    float Duration = 1f;

    public void StartAni(Vector3 startPos, Vector3 endPos, float duration, float lerpHeight)
    {
        state = STATE.START;

        StartPos = startPos;
        transform.localPosition = StartPos;
        EndPos = endPos;
        Duration = duration;
        LerpHeight = lerpHeight;

        startTime = Time.realtimeSinceStartup;

        // Arc height scales with path length: the Lerp factor clamps to 0.2 at 450 units or less
        // and to 1.2 at 1300 or more, so an 875-unit path uses 0.7 of lerpHeight.
        LerpHeight = LerpHeight * Mathf.Lerp(0.2f, 1.2f, ((StartPos - EndPos).magnitude - 450f) / 850f);
    }

    void Update()
    {
        if (state == STATE.NONE)
            return;

        float duration = Time.realtimeSinceStartup - startTime;
        float t = duration / Duration;

        // After the duration the position stops updating, leaving the object at the last point
        // drawn, and state stays START.
        if (t < 1f)
        {
            // Move Ani
            transform.localPosition = GetPos(t);
        }
    }

    /// <summary>
    /// Bows the straight path sideways by the sine of 0 to 180 degrees, which is zero at both ends
    /// and reaches the full LerpHeight at t 0.5. If back is (0,0,-1), a path along +X gets the
    /// offset axis (0,-1,0).
    /// </summary>
    Vector3 GetPos(float t)
    {
        Vector3 delta = (EndPos - StartPos).normalized;
        Vector3 back = Variable.GetVector3(0f, 0f, -1f);
        Vector3 cross = Vector3.Cross(back, delta);
        float angle = Mathf.Lerp(0f, 180f, t);
        float amount = Mathf.Sin(angle * Mathf.Deg2Rad);
        float yPos = amount * LerpHeight;
        Vector3 outVec = Vector3.Lerp(StartPos, EndPos, t) + (cross.normalized * yPos);

        return outVec;
    }
}
