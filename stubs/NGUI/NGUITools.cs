// Stand-in for NGUI's NGUITools helpers that the code uses: making children from prefabs,
// switching objects on and off, adding components and widget-sized box colliders, and layers.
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

	/// <summary>Instantiates prefab as a child of parent with zero position, no rotation and unit scale.</summary>
	public static GameObject AddChild(GameObject parent, GameObject prefab)
	{
		GameObject go = Object.Instantiate(prefab) as GameObject;
		if (go != null && parent != null)
		{
			Transform t = go.transform;
			t.parent = parent.transform;
			t.localPosition = Vector3.zero;
			t.localRotation = Quaternion.identity;
			t.localScale = Vector3.one;
			go.layer = parent.layer;
		}
		return go;
	}

	public static void SetActive(GameObject go, bool state)
	{
		if (go != null) go.SetActive(state);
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
