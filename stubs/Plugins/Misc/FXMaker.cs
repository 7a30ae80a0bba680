// Stands in for FXMaker's effect scripts (outside code): NcAutoDestruct destroys its object once its life time
// and smooth-destroy time have passed; NcEffectAniBehaviour restarts its effect time on ResetAnimation.
using UnityEngine;

public class NcEffectAniBehaviour : MonoBehaviour
{
	protected float m_fStartTime;

	protected virtual void Start()
	{
		m_fStartTime = Time.time;
	}

	public virtual void ResetAnimation()
	{
		m_fStartTime = Time.time;
		enabled = true;
	}
}

public class NcAutoDestruct : NcEffectAniBehaviour
{
	public float m_fLifeTime = 2f;
	public float m_fSmoothDestroyTime = 0f;

	void Update()
	{
		if (Time.time - m_fStartTime >= m_fLifeTime + m_fSmoothDestroyTime) Destroy(gameObject);
	}
}
