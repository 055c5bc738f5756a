using M_Defines;

/// <summary>
/// One day of the daily check; rows are read in table order, day 1 first.
/// </summary>
public class DailycheckTable : MTable
{
    public string Name = string.Empty;
    public string Script = string.Empty;
    public string Imagefile = string.Empty;
    public M_DATA Rtype = M_DATA.GOLD;
    public int RewardValue;

    public DailycheckTable()
    {
    }

    public override void Init()
    {
    }

    public override void Setup()
    {
    }
}
