/*
 * Shot types from Normal (0) through three spins to Lob (4).
 */
using UnityEngine;

public enum ShotType
{
	Normal = 0,
	TopSpin = 1,
	LeftSpin = 2,
	RightSpin = 3,
	Lob = 4
}
