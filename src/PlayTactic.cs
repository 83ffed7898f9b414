/*
 * Five play tactics with explicit values 0 to 4, Baseline first as the default.
 */
using UnityEngine;

public enum PlayTactic
{
	Baseline = 0,
	AttackNet = 1,
	AllCourt = 2,
	CounterAttack = 3,
	JunkBall = 4
}
