// Stand-in for the parts of NGUI's NGUIMath that the other stand-ins use: the spring step and the
// bounds of the widgets under a transform, in another transform's space (for tables, grids,
// scroll views and widget colliders).
using UnityEngine;

static class NGUIMath
{
	/// <summary>Fraction of the remaining distance a spring of this strength covers in deltaTime.</summary>
	public static float SpringLerp(float strength, float deltaTime)
	{
		if (deltaTime <= 0f) return 0f;
		float f = 1f - (float)System.Math.Exp(-strength * deltaTime);
		return f < 0f ? 0f : (f > 1f ? 1f : f);
	}

	/// <summary>
	/// The box around every widget on content and below it, in relativeTo's local space
	/// (relativeTo is content or one of its parents). Inactive objects and disabled widgets count
	/// only with considerInactive. With no widget the box is empty, at the origin.
	/// </summary>
	public static Bounds CalculateRelativeWidgetBounds(Transform relativeTo, Transform content, bool considerInactive = false)
	{
		bool any = false;
		Vector3 min = Vector3.zero, max = Vector3.zero;
		if (content != null) Collect(relativeTo, content, considerInactive, ref any, ref min, ref max);
		if (!any) return new Bounds(Vector3.zero, Vector3.zero);
		Bounds b = new Bounds((min + max) * 0.5f, max - min);
		return b;
	}

	static void Collect(Transform relativeTo, Transform t, bool considerInactive, ref bool any, ref Vector3 min, ref Vector3 max)
	{
		if (!considerInactive && !t.gameObject.activeInHierarchy) return;
		foreach (UIWidget w in t.gameObject.GetComponents<UIWidget>())
		{
			if (!considerInactive && !w.enabled) continue;
			Vector2 po = w.pivotOffset;
			float x0 = -po.x * w.width, y0 = -po.y * w.height;
			float x1 = x0 + w.width, y1 = y0 + w.height;
			Add(ToSpace(relativeTo, t, new Vector3(x0, y0, 0f)), ref any, ref min, ref max);
			Add(ToSpace(relativeTo, t, new Vector3(x1, y0, 0f)), ref any, ref min, ref max);
			Add(ToSpace(relativeTo, t, new Vector3(x0, y1, 0f)), ref any, ref min, ref max);
			Add(ToSpace(relativeTo, t, new Vector3(x1, y1, 0f)), ref any, ref min, ref max);
		}
		for (int i = 0; i < t.childCount; i++)
			Collect(relativeTo, t.GetChild(i), considerInactive, ref any, ref min, ref max);
	}

	static void Add(Vector3 p, ref bool any, ref Vector3 min, ref Vector3 max)
	{
		if (!any)
		{
			min = max = p;
			any = true;
			return;
		}
		min = Vector3.Min(min, p);
		max = Vector3.Max(max, p);
	}

	/// <summary>A point in t's local space, carried up the parents to relativeTo's local space.</summary>
	public static Vector3 ToSpace(Transform relativeTo, Transform t, Vector3 p)
	{
		while (t != null && t != relativeTo)
		{
			p = t.localRotation * Vector3.Scale(t.localScale, p) + t.localPosition;
			t = t.parent;
		}
		return p;
	}
}
