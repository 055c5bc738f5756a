// Stand-in for NGUI's UIPanel: the container that would draw the widgets under it. It keeps
// alpha, depth and the clip region with its offset (moved by UIScrollView and SpringPanel).
// The window is the engine's screen size; the view is the clip region, or the window when the
// panel does not clip. Nothing is drawn.
using UnityEngine;

[UnityEngine.PlaceholderComponent]
public class UIPanel : UIRect
{
	public enum Clipping
	{
		None,
		TextureMask,
		SoftClip,
		ConstrainButDontClip,
	}

	[SerializeField] float mAlpha = 1f;
	[SerializeField] int mDepth = 0;
	[SerializeField] Clipping mClipping = Clipping.None;
	[SerializeField] Vector4 mClipRange = new Vector4(0f, 0f, 300f, 200f);
	[SerializeField] Vector2 mClipOffset = Vector2.zero;

	public override float alpha
	{
		get { return mAlpha; }
		set { mAlpha = value < 0f ? 0f : (value > 1f ? 1f : value); }
	}

	public int depth
	{
		get { return mDepth; }
		set { mDepth = value; }
	}

	public Clipping clipping
	{
		get { return mClipping; }
		set { mClipping = value; }
	}

	/// <summary>Clip centre (x, y) and size (z, w) before clipOffset.</summary>
	public Vector4 baseClipRegion
	{
		get { return mClipRange; }
		set { mClipRange = value; }
	}

	public Vector2 clipOffset
	{
		get { return mClipOffset; }
		set { mClipOffset = value; }
	}

	/// <summary>The visible region in the panel's own space: centre (x, y) and size (z, w).</summary>
	public Vector4 finalClipRegion
	{
		get
		{
			Vector2 size = GetViewSize();
			if (mClipping != Clipping.None)
				return new Vector4(mClipRange.x + mClipOffset.x, mClipRange.y + mClipOffset.y, size.x, size.y);
			return new Vector4(mClipOffset.x, mClipOffset.y, size.x, size.y);
		}
	}

	public Vector2 GetWindowSize()
	{
		return new Vector2(Screen.width, Screen.height);
	}

	public Vector2 GetViewSize()
	{
		if (mClipping != Clipping.None) return new Vector2(mClipRange.z, mClipRange.w);
		return GetWindowSize();
	}
}
