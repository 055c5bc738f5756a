using M_Defines;

/// <summary>
/// A post of the SNS newsfeed. StoryTable is the story that opened it; isNew marks it unseen.
/// </summary>
public class SNSTable : MTable
{
    public string name = string.Empty;
    public string profileimg = string.Empty;
    public string imageFile = string.Empty;
    public string Script = string.Empty;

    public string StoryTable = string.Empty;
    public bool isNew;

    public SNSTable()
    {
    }

    public override void Init()
    {
    }

    public override void Setup()
    {
    }
}
