using UnityEngine;

/// <summary>
/// A flying shot: moves along GetDirection at fVelocity every frame, hits through a trigger
/// collider, and terminates once fLifeTime seconds have passed without an end of its own.
/// </summary>
public class Projectile : MonoBehaviour
{
	public float fVelocity = 10.0f;
	public float fCollisionRadius = 0.5f;
	public float fLifeTime = 5.0f;

	protected Transform CachedTrans;
	protected float fElapsedTime = 0.0f;

	public virtual void Start()
	{
		OnInitialize();
		AttachCollision(fCollisionRadius);
	}

	public virtual void Update()
	{
		OnUpdate(Time.deltaTime);

		fElapsedTime += Time.deltaTime;
		if (fLifeTime > 0.0f && fElapsedTime >= fLifeTime)
			OnTerminate();
	}

	public virtual void OnInitialize()
	{
		CachedTrans = transform;
		fElapsedTime = 0.0f;
	}

	public virtual Vector3 GetDirection()
	{
		return transform.forward;
	}

	public virtual void OnUpdate(float fDeltaTime)
	{
		if (CachedTrans == null)
			CachedTrans = transform;

		CachedTrans.position += GetDirection() * fVelocity * fDeltaTime;
	}

	public virtual void AttachCollision(float fRadius)
	{
		if (GetComponent<Collider>() != null)
			return;

		SphereCollider kSphereCollider = gameObject.AddComponent<SphereCollider>();
		if (kSphereCollider != null)
		{
			kSphereCollider.radius = fRadius;
			kSphereCollider.isTrigger = true;
		}
	}

	public virtual void OnTriggerEnter(Collider kInstigatedBy)
	{
	}

	public virtual void OnHitTargets(GameObject[] arrSubjects)
	{
	}

	public virtual void OnTerminate()
	{
		Destroy(gameObject);
	}

	/// <summary>
	/// Bounds around the given positions; empty at this shot's position when none are given.
	/// </summary>
	public Bounds TransformListToBounds(Transform[] arrTransforms)
	{
		if (arrTransforms == null || arrTransforms.Length <= 0)
			return new Bounds(transform.position, Vector3.zero);

		Bounds kBounds = new Bounds(arrTransforms[0].position, Vector3.zero);
		for (int i = 1; i < arrTransforms.Length; ++i)
			kBounds.Encapsulate(arrTransforms[i].position);

		return kBounds;
	}
}
