// Stand-in for NGUI's UITweener: the base of the Tween* components. While enabled it advances
// each frame of the engine loop (by unscaled time when ignoreTimeScale, the default), after
// waiting delay seconds, and samples the lerped value into its subclass. Style.Once ends on the
// end value, turns itself off and runs onFinished; Loop and PingPong keep going. Enabling it
// plays it; ResetToBeginning rewinds it and restarts the delay.
using System.Collections.Generic;
using UnityEngine;

[UnityEngine.PlaceholderComponent]
public abstract class UITweener : MonoBehaviour
{
	public enum Style
	{
		Once,
		Loop,
		PingPong,
	}

	public static UITweener current;

	public Style style = Style.Once;
	public bool ignoreTimeScale = true;
	public float delay = 0f;
	public float duration = 1f;
	public List<EventDelegate> onFinished = new List<EventDelegate>();

	bool mStarted;
	float mDelayLeft;
	float mAmountPerDelta = 1000f;
	float mFactor;

	/// <summary>Change of factor per second, negative when playing in reverse.</summary>
	public float amountPerDelta
	{
		get
		{
			float amount = duration > 0f ? 1f / duration : 1000f;
			if (System.Math.Abs(mAmountPerDelta) != amount)
				mAmountPerDelta = mAmountPerDelta < 0f ? -amount : amount;
			return mAmountPerDelta;
		}
	}

	protected void Update()
	{
		float delta = ignoreTimeScale ? Time.unscaledDeltaTime : Time.deltaTime;

		if (!mStarted)
		{
			mStarted = true;
			mDelayLeft = delay;
		}
		if (mDelayLeft > 0f)
		{
			mDelayLeft -= delta;
			if (mDelayLeft > 0f) return;
			delta = -mDelayLeft;
			mDelayLeft = 0f;
		}

		float step = amountPerDelta;
		mFactor += (duration == 0f) ? (step < 0f ? -1f : 1f) : step * delta;

		if (style == Style.Loop)
		{
			if (mFactor > 1f) mFactor -= (float)System.Math.Floor(mFactor);
			else if (mFactor < 0f) mFactor += 1f + (float)System.Math.Floor(-mFactor);
		}
		else if (style == Style.PingPong)
		{
			if (mFactor > 1f)
			{
				mFactor = 1f - (mFactor - (float)System.Math.Floor(mFactor));
				mAmountPerDelta = -mAmountPerDelta;
			}
			else if (mFactor < 0f)
			{
				mFactor = -mFactor;
				mFactor -= (float)System.Math.Floor(mFactor);
				mAmountPerDelta = -mAmountPerDelta;
			}
		}

		if (style == Style.Once && (duration == 0f || mFactor > 1f || mFactor < 0f))
		{
			mFactor = mFactor < 0f ? 0f : (mFactor > 1f ? 1f : mFactor);
			Sample(mFactor, true);
			enabled = false;
			UITweener prev = current;
			current = this;
			try { EventDelegate.Execute(onFinished); }
			finally { current = prev; }
		}
		else
		{
			Sample(mFactor, false);
		}
	}

	public void SetOnFinished(EventDelegate.Callback del) { EventDelegate.Set(onFinished, del); }

	/// <summary>Applies the value for factor (0..1) to the target.</summary>
	public void Sample(float factor, bool isFinished)
	{
		float val = factor < 0f ? 0f : (factor > 1f ? 1f : factor);
		OnUpdate(val, isFinished);
	}

	/// <summary>Goes back to the start of the current direction and restarts the delay.</summary>
	public void ResetToBeginning()
	{
		mStarted = false;
		mFactor = amountPerDelta < 0f ? 1f : 0f;
		Sample(mFactor, false);
	}

	protected abstract void OnUpdate(float factor, bool isFinished);
}
