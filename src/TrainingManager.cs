/*
 * Sets up a tennis training session in which a ball machine launches balls at the loaded human
 * player. Start picks random stadium and court values when the stored ones are out of range,
 * spends a life, loads the player, wires it to the machine's targets and can schedule automatic
 * launches. LaunchTrainingBall either runs the angle finder's next test, moving the machine and
 * stand target to the test's endpoints, or uses an optimum or custom angle. BallBounced records
 * each non-net bounce in bounceData, keeps the one before it in lastBounceData, and classifies it
 * through GetCourtLocation.
 */
using UnityEngine;

[RequireComponent(typeof(AvatarLoader))]
public class TrainingManager : MonoBehaviour
{
	/// <summary>
	/// World-unit limits used by GetCourtLocation: 6 marks the back-court line on z, 6 plus 1.6 the
	/// alley edge on x, and 10 the outer edge on x.
	/// </summary>
	private const float startPosHorOffset = 6.0f;
	private const float startPosNearVertOffset = 10.0f;
	private const float startPosFarVertOffset = 12.0f;

	[SerializeField] private Ball ball;
	[SerializeField] private Umpire umpire;
	[SerializeField] private Transform playerHitTarget;
	[SerializeField] private Transform playerStandTarget;
	[SerializeField] private TennisBallMachine ballMachine;

	private TennisPlayer player;
	private AngleFinderMachine angleFinderMachine;
	private ShotAngleCalculator shotAngleCalculator;
	
	private int playerLayer;
	private int courtLayer;
	private int netLayer;

	private BallBounceData bounceData;
	private BallBounceData lastBounceData;
	

	private void Start()
	{
		GameGlobal.training = true;
		GameGlobal.trainingBallMachine = ballMachine;

		// Random.Range with int arguments excludes the max, hence the +1 so TMNT can be
		// picked.
		if(UserData.matchInfo.stadiumType < StadiumType.Default || UserData.matchInfo.stadiumType > StadiumType.TMNT){
			UserData.matchInfo.stadiumType = (StadiumType) Random.Range((int) StadiumType.Default, (int) StadiumType.TMNT+1);
		}

		// Same inclusive pick as stadiums: Clay stays reachable through the +1.
		if(UserData.matchInfo.courtType < CourtType.Grass || UserData.matchInfo.courtType > CourtType.Clay){
			UserData.matchInfo.courtType = (CourtType) Random.Range((int) CourtType.Grass, (int) CourtType.Clay+1);
		}

		//Change court type
		GetComponent<ChangeCourtColour>().SetCourtMesh(UserData.matchInfo.courtType);
		// Training costs one life when any are left; it never pushes the count below zero.
		if (UserData.LIVES > 0) UserData.LIVES--;

		ball.OnSlimeBombExplode += OnBallSlimeBombExplode;
		ball.OnBombShotExplode += OnBallBombShotExplode;
		ball.OnThunderShotExplode += OnBallThunderShotExplode;

		ball.transform.position = ballMachine.transform.position;
		UserData.lastMatchResults = MatchResults.NotPlayed;


		AudioController.StopMusic (2.0f);
		
		// Layer indices are cached here so that BallBounced can compare the collided layer as an
		// integer.
		playerLayer = LayerMask.NameToLayer("Player");
		courtLayer = LayerMask.NameToLayer("Court");
		netLayer = LayerMask.NameToLayer("Net");
		
		player = GetComponent<AvatarLoader>().LoadPlayer(true);
		
		if (player == null) Debug.LogError("Player not found");
		
		// The player starts at positive z, which BallBounced treats as the north side.
		player.transform.position = new Vector3(0.0f, 0.0f, 9.0f);
		player.ChangeAnimationState(TennisAnimationState.None);
		player.trainingStandTarget = playerStandTarget;
		
		// A machine target set in the scene is kept; otherwise the machine aims at the player.
		if (ballMachine.target == null) ballMachine.target = player.transform;
		
		angleFinderMachine = ballMachine.GetComponent<AngleFinderMachine>();
		shotAngleCalculator = GetComponent<ShotAngleCalculator>();
		
		player.shotAngleCalculator = shotAngleCalculator;
		((TennisHuman)player).targetObj = playerHitTarget;
		player.opponentHelper = ballMachine.transform;
		
		bounceData = new BallBounceData();
		lastBounceData = new BallBounceData();
		
		// Invoke by name starts a chain: LaunchTrainingBall re-invokes itself, so this one call
		// keeps a ball coming every launchInterval seconds while autoLaunch stays true.
		if (ballMachine.autoLaunch) Invoke("LaunchTrainingBall", ballMachine.launchInterval);
	}
	
	private void Update()
	{
		// The Space key launches only when auto launching is off, so the two paths never both
		// fire.
		if (Input.GetKeyDown(KeyCode.Space) && !ballMachine.autoLaunch)
			LaunchTrainingBall();
	}
	
	private void LaunchTrainingBall()
	{
		// Angle-finder mode needs the component to exist, be enabled and be processing; otherwise
		// the calculator or the machine's custom values decide the angle.
		if (angleFinderMachine != null && angleFinderMachine.enabled && angleFinderMachine.process)
		{
			AngleTest test = angleFinderMachine.GetAngleTest();
			
			// A null test skips the launch, but the auto-launch reschedule at the end still runs.
			if (test != null)
			{
				// The machine's current angle is reported before it is overwritten with the next
				// angle to test, so this call must come first.
				angleFinderMachine.BallPassThrough(ballMachine.customLaunchAngle);
				
				// Only x and z come from the test endpoints, so the stand target and the machine
				// keep their heights.
				Vector3 standTargetPos = playerStandTarget.position;
				standTargetPos.x = test.to.x;
				standTargetPos.z = test.to.z;
				playerStandTarget.position = standTargetPos;
				
				Vector3 machinePos = ballMachine.transform.position;
				machinePos.x = test.from.x;
				machinePos.z = test.from.z;
				ballMachine.transform.position = machinePos;
				
				ballMachine.launchHeight = angleFinderMachine.launchHeight;
				ballMachine.customLaunchAngle = angleFinderMachine.AngleToTest;
				player.LaunchTrainingBall(ballMachine.LaunchPosition, ballMachine.launchType, ballMachine.customLaunchAngle, ballMachine.customLaunchOffset);
				// Called after the launch so that the angle finder listens for this ball's bounce.
				angleFinderMachine.ListenToBouncedBall();
			}
		}
		else
		{
			float angle = ballMachine.customLaunchAngle;
			float offset = ballMachine.customLaunchOffset;
			
			if (shotAngleCalculator != null && shotAngleCalculator.enabled)
			{
				// With the calculator on, the angle runs from the launch point to the stand target
				// and the offset is forced to 1; the angle is then written back to the machine.
				angle = shotAngleCalculator.GetOptimumAngle(ballMachine.LaunchPosition, playerStandTarget.transform.position);
				offset = 1.0f;
			}
			
			ballMachine.customLaunchAngle = angle;
			player.LaunchTrainingBall(ballMachine.LaunchPosition, ballMachine.launchType, angle, offset);
		}
		
		if (ballMachine.autoLaunch)
			Invoke("LaunchTrainingBall", ballMachine.launchInterval);
	}
	
	public void BallBounced(Vector3 position, int collidedWithLayer)
	{
		// Net hits are passed only to the angle finder and leave both bounce records unchanged.
		if (collidedWithLayer == netLayer)
		{
			if (angleFinderMachine != null)
				angleFinderMachine.BallHitNet();
			return;
		}
		
		// The current bounce is copied into lastBounceData before bounceData is overwritten, so
		// this step must stay first.
		lastBounceData.SetData(bounceData);
		
		bounceData.time = Time.timeSinceLevelLoad;
		bounceData.position = position;
		// Only positive z counts as north; a bounce at exactly z = 0 counts as south.
		bounceData.northSide = position.z > 0;
		
		// A bounce on any other layer still updates time and position but keeps the previous
		// collision, player and location values.
		if (collidedWithLayer == playerLayer) 
		{
			bounceData.collision = BallCollisionTarget.Player;
			bounceData.playerCollision = bounceData.northSide ? BallPlayerCollision.NorthPlayer : BallPlayerCollision.SouthPlayer;
			bounceData.location = CourtLocation.None;
		}
		else if (collidedWithLayer == courtLayer) 
		{
			bounceData.location = GetCourtLocation(position);
			bounceData.playerCollision = BallPlayerCollision.None;
			
			// Alley bounces count as out, the same as OOB.
			if (bounceData.location == CourtLocation.OOB || bounceData.location == CourtLocation.LeftAlley || bounceData.location == CourtLocation.RightAlley)
				bounceData.collision = BallCollisionTarget.OOB;
			else 
				bounceData.collision = position.z > 0 ? BallCollisionTarget.NorthCourt : BallCollisionTarget.SouthCourt;
		}
	}

	private CourtLocation GetCourtLocation(Vector3 position)
	{
		// North positions are mirrored through the origin so that both halves are tested against
		// the south-half limits; for example, (3, 0, 5) becomes (-3, 0, -5) and ends as
		// LeftServiceCourt.
		if (position.z > 0) position *= -1.0f;
		// Points beyond 10 on x or past -11 on z are out; x between 7.6 and 10 in either direction
		// is an alley; z past -6 is back court.
		if (position.x < -startPosNearVertOffset || position.x > startPosNearVertOffset || position.z < -11.0f) return CourtLocation.OOB;
		if (position.x < -(startPosHorOffset + 1.6f)) return CourtLocation.LeftAlley;
		if (position.x > ( startPosHorOffset + 1.6f)) return CourtLocation.RightAlley;
		if (position.z < -startPosHorOffset) return CourtLocation.BackCourt;
		if (position.x <= 0) return CourtLocation.LeftServiceCourt;
		
		return CourtLocation.RightServiceCourt;
	}

	/// <summary>
	/// The sender is ignored; this method and PlayerDoPowerShot just forward to the human player.
	/// </summary>
	public void Calibrate(Object sender)
	{
		(player as TennisHuman).Calibrate();
	}

	public void PlayerDoPowerShot(Object sender)
	{
		(player as TennisHuman).DoPowerShot();
	}

	public void OnBallBombShotExplode(Vector3 position){

	}

	public void OnBallSlimeBombExplode(Vector3 position){

	}

	/// <summary>
	/// Spawns thunderExplosionCount explosions at random points on the half of the court the ball
	/// is on, and places one instance of every listed particle effect at each point.
	/// </summary>
	public void OnBallThunderShotExplode(Vector3 position){
		int explosionIndex, particleEffectIndex;
		int explosionCount = ball.thunderExplosionCount;
		int particleCount = ball.thunderExplosionParticles.Count;
		GameObject explosionGO, particleEffectGO;
		Vector3 explosionPosition = Vector3.zero;

		// The pre-increment loop runs from 0 to explosionCount - 1; a count of zero or less spawns
		// nothing.
		for(explosionIndex = -1; ++explosionIndex < explosionCount;){
			// The ball's z at explosion time picks the half, and each bounds rect's y range serves
			// as the z range.
			if(ball.transform.position.z > 0 ){
				explosionPosition.x = Random.Range(CourtBoundsData.NorthCourtBounds.xMin, CourtBoundsData.NorthCourtBounds.xMax);
				explosionPosition.z = Random.Range(CourtBoundsData.NorthCourtBounds.yMin, CourtBoundsData.NorthCourtBounds.yMax);
			}else{
				explosionPosition.x = Random.Range(CourtBoundsData.SouthCourtBounds.xMin, CourtBoundsData.SouthCourtBounds.xMax);
				explosionPosition.z = Random.Range(CourtBoundsData.SouthCourtBounds.yMin, CourtBoundsData.SouthCourtBounds.yMax);
			}
			
			for(particleEffectIndex = -1; ++particleEffectIndex < particleCount;){
				particleEffectGO = ball.thunderExplosionParticles[particleEffectIndex];
				// Each pooled object is only moved to the explosion point; its other state is left
				// as the pool returns it.
				explosionGO = CFX_SpawnSystem.GetNextObject (particleEffectGO, true);
				explosionGO.transform.position = explosionPosition;
			}
		}
	}

}
