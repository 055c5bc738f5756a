// Stand-in for NGUI's UIButton: a clickable button. OnClick (sent when the button is clicked)
// runs its onClick delegates while the button is enabled; normalSprite goes to the UISprite on
// the target while the button is in its normal state.
using System.Collections.Generic;
using UnityEngine;

[UnityEngine.PlaceholderComponent]
public class UIButton : UIButtonColor
{
	public static UIButton current;

	public List<EventDelegate> onClick = new List<EventDelegate>();

	[SerializeField] string mNormalSprite;

	/// <summary>Enabled and with its collider (if any) switched on.</summary>
	public bool isEnabled
	{
		get
		{
			if (!enabled) return false;
			Collider col = NGUITools.FindExisting<Collider>(gameObject);
			return col == null || col.enabled;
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
