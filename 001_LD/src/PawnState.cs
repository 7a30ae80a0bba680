/// <summary>
/// Base for pawn states. It holds the owning pawn, exposes that pawn's controller, and forwards
/// animation events to the controller when one exists. OnDestroy drops the pawn reference, and the
/// other hooks are empty. kPawn must be set before OnAnimationEvent runs, because the controller is
/// read through it.
/// </summary>
public class PawnState
{
    public PawnState()
    {

    }

    public Pawn kPawn = null;
    public Controller kController
    {
        get
        {
            return kPawn.kController;
        }
    }

    public virtual void OnInitialize()
    {

    }

    public virtual void OnAnimationEvent(string strEventName)
    {
        if (kController != null) {
            kController.OnAnimationEvent(strEventName);
        }
    }

    public virtual void OnEnterState()
    {

    }

    public virtual void OnLeaveState()
    {

    }

    public virtual void OnUpdateState()
    {

    }

    public virtual void OnDestroy() {
        kPawn = null;
    }
}
