// Stand-in for NGUI's TweenRotation: tweens the object's local rotation between the Euler angles
// `from` and `to`, lerping each angle (so 0 to 359 turns almost a full circle).
using UnityEngine;

[UnityEngine.PlaceholderComponent]
public class TweenRotation : UITweener
{
	public Vector3 from;
	public Vector3 to;

	public Quaternion value
	{
		get { return transform.localRotation; }
		set { transform.localRotation = value; }
	}

	protected override void OnUpdate(float factor, bool isFinished)
	{
		value = Quaternion.Euler(from * (1f - factor) + to * factor);
	}
}
