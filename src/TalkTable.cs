using M_Defines;

/// <summary>
/// A chat room of the talk app (ConnectApp "TALK") or an SNS direct-message thread (any other
/// ConnectApp). TagetKey is the character key of the other side; type ("Normal", "Special",
/// "SpinOff") is the M_TALKTYPE; a special talk must be read within LimitTime ("hh:mm:ss").
/// StoryTable is the story that opened the room.
/// </summary>
public class TalkTable : MTable
{
    public string Name = string.Empty;
    public string Script = string.Empty;
    public string imgFile = string.Empty;
    public string ConnectApp = string.Empty;
    public string TagetKey = string.Empty;
    public string type = "Normal";
    public string LimitTime = string.Empty;
    public int count;

    public M_TALKTYPE talkType = M_TALKTYPE.Normal;
    public string StoryTable = string.Empty;
    public bool isOpen;

    public TalkTable()
    {
    }

    public override void Init()
    {
    }

    public override void Setup()
    {
        if (!string.IsNullOrEmpty(type))
        {
            talkType = M_Function.GetEnumParse<M_TALKTYPE>(type);
        }
    }
}
