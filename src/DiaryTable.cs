using M_Defines;

/// <summary>
/// A diary entry (NORMAL, MEMORY or DATE). StoryTable is the story it plays, which is also the
/// story that opens it; the entry stays locked until that story is finished.
/// </summary>
public class DiaryTable : MTable
{
    public M_DIARYTYPE type = M_DIARYTYPE.NORMAL;
    public string name = string.Empty;
    public string Script = string.Empty;
    public string subScript = string.Empty;
    public string imagefile = string.Empty;
    public string subimg = string.Empty;

    public string StoryTable = string.Empty;
    public bool isOpen;

    public DiaryTable()
    {
    }

    public override void Init()
    {
    }

    public override void Setup()
    {
    }

    /// <summary>
    /// Orders entries by key.
    /// </summary>
    public static int Sort(DiaryTable a, DiaryTable b)
    {
        return string.CompareOrdinal(a.key, b.key);
    }
}
