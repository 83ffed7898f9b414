/*
 * Picks one RGB channel by index 0 to 2, with None at -1.
 */
using UnityEngine;

public enum ColourComponent
{
    None = -1,
    Red = 0,
    Green = 1,
    Blue = 2
}
