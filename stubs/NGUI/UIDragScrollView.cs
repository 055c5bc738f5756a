// Stand-in for NGUI's UIDragScrollView: lets drags on its object scroll a UIScrollView.
// Nothing is dragged headless, so it only names the scroll view.
using UnityEngine;

[UnityEngine.PlaceholderComponent]
public class UIDragScrollView : MonoBehaviour
{
}
