/*
 * Two play styles with explicit values, Offensive at 0 being the default.
 */
using UnityEngine;

public enum PlayStyle
{
	Offensive = 0,
	Defensive = 1
}
