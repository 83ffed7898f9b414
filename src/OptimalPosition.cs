/// <summary>
/// Shot positions; Max, 4, counts the entries before it, and LastResort comes after Max.
/// </summary>
public enum OptimalPosition {Smash, SecondVolley, HalfVolley, FullVolley, Max, LastResort}
