// Stand-in for NGUI's UIGrid: lays its children out in fixed-size cells (cellWidth by
// cellHeight), in rows of maxPerLine (0 = no limit), in child order. Reposition does it now,
// repositionNow on the next frame.
using System.Collections.Generic;
using UnityEngine;

[UnityEngine.PlaceholderComponent]
public class UIGrid : UIWidgetContainer
{
	public delegate void OnReposition();

	public int maxPerLine = 0;
	public float cellWidth = 200f;
	public float cellHeight = 200f;
	public bool hideInactive = true;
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

	public void Reposition()
	{
		repositionNow = false;
		List<Transform> list = ChildList(hideInactive, false);
		int x = 0, y = 0;
		foreach (Transform t in list)
		{
			t.localPosition = new Vector3(cellWidth * x, -cellHeight * y, t.localPosition.z);
			if (++x >= maxPerLine && maxPerLine > 0)
			{
				x = 0;
				++y;
			}
		}
		if (onReposition != null) onReposition();
	}
}
