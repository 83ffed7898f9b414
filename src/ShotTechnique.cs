/*
 * Shot techniques: Normal (0), HalfVolley (1) or Volley (2), Normal being the default.
 */
using UnityEngine;

public enum ShotTechnique
{
	Normal = 0,
	HalfVolley = 1,
	Volley = 2
}
