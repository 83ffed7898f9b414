/// <summary>
/// Countries and places numbered in declaration order from 0; Max follows the last entry, so its
/// value, 43, equals the count of entries before it.
/// </summary>
public enum Country
{
	Argentina, Australia, Austria, Belgium, Brazil,
	Canada, Chile, China, Croatia, CzechRepublic,
	Egypt, France, Germany, Greece, Hungary,
	India, Ireland, Israel, Italy, Japan,
	Malaysia, Mexico, Netherlands, NewZealand, Pakistan,
	Portugal, Romania, Russia, Serbia, Slovakia,
	SouthAfrica, SouthKorea, Spain, Sweden, Switzerland,
	Thailand, Turkey, UnitedKingdom, UnitedStates, Vietnam,
	BikiniBottom, TrailerPark, Sewer, Max
}
