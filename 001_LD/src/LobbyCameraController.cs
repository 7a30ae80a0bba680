/*
 * Eases a lobby camera from its current pose to one stored in a LobbyCameraInfo. A Set… call
 * snapshots position, rotation, field of view and vignette power and starts the clock; Update
 * blends toward the target values each frame until AnimationTime passes, then snaps to them and
 * calls the end callback once. When a target transform is given, a LookAtTarget component handles
 * rotation instead of the blend. LobbyCameraInfo captures a pose from its own camera in Awake and
 * can push it onto another camera.
 */
using UnityEngine;

public class LobbyCameraController : MonoBehaviour {
	private Vector3 OldPosition;
	private Vector3 OldRotation;
	private float OldFOV;

	private float OldVignette;
	
	private LobbyCameraInfo	NewCameraInfo;
	public float AnimationTime = 1f;

	private float StartTime;
	private bool bAnimation;

	private Transform TargetTrans = null;
	private bool bRotation = true;

	private System.Action EndAction = null;

	/// <summary>
	/// The camera must carry Camera and IPS_Vignette components. Any LookAtTarget is disabled first
	/// and re-enabled only when kTargetTrans is given, in which case the eased rotation is skipped.
	/// </summary>
	public void SetChangeCameraInfo(LobbyCameraInfo NewInfo, float fAnimationTime = 1f, Transform kTargetTrans = null, System.Action kEndAction = null)
	{
		if (this.GetComponent<LookAtTarget>() != null)
		{
			this.GetComponent<LookAtTarget>().enabled = false;
		}

		EndAction = kEndAction;

		NewCameraInfo = NewInfo;
		TargetTrans = kTargetTrans;

		OldVignette = this.GetComponent<IPS_Vignette>().fVignettePower;
		OldPosition = this.transform.position;
		OldRotation = this.transform.eulerAngles;
		bRotation = true;
		OldFOV = this.GetComponent<Camera>().fieldOfView;
		bAnimation = true;
		AnimationTime = fAnimationTime;
		StartTime = Time.time;
		if (TargetTrans != null)
		{
			bRotation = false;
			if (this.GetComponent<LookAtTarget>() != null )
			{
				this.GetComponent<LookAtTarget>().enabled = true;
			} else {
				this.gameObject.AddComponent<LookAtTarget>();
			}

			//타겟을 봐라보는 카메라 캐릭터 중심점이 잘 안맞을 것 같아서 살짝 보정
			this.GetComponent<LookAtTarget>().target = TargetTrans;
			this.GetComponent<LookAtTarget>().speed = 8f;
			this.GetComponent<LookAtTarget>().vOffset = Variable.GetVector3(-0.3f, -0.2f, 0f);
		}
	}

	/// <summary>
	/// Same steps as SetChangeCameraInfo except the look-at offset uses -0.7 on x instead of -0.3.
	/// </summary>
	public void SetChangeCharGetDirCameraInfo(LobbyCameraInfo NewInfo, float fAnimationTime = 1f, Transform kTargetTrans = null, System.Action kEndAction = null)
	{
		if (this.GetComponent<LookAtTarget>() != null)
		{
			this.GetComponent<LookAtTarget>().enabled = false;
		}

		EndAction = kEndAction;

		NewCameraInfo = NewInfo;
		TargetTrans = kTargetTrans;

		OldVignette = this.GetComponent<IPS_Vignette>().fVignettePower;
		OldPosition = this.transform.position;
		OldRotation = this.transform.eulerAngles;
		bRotation = true;
		OldFOV = this.GetComponent<Camera>().fieldOfView;
		bAnimation = true;
		AnimationTime = fAnimationTime;
		StartTime = Time.time;
		if (TargetTrans != null)
		{
			bRotation = false;
			if (this.GetComponent<LookAtTarget>() != null )
			{
				this.GetComponent<LookAtTarget>().enabled = true;
			} else {
				this.gameObject.AddComponent<LookAtTarget>();
			}

			//타겟을 봐라보는 카메라 캐릭터 중심점이 잘 안맞을 것 같아서 살짝 보정
			this.GetComponent<LookAtTarget>().target = TargetTrans;
			this.GetComponent<LookAtTarget>().speed = 8f;
			this.GetComponent<LookAtTarget>().vOffset = Variable.GetVector3(-0.7f, -0.2f, 0f);
		}
	}

	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		if (!bAnimation)
		{
			return;
		}

		// An AnimationTime of 0 or less skips this branch, so the camera snaps to the target on
		// the next frame without dividing by zero.
		if (Time.time - StartTime < AnimationTime)
		{
			float fT = (Time.time - StartTime) / AnimationTime;

			// Ease-out curve fT = 1 - (1 - sin(πt/2))²; e.g. at t = 0.5, sin gives 0.707, 1 -
			// 0.707 = 0.293, squared 0.086, so fT ≈ 0.914 and most of the move happens early.
			fT = Mathf.Sin(Mathf.PI * 0.5f * fT);
			fT = 1f - fT;
			fT = 1f - fT * fT;

			// Vector3.Slerp blends positions as vectors from the world origin, so the path arcs
			// around the origin rather than following a straight line.
			this.transform.position = Vector3.Slerp(OldPosition, NewCameraInfo.vPosition, fT);

			if (bRotation)
			{
				this.transform.rotation = Quaternion.Slerp(Quaternion.Euler(OldRotation), Quaternion.Euler(NewCameraInfo.vRotation), fT);
			}

			this.GetComponent<Camera>().fieldOfView = Mathf.Lerp(OldFOV, NewCameraInfo.FOV_Value, fT);
			this.GetComponent<IPS_Vignette>().fVignettePower = Mathf.Lerp(OldVignette, NewCameraInfo.Vignette_Value, fT);
		}
		else
		{
			// The last frame writes the exact target values, so the pose ends precisely on
			// NewCameraInfo whatever the easing reached.
			this.transform.position = NewCameraInfo.vPosition;

			if (bRotation)
			{
				this.transform.rotation = Quaternion.Euler(NewCameraInfo.vRotation);
			}

			this.GetComponent<Camera>().fieldOfView = NewCameraInfo.FOV_Value;
			this.GetComponent<IPS_Vignette>().fVignettePower = NewCameraInfo.Vignette_Value;

			bAnimation = false;
			if (this.GetComponent<LookAtTarget>() != null)
			{
				//이건 카메라가 어느정도 타겟에게 다가가야 하는지 타겟까지 얼마나 빨리 다가갈건지 설정해주는 속도
				this.GetComponent<LookAtTarget>().speed = 2f;
			}

			//애니메이션 끝난 시점에 알려주고 싶어서 EndAction을 추가함.
			if (EndAction != null)
			{
				EndAction();
			}
		}
	}
}
//카메라에 사용될 변수들
public class LobbyCameraInfo	: MonoBehaviour {
	public Vector3	vPosition;
	public Vector3	vRotation;
	public float	FOV_Value;

	public float	Vignette_Value;

	public bool bDestroyComponent;
	/// <summary>
	/// Captures this object's world position, Euler angles, field of view and vignette power, and
	/// requires Camera and IPS_Vignette on the same object. With bDestroyComponent both components
	/// are destroyed afterward, leaving only the stored values.
	/// </summary>
	void Awake()
	{
		Camera cam = this.GetComponent<Camera>();
		FOV_Value = cam.fieldOfView;
		vPosition = transform.position;
		vRotation = transform.eulerAngles;

		IPS_Vignette Vig = this.GetComponent<IPS_Vignette>();
		Vignette_Value = Vig.fVignettePower;

		if (bDestroyComponent)
		{
			Object.Destroy(cam);
			Object.Destroy(Vig);
		}
	}

	/// <summary>
	/// Writes the captured world values as cam's local position and rotation, so they match world
	/// placement only when cam has no parent or an identity parent transform; vignette is set only
	/// when the component is present.
	/// </summary>
	public void ChangeValue(Camera cam)
	{
		cam.transform.localPosition = vPosition;
		cam.transform.localEulerAngles = vRotation;

		cam.fieldOfView = FOV_Value;

		if (cam.GetComponent<IPS_Vignette>() != null)
		{
			cam.GetComponent<IPS_Vignette>().fVignettePower = Vignette_Value;
		}
	}
}
