using System;
using UnityEngine;

/// <summary>
/// Hands clicks and drags that InputManager finds on this object to the handlers set by its owner.
/// </summary>
public class InputObject : MonoBehaviour, IInputObject
{
	public Action<GameObject>			OnClick	= null;
	public Action<GameObject, Vector2>	OnDrag	= null;

	public void InputEvent(POINTER_INFO ptr)
	{
		if (OnClick != null && ptr.evt == POINTER_INFO.INPUT_EVENT.CLICK)
			OnClick(gameObject);

		if (OnDrag != null && ptr.evt == POINTER_INFO.INPUT_EVENT.DRAG)
			OnDrag(gameObject, ptr.mouseOrTouch.delta);
	}
}
