using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Sits on a character: finds its effect locators by name, places effects on them, and lists the
/// effect assets its animations spawn (ltReserveSources, by index).
/// </summary>
public class EFXLocaleChunk : MonoBehaviour
{
	[Serializable]
	public class ReserveSource
	{
		public string strAssetPath;
	}

	public List<ReserveSource> ltReserveSources = new List<ReserveSource>();

	public ReserveSource GetReserveSource(int iIndex)
	{
		if (iIndex < 0 || iIndex >= ltReserveSources.Count)
			return null;

		return ltReserveSources[iIndex];
	}

	public EFXLocator FindLocator(string strLocatorName)
	{
		if (string.IsNullOrEmpty(strLocatorName) || strLocatorName == EFXAttachment.strEmptyName)
			return null;

		foreach (EFXLocator kLocator in GetComponentsInChildren<EFXLocator>(true))
		{
			if (kLocator.gameObject.name == strLocatorName)
				return kLocator;
		}

		return null;
	}

	/// <summary>
	/// Puts the effect on the locator its EFXAttachment names, as a child when bAttach is set.
	/// </summary>
	public virtual void AttachToOwner(GameObject kGameObject)
	{
		EFXAttachment kEFXAttachment = kGameObject.GetComponent<EFXAttachment>();
		if (kEFXAttachment == null)
			return;

		EFXLocator kEFXLocator = FindLocator(kEFXAttachment.strSpotName);
		if (kEFXLocator == null)
			return;

		if (kEFXAttachment.bAttach)
			kGameObject.transform.parent = kEFXLocator.transform;

		kGameObject.transform.position = kEFXLocator.transform.position + kEFXLocator.transform.rotation * kEFXAttachment.vDeltaPosition;
		kGameObject.transform.rotation = kEFXLocator.transform.rotation * Quaternion.Euler(kEFXAttachment.vDeltaRotation);

		if (kEFXAttachment.bFaceToView)
			kGameObject.transform.position = CalcStepSideView(transform, kGameObject.transform.position);
	}

	/// <summary>
	/// Steps the position toward the viewing camera by the owner's collider radius, so the effect
	/// shows in front of the character.
	/// </summary>
	public Vector3 CalcStepSideView(Transform kOwner, Vector3 vPosition)
	{
		CapsuleCollider kCollider = kOwner.GetComponent<CapsuleCollider>();
		if (Camera.main == null || kCollider == null)
			return vPosition;

		Vector3 vToView = Camera.main.transform.position - kOwner.position;
		vToView.y = 0.0f;

		return vPosition + vToView.normalized * kCollider.radius;
	}
}
