using UnityEngine;

/// <summary>
/// A computer player. The chances say how it picks where to return the ball; with targetObj set
/// (training), it aims at that object instead. Otherwise it replays the placements recorded in its
/// profile's play data (BallPlacementInfo).
/// </summary>
public class TennisAI : TennisPlayer
{
	/// <summary>
	/// Seconds the AI waits before it tosses its serve.
	/// </summary>
	private const float serveThinkTime = 1f;
	/// <summary>
	/// Chance of missing a return, by the quality (Bad to Perfect) of the shot coming.
	/// </summary>
	private static readonly float[] missChance = new float[] {0.03f, 0.08f, 0.15f, 0.25f};
	/// <summary>
	/// Margin kept inside the lines when aiming.
	/// </summary>
	private const float lineMargin = 0.6f;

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

	private BallPlacement.BallPlacementInfo placementInfo;
	/// <summary>
	/// Whether the coming ball has been judged yet (return or miss).
	/// </summary>
	private bool decided;

	public override void BeginMatch()
	{
		base.BeginMatch();
		placementInfo = new BallPlacement.BallPlacementInfo(playStyle != null ? playStyle.data : null);
	}

	public override void ResetValues()
	{
		base.ResetValues();
		decided = false;
	}

	protected override void DoUpdate()
	{
		if (targetObj != null)
		{
			targetDesiredPosition.x = targetObj.position.x;
			targetDesiredPosition.z = targetObj.position.z;
		}

		base.DoUpdate();
	}

	/// <summary>
	/// Picks a recorded serve, puts it in the right service box and tosses.
	/// </summary>
	protected override void ServeUpdate()
	{
		if (IsServer && !tossBall && currentAnimationState == TennisAnimationState.Serving && serveTimer >= serveThinkTime && targetObj == null)
		{
			Vector3 l_target;
			Vector2 l_spin;
			placementInfo.GetServe(out l_target, out l_spin);
			Rect l_box = gameFlow.ServiceBox();
			targetDesiredPosition.x = Mathf.Clamp(Mathf.Abs(l_target.x) * Mathf.Sign(l_box.center.x), l_box.xMin + lineMargin, l_box.xMax - lineMargin);
			targetDesiredPosition.z = Mathf.Clamp(Mathf.Abs(l_target.z) * Mathf.Sign(l_box.center.y), l_box.yMin + lineMargin, l_box.yMax - lineMargin);
			targetActualPosition = targetDesiredPosition;
			spin = l_spin;
			targetScale = Mathf.Clamp(maxAccuracy / Stats.serve, minAccuracy, maxAccuracy);
			canHitBall = tossBall = true;
		}

		base.ServeUpdate();
	}

	/// <summary>
	/// Judges the coming ball once: a miss by chance (more often against a better shot), or a
	/// return aimed at the centre, near the opponent or at a recorded placement.
	/// </summary>
	protected override void RallyUpdate()
	{
		if (shouldHitBall && !decided && gameFlow != null)
		{
			decided = true;
			float l_miss = opponent != null ? missChance[(int)opponent.shotQuality] / Stats.defence : 0f;
			if (Random.value >= l_miss)
			{
				AimReturn();
				canHitBall = true;
			}
		}
		else if (!shouldHitBall)
		{
			decided = false;
		}

		base.RallyUpdate();
	}

	private void AimReturn()
	{
		Vector3 l_me = transform.position;
		Vector3 l_opponent = opponentTransform != null ? opponentTransform.position : courtBounds.center;
		Vector3 l_target;
		Vector2 l_spin = Vector2.zero;

		if (targetObj != null)
		{
			l_target = targetObj.position;
		}
		else if (Random.value < chanceToReturnBallCenterCourt)
		{
			l_target = new Vector3(courtBounds.center.x, 0f, courtBounds.center.y);
		}
		else if (Random.value < chanceToReturnBallNearOpponent)
		{
			Vector2 l_near = Random.insideUnitCircle * returnBallNearOpponentRadius;
			l_target = new Vector3(l_opponent.x + l_near.x * courtBounds.width, 0f, l_opponent.z + l_near.y * courtBounds.height);
		}
		else
		{
			placementInfo.GetShot(l_me, l_opponent, out l_target, out l_spin);
			// Placements are kept on the positive half; turn them onto the half being aimed at.
			if (l_target.z * courtBounds.center.y < 0)
				l_target *= -1f;
		}

		targetDesiredPosition.x = Mathf.Clamp(l_target.x, courtBounds.xMin + lineMargin, courtBounds.xMax - lineMargin);
		targetDesiredPosition.z = Mathf.Clamp(l_target.z, courtBounds.yMin + lineMargin, courtBounds.yMax - lineMargin);
		targetActualPosition = targetDesiredPosition;
		spin = l_spin;
		targetScale = Mathf.Clamp(maxAccuracy / Stats.accuracy, minAccuracy, maxAccuracy);

		if (powerMeter >= powerShotCost && placementInfo.CanDoPowershot(l_me, l_opponent, targetActualPosition))
			DoPowerShot();
	}
}
