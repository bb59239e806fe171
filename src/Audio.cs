/*
 * Declares an interface that reports a registered base class type, and enums naming audio sub-item
 * pick modes and sub-item kinds.
 */
using UnityEngine;


#region Audio

public interface IRegisteredComponent
{
 System.Type GetRegisteredComponentBaseClassType();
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

public enum AudioSubItemType
{
    Clip,
    Item
}
#endregion
