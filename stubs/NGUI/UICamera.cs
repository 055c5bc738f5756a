// Stand-in for NGUI's UICamera: the camera that turns mouse and touch input into UI events.
// Only the switches for mouse and touch input are kept; headless, no input arrives through it.
using UnityEngine;

[UnityEngine.PlaceholderComponent]
public class UICamera : MonoBehaviour
{
	public bool useMouse = true;
	public bool useTouch = true;
}
