/// <summary>
/// What a ball struck: either court half, out of bounds, the net, a player, or None at 0.
/// </summary>
public enum BallCollisionTarget {None = 0, NorthCourt = 1, SouthCourt = 2, OOB = 3, Net = 4, Player = 5}
