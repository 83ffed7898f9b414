/*
 * Names announcement cues: scoring and fault calls, serve order, tutorial and numbered games, tie
 * breaker and winner.
 */
using UnityEngine;


public enum Announcements
{
	PlayerPoint,
	OpponentPoint,
	Deuce,
	Game,
	Match,
	Set,
	Out,
	Let,
	Fault,
	DoubleFault,
	FirstServe,
	SecondServe,
	
	TutorialGame1,
	TutorialGame2,
	TutorialGame3,
	
	Game1,
	Game2,
	Game3,
	Game4,
	Game5,
	Game6,
	TieBreaker,
	
	PlayerWin,
	OpponentWin
}
