// Stand-in for NGUI's TweenColor: tweens the colour of the widget on its object (or the first
// widget below it) from `from` to `to`.
using UnityEngine;

[UnityEngine.PlaceholderComponent]
public class TweenColor : UITweener
{
	public Color from = Color.white;
	public Color to = Color.white;

	UIWidget mWidget;
	bool mCached;
	Color mColor = Color.white;

	void Cache()
	{
		mCached = true;
		mWidget = NGUITools.FindExisting<UIWidget>(gameObject);
		if (mWidget == null) mWidget = GetComponentInChildren<UIWidget>();
		if (mWidget == null) mWidget = GetComponent<UIWidget>();
	}

	public Color value
	{
		get
		{
			if (!mCached) Cache();
			return mWidget != null ? mWidget.color : mColor;
		}
		set
		{
			if (!mCached) Cache();
			if (mWidget != null) mWidget.color = value;
			else mColor = value;
		}
	}

	protected override void OnUpdate(float factor, bool isFinished)
	{
		value = Color.LerpUnclamped(from, to, factor);
	}
}
