using M_Defines;

/// <summary>
/// A gallery picture of character CharTarget (shown under RealTarget, which GalleryScript sets
/// from CharacterTable.ConnectChar). otherkey/othervalue, when set, list the item keys
/// ('|'-separated) that must all be owned to show it; StoryTable is a story it can replay.
/// </summary>
public class GalleryTable : MTable
{
    public ImageType imgType = ImageType.Profile;
    public string CharTarget = string.Empty;
    public string imgfile = string.Empty;
    public string shareImg = string.Empty;
    public string sharemessage = string.Empty;
    public string Script = string.Empty;
    public string StoryTable = string.Empty;

    public string RealTarget = string.Empty;

    public GalleryTable()
    {
    }

    public override void Init()
    {
    }

    public override void Setup()
    {
    }
}
