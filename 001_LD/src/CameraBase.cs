using UnityEngine;

/// <summary>
/// One camera mode, a component on the camera the CameraController enables while it is the
/// current mode. It eases the field of view and adds the shake on top of the mode's placement.
/// </summary>
public class CameraBase : MonoBehaviour
{
	public enum CameraShakeType
	{
		DURATION,
	}

	public Transform ViewTarget;
	public Vector3 ViewTargetPosOffset = Vector3.zero;
	public float CameraPosSpeed = 2.0f;
	public float CameraRotSpeed = 4.0f;
	public float Distance = 10.0f;

	protected float fTargetFOV = -1.0f;
	protected float fFOVSpeed = 0.0f;

	protected float fShakePower = 0.0f;
	protected float fShakeDuration = 0.0f;
	protected float fRemainShakeTime = 0.0f;
	protected bool bShakeAttenuation = false;
	protected Vector3 vShakeOffset = Vector3.zero;

	protected virtual void Awake()
	{
	}

	protected virtual void LateUpdate()
	{
		if (camera != null && fTargetFOV > 0.0f)
			camera.fieldOfView = Mathf.Lerp(camera.fieldOfView, fTargetFOV, Mathf.Clamp01(fFOVSpeed * Time.deltaTime));

		// The last frame's shake is taken off before a new one is put on.
		transform.position -= vShakeOffset;
		vShakeOffset = Vector3.zero;

		if (fRemainShakeTime > 0.0f)
		{
			fRemainShakeTime -= Time.deltaTime;

			float fPower = bShakeAttenuation && fShakeDuration > 0.0f ? fShakePower * Mathf.Clamp01(fRemainShakeTime / fShakeDuration) : fShakePower;
			vShakeOffset = Random.insideUnitSphere * fPower;
			transform.position += vShakeOffset;
		}
	}

	public virtual void OnDestroy()
	{
	}

	public virtual void SetFOV(float fFOV, float fSpeed)
	{
		fTargetFOV = fFOV;
		fFOVSpeed = fSpeed;
	}

	/// <summary>
	/// Shakes by up to fPower for fDuration seconds; bAttenuation lets it die down over that time.
	/// </summary>
	public virtual void ActiveShake(CameraShakeType enShakeType, float fPower, float fDuration, bool bAttenuation = false)
	{
		fShakePower = fPower;
		fShakeDuration = fDuration;
		fRemainShakeTime = fDuration;
		bShakeAttenuation = bAttenuation;
	}

	public virtual void DeActiveShake()
	{
		fRemainShakeTime = 0.0f;
		transform.position -= vShakeOffset;
		vShakeOffset = Vector3.zero;
	}

	/// <summary>
	/// Vector3.Lerp with the factor kept within 0 to 1.
	/// </summary>
	public static Vector3 Vector3Lerp(Vector3 vFrom, Vector3 vTo, float fFactor)
	{
		return Vector3.Lerp(vFrom, vTo, Mathf.Clamp01(fFactor));
	}

	protected Vector3 GetViewTargetPosition()
	{
		return ViewTarget.position + transform.TransformDirection(ViewTargetPosOffset);
	}
}
