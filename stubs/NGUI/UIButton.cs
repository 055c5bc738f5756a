// Stand-in for NGUI's UIButton: a clickable button. OnClick (sent when the button is clicked)
// runs its onClick delegates while the button is enabled; the sprite names per state go to the
// UISprite on the target when that state is shown.
using System.Collections.Generic;
using UnityEngine;

[UnityEngine.PlaceholderComponent]
public class UIButton : UIButtonColor
{
	public static UIButton current;

	public List<EventDelegate> onClick = new List<EventDelegate>();

	[SerializeField] string mNormalSprite;
	public string hoverSprite;
	public string pressedSprite;
	public string disabledSprite;

	/// <summary>Enabled and with its collider (if any) switched on.</summary>
	public bool isEnabled
	{
		get
		{
			if (!enabled) return false;
			Collider col = NGUITools.FindExisting<Collider>(gameObject);
			return col == null || col.enabled;
		}
		set
		{
			if (isEnabled == value) return;
			Collider col = NGUITools.FindExisting<Collider>(gameObject);
			if (col != null) col.enabled = value;
			else enabled = value;
			SetState(value ? State.Normal : State.Disabled, false);
		}
	}

	public string normalSprite
	{
		get { return mNormalSprite; }
		set
		{
			mNormalSprite = value;
			if (mState == State.Normal) SetSprite(value);
		}
	}

	public override void SetState(State state, bool instant)
	{
		base.SetState(state, instant);
		switch (state)
		{
			case State.Hover: SetSprite(hoverSprite); break;
			case State.Pressed: SetSprite(pressedSprite); break;
			case State.Disabled: SetSprite(disabledSprite); break;
			default: SetSprite(mNormalSprite); break;
		}
	}

	void SetSprite(string sp)
	{
		if (string.IsNullOrEmpty(sp)) return;
		GameObject target = tweenTarget != null ? tweenTarget : gameObject;
		UISprite sprite = target.GetComponent<UISprite>();
		if (sprite != null) sprite.spriteName = sp;
	}

	/// <summary>What a click on the button does: runs onClick with current set to this button.</summary>
	public virtual void OnClick()
	{
		if (current != null || !isEnabled) return;
		current = this;
		try { EventDelegate.Execute(onClick); }
		finally { current = null; }
	}
}
