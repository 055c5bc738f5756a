using M_Defines;

/// <summary>
/// One possible content of the gift box; DataManager.GetGiftBox picks a row at random.
/// </summary>
public class DailyGiftTable : MTable
{
    public M_DATA Rtype = M_DATA.GOLD;
    public int RewardValue;

    public DailyGiftTable()
    {
    }

    public override void Init()
    {
    }

    public override void Setup()
    {
    }
}
