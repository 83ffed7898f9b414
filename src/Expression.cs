/*
 * Facial expressions with explicit values 0 to 4, Neutral being the default value 0.
 */
using UnityEngine;

public enum Expression
{
	Neutral = 0,
	Happy = 1,
	Sad = 2,
	Angry = 3,
	Other = 4,
}
