namespace M_Defines
{
    /// <summary>
    /// Named only in using-aliases; no value is read.
    /// </summary>
    [System.Serializable]
    public enum M_SHOP
    {
    }
}
