/*
 * Serializable enums grading placement confidence and naming a ball's depth, from baseline to net,
 * and side, from opposite to same side.
 */
using System;
using UnityEngine;

[Serializable]
public enum BallPlacementConfidence
{
	High,
	Normal,
	Low
}

[Serializable]
public enum BallZPlacement
{
	Baseline = 0,
	Center = 1,
	Net = 2
}

[Serializable]
public enum BallXPlacement
{
	Opposite = 0,
	Center = 1,
	SameSide = 2
}
