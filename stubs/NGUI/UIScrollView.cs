// Stand-in for NGUI's UIScrollView: a panel whose content can be scrolled. bounds is the box
// around the widgets under it; SetDragAmount and ResetPosition move the panel and its clip offset
// so the view shows that part of the content (0 = top/left edge, 1 = bottom/right edge).
// Nothing is dragged headless, so isDragging stays false unless a test sets it (a finger on the
// view) and clears it (lifted). OnHighOverDrag is this game's own hook for a drag past the top;
// it is kept for the code to set.
// movement defaults to Vertical here: the placeholder has no inspector settings and the game's
// scroll lists run top to bottom.
using UnityEngine;

[UnityEngine.PlaceholderComponent]
public class UIScrollView : MonoBehaviour
{
	public enum Movement
	{
		Horizontal,
		Vertical,
		Unrestricted,
	}

	public Movement movement = Movement.Vertical;
	public EventDelegate OnHighOverDrag;

	public UIPanel panel
	{
		get { return GetComponent<UIPanel>(); }
	}

	public bool isDragging { get; set; }

	public Bounds bounds
	{
		get { return NGUIMath.CalculateRelativeWidgetBounds(transform, transform); }
	}

	public bool canMoveHorizontally
	{
		get { return movement == Movement.Horizontal || movement == Movement.Unrestricted; }
	}

	public bool canMoveVertically
	{
		get { return movement == Movement.Vertical || movement == Movement.Unrestricted; }
	}

	/// <summary>Shows the top-left of the content.</summary>
	public void ResetPosition()
	{
		SetDragAmount(0f, 0f, false);
	}

	/// <summary>
	/// Scrolls so the view sits at x across and y down the content (0..1). There are no scroll
	/// bars, so updateScrollbars changes nothing.
	/// </summary>
	public void SetDragAmount(float x, float y, bool updateScrollbars)
	{
		UIPanel p = panel;
		if (p == null) return;
		Bounds b = bounds;
		if (b.min.x == b.max.x || b.min.y == b.max.y) return;

		Vector4 clip = p.finalClipRegion;
		float hx = clip.z * 0.5f;
		float hy = clip.w * 0.5f;
		float left = b.min.x + hx;
		float right = b.max.x - hx;
		float bottom = b.min.y + hy;
		float top = b.max.y - hy;

		float ox = left + (right - left) * x;
		float oy = top + (bottom - top) * y;

		Vector3 pos = transform.localPosition;
		Vector2 co = p.clipOffset;
		if (canMoveHorizontally)
		{
			pos.x += clip.x - ox;
			co.x += ox - clip.x;
		}
		if (canMoveVertically)
		{
			pos.y += clip.y - oy;
			co.y += oy - clip.y;
		}
		transform.localPosition = pos;
		p.clipOffset = co;
	}
}
