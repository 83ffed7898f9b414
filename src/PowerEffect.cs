/*
 * Special shot effects valued 2 to 10, with Unknown at 0 as default and None at 1.
 */
using UnityEngine;

public enum PowerEffect
{
	Unknown = 0,
	None = 1,
	PowerShot = 2,
	BombShot = 3,
	ThunderShot = 4,
	CurveShot = 5,
	Whirlwind = 6,
	SlimeBomb = 7,
	Boomerang = 8,
	SuperDash = 9,
	TimeSlow = 10
}
