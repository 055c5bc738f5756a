// Stand-in for NGUI's UIRect: the common base of widgets and panels. It holds an alpha and the
// anchors that SetAnchor records. Nothing is drawn, so anchors are kept but move nothing.
using UnityEngine;

[UnityEngine.PlaceholderComponent]
public abstract class UIRect : MonoBehaviour
{
	/// <summary>One side's anchor: a target and an offset in pixels from a relative point on it.</summary>
	[System.Serializable]
	public class AnchorPoint
	{
		public Transform target;
		public float relative;
		public int absolute;

		public AnchorPoint() { }
		public AnchorPoint(float relative) { this.relative = relative; }

		public void Set(Transform target, float relative, float absolute)
		{
			this.target = target;
			this.relative = relative;
			this.absolute = (int)System.Math.Floor(absolute + 0.5f);
		}
	}

	public AnchorPoint leftAnchor = new AnchorPoint(0f);
	public AnchorPoint rightAnchor = new AnchorPoint(1f);
	public AnchorPoint bottomAnchor = new AnchorPoint(0f);
	public AnchorPoint topAnchor = new AnchorPoint(1f);

	public abstract float alpha { get; set; }

	/// <summary>Anchors the four sides to go's rectangle with the given pixel offsets.</summary>
	public void SetAnchor(GameObject go, int left, int bottom, int right, int top)
	{
		Transform t = go != null ? go.transform : null;
		leftAnchor.Set(t, 0f, left);
		rightAnchor.Set(t, 1f, right);
		bottomAnchor.Set(t, 0f, bottom);
		topAnchor.Set(t, 1f, top);
		UpdateAnchors();
	}

	/// <summary>Applies the anchors. Nothing is laid out on a screen, so the recorded anchors stay as they are.</summary>
	public void UpdateAnchors()
	{
	}

	/// <summary>NGUI lets callers run a rect's per-frame anchor work by hand; here there is none to do.</summary>
	public void Update()
	{
	}
}
