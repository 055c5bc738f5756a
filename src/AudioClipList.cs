/// <summary>
/// Enums for audio sub-item kinds, playback channels, and the modes that choose which sub-items
/// play.
/// </summary>
public enum AudioSubItemType
{
    Clip,
    Item
}

public enum AudioChannelType
{
    Default,
    Music,
    Ambience
}

public enum AudioPickSubItemMode
{
    Disabled,
    Random,
    RandomNotSameTwice,
    Sequence,
    SequenceWithRandomStart,
    AllSimultaneously,
    TwoSimultaneously,
    StartLoopSequenceWithFirst,
    RandomNotSameTwiceOddsEvens,
}
