// Stand-in for NGUI's UIToggle: a checkbox. Setting value to a new state runs onChange with
// current set to this toggle; OnClick (sent when it is clicked) flips it.
using System.Collections.Generic;

[UnityEngine.PlaceholderComponent]
public class UIToggle : UIWidgetContainer
{
	public static UIToggle current;

	public bool startsActive;
	public List<EventDelegate> onChange = new List<EventDelegate>();

	bool mIsActive;
	bool mStarted;

	public bool value
	{
		get { return mStarted ? mIsActive : startsActive; }
		set
		{
			if (!mStarted) startsActive = value;
			Set(value);
		}
	}

	protected void Start()
	{
		if (mStarted) return;
		mStarted = true;
		mIsActive = startsActive;
	}

	public void Set(bool state)
	{
		if (!mStarted)
		{
			mStarted = true;
			mIsActive = startsActive = state;
			return;
		}
		if (mIsActive == state) return;
		mIsActive = state;
		UIToggle prev = current;
		current = this;
		try { EventDelegate.Execute(onChange); }
		finally { current = prev; }
	}

	public void OnClick()
	{
		if (enabled) value = !value;
	}
}
