/// <summary>
/// A call the player can miss: it rings between the hours time and EndTime (0 to 23).
/// </summary>
public class MissedCallTable : CallListTable
{
    public int EndTime;

    public MissedCallTable()
    {
    }
}
