// Stands in for NGUI's interactive controls (outside code): UIButtonColor, UIButton, UIToggle, UIInput,
// UIProgressBar, UISlider, UIScrollBar and UIPopupList hold their state and run their callbacks.
using System.Collections.Generic;
using UnityEngine;

public class UIButtonColor : MonoBehaviour
{
	public enum State
	{
		Normal,
		Pressed,
		Disabled,
	}

	public GameObject tweenTarget;
	public Color pressed = new Color(183f / 255f, 163f / 255f, 123f / 255f, 1f);
	public Color disabledColor = Color.grey;
	protected State mState = State.Normal;
	protected Color mDefaultColor;
	protected bool mInitDone = false;

	protected void Init()
	{
		mInitDone = true;
		if (tweenTarget == null) tweenTarget = gameObject;
		UIWidget w = tweenTarget.GetComponent<UIWidget>();
		mDefaultColor = w != null ? w.color : Color.white;
	}

	public State state
	{
		get { return mState; }
		set { SetState(value); }
	}

	public virtual void SetState(State s)
	{
		if (!mInitDone) Init();
		mState = s;
		UIWidget w = tweenTarget != null ? tweenTarget.GetComponent<UIWidget>() : null;
		if (w == null) return;
		switch (s)
		{
			case State.Pressed: w.color = pressed; break;
			case State.Disabled: w.color = disabledColor; break;
			default: w.color = mDefaultColor; break;
		}
	}

	protected virtual void OnPress(bool isPressed)
	{
		if (!enabled || mState == State.Disabled) return;
		SetState(isPressed ? State.Pressed : State.Normal);
	}
}

public class UIButton : UIButtonColor
{
	public static UIButton current;

	public List<EventDelegate> onClick = new List<EventDelegate>();
	string mNormalSprite;

	public bool isEnabled
	{
		get
		{
			if (!enabled) return false;
			Collider col = GetComponent<Collider>();
			return col == null || col.enabled;
		}
		set
		{
			if (isEnabled == value) return;
			Collider col = GetComponent<Collider>();
			if (col != null) col.enabled = value;
			else enabled = value;
			SetState(value ? State.Normal : State.Disabled);
		}
	}

	public string normalSprite
	{
		get
		{
			if (mNormalSprite == null)
			{
				UISprite sp = (tweenTarget != null ? tweenTarget : gameObject).GetComponent<UISprite>();
				if (sp != null) mNormalSprite = sp.spriteName;
			}
			return mNormalSprite;
		}
		set
		{
			mNormalSprite = value;
			UISprite sp = (tweenTarget != null ? tweenTarget : gameObject).GetComponent<UISprite>();
			if (sp != null && mState == State.Normal) sp.spriteName = value;
		}
	}

	public override void SetState(State s)
	{
		base.SetState(s);
		if (s == State.Normal && mNormalSprite != null)
		{
			UISprite sp = tweenTarget.GetComponent<UISprite>();
			if (sp != null) sp.spriteName = mNormalSprite;
		}
	}

	public void EnableColor(bool bEnable)
	{
		if (!mInitDone) Init();
		UIWidget w = tweenTarget.GetComponent<UIWidget>();
		if (w != null) w.color = bEnable ? mDefaultColor : disabledColor;
	}

	protected override void OnPress(bool isPressed)
	{
		if (isEnabled) base.OnPress(isPressed);
	}

	void OnClick()
	{
		if (current != null || !isEnabled) return;
		current = this;
		EventDelegate.Execute(onClick);
		current = null;
	}
}

public class UIToggle : MonoBehaviour
{
	public delegate bool Validate(bool choice);

	public static List<UIToggle> list = new List<UIToggle>();
	public static UIToggle current;

	public int group = 0;
	public bool startsActive = false;
	public List<EventDelegate> onChange = new List<EventDelegate>();
	public Validate validator;
	bool mIsActive = false;

	public bool value
	{
		get { return mIsActive; }
		set { Set(value); }
	}

	void OnEnable() { if (!list.Contains(this)) list.Add(this); }
	void OnDisable() { list.Remove(this); }
	// The inspector's starting state is set on the first frame, through the validator as a click would.
	void Start() { if (startsActive) Set(true); }

	void OnClick()
	{
		if (!enabled) return;
		if (group != 0 && mIsActive) return;
		value = !mIsActive;
	}

	public void Set(bool state)
	{
		if (validator != null && !validator(state)) return;
		if (mIsActive == state) return;
		if (state && group != 0)
		{
			for (int i = 0; i < list.Count; )
			{
				UIToggle other = list[i];
				if (other != this && other.group == group) other.Set(false);
				if (i < list.Count && list[i] == other) ++i;
			}
		}
		mIsActive = state;
		UIToggle prev = current;
		current = this;
		EventDelegate.Execute(onChange);
		current = prev;
	}
}

public class UIInput : MonoBehaviour
{
	public enum Validation
	{
		None,
		Character,
	}

	public static UIInput current;

	public UILabel label;
	public Validation validation = Validation.None;
	public List<EventDelegate> onSubmit = new List<EventDelegate>();
	public List<EventDelegate> onChange = new List<EventDelegate>();
	string mValue = "";
	string mDefaultText = "";

	public string defaultText
	{
		get { return mDefaultText; }
		set { mDefaultText = value ?? ""; UpdateLabel(); }
	}

	public string value
	{
		get { return mValue; }
		set
		{
			string v = Validate(value ?? "");
			if (v == mValue) return;
			mValue = v;
			UpdateLabel();
			UIInput prev = current;
			current = this;
			EventDelegate.Execute(onChange);
			current = prev;
		}
	}

	string Validate(string text)
	{
		if (validation != Validation.Character) return text;
		System.Text.StringBuilder sb = new System.Text.StringBuilder(text.Length);
		foreach (char ch in text)
			if (char.IsLetterOrDigit(ch)) sb.Append(ch);
		return sb.ToString();
	}

	void UpdateLabel()
	{
		if (label != null) label.text = string.IsNullOrEmpty(mValue) ? mDefaultText : mValue;
	}

	public void Submit()
	{
		if (current != null) return;
		current = this;
		EventDelegate.Execute(onSubmit);
		current = null;
	}
}

public class UIProgressBar : MonoBehaviour
{
	public static UIProgressBar current;

	public Transform thumb;
	public int numberOfSteps = 0;
	public List<EventDelegate> onChange = new List<EventDelegate>();
	protected float mValue = 1f;

	public float value
	{
		get
		{
			if (numberOfSteps > 1) return Mathf.Round(mValue * (numberOfSteps - 1)) / (numberOfSteps - 1);
			return mValue;
		}
		set
		{
			float before = this.value;
			mValue = Mathf.Clamp01(value);
			if (before == this.value) return;
			UIProgressBar prev = current;
			current = this;
			EventDelegate.Execute(onChange);
			current = prev;
		}
	}
}

public class UISlider : UIProgressBar
{
}

public class UIScrollBar : UIProgressBar
{
	float mSize = 1f;

	public float barSize
	{
		get { return mSize; }
		set { mSize = Mathf.Clamp01(value); }
	}
}

public class UIPopupList : MonoBehaviour
{
	public delegate void LegacyEvent(string val);

	public static UIPopupList current;

	public List<string> items = new List<string>();
	public List<EventDelegate> onChange = new List<EventDelegate>();
	public LegacyEvent onSelectionChange;
	public bool isUseStart = true;
	string mSelectedItem;

	void Start()
	{
		if (isUseStart && string.IsNullOrEmpty(mSelectedItem) && items.Count > 0) value = items[0];
	}

	public string value
	{
		get { return mSelectedItem; }
		// As NGUI's: each assignment notifies, of the same item too (a panel refills its list by setting it again).
		set
		{
			mSelectedItem = value;
			if (mSelectedItem == null) return;
			UIPopupList prev = current;
			current = this;
			if (onSelectionChange != null) onSelectionChange(mSelectedItem);
			EventDelegate.Execute(onChange);
			current = prev;
		}
	}

	public void AddItem(string text)
	{
		items.Add(text);
	}

	public void Clear()
	{
		items.Clear();
	}
}
