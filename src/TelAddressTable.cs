using M_Defines;

/// <summary>
/// A phone-book entry: dialling shortNum or PhoneNum (dashes ignored) calls CharTarget.
/// </summary>
public class TelAddressTable : MTable
{
    public string CharTarget = string.Empty;
    public string PhoneNum = string.Empty;
    public string shortNum = string.Empty;

    public TelAddressTable()
    {
    }

    public override void Init()
    {
    }

    public override void Setup()
    {
    }
}
