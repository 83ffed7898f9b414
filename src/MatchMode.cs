/*
 * Match lengths with explicit values: a quick match, one set, or three sets.
 */
using UnityEngine;

public enum MatchMode
{
	QuickMatch = 0,
	OneSetMatch = 1,
	ThreeSetMatch = 2
}
