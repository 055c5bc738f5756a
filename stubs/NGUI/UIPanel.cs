// Stand-in for NGUI's UIPanel: the container that would draw the widgets under it. It keeps
// alpha, depth and the clip offset (moved by UIScrollView and SpringPanel). The window and the
// view are the engine's screen size (no panel is set to clip). Nothing is drawn.
using UnityEngine;

[UnityEngine.PlaceholderComponent]
public class UIPanel : UIRect
{
	[SerializeField] float mAlpha = 1f;
	[SerializeField] int mDepth = 0;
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
			return new Vector4(mClipOffset.x, mClipOffset.y, size.x, size.y);
		}
	}

	public Vector2 GetWindowSize()
	{
		return new Vector2(Screen.width, Screen.height);
	}

	public Vector2 GetViewSize()
	{
		return GetWindowSize();
	}
}
