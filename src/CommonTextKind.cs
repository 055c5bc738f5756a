/// <summary>
/// Indexes of CommonText.GetText(int) texts that callers name.
/// </summary>
public static class CommonTextKind
{
    /// <summary>
    /// "아직은 선택할 수 없습니다." — shown when the route cannot be changed yet.
    /// </summary>
    public const int TURN_SENCE_TOAST = 24;
}
