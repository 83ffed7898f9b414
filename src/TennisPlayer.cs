using UnityEngine;

/// <summary>
/// A player on court, human or AI: where it aims (the target), its spin, power meter and powers,
/// and the hooks that TennisHuman and TennisAI fill in. Update reads input while InputEnabled, then
/// runs DoUpdate, which calls ServeUpdate or RallyUpdate by the game state.
/// </summary>
public class TennisPlayer : MonoBehaviour
{
	/// <summary>
	/// Unity's default gravity, used to aim launches.
	/// </summary>
	private const float gravity = 9.81f;
	private const float maxSideSpin = 10f;
	private const float maxTopSpin = 6f;
	private const float maxBackSpin = 6f;
	/// <summary>
	/// Meter points a power shot costs, out of 100.
	/// </summary>
	protected const int powerShotCost = 50;

	#region Scene references
	[HideInInspector] public Avatar avatar;
	[HideInInspector] public Camera gameCam;
	[HideInInspector] public FloatingCamera floatingCamera;
	[HideInInspector] public Transform targetter;
	[HideInInspector] public ParticleSystem footFire;
	[HideInInspector] public GameObject powerShotParticles;
	[HideInInspector] public GameObject whirlwindParticles;
	[HideInInspector] public AnimationCurve divingCurve;
	[HideInInspector] public AnimationCurve slidingCurve;

	[HideInInspector] public GameFlowManager gameFlow;
	[HideInInspector] public Ball ball;
	[HideInInspector] public TennisPlayer opponent;
	[HideInInspector] public Transform opponentTransform;

	protected Transform myTransform;
	#endregion

	#region Training
	[HideInInspector] public Transform trainingStandTarget;
	[HideInInspector] public ShotAngleCalculator shotAngleCalculator;
	/// <summary>
	/// Stands in for the opponent in training (the ball machine).
	/// </summary>
	[HideInInspector] public Transform opponentHelper;
	#endregion

	#region Stats and powers
	private PlayerAttributes stats = new PlayerAttributes();
	public PlayerPlayingStyle playStyle;
	public PlayerPlayingStyleRecording playStyleRecord;

	public bool isAllowSliding;
	public bool isAllowDiving;
	public bool isAllowBoomerangPower;
	public PowerEffect[] allowUsingPowers = new PowerEffect[0];
	public PowerEffect[] allowUsingPowersDefence = new PowerEffect[0];

	/// <summary>
	/// 0 to 100; a power shot needs 50.
	/// </summary>
	public int powerMeter;
	public bool powerShotReady;
	/// <summary>
	/// -1 when none is pending, otherwise above 0 while armed.
	/// </summary>
	public float powerShotOffensive = -1;
	public float powerShotDefensive = -1;
	public float powerDash = -1;
	public bool powerShotOffensivePerformed;
	public bool powerShotDefensivePerformed;
	#endregion

	#region Play state
	public bool InputEnabled;
	/// <summary>
	/// Plays the north half (z > 0).
	/// </summary>
	public bool northSide;
	public TennisAnimationState currentAnimationState = TennisAnimationState.None;

	public bool canHitBall;
	public bool shouldHitBall;
	public bool tossBall;
	public bool hitting;
	public bool smashing;

	public Vector2 spin;
	public Vector2 swipeHitDistance;
	public ShotType shotType = ShotType.Normal;
	public ShotQuality shotQuality = ShotQuality.Good;

	public float flightTimer;
	public float optimalFlightTime = 1f;
	#endregion

	#region Target
	/// <summary>
	/// The half being aimed at, with y as world z.
	/// </summary>
	public Rect courtBounds;
	public Vector3 targetActualPosition;
	public Vector3 targetDesiredPosition;
	public Vector3 radiusBounds;
	public float targetScale = 1f;
	public float minAccuracy = 1f;
	public float maxAccuracy = 3f;
	#endregion

	#region Engine
	/// <summary>
	/// How far the ball may be from the player, sideways and along the court, to be hit.
	/// </summary>
	private const float reachSide = 2.5f;
	private const float reachDepth = 1.2f;
	private const float reachHeight = 3.5f;
	private const float smashHeight = 2.2f;
	/// <summary>
	/// Running speed in metres a second at speed stat 1.
	/// </summary>
	private const float runSpeed = 6f;
	/// <summary>
	/// Players wait a metre behind the baseline, or this far from the net in net play.
	/// </summary>
	private const float homeDepth = 1f;
	private const float netPlayDepth = 4f;
	/// <summary>
	/// The player stands this far behind where the ball will first bounce.
	/// </summary>
	private const float behindBounce = 3.5f;
	/// <summary>
	/// A serve not started after this many seconds is started by itself.
	/// </summary>
	private const float autoServeTime = 3f;
	private const float tossSpeed = 5f;
	private const float tossHeight = 1.6f;
	private const float hitHeight = 0.8f;
	private const float netHeight = 0.914f;
	/// <summary>
	/// Meter points won by a return, by its quality (Bad to Perfect).
	/// </summary>
	private static readonly int[] powerGain = new int[] {5, 10, 15, 20};

	protected float serveTimer;
	private bool tossed;
	private float tossTimer;
	private Vector3 tossStart;
	private Vector3 runTarget;
	#endregion

	public PlayerAttributes Stats
	{
		get { return stats; }
	}

	/// <summary>
	/// This player serves the current point.
	/// </summary>
	public bool IsServer
	{
		get { return gameFlow != null && northSide == gameFlow.serve.serviceNorth; }
	}

	/// <summary>
	/// Sign of z on this player's half.
	/// </summary>
	protected float SideSign
	{
		get { return northSide ? 1f : -1f; }
	}

	#region Unity
	private void Start()
	{
		if (gameFlow == null)
			gameFlow = GameFlowManager.gameFlow;
		if (ball == null)
			ball = (Ball)FindObjectOfType(typeof(Ball));

		Init();
		OnStart();
	}

	private void Update()
	{
		if (InputEnabled)
			GetInput();

		DoUpdate();
	}
	#endregion

	#region Hooks
	protected virtual void OnStart()
	{
	}

	/// <summary>
	/// Takes the side from the position and aims at the other half.
	/// </summary>
	protected virtual void Init()
	{
		myTransform = transform;
		northSide = myTransform.position.z > 0;
		courtBounds = northSide ? CourtBoundsData.SouthCourtBounds : CourtBoundsData.NorthCourtBounds;
		targetScale = maxAccuracy;
		runTarget = myTransform.position;
		if (opponentTransform == null)
			opponentTransform = opponentHelper;
		ResetValues();
		ResetTargetCursor();
	}

	/// <summary>
	/// Clears the shot in progress, between points.
	/// </summary>
	public virtual void ResetValues()
	{
		canHitBall = shouldHitBall = tossBall = hitting = smashing = false;
		spin = swipeHitDistance = Vector2.zero;
		shotType = ShotType.Normal;
		flightTimer = 0f;
		powerShotReady = false;
		powerShotOffensive = powerShotDefensive = powerDash = -1;
		powerShotOffensivePerformed = powerShotDefensivePerformed = false;
		serveTimer = tossTimer = 0f;
		tossed = false;
		if (myTransform != null)
			runTarget = myTransform.position;
	}

	protected virtual void GetInput()
	{
	}

	/// <summary>
	/// Runs the state's update, then keeps the wanted target on the aimed half and eases the
	/// target toward it.
	/// </summary>
	protected virtual void DoUpdate()
	{
		if (gameFlow != null)
		{
			if (gameFlow.gameState == GameFlowStates.Service)
				ServeUpdate();
			else if (gameFlow.gameState == GameFlowStates.PostService || gameFlow.gameState == GameFlowStates.Rally)
				RallyUpdate();
		}
		else if (GameGlobal.training)
		{
			RallyUpdate();
		}

		targetDesiredPosition.x = Mathf.Clamp(targetDesiredPosition.x, courtBounds.xMin, courtBounds.xMax);
		targetDesiredPosition.z = Mathf.Clamp(targetDesiredPosition.z, courtBounds.yMin, courtBounds.yMax);
		targetActualPosition.x = Mathf.Lerp(targetActualPosition.x, targetDesiredPosition.x, 0.5f);
		targetActualPosition.z = Mathf.Lerp(targetActualPosition.z, targetDesiredPosition.z, 0.5f);
	}

	/// <summary>
	/// The server tosses once tossBall is set (or by itself after a while) and hits the ball at
	/// the top of the toss.
	/// </summary>
	protected virtual void ServeUpdate()
	{
		if (!IsServer || ball == null || currentAnimationState != TennisAnimationState.Serving)
			return;

		serveTimer += Time.deltaTime;
		if (!tossBall)
		{
			if (serveTimer < autoServeTime)
				return;
			canHitBall = tossBall = true;
		}

		if (!tossed)
		{
			tossed = true;
			tossTimer = 0f;
			tossStart = myTransform.position + Vector3.up * tossHeight + Vector3.forward * (-SideSign * 0.3f);
			ball.Reset(tossStart);
		}

		// The toss is kinematic: up at tossSpeed, hit at its top.
		tossTimer += Time.deltaTime;
		float l_top = tossSpeed / gravity;
		float l_time = Mathf.Min(tossTimer, l_top);
		ball.transform.position = tossStart + Vector3.up * (tossSpeed * l_time - 0.5f * gravity * l_time * l_time);
		if (tossTimer >= l_top)
			HitBall(true);
	}

	/// <summary>
	/// Runs to where the coming ball can be met and hits it once canHitBall is set and the ball is
	/// in reach (after its bounce, or on the volley in net play); otherwise walks back home.
	/// </summary>
	protected virtual void RallyUpdate()
	{
		if (shouldHitBall)
			flightTimer += Time.deltaTime;

		// Training has no game flow: the player waits at the stand target and meets the machine's
		// ball there, as it comes (the launch type sets its height).
		bool l_training = gameFlow == null;
		if (ball == null || (l_training && !GameGlobal.training))
			return;

		Vector3 l_ball = ball.transform.position;
		Vector3 l_me = myTransform.position;
		if (shouldHitBall)
		{
			runTarget = l_training ? TrainingStand() : Intercept(l_ball, ball.GetComponent<Rigidbody>().velocity);
			bool l_volley = l_training || (gameFlow.IsNetPlay(this) && l_ball.y < reachHeight);
			// Ahead: how far the ball still has to come, along z, to reach the player.
			float l_ahead = (l_ball.z - l_me.z) * SideSign * -1f;
			if (canHitBall && (l_volley || gameFlow.ballBounces > 0) && Mathf.Abs(l_ball.x - l_me.x) <= reachSide
				&& Mathf.Abs(l_ahead) <= reachDepth && l_ball.y <= reachHeight)
				HitBall(false);
		}
		else
		{
			runTarget = l_training ? TrainingStand() : HomePosition(gameFlow.IsNetPlay(this));
		}

		// An armed defensive power (the dash) doubles the running speed.
		float l_dash = powerShotDefensive > 0 ? 2f : 1f;
		myTransform.position = Vector3.MoveTowards(l_me, runTarget, runSpeed * Stats.speed * l_dash * Time.deltaTime);
	}

	/// <summary>
	/// Where to meet the ball: on its line at the player's depth, behind its first bounce.
	/// </summary>
	private Vector3 Intercept(Vector3 p_ball, Vector3 p_velocity)
	{
		Vector3 l_to = runTarget;
		if (p_velocity.z * SideSign > 0.1f)
		{
			if (gameFlow.ballBounces == 0 && p_ball.y > 0f)
			{
				float l_fall = (p_velocity.y + Mathf.Sqrt(p_velocity.y * p_velocity.y + 2f * gravity * p_ball.y)) / gravity;
				float l_bounceZ = p_ball.z + p_velocity.z * l_fall;
				float l_home = HomePosition(gameFlow.IsNetPlay(this)).z;
				l_to.z = (l_bounceZ + SideSign * behindBounce) * SideSign > l_home * SideSign ? l_home : l_bounceZ + SideSign * behindBounce;
				if (gameFlow.IsNetPlay(this))
					l_to.z = l_home;
				l_to.z = SideSign * Mathf.Max(l_to.z * SideSign, 1f);
			}
			l_to.x = p_ball.x + p_velocity.x * (l_to.z - p_ball.z) / p_velocity.z;
		}
		l_to.x = Mathf.Clamp(l_to.x, CourtBoundsData.CourtInSingles.xMin - 3f, CourtBoundsData.CourtInSingles.xMax + 3f);
		l_to.y = 0f;
		return l_to;
	}

	/// <summary>
	/// Where the player waits in training: on the ground at the stand target.
	/// </summary>
	private Vector3 TrainingStand()
	{
		Vector3 l_stand = trainingStandTarget != null ? trainingStandTarget.position : runTarget;
		l_stand.y = 0f;
		return l_stand;
	}

	/// <summary>
	/// Where the player waits between shots: the middle, behind the baseline or at the net.
	/// </summary>
	public Vector3 HomePosition(bool p_netPlay)
	{
		float l_depth = p_netPlay ? netPlayDepth : CourtBoundsData.CourtInSingles.yMax + homeDepth;
		return new Vector3(0f, 0f, SideSign * l_depth);
	}

	/// <summary>
	/// Puts the player where the point starts and readies the serve.
	/// </summary>
	public void PlaceForPoint(Vector3 p_position)
	{
		myTransform = transform;
		myTransform.position = runTarget = p_position;
		ChangeAnimationState(IsServer ? TennisAnimationState.Serving : TennisAnimationState.None);
	}

	/// <summary>
	/// Meets the ball: the target is the aim spread by the target's size, the angle clears the net
	/// (higher for a lob, lower with top spin), and a power shot armed now is spent.
	/// </summary>
	private void HitBall(bool p_serve)
	{
		hitting = true;
		// A high ball is smashed; one at the far end of the reach is met diving (or sliding).
		Vector3 l_ball = ball.transform.position;
		smashing = !p_serve && l_ball.y > smashHeight;
		bool l_stretch = !p_serve && Mathf.Abs(l_ball.x - myTransform.position.x) > reachSide * 0.7f;
		if (l_stretch && isAllowDiving)
			ChangeAnimationState(TennisAnimationState.Diving);
		else if (l_stretch && isAllowSliding)
			ChangeAnimationState(TennisAnimationState.Sliding);
		else
			ChangeAnimationState(TennisAnimationState.Swinging);
		powerShotOffensivePerformed = powerShotOffensive > 0;
		powerShotDefensivePerformed = powerShotDefensive > 0;

		float l_range = Mathf.Max(maxAccuracy - minAccuracy, 0.01f);
		float l_precision = (Mathf.Clamp(targetScale, minAccuracy, maxAccuracy) - minAccuracy) / l_range;
		shotQuality = l_precision < 0.25f ? ShotQuality.Perfect : l_precision < 0.5f ? ShotQuality.Great : l_precision < 0.8f ? ShotQuality.Good : ShotQuality.Bad;

		float l_spread = targetScale * 0.3f / Stats.accuracy;
		Vector2 l_off = Random.insideUnitCircle * l_spread;
		Vector3 l_target = new Vector3(targetActualPosition.x + l_off.x, 0.1f, targetActualPosition.z + l_off.y);

		Vector3 l_from = ball.transform.position;
		if (!p_serve)
		{
			l_from.y = Mathf.Max(l_from.y, hitHeight);
			ball.transform.position = l_from;
		}
		float l_extra = p_serve ? 0f : (spin.y < 0 ? -spin.y * 3f : -spin.y * 0.5f);
		if (powerShotOffensivePerformed || powerShotDefensivePerformed || smashing)
			l_extra -= 2f;
		float l_angle = NetClearingAngle(l_from, l_target, p_serve ? 0.15f : 0.5f) + Mathf.Max(l_extra, -3f);

		if (!p_serve)
			AddPowerMeter(powerGain[(int)shotQuality]);

		BallHit(l_target, l_angle);

		ChangeAnimationState(TennisAnimationState.None);
		if (opponent != null)
		{
			opponent.shouldHitBall = true;
			opponent.flightTimer = 0f;
		}
	}

	/// <summary>
	/// The lowest launch angle (degrees) from p_from to p_to that passes over the net by p_margin,
	/// at least 2 degrees.
	/// </summary>
	protected float NetClearingAngle(Vector3 p_from, Vector3 p_to, float p_margin)
	{
		Vector3 l_flat = p_to - p_from;
		l_flat.y = 0f;
		float l_distance = l_flat.magnitude;
		float l_toNet = Mathf.Abs(l_flat.z) > 0.01f ? l_distance * Mathf.Abs(p_from.z) / Mathf.Abs(l_flat.z) : 0f;
		if (l_distance < 0.1f || l_toNet <= 0f || l_toNet >= l_distance)
			return 10f;

		float l_ratio = l_toNet / l_distance;
		float l_drop = p_from.y - p_to.y;
		float l_tan = (netHeight + p_margin - p_from.y + l_ratio * l_ratio * l_drop) / (l_toNet * (1f - l_ratio));
		return Mathf.Max(Mathf.Atan(l_tan) * Mathf.Rad2Deg, 2f);
	}

	/// <summary>
	/// Hits the ball toward targetPosition, leaving at angle degrees above the ground.
	/// </summary>
	protected virtual void BallHit(Vector3 targetPosition, float angle)
	{
		hitting = false;
		if (ball == null)
			return;

		bool l_serve = gameFlow != null && gameFlow.gameState == GameFlowStates.Service;
		bool l_power = powerShotOffensivePerformed || powerShotDefensivePerformed;
		ball.BallHit(this, Mathf.Abs(spin.x), spin.y, Vector3.right * Mathf.Sign(spin.x), l_serve, smashing, l_power);
		if (gameFlow != null && (l_power || gameFlow.ballPowered))
		{
			gameFlow.ballPowered = l_power && powerShotOffensivePerformed && allowUsingPowers.Length > 0;
			ball.TogglePowerUpEffect(gameFlow.ballPowered, gameFlow.ballPowered ? allowUsingPowers[Random.Range(0, allowUsingPowers.Length)] : PowerEffect.None);
		}
		LaunchBall(ball.transform.position, targetPosition, angle);

		// The testers' read-out, where the scene holds one: launch speed, top spin and angle.
		LastHit l_lastHit = (LastHit)FindObjectOfType(typeof(LastHit));
		if (l_lastHit != null)
			l_lastHit.setLastHit((int)ball.GetComponent<Rigidbody>().velocity.magnitude, (int)spin.y, (int)angle);

		powerShotReady = false;
		powerShotOffensive = powerShotDefensive = -1;
		shouldHitBall = false;
		canHitBall = false;
		flightTimer = 0f;
	}

	protected virtual void AddPowerMeter(int val)
	{
		powerMeter = Mathf.Clamp(powerMeter + val, 0, 100);
	}

	public virtual void SetPowerMeter(int val)
	{
		powerMeter = Mathf.Clamp(val, 0, 100);
	}

	/// <summary>
	/// Fills the meter to p_full of its maximum.
	/// </summary>
	public virtual void MaxOutPowerMeter(float p_full = 1f)
	{
		SetPowerMeter((int)(100 * p_full));
	}

	/// <summary>
	/// Arms a power shot when the meter holds enough: offensive while the ball comes to this player,
	/// defensive otherwise.
	/// </summary>
	public virtual void DoPowerShot()
	{
		if (powerShotReady || powerMeter < powerShotCost)
			return;

		powerShotReady = true;
		if (shouldHitBall)
			powerShotOffensive = 1f;
		else
			powerShotDefensive = 1f;
		SetPowerMeter(powerMeter - powerShotCost);
	}

	/// <summary>
	/// Puts the target back in the middle of the aimed half.
	/// </summary>
	public virtual void ResetTargetCursor()
	{
		targetDesiredPosition.x = targetActualPosition.x = courtBounds.center.x;
		targetDesiredPosition.z = targetActualPosition.z = courtBounds.center.y;
	}

	public virtual void BeginMatch()
	{
		if (opponent != null)
			opponentTransform = opponent.transform;
	}
	#endregion

	public void ChangeAnimationState(TennisAnimationState p_state)
	{
		currentAnimationState = p_state;
	}

	/// <summary>
	/// Keeps the spin within what the spin stats allow.
	/// </summary>
	public void LimitSpin()
	{
		spin.x = Mathf.Clamp(spin.x, -maxSideSpin * Stats.sideSpin, maxSideSpin * Stats.sideSpin);
		spin.y = Mathf.Clamp(spin.y, -maxBackSpin * Stats.backSpin, maxTopSpin * Stats.topSpin);
	}

	/// <summary>
	/// Training: the machine launches the ball from p_from to the stand target (the distance scaled
	/// by p_offset), on the ground or, for a volley, at hitting height.
	/// </summary>
	public void LaunchTrainingBall(Vector3 p_from, TrainingBallLaunchType p_type, float p_angle, float p_offset)
	{
		if (ball == null)
			return;

		Vector3 l_target = trainingStandTarget != null ? trainingStandTarget.position : transform.position;
		Vector3 l_to = p_from + (l_target - p_from) * p_offset;
		l_to.y = p_type == TrainingBallLaunchType.Volley ? 1f : 0f;

		ball.Reset(p_from);
		LaunchBall(p_from, l_to, p_angle);

		// Every machine ball is there to be returned.
		shouldHitBall = canHitBall = true;
		flightTimer = 0f;
	}

	/// <summary>
	/// Sets the ball flying from p_from so that it passes p_to, leaving at p_angle degrees; an
	/// angle too flat to get there sends it straight at p_to.
	/// </summary>
	protected void LaunchBall(Vector3 p_from, Vector3 p_to, float p_angle)
	{
		Vector3 l_flat = p_to - p_from;
		float l_height = l_flat.y;
		l_flat.y = 0f;
		float l_distance = l_flat.magnitude;
		float l_angle = p_angle * Mathf.Deg2Rad;
		float l_cos = Mathf.Cos(l_angle);
		float l_denominator = 2f * l_cos * l_cos * (l_distance * Mathf.Tan(l_angle) - l_height);

		Rigidbody l_body = ball.GetComponent<Rigidbody>();
		l_body.isKinematic = false;
		if (l_denominator <= 0f)
		{
			l_body.velocity = (p_to - p_from).normalized * Mathf.Sqrt(gravity * Mathf.Max(l_distance, 1f));
			return;
		}

		float l_speed = Mathf.Sqrt(gravity * l_distance * l_distance / l_denominator);
		l_body.velocity = l_flat.normalized * l_speed * l_cos + Vector3.up * l_speed * Mathf.Sin(l_angle);
	}
}
