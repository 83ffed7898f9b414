/*
 * Holds one static flag that any code reads and sets through the class.
 */
using UnityEngine;

public class UIGlobal
{
    public static bool buttonPress;
}
