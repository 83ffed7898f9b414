/// <summary>
/// Stadium choices with None as zero; MAX equals five, the number of entries before it.
/// </summary>
public enum StadiumType
{
	None,
	Default,
	BikiniBottom,
	SanjayAndCraig,
	TMNT,
	MAX
}
