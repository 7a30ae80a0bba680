// Stands in for NGUI's layout pieces (outside code): UIGrid and UITable place their children on Reposition,
// UIScrollView moves its content (drag, drag amount, reset), SpringPanel springs a panel to a position,
// UICenterOnChild centres a child in the view, UIWrapContent reuses a few children for a long list.
using System.Collections.Generic;
using UnityEngine;

public class UIGrid : MonoBehaviour
{
	public delegate void OnReposition();

	public enum Arrangement
	{
		Horizontal,
		Vertical,
	}

	public enum Sorting
	{
		None,
		Alphabetic,
		Horizontal,
		Vertical,
		Custom,
	}

	public Arrangement arrangement = Arrangement.Horizontal;
	public Sorting sorting = Sorting.None;
	public int maxPerLine = 0;
	public float cellWidth = 200f;
	public float cellHeight = 200f;
	public bool hideInactive = false;
	public bool repositionNow = false;
	public OnReposition onReposition;
	public System.Comparison<Transform> onCustomSort;

	public List<Transform> GetChildList()
	{
		Transform myTrans = transform;
		List<Transform> list = new List<Transform>();
		for (int i = 0; i < myTrans.childCount; ++i)
		{
			Transform t = myTrans.GetChild(i);
			if (!hideInactive || (t != null && t.gameObject.activeSelf)) list.Add(t);
		}
		if (sorting == Sorting.Alphabetic) list.Sort((a, b) => string.CompareOrdinal(a.name, b.name));
		else if (sorting == Sorting.Horizontal) list.Sort((a, b) => a.localPosition.x.CompareTo(b.localPosition.x));
		else if (sorting == Sorting.Vertical) list.Sort((a, b) => b.localPosition.y.CompareTo(a.localPosition.y));
		else if (sorting == Sorting.Custom && onCustomSort != null) list.Sort(onCustomSort);
		return list;
	}

	public Transform GetChild(int index)
	{
		List<Transform> list = GetChildList();
		return index < list.Count ? list[index] : null;
	}

	public bool RemoveChild(Transform t)
	{
		if (t == null || t.parent != transform) return false;
		t.parent = null;
		Reposition();
		return true;
	}

	void Start()
	{
		Reposition();
	}

	void Update()
	{
		if (repositionNow) Reposition();
	}

	public void Reposition()
	{
		repositionNow = false;
		List<Transform> list = GetChildList();
		int x = 0, y = 0;
		for (int i = 0; i < list.Count; ++i)
		{
			Transform t = list[i];
			float z = t.localPosition.z;
			t.localPosition = arrangement == Arrangement.Horizontal ? new Vector3(cellWidth * x, -cellHeight * y, z) : new Vector3(cellWidth * y, -cellHeight * x, z);
			if (++x >= maxPerLine && maxPerLine > 0)
			{
				x = 0;
				++y;
			}
		}
		if (onReposition != null) onReposition();
	}
}

public class UITable : MonoBehaviour
{
	public int columns = 0;
	public Vector2 padding = Vector2.zero;
	public bool hideInactive = true;
	public bool repositionNow = false;

	void Start()
	{
		Reposition();
	}

	void Update()
	{
		if (repositionNow) Reposition();
	}

	public void Reposition()
	{
		repositionNow = false;
		Transform myTrans = transform;
		float x = 0f, y = 0f, rowHeight = 0f;
		int col = 0;
		for (int i = 0; i < myTrans.childCount; ++i)
		{
			Transform t = myTrans.GetChild(i);
			if (hideInactive && !t.gameObject.activeSelf) continue;
			UIWidget w = t.GetComponent<UIWidget>();
			float cw = w != null ? w.width : 0f, ch = w != null ? w.height : 0f;
			t.localPosition = new Vector3(x + padding.x, y - padding.y, t.localPosition.z);
			x += cw + padding.x * 2f;
			rowHeight = Mathf.Max(rowHeight, ch + padding.y * 2f);
			if (columns > 0 && ++col >= columns)
			{
				col = 0;
				x = 0f;
				y -= rowHeight;
				rowHeight = 0f;
			}
		}
	}
}

public class UIScrollView : MonoBehaviour
{
	public delegate void OnDragNotification();

	public enum Movement
	{
		Horizontal,
		Vertical,
		Unrestricted,
	}

	public Movement movement = Movement.Horizontal;
	public bool disableDragIfFits = false;
	public UIWidget.Pivot contentPivot = UIWidget.Pivot.TopLeft;
	public UIProgressBar horizontalScrollBar;
	public UIProgressBar verticalScrollBar;
	public Vector3 currentMomentum = Vector3.zero;
	public OnDragNotification onDragStarted;
	public OnDragNotification onDragFinished;
	public OnDragNotification onStoppedMoving;
	bool mDragStarted = false;

	public UIPanel panel { get { return GetComponent<UIPanel>(); } }

	public Bounds bounds
	{
		get
		{
			Transform myTrans = transform;
			UIWidget[] widgets = GetComponentsInChildren<UIWidget>();
			bool any = false;
			Bounds b = new Bounds(Vector3.zero, Vector3.zero);
			foreach (UIWidget w in widgets)
			{
				if (!w.enabled || !w.gameObject.activeInHierarchy) continue;
				foreach (Vector3 c in w.worldCorners)
				{
					Vector3 p = myTrans.InverseTransformPoint(c);
					if (!any)
					{
						b = new Bounds(p, Vector3.zero);
						any = true;
					}
					else b.Encapsulate(p);
				}
			}
			return b;
		}
	}

	Rect viewRect
	{
		get
		{
			UIPanel p = panel;
			Vector2 size = p != null ? p.GetViewSize() : new Vector2(Screen.width, Screen.height);
			Vector2 center = p != null ? p.viewCenter : Vector2.zero;
			return new Rect(center.x - size.x * 0.5f, center.y - size.y * 0.5f, size.x, size.y);
		}
	}

	bool shouldMove
	{
		get
		{
			if (!disableDragIfFits) return true;
			Bounds b = bounds;
			Rect v = viewRect;
			return (movement != Movement.Vertical && b.size.x > v.width) || (movement != Movement.Horizontal && b.size.y > v.height);
		}
	}

	public void SetDragAmount(float x, float y, bool updateScrollbars)
	{
		Bounds b = bounds;
		Rect v = viewRect;
		Vector3 move = Vector3.zero;
		if (movement != Movement.Vertical)
		{
			float left = b.size.x > v.width ? Mathf.Lerp(b.min.x, b.max.x - v.width, x) : b.min.x;
			move.x = v.xMin - left;
		}
		if (movement != Movement.Horizontal)
		{
			float top = b.size.y > v.height ? Mathf.Lerp(b.max.y, b.min.y + v.height, y) : b.max.y;
			move.y = v.yMax - top;
		}
		MoveRelative(move);
		if (updateScrollbars)
		{
			if (horizontalScrollBar != null) horizontalScrollBar.value = x;
			if (verticalScrollBar != null) verticalScrollBar.value = y;
		}
	}

	public void ResetPosition()
	{
		currentMomentum = Vector3.zero;
		Vector2 po = new Vector2(((int)contentPivot % 3) * 0.5f, ((int)contentPivot / 3) * 0.5f);
		SetDragAmount(po.x, po.y, true);
	}

	public void MoveRelative(Vector3 relative)
	{
		if (movement == Movement.Horizontal) relative.y = 0f;
		else if (movement == Movement.Vertical) relative.x = 0f;
		transform.localPosition += relative;
		UIPanel p = panel;
		if (p != null) p.clipOffset -= new Vector2(relative.x, relative.y);
	}

	public void Press(bool pressed)
	{
		if (pressed)
		{
			currentMomentum = Vector3.zero;
			mDragStarted = false;
			return;
		}
		if (mDragStarted)
		{
			mDragStarted = false;
			currentMomentum = Vector3.zero;
			if (onDragFinished != null) onDragFinished();
			if (onStoppedMoving != null) onStoppedMoving();
		}
	}

	public void Drag(Vector2 delta)
	{
		if (!enabled || !shouldMove) return;
		if (!mDragStarted)
		{
			mDragStarted = true;
			if (onDragStarted != null) onDragStarted();
		}
		Vector3 offset = new Vector3(delta.x, delta.y, 0f);
		MoveRelative(offset);
		currentMomentum = offset;
	}
}

public class UIDragScrollView : MonoBehaviour
{
	public UIScrollView scrollView;

	UIScrollView target
	{
		get
		{
			if (scrollView == null) scrollView = NGUITools.FindInParents<UIScrollView>(gameObject);
			return scrollView;
		}
	}

	void OnPress(bool pressed) { if (enabled && target != null) target.Press(pressed); }
	void OnDrag(Vector2 delta) { if (enabled && target != null) target.Drag(delta); }
}

public class SpringPanel : MonoBehaviour
{
	public delegate void OnFinished();

	public Vector3 target = Vector3.zero;
	public float strength = 10f;
	public OnFinished onFinished;

	void Update()
	{
		Transform t = transform;
		Vector3 before = t.localPosition;
		Vector3 pos = Vector3.Lerp(before, target, 1f - Mathf.Exp(-strength * Time.deltaTime));
		if ((pos - target).sqrMagnitude < 0.01f)
		{
			pos = target;
			enabled = false;
		}
		t.localPosition = pos;
		UIPanel p = GetComponent<UIPanel>();
		if (p != null) p.clipOffset -= new Vector2(pos.x - before.x, pos.y - before.y);
		if (!enabled && onFinished != null) onFinished();
	}

	public static SpringPanel Begin(GameObject go, Vector3 pos, float strength)
	{
		SpringPanel sp = go.GetComponent<SpringPanel>();
		if (sp == null) sp = go.AddComponent<SpringPanel>();
		sp.target = pos;
		sp.strength = strength;
		sp.onFinished = null;
		sp.enabled = true;
		return sp;
	}
}

public class UICenterOnChild : MonoBehaviour
{
	public float springStrength = 8f;
	public SpringPanel.OnFinished onFinished;
	GameObject mCenteredObject;

	public GameObject centeredObject { get { return mCenteredObject; } }

	public void CenterOn(Transform target)
	{
		UIScrollView sv = NGUITools.FindInParents<UIScrollView>(gameObject);
		if (sv == null || target == null) return;
		mCenteredObject = target.gameObject;
		Transform panelTrans = sv.transform;
		UIPanel p = sv.panel;
		Vector3 center = p != null ? (Vector3)p.viewCenter : Vector3.zero;
		Vector3 offset = panelTrans.InverseTransformPoint(target.position) - center;
		if (sv.movement == UIScrollView.Movement.Horizontal) offset.y = 0f;
		else if (sv.movement == UIScrollView.Movement.Vertical) offset.x = 0f;
		offset.z = 0f;
		SpringPanel.Begin(sv.gameObject, panelTrans.localPosition - offset, springStrength).onFinished = onFinished;
	}
}

public class UIWrapContent : MonoBehaviour
{
	public delegate void OnInitializeItem(GameObject go, int wrapIndex, int realIndex);

	public int itemSize = 100;
	public bool cullContent = true;
	public int minIndex = 0;
	public int maxIndex = 0;
	public OnInitializeItem onInitializeItem;

	protected Transform mTrans;
	protected UIPanel mPanel;
	protected UIScrollView mScroll;
	protected bool mHorizontal = false;
	protected List<Transform> mChildren = new List<Transform>();

	protected virtual void Start()
	{
		SortBasedOnScrollMovement();
		WrapContent();
	}

	protected virtual void Update()
	{
		WrapContent();
	}

	protected bool CacheScrollView()
	{
		mTrans = transform;
		mScroll = NGUITools.FindInParents<UIScrollView>(gameObject);
		mPanel = mScroll != null ? mScroll.panel : NGUITools.FindInParents<UIPanel>(gameObject);
		if (mScroll == null) return false;
		mHorizontal = mScroll.movement == UIScrollView.Movement.Horizontal;
		return true;
	}

	public virtual void SortBasedOnScrollMovement()
	{
		if (!CacheScrollView() && mTrans == null) return;
		mChildren.Clear();
		for (int i = 0; i < mTrans.childCount; ++i) mChildren.Add(mTrans.GetChild(i));
		if (mHorizontal) mChildren.Sort((a, b) => a.localPosition.x.CompareTo(b.localPosition.x));
		else mChildren.Sort((a, b) => b.localPosition.y.CompareTo(a.localPosition.y));
		ResetChildPositions();
	}

	protected virtual void ResetChildPositions()
	{
		for (int i = 0; i < mChildren.Count; ++i)
		{
			Transform t = mChildren[i];
			t.localPosition = mHorizontal ? new Vector3(i * itemSize, 0f, 0f) : new Vector3(0f, -i * itemSize, 0f);
			UpdateItem(t, i);
		}
	}

	public virtual void WrapContent()
	{
		if (mTrans == null || mPanel == null || mChildren.Count == 0) return;
		float extents = itemSize * mChildren.Count * 0.5f;
		Vector3[] corners = mPanel.worldCorners;
		Vector3 c0 = mTrans.InverseTransformPoint(corners[0]), c2 = mTrans.InverseTransformPoint(corners[2]);
		Vector3 center = Vector3.Lerp(c0, c2, 0.5f);
		float ext2 = extents * 2f;
		for (int i = 0; i < mChildren.Count; ++i)
		{
			Transform t = mChildren[i];
			float distance = mHorizontal ? t.localPosition.x - center.x : t.localPosition.y - center.y;
			float shift = 0f;
			if (distance < -extents) shift = ext2;
			else if (distance > extents) shift = -ext2;
			if (shift != 0f)
			{
				Vector3 pos = t.localPosition;
				if (mHorizontal) pos.x += shift; else pos.y += shift;
				int realIndex = Mathf.RoundToInt((mHorizontal ? pos.x : pos.y) / itemSize);
				if (minIndex == maxIndex || (minIndex <= realIndex && realIndex <= maxIndex))
				{
					t.localPosition = pos;
					UpdateItem(t, i);
				}
			}
			if (cullContent && mPanel.hasClipping)
			{
				float d = mHorizontal ? t.localPosition.x - center.x : t.localPosition.y - center.y;
				Vector2 view = mPanel.GetViewSize();
				float half = (mHorizontal ? view.x : view.y) * 0.5f + itemSize;
				bool active = Mathf.Abs(d) < half;
				if (t.gameObject.activeSelf != active) t.gameObject.SetActive(active);
			}
		}
	}

	// A child already detached for destruction (NGUITools.Destroy unparents it) is left alone: its position is now a
	// world one, which under a real UIRoot's tiny scale reads as index 0 but here as any index.
	protected virtual void UpdateItem(Transform item, int index)
	{
		if (onInitializeItem == null || item.parent != transform) return;
		int realIndex = Mathf.RoundToInt((mHorizontal ? item.localPosition.x : item.localPosition.y) / itemSize);
		onInitializeItem(item.gameObject, index, realIndex);
	}
}
