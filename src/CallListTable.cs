using M_Defines;

/// <summary>
/// A phone call with character CharTarget: dir R is a call the player receives, S one the player
/// makes. time is the hour (1 to 24) it can be made, 0 pinning it to the hour it opens; shortNum
/// is a speed-dial number; type, when set, announces the call with a popup. StoryTable is the
/// story played on the call.
/// </summary>
public class CallListTable : MTable
{
    public string CharTarget = string.Empty;
    public CALL_DIRECTION dir = CALL_DIRECTION.R;
    public int time;
    public string shortNum = string.Empty;
    public string type = string.Empty;
    public string StoryTable = string.Empty;

    public bool isOpen;

    public CallListTable()
    {
    }

    public override void Init()
    {
    }

    public override void Setup()
    {
    }
}
