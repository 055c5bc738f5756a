// Stand-in for NGUI's UISlider: a progress bar the user can drag; value and onChange come from
// UIProgressBar.

[UnityEngine.PlaceholderComponent]
public class UISlider : UIProgressBar
{
}
