/*
 * Declares whether an audio sub-item is a clip or an item, and the modes for picking sub-items.
 */
using UnityEngine;

public enum AudioSubItemType {Clip, Item}

public enum AudioPickSubItemMode {Disabled, Random, RandomNotSameTwice, Sequence, SequenceWithRandomStart, AllSimultaneously, TwoSimultaneously, StartLoopSequenceWithFirst, RandomNotSameTwiceOddsEvens}
