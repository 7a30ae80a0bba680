/*
 * Rescales every particle system under this object so effects keep their proportions with the
 * transform they sit in. Awake snapshots each child ParticleSystem's start size, speed, rotation,
 * gravity and local scale into ltScaleDescs, matched later purely by array index. SetScaleFactor
 * resets this object's local transform and multiplies those snapshots by one factor, so repeated
 * calls do not compound for snapshotted systems. The factor is fScale when bCustomScale is set,
 * otherwise the averaged lossy scale. Start applies it once, Update reapplies it whenever the
 * lossy scale changes while bAdjustAtFrame is set, and Reset restores the snapshots.
 */
using UnityEngine;
using System.Collections.Generic;

public class EFXScaler : MonoBehaviour
{
	public class ScaleDesc
	{
		public float fStartSize;
		public float fStartSpeed;
		public float fStartRotation;
		public float fGravityModifier;
		public Vector3 vLocalScale;
		
		public ScaleDesc(float _fStartSize, float _fStartSpeed, float _fStartRotation, float _fGravityModifier, Vector3 _vLocalScale)
		{
			fStartSize = _fStartSize;
			fStartSpeed = _fStartSpeed;
			fStartRotation = _fStartRotation;
			fGravityModifier = _fGravityModifier;
			vLocalScale = _vLocalScale;	
		}
	}

	public bool bCustomScale = false;
	public bool bAdjustAtFrame = true;
	public float fScale = 1.0f;
	/// <summary>
	/// One entry per ParticleSystem, inactive ones included, in the order GetComponentsInChildren
	/// returned them in Awake. Reset and AdjustParticleScale pair entries with particles by that
	/// index, so adding or reordering children later shifts the pairing.
	/// </summary>
	private List<ScaleDesc> ltScaleDescs = new List<ScaleDesc>();
	/// <summary>
	/// Starts at one, so the first Update that sees a non-unit lossy scale triggers a rescale.
	/// </summary>
	Vector3 LastLossyScale = Vector3.one;
	private Vector3 vLocalScale = Vector3.one;


	public void Awake()
	{
		vLocalScale = transform.localScale;
		ParticleSystem[] particles = GetComponentsInChildren<ParticleSystem>(true);
		foreach (ParticleSystem particle in particles)
		{
			ltScaleDescs.Add(new ScaleDesc(particle.startSize, particle.startSpeed, particle.startRotation, particle.gravityModifier, particle.transform.localScale));
		}
	}

	public void Start()
	{
		// Without a parent nothing is scaled here, and the AdjustLocalScale overload called below
		// would skip as well.
		if(transform.parent != null)
		{
			LastLossyScale = transform.lossyScale;
			SetScaleFactor(bCustomScale ? fScale : GetNormalizeScale(LastLossyScale), Vector3.zero);
		}
	}

	public void Reset()
	{
		transform.localScale = vLocalScale;
		ParticleSystem[] particles = GetComponentsInChildren<ParticleSystem>(true);
		if (particles == null) return;
		for (int i = 0; i < particles.Length; i++)	
		{
			ParticleSystem particle = particles[i];
			// Particles beyond the snapshot count are left as they are.
			if(particle == null || ltScaleDescs.Count <= i) continue;

			ScaleDesc desc = ltScaleDescs.Count > i ? ltScaleDescs[i] : null;
			if (desc != null)
			{
				particle.startSize = desc.fStartSize;
				particle.startSpeed = desc.fStartSpeed;
				particle.startRotation = desc.fStartRotation;
				particle.gravityModifier = desc.fGravityModifier;
				particle.transform.localScale = desc.vLocalScale;
			}
		}

	}

	public void AdjustLocalScale(Vector3 vDeltaPosition)
	{
		if(transform.parent != null)
		{
			// Local scale is forced to one so the parent's scale carries through and the particle
			// values alone carry the factor; position becomes just the given offset.
			transform.localScale = Vector3.one;
			transform.localPosition = Vector3.zero + vDeltaPosition;
		}
	}

	

	public static float GetNormalizeScale(Vector3 vScale)
	{
		// Plain average of the three axes, e.g. (2, 2, 5) gives 3.
		return (vScale.x + vScale.y + vScale.z) / 3.0f;
	}

	public void SetScaleFactor(float fNewScale, Vector3 vDeltaPosition)
	{
		AdjustLocalScale(vDeltaPosition);
		AdjustParticleScale(fNewScale);
	}

	public void SetScale(Vector3 vDeltaPosition)
	{
		if(transform.parent != null)
		{
			SetScaleFactor(bCustomScale ? fScale : GetNormalizeScale(transform.parent.transform.lossyScale), vDeltaPosition);
		}
	}

	public void SetScale(Transform T, Vector3 vDeltaPosition)
	{
		SetScaleFactor(bCustomScale ? fScale : GetNormalizeScale(T.lossyScale), T, vDeltaPosition);
	}

	public void SetScaleFactor(float fNewScale, Transform T, Vector3 vDeltaPosition)
	{
		AdjustLocalScale(fNewScale, T, vDeltaPosition);
		AdjustParticleScale(fNewScale);
	}

	public void AdjustLocalScale(float fNewScale, Transform T, Vector3 vDeltaPosition)
	{
		// Unlike the parameterless-transform overload, this multiplies the current scale and
		// offset, so two calls with factor 2 leave the scale at 4 times; T is not read.
		transform.localScale = transform.localScale * fNewScale;
		transform.localPosition = transform.localPosition + vDeltaPosition * fNewScale;
	}



	public void AdjustParticleScale(float fApplyScale)
	{
		ParticleSystem[] particles = GetComponentsInChildren<ParticleSystem>(true);
		if (particles == null) return;
		for (int i = 0; i < particles.Length; i++)	
		{
			ParticleSystem particle = particles[i];
			if(particle == null) continue;

			// Snapshotted systems scale from their Awake values, so a startSize of 0.5 with factor
			// 2 becomes 1.0 however often this runs. Systems without a snapshot scale from their
			// current values and compound on each call.
			ScaleDesc desc = ltScaleDescs.Count > i ? ltScaleDescs[i] : null;
			particle.startSize = ((desc != null) ? ltScaleDescs[i].fStartSize : particle.startSize) * fApplyScale;
			particle.startSpeed = ((desc != null) ? ltScaleDescs[i].fStartSpeed : particle.startSpeed) * fApplyScale ;
			particle.startRotation = ((desc != null) ? ltScaleDescs[i].fStartRotation : particle.startRotation) * fApplyScale;
			particle.gravityModifier = ((desc != null) ? ltScaleDescs[i].fGravityModifier : particle.gravityModifier) * fApplyScale;
			// The root's own transform is left to AdjustLocalScale; children without a snapshot
			// get local scale one.
			if (particle.transform != transform)
				particle.transform.localScale = (desc != null) ?ltScaleDescs[i].vLocalScale * fApplyScale : Vector3.one;
		}

	}
	void Update()
	{
		if(bAdjustAtFrame && LastLossyScale != transform.lossyScale)
		{
			// The new lossy scale is stored before rescaling so an unchanged scale does not
			// trigger work every frame.
			LastLossyScale = transform.lossyScale;
			SetScaleFactor(bCustomScale ? fScale : GetNormalizeScale(LastLossyScale), Vector3.zero);
		}
	}
}
