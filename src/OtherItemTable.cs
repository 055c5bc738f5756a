using M_Defines;

/// <summary>
/// A row of the shop's "other" tab: item is the ItemTable key sold.
/// </summary>
public class OtherItemTable : MTable
{
    public string item = string.Empty;
    public string Script = string.Empty;
    public string subScript = string.Empty;

    public OtherItemTable()
    {
    }

    public override void Init()
    {
    }

    public override void Setup()
    {
    }
}
