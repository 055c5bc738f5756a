using M_Defines;

/// <summary>
/// The title card shown before a story: covertype is NORMAL, SPECIAL, MEMORY or ENDING, filename
/// the illustration.
/// </summary>
public class CoverTable : MTable
{
    public string covertype = "NORMAL";
    public string name = string.Empty;
    public string Script = string.Empty;
    public string filename = string.Empty;

    public CoverTable()
    {
    }

    public override void Init()
    {
    }

    public override void Setup()
    {
    }
}
