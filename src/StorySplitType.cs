/// <summary>
/// Values of PlayerData.StorySplitType: the route chosen at "Branch" (0 none yet, 1 route A,
/// 2 route B).
/// </summary>
public static class StorySplitType
{
    public const int NONE = 0;
}
