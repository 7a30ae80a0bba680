// Stands in for NGUI's widgets (outside code): UIRect, UIWidget, UILabel, UISprite, UITexture, UIPanel, UIRoot,
// UIAtlas and UISpriteData hold their state (text, colour, size, depth, sprite, texture); nothing is drawn.
using System.Collections.Generic;
using UnityEngine;

public abstract class UIRect : MonoBehaviour
{
	public class AnchorPoint
	{
		public Transform target;
		public float relative = 0.5f;
		public int absolute = 0;
	}

	public AnchorPoint leftAnchor = new AnchorPoint();
	public AnchorPoint rightAnchor = new AnchorPoint();
	public AnchorPoint bottomAnchor = new AnchorPoint();
	public AnchorPoint topAnchor = new AnchorPoint();

	public abstract float alpha { get; set; }

	public bool isAnchored { get { return leftAnchor.target != null || rightAnchor.target != null || bottomAnchor.target != null || topAnchor.target != null; } }

	public void SetAnchor(Transform t)
	{
		leftAnchor.target = rightAnchor.target = bottomAnchor.target = topAnchor.target = t;
		ResetAnchors();
	}

	public void ResetAnchors()
	{
		leftAnchor.relative = rightAnchor.relative = bottomAnchor.relative = topAnchor.relative = 0.5f;
	}

	public virtual void UpdateAnchors() { }
}

public class UIWidget : UIRect
{
	public enum Pivot
	{
		TopLeft,
		Top,
		TopRight,
		Left,
		Center,
		Right,
		BottomLeft,
		Bottom,
		BottomRight,
	}

	public enum AspectRatioSource
	{
		Free,
		BasedOnWidth,
		BasedOnHeight,
	}

	public Color color = Color.white;
	public Pivot pivot = Pivot.Center;
	public int depth = 0;
	public AspectRatioSource keepAspectRatio = AspectRatioSource.Free;
	public float aspectRatio = 1f;
	protected int mWidth = 100;
	protected int mHeight = 100;
	UIPanel mPanel;

	public override float alpha
	{
		get { return color.a; }
		set { Color c = color; c.a = value; color = c; }
	}

	public int width
	{
		get { return mWidth; }
		set { mWidth = Mathf.Max(2, value); }
	}

	public int height
	{
		get { return mHeight; }
		set { mHeight = Mathf.Max(2, value); }
	}

	public Vector2 localSize { get { return new Vector2(mWidth, mHeight); } }

	public UIPanel panel
	{
		get
		{
			if (mPanel == null) mPanel = NGUITools.FindInParents<UIPanel>(gameObject);
			return mPanel;
		}
	}

	public void ParentHasChanged() { mPanel = null; }

	Vector2 pivotOffset
	{
		get
		{
			int i = (int)pivot;
			return new Vector2((i % 3) * 0.5f, 1f - (i / 3) * 0.5f);
		}
	}

	public Vector3[] worldCorners
	{
		get
		{
			Vector2 po = pivotOffset;
			float x0 = -po.x * mWidth, y0 = -po.y * mHeight;
			float x1 = x0 + mWidth, y1 = y0 + mHeight;
			Transform t = transform;
			return new Vector3[] {
				t.TransformPoint(new Vector3(x0, y0, 0f)),
				t.TransformPoint(new Vector3(x0, y1, 0f)),
				t.TransformPoint(new Vector3(x1, y1, 0f)),
				t.TransformPoint(new Vector3(x1, y0, 0f)),
			};
		}
	}

	public void SetDimensions(int w, int h)
	{
		width = w;
		height = h;
	}

	public virtual void MakePixelPerfect()
	{
		Vector3 pos = transform.localPosition;
		transform.localPosition = new Vector3(Mathf.Round(pos.x), Mathf.Round(pos.y), Mathf.Round(pos.z));
	}

	public override void UpdateAnchors()
	{
		if (isAnchored)
		{
			Transform parent = transform.parent;
			float l = AnchorValue(leftAnchor, parent, true), r = AnchorValue(rightAnchor, parent, true);
			float b = AnchorValue(bottomAnchor, parent, false), t = AnchorValue(topAnchor, parent, false);
			width = Mathf.RoundToInt(r - l);
			height = Mathf.RoundToInt(t - b);
			Vector2 po = pivotOffset;
			transform.localPosition = new Vector3(Mathf.Lerp(l, r, po.x), Mathf.Lerp(b, t, po.y), transform.localPosition.z);
		}
		if (keepAspectRatio == AspectRatioSource.BasedOnWidth) height = Mathf.RoundToInt(mWidth / aspectRatio);
		else if (keepAspectRatio == AspectRatioSource.BasedOnHeight) width = Mathf.RoundToInt(mHeight * aspectRatio);
	}

	/// <summary>
	/// For an anchor with a target, the edge is the target's position plus (relative − 0.5) × the
	/// target widget's size plus absolute, as if the target were centred. A target without a
	/// UIWidget counts as size zero. NGUI instead measures the target's actual sides.
	/// </summary>
	float AnchorValue(AnchorPoint ap, Transform parent, bool horizontal)
	{
		if (ap.target == null)
		{
			Vector3 p = transform.localPosition;
			Vector2 po = pivotOffset;
			return horizontal ? p.x + (ap == leftAnchor ? -po.x : 1f - po.x) * mWidth : p.y + (ap == bottomAnchor ? -po.y : 1f - po.y) * mHeight;
		}
		Vector3 tp = parent != null ? parent.InverseTransformPoint(ap.target.position) : ap.target.position;
		float size = 0f;
		UIWidget w = ap.target.GetComponent<UIWidget>();
		if (w != null) size = horizontal ? w.width : w.height;
		return (horizontal ? tp.x : tp.y) + (ap.relative - 0.5f) * size + ap.absolute;
	}

	public void Update()
	{
		UpdateAnchors();
	}
}

public class UILabel : UIWidget
{
	[SerializeField] string mText = "";
	public Font trueTypeFont;
	public bool supportEncoding = true;
	public bool applyGradient = false;
	public Color gradientTop = Color.white;
	public Color gradientBottom = new Color(0.7f, 0.7f, 0.7f);

	public string text
	{
		get { return mText; }
		set { mText = value ?? ""; }
	}
}

public class UISprite : UIWidget
{
	public UIAtlas atlas;
	public string spriteName;
	public bool invert = false;

	public override void MakePixelPerfect()
	{
		MakePixelPerfect(1f);
	}

	public void MakePixelPerfect(float sizeRatio)
	{
		base.MakePixelPerfect();
		UISpriteData sd = atlas != null ? atlas.GetSprite(spriteName) : null;
		// Takes the size straight from the sprite's width and height times sizeRatio. NGUI's
		// UISprite also adds the sprite's padding and the atlas pixel size, and UISpriteData here
		// has no padding fields.
		if (sd != null) SetDimensions(Mathf.RoundToInt(sd.width * sizeRatio), Mathf.RoundToInt(sd.height * sizeRatio));
	}
}

public class UITexture : UIWidget
{
	public Texture mainTexture;

	public override void MakePixelPerfect()
	{
		base.MakePixelPerfect();
		if (mainTexture != null) SetDimensions(mainTexture.width, mainTexture.height);
	}
}

public class UIPanel : UIRect
{
	float mAlpha = 1f;
	public int depth = 0;
	public int startingRenderQueue = 3000;
	public Vector4 baseClipRegion = Vector4.zero;
	public Vector2 clipOffset = Vector2.zero;

	public override float alpha
	{
		get { return mAlpha; }
		set { mAlpha = Mathf.Clamp01(value); }
	}

	public bool hasClipping { get { return baseClipRegion.z > 0f && baseClipRegion.w > 0f; } }

	public Vector2 GetViewSize()
	{
		if (hasClipping) return new Vector2(baseClipRegion.z, baseClipRegion.w);
		return new Vector2(Screen.width, Screen.height);
	}

	public Vector2 viewCenter
	{
		get { return hasClipping ? new Vector2(baseClipRegion.x + clipOffset.x, baseClipRegion.y + clipOffset.y) : clipOffset; }
	}

	public Vector3[] worldCorners
	{
		get
		{
			Vector2 size = GetViewSize();
			float cx = viewCenter.x, cy = viewCenter.y;
			float x0 = cx - size.x * 0.5f, y0 = cy - size.y * 0.5f, x1 = cx + size.x * 0.5f, y1 = cy + size.y * 0.5f;
			Transform t = transform;
			return new Vector3[] {
				t.TransformPoint(new Vector3(x0, y0, 0f)),
				t.TransformPoint(new Vector3(x0, y1, 0f)),
				t.TransformPoint(new Vector3(x1, y1, 0f)),
				t.TransformPoint(new Vector3(x1, y0, 0f)),
			};
		}
	}

	public bool IsVisible(Vector3 worldPos)
	{
		if (!hasClipping) return true;
		Vector3 p = transform.InverseTransformPoint(worldPos);
		Vector2 c = viewCenter;
		return Mathf.Abs(p.x - c.x) <= baseClipRegion.z * 0.5f && Mathf.Abs(p.y - c.y) <= baseClipRegion.w * 0.5f;
	}
}

public class UIRoot : MonoBehaviour
{
	public static List<UIRoot> list = new List<UIRoot>();

	void OnEnable() { list.Add(this); }
	void OnDisable() { list.Remove(this); }
}

public class UISpriteData
{
	public string name = "Sprite";
	public int x, y, width, height;
}

public class UIAtlas : MonoBehaviour
{
	public Material spriteMaterial;
	public List<UISpriteData> spriteList = new List<UISpriteData>();

	public Texture texture { get { return spriteMaterial != null ? spriteMaterial.mainTexture : null; } }

	public UISpriteData GetSprite(string name)
	{
		if (string.IsNullOrEmpty(name)) return null;
		for (int i = 0; i < spriteList.Count; ++i)
			if (spriteList[i] != null && spriteList[i].name == name) return spriteList[i];
		return null;
	}
}
