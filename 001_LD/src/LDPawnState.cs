/// <summary>
/// Replaces the base hooks with empty bodies, except OnAnimationEvent, which still forwards to the
/// pawn's controller through the base.
/// </summary>
public class LDPawnState : PawnState {
    public override void OnInitialize() {
        
    }

    public override void OnAnimationEvent(string strEventName) {
        base.OnAnimationEvent(strEventName);
    }

    public override void OnEnterState() {
        
    }

    public override void OnLeaveState() {
        
    }

    public override void OnUpdateState() {
        
    }
}
