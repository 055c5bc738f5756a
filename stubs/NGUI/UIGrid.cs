// Stand-in for NGUI's UIGrid: lays its children out in one row of NGUI's default 200-wide
// cells, in child order. Reposition does it now, repositionNow on the next frame.
using System.Collections.Generic;
using UnityEngine;

[UnityEngine.PlaceholderComponent]
public class UIGrid : UIWidgetContainer
{
	public delegate void OnReposition();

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
		int x = 0;
		foreach (Transform t in list)
		{
			t.localPosition = new Vector3(200f * x, 0f, t.localPosition.z);
			++x;
		}
		if (onReposition != null) onReposition();
	}
}
