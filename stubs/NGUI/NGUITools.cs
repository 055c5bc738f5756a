// Stand-in for NGUI's NGUITools functions that the code uses: adding components and
// widget-sized box colliders, and layers.
using UnityEngine;

public static class NGUITools
{
	/// <summary>The component of type T already on go, if any; never adds one.</summary>
	internal static T FindExisting<T>(GameObject go) where T : class
	{
		if (go == null) return null;
		T[] found = go.GetComponents<T>();
		return found != null && found.Length > 0 ? found[0] : null;
	}

	public static T AddMissingComponent<T>(GameObject go) where T : Component
	{
		T comp = FindExisting<T>(go);
		if (comp == null) comp = go.AddComponent<T>();
		return comp;
	}

	/// <summary>Adds (or reuses) a BoxCollider sized to the widgets on go.</summary>
	public static BoxCollider AddWidgetCollider(GameObject go)
	{
		if (go == null) return null;
		BoxCollider box = FindExisting<BoxCollider>(go);
		if (box == null) box = go.AddComponent<BoxCollider>();
		UpdateWidgetCollider(box, false);
		return box;
	}

	/// <summary>Resizes go's BoxCollider, if it has one, to its widgets.</summary>
	public static void UpdateWidgetCollider(GameObject go)
	{
		BoxCollider box = FindExisting<BoxCollider>(go);
		if (box != null) UpdateWidgetCollider(box, false);
	}

	static void UpdateWidgetCollider(BoxCollider box, bool considerInactive)
	{
		Transform t = box.transform;
		Bounds b = NGUIMath.CalculateRelativeWidgetBounds(t, t, considerInactive);
		box.center = b.center;
		box.size = new Vector3(b.size.x, b.size.y, 0f);
	}

	public static void SetLayer(GameObject go, int layer)
	{
		if (go == null) return;
		go.layer = layer;
		Transform t = go.transform;
		for (int i = 0; i < t.childCount; i++)
			SetLayer(t.GetChild(i).gameObject, layer);
	}
}
