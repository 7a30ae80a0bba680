using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Keeps the camera modes (CameraBase components on this object) and switches between them by
/// class name; only the current mode is enabled.
/// </summary>
public class CameraController : MonoBehaviour
{
	public CameraBase m_CameraBase;
	public Transform Target;

	protected Dictionary<string, CameraBase> dicCameraBases = new Dictionary<string, CameraBase>();

	protected virtual void Start()
	{
		if (dicCameraBases.Count <= 0)
			InitCamerBases();
	}

	public virtual void InitCamerBases()
	{
	}

	public T AddCameraBase<T>() where T : CameraBase
	{
		string strName = typeof(T).ToString();
		CameraBase kCameraBase;
		if (!dicCameraBases.TryGetValue(strName, out kCameraBase))
		{
			kCameraBase = gameObject.AddComponent<T>();
			kCameraBase.enabled = false;
			dicCameraBases.Add(strName, kCameraBase);
		}

		return kCameraBase as T;
	}

	/// <summary>
	/// Turns on the named mode, looking at Target; unknown names leave the current mode.
	/// </summary>
	public virtual void ChangeState(string strCameraClassName)
	{
		if (dicCameraBases.Count <= 0)
			InitCamerBases();

		CameraBase kCameraBase;
		if (string.IsNullOrEmpty(strCameraClassName) || !dicCameraBases.TryGetValue(strCameraClassName, out kCameraBase))
			return;

		if (m_CameraBase != null && m_CameraBase != kCameraBase)
		{
			m_CameraBase.DeActiveShake();
			m_CameraBase.enabled = false;
		}

		m_CameraBase = kCameraBase;
		m_CameraBase.ViewTarget = Target;
		m_CameraBase.enabled = true;
	}

	public virtual void ChangeTarget(Transform kTarget)
	{
		Target = kTarget;
		if (m_CameraBase != null)
			m_CameraBase.ViewTarget = kTarget;
	}
}
