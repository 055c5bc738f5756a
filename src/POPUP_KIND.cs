/// <summary>
/// Button count of a default popup, passed as AppManager.ShowDefalutPopup's btnCount.
/// </summary>
public static class POPUP_KIND
{
    public const int OK = 1;
}
