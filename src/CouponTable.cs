using M_Defines;

/// <summary>
/// A coupon or event reward id (the key): RewardType says what it gives and Value names the
/// ItemTable, ItemSetTable, InappTable or GalleryTable key for the kinds that need one.
/// </summary>
public class CouponTable : MTable
{
    public M_DATA RewardType = M_DATA.NONE;
    public string Value = string.Empty;

    public CouponTable()
    {
    }

    public override void Init()
    {
    }

    public override void Setup()
    {
    }
}
