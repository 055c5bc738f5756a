/// <summary>
/// Call direction values start at 1, so the default zero matches no member.
/// </summary>
public enum CALL_DIRECTION
{
    R = 1,
    S = 2,
}
