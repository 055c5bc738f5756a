// Stand-in for NGUI's TweenAlpha: tweens the alpha of the widget or panel on its object (or, when
// it has neither, the first widget below it) from `from` to `to`.

[UnityEngine.PlaceholderComponent]
public class TweenAlpha : UITweener
{
	public float from = 1f;
	public float to = 1f;

	UIRect mRect;
	bool mCached;
	float mAlpha = 1f;

	void Cache()
	{
		mCached = true;
		mRect = NGUITools.FindExisting<UIRect>(gameObject);
		if (mRect == null) mRect = GetComponentInChildren<UIWidget>();
		if (mRect == null) mRect = GetComponent<UIWidget>();
	}

	public float value
	{
		get
		{
			if (!mCached) Cache();
			return mRect != null ? mRect.alpha : mAlpha;
		}
		set
		{
			if (!mCached) Cache();
			if (mRect != null) mRect.alpha = value;
			else mAlpha = value;
		}
	}

	protected override void OnUpdate(float factor, bool isFinished)
	{
		value = from + (to - from) * factor;
	}
}
