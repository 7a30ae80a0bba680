using UnityEngine;

/// <summary>
/// Pairs a panel id with the argument it is opened with.
/// </summary>
public class PANEL_INFO
{
    public UI_PANEL panel;
    public object data;
}

/// <summary>
/// 지연복귀, 대기열로 보낸 패널에 대한 정보 표시
/// </summary>
public class ReservedDelayPanel
{
    /// <summary>
    /// 지연복귀, 대기열로 보낸 패널정보
    /// </summary>
    public UI_PANEL enPanel;

    /// <summary>
    /// 지연복귀, 대기열로 보낸 패널의 대한 Argument
    /// </summary>
    public object kArgument;

    /// <summary>
    /// 지연복귀, 대기열로 보낸 패널의 지연 대기 시간
    /// </summary>
    public float fShowDelay;

    /// <summary>
    /// 지연복귀, 대기열로 보낸 패널의 결과 함수
    /// </summary>
    public UIManager.delegate_DelayedShowPanel kResultCallback;

    /// <summary>
    /// 지연복귀, 대기열로 보낸 패널의 경과 타이머
    /// </summary>
    public float fAccumTime;

    /// <summary>
    /// fAccumTime is not set here and starts at zero.
    /// </summary>
    public ReservedDelayPanel(UI_PANEL _enPanel, object _kArgument, float _fShowDelay, UIManager.delegate_DelayedShowPanel _kResultCallback)
    {
        enPanel = _enPanel;
        kArgument = _kArgument;
        fShowDelay = _fShowDelay;
        kResultCallback = _kResultCallback;
    }

    /// <summary>
    /// Drops only the callback so it cannot fire later; panel, argument and timers keep their
    /// values.
    /// </summary>
    public void Clear()
    {
        kResultCallback = null;
    }
}
