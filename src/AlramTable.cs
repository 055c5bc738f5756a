using M_Defines;

/// <summary>
/// An entry of the alarm (schedule) app, opened by a story. StoryTable is the story that opened
/// it; isNew marks it unread.
/// </summary>
public class AlramTable : MTable
{
    public string Script = string.Empty;
    public string Imgfile = string.Empty;

    public string StoryTable = string.Empty;
    public bool isNew;

    public AlramTable()
    {
    }

    public override void Init()
    {
    }

    public override void Setup()
    {
    }
}
