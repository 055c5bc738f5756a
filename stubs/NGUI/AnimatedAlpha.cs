// Stand-in for NGUI's AnimatedAlpha: while enabled, copies its alpha each frame to the widget
// and the panel on its object (it exists so an animation or a script can drive that alpha).
using UnityEngine;

[UnityEngine.PlaceholderComponent]
public class AnimatedAlpha : MonoBehaviour
{
	public float alpha = 1f;

	protected void OnEnable()
	{
		LateUpdate();
	}

	protected void LateUpdate()
	{
		UIWidget w = NGUITools.FindExisting<UIWidget>(gameObject);
		if (w != null) w.alpha = alpha;
		UIPanel p = NGUITools.FindExisting<UIPanel>(gameObject);
		if (p != null) p.alpha = alpha;
	}
}
