using UnityEngine;

/// <summary>
/// A computer player. The chances say how it picks where to return the ball; with targetObj set
/// (training), it aims at that object instead.
/// </summary>
public class TennisAI : TennisPlayer
{
	/// <summary>
	/// Chance (0 to 1) of aiming at the middle of the court rather than anywhere on it.
	/// </summary>
	public float chanceToReturnBallCenterCourt = 0.5f;
	/// <summary>
	/// Chance (0 to 1) of aiming near the opponent, within returnBallNearOpponentRadius of the half's
	/// size around them.
	/// </summary>
	public float chanceToReturnBallNearOpponent = 0.5f;
	public float returnBallNearOpponentRadius = 0.3f;

	public Transform targetObj;

	protected override void DoUpdate()
	{
		if (targetObj != null)
		{
			targetDesiredPosition.x = targetObj.position.x;
			targetDesiredPosition.z = targetObj.position.z;
		}

		base.DoUpdate();
	}
}
