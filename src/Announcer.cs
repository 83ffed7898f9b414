/// <summary>
/// The match's voice: the umpire of the current court, whose voice the calls use.
/// </summary>
public static class Announcer
{
	public static UmpireType currentUmpire = UmpireType.Default;
}
