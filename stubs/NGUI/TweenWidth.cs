// Stand-in for NGUI's TweenWidth: tweens the width of the widget on its object (or the first
// widget below it) from `from` to `to`, rounded to whole pixels.

[UnityEngine.PlaceholderComponent]
public class TweenWidth : UITweener
{
	public int from = 100;
	public int to = 100;

	UIWidget mWidget;
	bool mCached;

	void Cache()
	{
		mCached = true;
		mWidget = NGUITools.FindExisting<UIWidget>(gameObject);
		if (mWidget == null) mWidget = GetComponentInChildren<UIWidget>();
		if (mWidget == null) mWidget = GetComponent<UIWidget>();
	}

	public int value
	{
		get
		{
			if (!mCached) Cache();
			return mWidget != null ? mWidget.width : 0;
		}
		set
		{
			if (!mCached) Cache();
			if (mWidget != null) mWidget.width = value;
		}
	}

	protected override void OnUpdate(float factor, bool isFinished)
	{
		value = (int)System.Math.Round(from * (1f - factor) + to * factor);
	}
}
