using M_Defines;

/// <summary>
/// A kind of in-game notice, keyed by the second field of a notice key ("talk1|PUSH_TALK|3|story").
/// Name is the title and Script the text ({0} takes the character name or subDesc); ConnectApp
/// is the M_APPLIST the banner opens; Order sorts pending notices (lower first).
/// </summary>
public class PushTable : MTable
{
    public M_PUSHTYPE pushType;
    public string Name = string.Empty;
    public string Script = string.Empty;
    public string subDesc = string.Empty;
    public string ConnectApp = string.Empty;
    public int Order;

    /// <summary>
    /// The full notice key this copy stands for (set by DataManager.SortPush).
    /// </summary>
    public string realKey = string.Empty;

    public PushTable()
    {
    }

    public PushTable(PushTable src)
    {
        key = src.key;
        otherkey = src.otherkey;
        othervalue = src.othervalue;
        pushType = src.pushType;
        Name = src.Name;
        Script = src.Script;
        subDesc = src.subDesc;
        ConnectApp = src.ConnectApp;
        Order = src.Order;
        realKey = src.realKey;
    }

    public override void Init()
    {
    }

    public override void Setup()
    {
    }

    public static int Sort(PushTable a, PushTable b)
    {
        return a.Order.CompareTo(b.Order);
    }
}
