public enum UmpireAnimations
{
	/// <summary>
	/// Nothing is zero, so an unset field plays no umpire animation.
	/// </summary>
	Nothing,

	// Umpire animations idle
	EatPopcorn,
	SipDrink,

	// Umpire animations other
	CameraWave,
	ClapHands,

	// Umpire animations in-match
	ThrowPopcorn,
}
