/// <summary>
/// Taunt kinds, with None as zero, the value of an unset field.
/// </summary>
public enum TauntType
{
	None,
	Tease,
	Lose,
	Win
}
