// Stand-in for NGUI's SpringPanel: while enabled, springs its panel's local position towards
// target on the engine loop, moving the panel's clip offset the other way so the content
// scrolls; once there it turns itself off and calls onFinished.
using UnityEngine;

[UnityEngine.PlaceholderComponent]
public class SpringPanel : MonoBehaviour
{
	public delegate void OnFinished();

	public static SpringPanel current;

	public Vector3 target = Vector3.zero;
	public float strength = 10f;
	public OnFinished onFinished;

	protected void Update()
	{
		Vector3 before = transform.localPosition;
		Vector3 after = before + (target - before) * NGUIMath.SpringLerp(strength, Time.unscaledDeltaTime);
		bool done = (target - after).sqrMagnitude < 0.01f;
		if (done) after = target;

		transform.localPosition = after;
		UIPanel panel = NGUITools.FindExisting<UIPanel>(gameObject);
		if (panel != null)
		{
			Vector3 offset = after - before;
			Vector2 co = panel.clipOffset;
			co.x -= offset.x;
			co.y -= offset.y;
			panel.clipOffset = co;
		}

		if (done)
		{
			enabled = false;
			if (onFinished != null)
			{
				current = this;
				try { onFinished(); }
				finally { current = null; }
			}
		}
	}

	/// <summary>Starts springing the panel on go towards pos, adding the SpringPanel if missing.</summary>
	public static SpringPanel Begin(GameObject go, Vector3 pos, float strength)
	{
		SpringPanel sp = NGUITools.FindExisting<SpringPanel>(go);
		if (sp == null) sp = go.AddComponent<SpringPanel>();
		sp.target = pos;
		sp.strength = strength;
		sp.onFinished = null;
		sp.enabled = true;
		return sp;
	}
}
