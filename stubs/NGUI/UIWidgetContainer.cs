// Stand-in for NGUI's UIWidgetContainer: the common base of buttons, toggles, progress bars,
// grids and tables. It lists the children that grids and tables lay out.
using System.Collections.Generic;
using UnityEngine;

[UnityEngine.PlaceholderComponent]
public abstract class UIWidgetContainer : MonoBehaviour
{
	/// <summary>Stand-in only: the children a grid or table lays out, in child order or by name (inactive ones left out while hideInactive).</summary>
	protected List<Transform> ChildList(bool hideInactive, bool byName)
	{
		List<Transform> list = new List<Transform>();
		for (int i = 0; i < transform.childCount; i++)
		{
			Transform t = transform.GetChild(i);
			if (!hideInactive || t.gameObject.activeSelf) list.Add(t);
		}
		if (byName) list.Sort((a, b) => string.CompareOrdinal(a.name, b.name));
		return list;
	}
}
