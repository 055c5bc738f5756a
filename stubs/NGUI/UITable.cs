// Stand-in for NGUI's UITable: lays its children out in a table whose cells fit each child's
// widgets, `columns` per row (0 = all in one row), rows going down, with `padding` on
// every side of a cell. Reposition does it now, repositionNow on the next frame; onReposition
// is called after. Inactive children are left out while hideInactive is on.
// Two defaults differ from NGUI's, because the placeholder has no inspector settings: columns
// is 1 (the game's tables are top-to-bottom lists) and children are sorted by name (the game
// names its rows so that name order is display order, e.g. "talkData_0003").
using System.Collections.Generic;
using UnityEngine;

[UnityEngine.PlaceholderComponent]
public class UITable : UIWidgetContainer
{
	public delegate void OnReposition();

	public int columns = 1;
	public bool hideInactive = true;
	public Vector2 padding = Vector2.zero;
	public OnReposition onReposition;
	public bool repositionNow;

	protected void Start()
	{
		Reposition();
	}

	protected void LateUpdate()
	{
		if (repositionNow)
		{
			repositionNow = false;
			Reposition();
		}
	}

	/// <summary>The children the table lays out, in layout order.</summary>
	public List<Transform> GetChildList()
	{
		return ChildList(hideInactive, true);
	}

	public void Reposition()
	{
		repositionNow = false;
		List<Transform> list = GetChildList();
		int n = list.Count;
		int cols = columns > 0 ? columns : System.Math.Max(n, 1);
		int rows = (n + cols - 1) / cols;

		Vector3[] mins = new Vector3[n];
		Vector3[] maxs = new Vector3[n];
		float[] colWidth = new float[cols];
		float[] rowHeight = new float[System.Math.Max(rows, 1)];

		for (int i = 0; i < n; i++)
		{
			Transform t = list[i];
			Bounds b = NGUIMath.CalculateRelativeWidgetBounds(t, t, !hideInactive);
			mins[i] = Vector3.Scale(b.min, t.localScale);
			maxs[i] = Vector3.Scale(b.max, t.localScale);
			Vector3 lo = Vector3.Min(mins[i], maxs[i]);
			Vector3 hi = Vector3.Max(mins[i], maxs[i]);
			mins[i] = lo;
			maxs[i] = hi;
			int c = i % cols, r = i / cols;
			colWidth[c] = System.Math.Max(colWidth[c], hi.x - lo.x);
			rowHeight[r] = System.Math.Max(rowHeight[r], hi.y - lo.y);
		}

		for (int i = 0; i < n; i++)
		{
			int c = i % cols, r = i / cols;
			float xOff = 0f, yOff = 0f;
			for (int k = 0; k < c; k++) xOff += colWidth[k] + padding.x * 2f;
			for (int k = 0; k < r; k++) yOff += rowHeight[k] + padding.y * 2f;

			Transform t = list[i];
			Vector3 pos = t.localPosition;
			pos.x = xOff + padding.x - mins[i].x;
			pos.y = -(yOff + padding.y) - maxs[i].y;
			t.localPosition = pos;
		}

		if (onReposition != null) onReposition();
	}
}
