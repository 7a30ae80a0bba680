/// <summary>
/// One effect held in an AffectorSet. It runs OnWhileAffector every frame, OnIntervalAffector
/// every fIntervalTime seconds (when above 0), and leaves its set once fRemainTime runs out
/// (-1 keeps it until removed).
/// </summary>
public class Affector
{
	public AffectorSet kAffectorSet;

	public float fRemainTime = -1.0f;
	public float fIntervalTime = 0.0f;
	public float fRemainIntervalTime = 0.0f;

	public virtual void OnPostInitialize() { }
	public virtual bool AllowOverlap() { return true; }
	public virtual void OnWasOverlaped(Affector kOverlapedAffector) { }
	public virtual void OnEnterAffector() { }
	public virtual void OnWhileAffector() { }
	public virtual void OnIntervalAffector() { }
	public virtual void OnFinishAffector() { }

	public virtual void OnUpdateAffector(float fDeltaTime)
	{
		OnWhileAffector();

		if (fIntervalTime > 0.0f && IsAttached())
		{
			fRemainIntervalTime -= fDeltaTime;
			if (fRemainIntervalTime <= 0.0f)
			{
				fRemainIntervalTime += fIntervalTime;
				OnIntervalAffector();
			}
		}

		if (fRemainTime >= 0.0f && IsAttached())
		{
			fRemainTime -= fDeltaTime;
			if (fRemainTime <= 0.0f)
				kAffectorSet.RemoveAffector(this);
		}
	}

	protected bool IsAttached()
	{
		return kAffectorSet != null && kAffectorSet.ltAffectors.Contains(this);
	}
}
