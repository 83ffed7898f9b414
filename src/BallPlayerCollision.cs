/// <summary>
/// Which player a ball hit; None is -1, so MAX equals the player count, 2.
/// </summary>
public enum BallPlayerCollision {None = -1, NorthPlayer, SouthPlayer, MAX}
