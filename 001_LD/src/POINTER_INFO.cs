/*
 * Bundles one pointer event for PointerNonUIHitInfo delegates: the UICamera touch, the event kind,
 * the Ray and the RaycastHit. Being a struct, it is passed by value.
 */
using UnityEngine;

public struct POINTER_INFO
{
	public enum INPUT_EVENT
	{
		NO_CHANGE = 0,
		PRESS = 1,
		RELEASE = 2,
		CLICK = 3,
		DOUBLECLICK = 4,
		DRAG = 5,
	}

	public UICamera.MouseOrTouch mouseOrTouch;
	public INPUT_EVENT evt;
	public Ray ray;
	public RaycastHit hitInfo;
}

public delegate void PointerNonUIHitInfo (POINTER_INFO ptr);
