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
	private const int powerShotCost = 50;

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

	public PlayerAttributes Stats
	{
		get { return stats; }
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

		targetDesiredPosition.x = Mathf.Clamp(targetDesiredPosition.x, courtBounds.xMin, courtBounds.xMax);
		targetDesiredPosition.z = Mathf.Clamp(targetDesiredPosition.z, courtBounds.yMin, courtBounds.yMax);
		targetActualPosition.x = Mathf.Lerp(targetActualPosition.x, targetDesiredPosition.x, 0.5f);
		targetActualPosition.z = Mathf.Lerp(targetActualPosition.z, targetDesiredPosition.z, 0.5f);
	}

	protected virtual void ServeUpdate()
	{
	}

	/// <summary>
	/// Times the ball's flight while it comes to this player.
	/// </summary>
	protected virtual void RallyUpdate()
	{
		if (shouldHitBall)
			flightTimer += Time.deltaTime;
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
		ball.BallHit(this, Mathf.Abs(spin.x), spin.y, Vector3.right * Mathf.Sign(spin.x), l_serve, smashing, powerShotOffensivePerformed || powerShotDefensivePerformed);
		LaunchBall(ball.transform.position, targetPosition, angle);

		powerShotReady = false;
		powerShotOffensive = powerShotDefensive = -1;
		shouldHitBall = false;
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

		shouldHitBall = true;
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
