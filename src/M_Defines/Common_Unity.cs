namespace M_Defines
{
    /// <summary>
    /// Named only in using-aliases; holds nothing.
    /// </summary>
    public static class Common_Unity
    {
    }
}
