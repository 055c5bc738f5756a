// Stand-in for NGUI's UIWidget: a rectangle with a colour (alpha is the colour's alpha), a size
// and a pivot. Nothing is drawn; the values are kept for the code and for layout
// (UITable, UIGrid, UIScrollView bounds and widget colliders).
using UnityEngine;

[UnityEngine.PlaceholderComponent]
public class UIWidget : UIRect
{
	public enum Pivot
	{
		TopLeft,
		Top,
		TopRight,
		Left,
		Center,
		Right,
		BottomLeft,
		Bottom,
		BottomRight,
	}

	[SerializeField] protected Color mColor = Color.white;
	[SerializeField] protected Pivot mPivot = Pivot.Center;
	[SerializeField] protected int mWidth = 100;
	[SerializeField] protected int mHeight = 100;

	public virtual Color color
	{
		get { return mColor; }
		set { mColor = value; }
	}

	public override float alpha
	{
		get { return mColor.a; }
		set
		{
			Color c = mColor;
			c.a = value;
			mColor = c;
		}
	}

	public virtual int minWidth { get { return 2; } }
	public virtual int minHeight { get { return 2; } }

	public int width
	{
		get { return mWidth; }
		set { mWidth = value < minWidth ? minWidth : value; OnResize(); }
	}

	public int height
	{
		get { return mHeight; }
		set { mHeight = value < minHeight ? minHeight : value; OnResize(); }
	}

	/// <summary>Where the pivot sits in the rectangle: x 0 left .. 1 right, y 0 bottom .. 1 top.</summary>
	public Vector2 pivotOffset
	{
		get
		{
			float x = 0.5f, y = 0.5f;
			if (mPivot == Pivot.TopLeft || mPivot == Pivot.Left || mPivot == Pivot.BottomLeft) x = 0f;
			else if (mPivot == Pivot.TopRight || mPivot == Pivot.Right || mPivot == Pivot.BottomRight) x = 1f;
			if (mPivot == Pivot.TopLeft || mPivot == Pivot.Top || mPivot == Pivot.TopRight) y = 1f;
			else if (mPivot == Pivot.BottomLeft || mPivot == Pivot.Bottom || mPivot == Pivot.BottomRight) y = 0f;
			return new Vector2(x, y);
		}
	}

	public void SetDimensions(int w, int h)
	{
		width = w;
		height = h;
	}

	/// <summary>Called after width or height is set.</summary>
	protected virtual void OnResize() { }

	/// <summary>Snaps to whole pixels; sprite and texture widgets also take their image's size.</summary>
	public virtual void MakePixelPerfect()
	{
		Vector3 pos = transform.localPosition;
		pos.x = (float)System.Math.Round(pos.x);
		pos.y = (float)System.Math.Round(pos.y);
		pos.z = (float)System.Math.Round(pos.z);
		transform.localPosition = pos;
	}
}
