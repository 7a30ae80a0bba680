/*
 * Follows one left-button gesture at a time: a press raycasts from GameCamera and records the hit
 * object, each later frame updates a shared touch record, and the release ends the gesture.
 */
using UnityEngine;

/// <summary>
/// Pointer input on the 3D scene: casts a ray from GameCamera and passes press, drag, release and
/// click to the IInputObject components of the collider hit at the press. Pointers over the UI are
/// left to NGUI.
/// </summary>
public class InputManager : MonoBehaviour
{
	public Camera	GameCamera		= null;
	/// <summary>
	/// Screen pixels from the press point before movement counts as a drag; at 10, a press that
	/// wanders 6 pixels and is released still sends a click.
	/// </summary>
	public float	fClickDistance	= 10.0f;

	private GameObject				kPressedObj		= null;
	private UICamera.MouseOrTouch	kTouch			= null;
	private Vector2					vPressPos		= Vector2.zero;
	private bool					bDragged		= false;

	void Update()
	{
		if (GameCamera == null)
			return;

		Vector2 vMousePos = Input.mousePosition;

		if (Input.GetMouseButtonDown(0))
		{
			// A press over the UI returns before any gesture state is set.
			if (UICamera.isOverUI)
				return;

			kTouch = new UICamera.MouseOrTouch();
			kTouch.pos = vMousePos;
			kTouch.delta = Vector2.zero;
			vPressPos = vMousePos;
			bDragged = false;

			RaycastHit kHit;
			Ray kRay = GameCamera.ScreenPointToRay(vMousePos);
			// A miss leaves kPressedObj null, so this press sends nothing and later frames return
			// early until the next press.
			kPressedObj = Physics.Raycast(kRay, out kHit) ? kHit.collider.gameObject : null;
			Send(POINTER_INFO.INPUT_EVENT.PRESS, kRay, kHit);
			return;
		}

		if (kPressedObj == null || kTouch == null)
			return;

		Ray kCurRay = GameCamera.ScreenPointToRay(vMousePos);
		kTouch.delta = vMousePos - kTouch.pos;
		kTouch.pos = vMousePos;

		if (Input.GetMouseButton(0))
		{
			// Once dragged, any movement sends a drag, even after the pointer comes back inside
			// the distance.
			if (kTouch.delta.sqrMagnitude > 0.0f && (bDragged || (vMousePos - vPressPos).magnitude >= fClickDistance))
			{
				bDragged = true;
				Send(POINTER_INFO.INPUT_EVENT.DRAG, kCurRay, new RaycastHit());
			}
		}
		else
		{
			// Release goes to the pressed object wherever the pointer is now, with an empty hit
			// record.
			Send(POINTER_INFO.INPUT_EVENT.RELEASE, kCurRay, new RaycastHit());
			if (bDragged == false)
				Send(POINTER_INFO.INPUT_EVENT.CLICK, kCurRay, new RaycastHit());

			kPressedObj = null;
			kTouch = null;
		}
	}

	private void Send(POINTER_INFO.INPUT_EVENT enEvent, Ray kRay, RaycastHit kHit)
	{
		if (kPressedObj == null)
			return;

		POINTER_INFO ptr = new POINTER_INFO();
		ptr.mouseOrTouch = kTouch;
		ptr.evt = enEvent;
		ptr.ray = kRay;
		ptr.hitInfo = kHit;

		foreach (MonoBehaviour kComponent in kPressedObj.GetComponents<MonoBehaviour>())
		{
			IInputObject kInput = kComponent as IInputObject;
			if (kInput != null)
				kInput.InputEvent(ptr);
		}
	}
}
