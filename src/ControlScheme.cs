/*
 * Input schemes numbered from 0 to 3, with None sitting apart at -1.
 */
using UnityEngine;

public enum ControlScheme
{
	None = -1,
	Tilt = 0,
	Joystick = 1,
	TouchPos = 2,
	GameController = 3
}
