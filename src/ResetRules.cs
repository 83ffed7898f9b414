/// <summary>
/// Reset scopes from None at -1, then FullReset at 0, rising through Let, Fault, Point, Game, Set
/// and Match.
/// </summary>
public enum ResetRules{None = -1, FullReset = 0, Let = 1, Fault = 2, Point = 3, Game = 4, Set = 5, Match = 6};
