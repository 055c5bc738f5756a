// Stand-in for NGUI's UIWidgetContainer: the common base of buttons, toggles, progress bars,
// grids and tables.
using UnityEngine;

[UnityEngine.PlaceholderComponent]
public abstract class UIWidgetContainer : MonoBehaviour
{
}
