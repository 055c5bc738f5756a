// Stand-in for NGUI's UISlider: a progress bar the user can drag; value and onChange come from
// UIProgressBar.
using UnityEngine;

[UnityEngine.PlaceholderComponent]
public class UISlider : UIProgressBar
{
}
