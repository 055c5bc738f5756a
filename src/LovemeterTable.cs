using M_Defines;

/// <summary>
/// Rows of the love-meter app.
/// </summary>
public class LovemeterTable : MTable
{
    public LovemeterTable()
    {
    }

    public override void Init()
    {
    }

    public override void Setup()
    {
    }
}
