/// <summary>
/// None is -1, so the nine tournaments run from zero and MAX equals nine.
/// </summary>
public enum Tournaments
{
	None = -1,
	SanjayCraigSpecial,
	TMNTSpecial,
	BikiniBottomSpecial,
	AustralianOpen,
	BrazilOpen,
	FrenchOpen,
	TokyoChallenge,
	WimbledonCup,
	UsOpen,
	MAX,
}
