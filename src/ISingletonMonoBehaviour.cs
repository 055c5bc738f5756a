/// <summary>
/// Internal contract exposing one read-only flag, isSingletonObject, to implementers.
/// </summary>
internal interface ISingletonMonoBehaviour
{
    bool isSingletonObject { get; }
}
