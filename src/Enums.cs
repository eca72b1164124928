/// <summary>
/// Audio enums with explicit values: nine sub-item pick modes numbered 0 to 8, and whether a
/// sub-item is a Clip (0) or an Item (1).
/// </summary>
public enum AudioPickSubItemMode
{
    Disabled = 0,
    Random = 1,
    RandomNotSameTwice = 2,
    Sequence = 3,
    SequenceWithRandomStart = 4,
    AllSimultaneously = 5,
    TwoSimultaneously = 6,
    StartLoopSequenceWithFirst = 7,
    RandomNotSameTwiceOddsEvens = 8
}

public enum AudioSubItemType
{
    Clip = 0,
    Item = 1
}
