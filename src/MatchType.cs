/*
 * Kinds of match with explicit values 0 to 3, and None at -1.
 */
using UnityEngine;

public enum MatchType
{
	None = -1,
	Tournament = 0,
	FriendVS = 1,
	TwoPlayers = 2,
	Tutorial = 3,
}
