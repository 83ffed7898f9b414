/*
 * Three difficulty levels with explicit values 0 to 2, Easy being the default.
 */
using UnityEngine;

public enum Difficulty
{
	Easy = 0,
	Normal = 1,
	Hard = 2
}
