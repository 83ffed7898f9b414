using UnityEngine;

/// <summary>
/// Where and when the ball last touched something, and what it was.
/// </summary>
public class BallBounceData
{
	public float time;
	public Vector3 position;
	/// <summary>
	/// The bounce was on the north half (z > 0).
	/// </summary>
	public bool northSide;
	public BallCollisionTarget collision = BallCollisionTarget.None;
	public BallPlayerCollision playerCollision = BallPlayerCollision.None;
	public CourtLocation location = CourtLocation.None;

	public BallBounceData()
	{
	}

	public void SetData(BallBounceData p_data)
	{
		time = p_data.time;
		position = p_data.position;
		northSide = p_data.northSide;
		collision = p_data.collision;
		playerCollision = p_data.playerCollision;
		location = p_data.location;
	}
}
