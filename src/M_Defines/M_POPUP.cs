namespace M_Defines
{
    /// <summary>
    /// Button count of a default popup, passed as AppManager.ShowDefalutPopup's btnCount.
    /// </summary>
    public static class M_POPUP
    {
        public const int OK = 1;
        public const int YESNO = 2;
    }
}
