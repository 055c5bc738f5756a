// Stand-in for NGUI's SpringPosition: while enabled, springs the object's local position
// towards target on the engine loop; once there it turns itself off and calls onFinished.
using UnityEngine;

[UnityEngine.PlaceholderComponent]
public class SpringPosition : MonoBehaviour
{
	public delegate void OnFinished();

	public static SpringPosition current;

	public Vector3 target = Vector3.zero;
	public float strength = 10f;
	public bool ignoreTimeScale = false;
	public OnFinished onFinished;

	protected void Update()
	{
		float delta = ignoreTimeScale ? Time.unscaledDeltaTime : Time.deltaTime;
		Vector3 pos = transform.localPosition;
		pos += (target - pos) * NGUIMath.SpringLerp(strength, delta);
		bool done = (target - pos).sqrMagnitude < 0.01f;
		if (done) pos = target;
		transform.localPosition = pos;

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
}
