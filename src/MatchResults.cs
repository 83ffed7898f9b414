/*
 * Match outcomes, NotPlayed at -1, then Forfeit, Loss and Win rising from 0.
 */
using UnityEngine;

public enum MatchResults
{
	NotPlayed = -1,
	Forfeit = 0,
	Loss = 1,
	Win = 2
}
