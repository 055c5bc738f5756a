// Stand-in for NGUI's UIButtonColor: gives a target widget a colour per state (normal, hover,
// pressed, disabled). The state colour's red, green and blue go to the widget at once; its alpha
// is left as it is, since tweens and the code own that.
using UnityEngine;

[UnityEngine.PlaceholderComponent]
public class UIButtonColor : UIWidgetContainer
{
	public enum State
	{
		Normal,
		Hover,
		Pressed,
		Disabled,
	}

	public GameObject tweenTarget;
	public Color hover = new Color(225f / 255f, 200f / 255f, 150f / 255f, 1f);
	public Color pressed = new Color(183f / 255f, 163f / 255f, 123f / 255f, 1f);
	public Color disabledColor = new Color(128f / 255f, 128f / 255f, 128f / 255f, 1f);

	protected State mState = State.Normal;
	protected Color mDefaultColor = Color.white;
	protected bool mInitDone;

	protected void InitColor()
	{
		if (mInitDone) return;
		mInitDone = true;
		if (tweenTarget == null) tweenTarget = gameObject;
		UIWidget w = NGUITools.FindExisting<UIWidget>(tweenTarget);
		if (w != null) mDefaultColor = w.color;
	}

	public Color defaultColor
	{
		get { InitColor(); return mDefaultColor; }
		set
		{
			InitColor();
			mDefaultColor = value;
			if (mState == State.Normal) ApplyColor(value);
		}
	}

	public virtual void SetState(State state, bool instant)
	{
		InitColor();
		mState = state;
		switch (state)
		{
			case State.Hover: ApplyColor(hover); break;
			case State.Pressed: ApplyColor(pressed); break;
			case State.Disabled: ApplyColor(disabledColor); break;
			default: ApplyColor(mDefaultColor); break;
		}
	}

	void ApplyColor(Color c)
	{
		if (tweenTarget == null) return;
		UIWidget w = NGUITools.FindExisting<UIWidget>(tweenTarget);
		if (w == null) return;
		w.color = new Color(c.r, c.g, c.b, w.color.a);
	}
}
