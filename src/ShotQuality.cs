/*
 * Shot grades rising in value from Bad (0) to Perfect (3).
 */
using UnityEngine;

public enum ShotQuality
{
	Bad = 0,
	Good = 1,
	Great = 2,
	Perfect = 3
}
