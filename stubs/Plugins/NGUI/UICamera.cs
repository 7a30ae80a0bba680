// Stands in for NGUI's UICamera (outside code). No rendering or raycasts: the start (stubs/Player) delivers input
// to a given object through the static entry points Press, Click, Drag, Scroll, Type (an input's text, a popup list's
// item) and Submit, and the object's components receive OnPress/OnClick/OnDrag/OnScroll/OnSubmit messages as NGUI
// sends them. A press lands on the given object; the release lands where the touch is then: on a panel with colliders
// that came up in front of the pressed object's panel during the press (a popup; a tooltip has none and lets the touch
// through), else on the pressed object, and only a release on the pressed object clicks it.
using System.Collections.Generic;
using UnityEngine;

public class UICamera : MonoBehaviour
{
	public enum ClickNotification
	{
		None,
		Always,
		BasedOnDelta,
	}

	public class MouseOrTouch
	{
		public Vector2 pos;
		public Vector2 delta;
		public GameObject current;
		public GameObject pressed;
		public GameObject dragged;
		public ClickNotification clickNotification = ClickNotification.Always;
	}

	public static MouseOrTouch currentTouch;
	static readonly List<GameObject> mPressed = new List<GameObject>();
	static List<UIPanel> mInFrontAtPress = new List<UIPanel>();

	public static bool isOverUI { get { return currentTouch != null && currentTouch.current != null; } }

	public static bool IsPressed(GameObject go)
	{
		return go != null && mPressed.Contains(go);
	}

	static void Notify(GameObject go, string funcName, object obj)
	{
		if (go != null && go.activeInHierarchy) go.SendMessage(funcName, obj, SendMessageOptions.DontRequireReceiver);
	}

	// The outermost panel that go is drawn in (null outside any panel).
	static UIPanel TopPanel(Transform t)
	{
		UIPanel top = null;
		for (; t != null; t = t.parent) if (t.GetComponent<UIPanel>() != null) top = t.GetComponent<UIPanel>();
		return top;
	}

	// The outermost panels shown in front of go's own.
	static List<UIPanel> PanelsInFront(GameObject go)
	{
		UIPanel own = TopPanel(go.transform);
		List<UIPanel> lt = new List<UIPanel>();
		foreach (UIPanel p in Object.FindObjectsOfType<UIPanel>())
			if (p != own && TopPanel(p.transform) == p && (own == null || p.depth > own.depth)) lt.Add(p);
		return lt;
	}

	// The object under the touch at go's spot now: a panel with colliders in front of go that was not there at the
	// press, else go.
	static GameObject HitTest(GameObject go)
	{
		foreach (UIPanel p in PanelsInFront(go))
			if (!mInFrontAtPress.Contains(p) && System.Array.Exists(p.GetComponentsInChildren<Collider>(), c => IsReceiving(c.gameObject))) return p.gameObject;
		return go;
	}

	static bool IsReceiving(GameObject go)
	{
		if (go == null || !go.activeInHierarchy) return false;
		Collider col = go.GetComponent<Collider>();
		return col == null || col.enabled;
	}

	public static bool Press(GameObject go, bool pressed)
	{
		if (pressed)
		{
			if (!IsReceiving(go)) return false;
			currentTouch = new MouseOrTouch();
			currentTouch.current = go;
			currentTouch.pressed = go;
			if (!mPressed.Contains(go)) mPressed.Add(go);
			mInFrontAtPress = PanelsInFront(go);
			Notify(go, "OnPress", true);
			return true;
		}
		bool wasPressed = mPressed.Remove(go);
		if (currentTouch == null || currentTouch.pressed != go)
		{
			currentTouch = new MouseOrTouch();
			currentTouch.pressed = go;
		}
		currentTouch.current = HitTest(go);
		Notify(go, "OnPress", false);
		if (currentTouch.dragged == go) Notify(go, "OnDragEnd", null);
		bool click = wasPressed && currentTouch.current == go && currentTouch.dragged != go && currentTouch.clickNotification != ClickNotification.None;
		if (click) Notify(go, "OnClick", null);
		currentTouch = null;
		return click;
	}

	public static bool Click(GameObject go)
	{
		return Press(go, true) && Press(go, false);
	}

	public static bool Drag(GameObject go, Vector2 delta)
	{
		if (!IsReceiving(go)) return false;
		if (currentTouch == null) currentTouch = new MouseOrTouch();
		currentTouch.current = go;
		currentTouch.delta = delta;
		if (currentTouch.dragged != go)
		{
			currentTouch.dragged = go;
			Notify(go, "OnDragStart", null);
		}
		Notify(go, "OnDrag", delta);
		return true;
	}

	public static bool Scroll(GameObject go, float delta)
	{
		if (!IsReceiving(go)) return false;
		Notify(go, "OnScroll", delta);
		return true;
	}

	// Text typed into an input; on a popup list, the item of that text picked (as its opened list's tap picks it).
	public static bool Type(GameObject go, string text)
	{
		UIPopupList list = go != null ? go.GetComponent<UIPopupList>() : null;
		if (list != null && IsReceiving(go) && list.items.Contains(text))
		{
			list.value = text;
			return true;
		}
		UIInput input = go != null ? go.GetComponent<UIInput>() : null;
		if (input == null || !IsReceiving(go)) return false;
		input.value = text;
		return true;
	}

	public static bool Submit(GameObject go)
	{
		UIInput input = go != null ? go.GetComponent<UIInput>() : null;
		if (input == null || !IsReceiving(go)) return false;
		input.Submit();
		return true;
	}
}
