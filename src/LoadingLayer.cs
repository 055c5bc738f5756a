/// <summary>
/// The loading mark (FX "Loading"): a layer of the current scene while it shows, so AppManager's
/// ShowFX and CloseFx can add and end it like any other layer.
/// </summary>
public class LoadingLayer : BCLayer
{
}
