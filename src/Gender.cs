/*
 * Male and Female plus named entries numbered 2 to 12; Max, 13, counts every entry below it, while
 * All sits apart at 999.
 */
using UnityEngine;

public enum Gender
{
	None = -1,
	Male = 0,
	Female = 1,
	NickSpongebob = 2,
	NickPatrick = 3,
	NickKrabs = 4,
	NickLeonardo = 5,
	NickRaphael = 6,
	NickDonatello = 7,
	NickMichaelangelo = 8,
	NickSanjay = 9,
	NickMegan = 10,
	NickHector = 11,
	NickSandy = 12,
	Max = 13,
	
	All = 999
}
