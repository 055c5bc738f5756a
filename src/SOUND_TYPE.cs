/// <summary>
/// Sound categories BGM, FX and VOICE, with MAX at 3 as their count.
/// </summary>
public enum SOUND_TYPE
{
    BGM,
    FX,
    VOICE,
    MAX
}
