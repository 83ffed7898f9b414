/// <summary>
/// Four umpire kinds numbered zero to three, with Default as zero.
/// </summary>
public enum UmpireType
{
	Default,
	Splinter,
	Squidward,
	Remington
}
