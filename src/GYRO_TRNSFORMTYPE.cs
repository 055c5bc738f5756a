/// <summary>
/// Selects a translate or a rotate transform kind; Translate is zero, the default.
/// </summary>
public enum GYRO_TRNSFORMTYPE
{
    Translate,
    Rotate,
}
