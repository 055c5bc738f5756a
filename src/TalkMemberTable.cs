using M_Defines;

/// <summary>
/// A profile of chat member TagetKey (a character key); Script is the status message. isUpdate
/// marks a profile changed since last seen.
/// </summary>
public class TalkMemberTable : MTable
{
    public string TagetKey = string.Empty;
    public string Script = string.Empty;

    public bool isUpdate;

    public TalkMemberTable()
    {
    }

    public override void Init()
    {
    }

    public override void Setup()
    {
    }
}
