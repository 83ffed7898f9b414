/*
 * Court surfaces numbered 1 to 5, with None at 0 and MAX at 6, one past the last surface.
 */
using UnityEngine;

public enum CourtType
{
	None = 0,
	Grass = 1,
	Clay = 2,
	Hard = 3,
	Hard2 = 4,
	Artificial = 5,
	MAX = 6
}
