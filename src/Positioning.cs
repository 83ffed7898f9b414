/*
 * Court depth positions from Baseline (0) through Center to Net (2), matching BallZPlacement's
 * names and values.
 */
using UnityEngine;

public enum Positioning
{
	Baseline = 0,
	Center = 1,
	Net = 2
}
