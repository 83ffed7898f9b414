/*
 * Drives the human-controlled tennis player: it turns joystick, touch, mouse, keyboard or
 * game-controller input into an aiming target on the court and into armed shots with spin.
 * GetInput moves targetDesiredPosition and sets canHitBall, spin and inputTimer. ServeUpdate and
 * RallyUpdate resize and recolour the target marker from those values, and DoUpdate places
 * targetObj on the court. When the ball is struck, BallHit records placement data, raises stats
 * and XP, sets the ball's target marker and flashes a shot-quality label. Every change to the
 * power meter goes through SetPowerMeter so the bar and the power button stay in step with the
 * meter.
 */
using UnityEngine;
using System.Collections.Generic;
using com.braravan.gamecontroller;



/// <summary>
/// Tennis human.
/// </summary>
public class TennisHuman : TennisPlayer
{
	private const float comfortZoneVerticalSwipe = 50f;
	private const float comfortZoneHorizontalSwipe = 50f;
	/// <summary>
	/// Drag distance in screen pixels that must be passed before a swipe adds spin. Only the
	/// distance beyond it feeds the spin step in GetInput.
	/// </summary>
	private const float minSwipeDistance = 20f;

	public Transform targetObj;

	private Material targetMat;
	private Color targetColor;
	
	/// <summary>
	/// Seconds left in which a held touch can still add swipe spin. A touch shot sets it to 0.75,
	/// while controller shots and power shots set it to 0, so no swipe spin builds up.
	/// </summary>
	private float inputTimer;
	/// <summary>
	/// Screen point where the shot press began. Each frame's drag offset is measured from this
	/// point.
	/// </summary>
	private Vector3 inputStartPos;
	
	public Camera hudCam;
	public UILabel hudText;
	private Transform hudTextTransform;
	
	private TweenColor hudColourTween;
	private TweenScale hudScaleTween;
	
	public PowerMeter powerMeterObject;
	public TweenPosition powerButton;
	public PowerButtonPulsor powerButtonPulsor;

	public BallPlacement.BallPlacementInfo placementInfo;
	
	public Transform court;
	
	protected Vector3 fingerTapCourtPosition;
	protected Vector3 fingerMoveCourtPosition;
	protected Vector3 fingerReleaseCourtPosition;
	protected Vector3 fingerTapScreenPosition;
	protected Vector3 fingerMoveScreenPosition;
	protected Vector3 fingerReleaseScreenPosition;
	protected List<Vector3> fingerPoints;
	protected float fingerTapTime;
	protected float fingerReleaseTime;
	
	public int fingerIndex = 0;
	public int joystickFingerIndex = 0;
	public JoystickControl joystickControl;
	
	/// <summary>
	/// OnStart overwrites this for each scheme. For the game controller it is multiplied by the
	/// axis value and added every frame, so it is a distance per frame rather than per second.
	/// </summary>
	public float targetMoveSpeed = 35f;
	protected float smoothTargetMove = 0.5f;
	
	public bool allowInputMove = true;
	public bool allowInputShot = true;
	
	private Vector3 lastAccel = default(Vector3);
	
	/// <summary>
	/// A scheme of None becomes Joystick before anything else runs, so the speed choice and
	/// Calibrate always see a concrete scheme. The power bar's maximum is half the stamina stat.
	/// </summary>
	protected override void OnStart ()
	{
		if(controlType == ControlScheme.None)
		{
			controlType = ControlScheme.Joystick;
		}

		if(controlType == ControlScheme.TouchPos)
		{
			targetMoveSpeed = 10f;
		}
		else if(controlType == ControlScheme.Tilt)
		{
			targetMoveSpeed = 25f;
		}
		else if(controlType == ControlScheme.Joystick)
		{
			targetMoveSpeed = 25f;
		}
		else if(controlType == ControlScheme.GameController)
		{
			if(gameController == null)
				gameController = ControllerWrapper.Instance;
			
			targetMoveSpeed = 0.35f;
		}

		// Calibrate branches on controlType, so it must run after the None-to-Joystick change
		// above. GameController has no calibration branch.
		Calibrate();
		
		if(targetMat == null && targetObj != null)
			targetMat = targetObj.gameObject.GetComponent<MeshRenderer>().sharedMaterial;

		if(powerMeterObject)
		{
			powerMeterObject.SetMaxValue(Stats.stamina/2f);
			powerMeterObject.ShowPlayerName(UserData.matchInfo.matchType == MatchType.TwoPlayers);
		}
	}

	/// <summary>
	/// Read only in BallHit. When true, the ball's marker is offset by radiusBounds and drawn at a
	/// fixed 0.5 scale instead of targetScale.
	/// </summary>
	private static bool switchTargetting = false;

	/// <summary>
	/// Clears canHitBall so no shot carries over. For the game controller, a pad without an RB
	/// button gets isAutoDoPowerShot, which makes the A shot also trigger DoPowerShot.
	/// </summary>
	protected override void Init ()
	{
		base.Init ();
		
		fingerPoints = new List<Vector3>();
		canHitBall = false;
		
		if(controlType == ControlScheme.TouchPos)
		{
			// courtBounds is a 2D rect whose y axis maps to the court's world z.
			targetActualPosition.x = targetDesiredPosition.x = courtBounds.center.x;
			targetActualPosition.z = targetDesiredPosition.z = courtBounds.center.y;
		}
		else if(controlType == ControlScheme.GameController)
		{
			if(gameController == null)
				gameController = ControllerWrapper.Instance;	
			
			if(isSinglePlayer)
				isAutoDoPowerShot = !gameController.IsSupportButton(ControllerButton.RB);
			else
				isAutoDoPowerShot = !gameController.IsSupportButton(ControllerButton.RB, gameControllerIndex);
		}		
	}

	/// <summary>
	/// Only TouchPos, Tilt and Joystick have a calibration step. Every step ends by putting the
	/// target back at calibrateCentre.
	/// </summary>
	public void Calibrate ()
	{
		if(controlType == ControlScheme.TouchPos)
		{
			CalibrateTouch();
		}
		else if(controlType == ControlScheme.Tilt)
		{
			CalibrateTilt();
		}
		else if(controlType == ControlScheme.Joystick)
		{
			CalibrateJoystick();
		}
	}
	
	/// <summary>
	/// The calibrate centre.
	/// </summary>
	private static Vector3 calibrateCentre = new Vector3(0,0.01f,6.35f);
	
	/// <summary>
	/// The neutral orientation.
	/// </summary>
	public static Vector3 neutralOrientation = Vector3.zero;
	
	/// <summary>
	/// CalibrateTouch and CalibrateJoystick do the same thing: they store the current accelerometer
	/// x and y as neutral and recentre the target.
	/// </summary>
	protected void CalibrateTouch ()
	{
		neutralOrientation.y = Input.acceleration.y;
		neutralOrientation.x = Input.acceleration.x;
		
		targetDesiredPosition = targetActualPosition = calibrateCentre;
	}
	protected void CalibrateJoystick ()
	{
		neutralOrientation.y = Input.acceleration.y;
		neutralOrientation.x = Input.acceleration.x;
		
		targetDesiredPosition = targetActualPosition = calibrateCentre;
	}
	
	/// <summary>
	/// Keeps only the device's y reading, with x forced to 0 and z to -0.7, so the conversion below
	/// always takes its Atan2 branch. Worked example: y = 0 is pushed to -0.3, giving ret.x =
	/// atan2(-0.7, 0) = -90 and ret.z of about 246.8 degrees.
	/// </summary>
	protected void CalibrateTilt ()
	{
		Vector3 accel = new Vector3(Input.acceleration.x,Input.acceleration.y,Input.acceleration.z);
		accel.x = 0;
		accel.z = -0.7f;
		
		if(accel.y > -0.3f && accel.y < 0.1f)
			accel.y = -0.3f;

		neutralOrientation = ConvertAccelerationToRotation(accel,false);

		lastAccel = new Vector3(-9999, -9999);
		
		targetDesiredPosition = targetActualPosition = calibrateCentre;
	}
	
	/// <summary>
	/// When |z| &lt; 0.15 or forceSmallZ is set, x is mapped linearly (x*90 - 90) and ret.y is set
	/// to 1 to mark that branch. Otherwise ret.x is atan2(z, x) in degrees and ret.y stays 0.
	/// Adding 2π when z is negative moves ret.z into 180–360 degrees instead of -180–0.
	/// </summary>
	public Vector3 ConvertAccelerationToRotation(Vector3 acceleration, bool forceSmallZ)
	{
		Vector3 ret  = new Vector3();
		
		if(forceSmallZ || (acceleration.z < 0.15f && acceleration.z > -0.15f))
		{
			ret.x = (acceleration.x*90f)-90f;
			ret.y = 1f;
		}
		else
		{
			ret.x = Mathf.Atan2(acceleration.z, acceleration.x);
			ret.x *= Mathf.Rad2Deg;
		}
		ret.z = Mathf.Atan2(acceleration.z, acceleration.y) + (acceleration.z < 0 ? Mathf.PI*2f : 0);
		
		ret.z *= Mathf.Rad2Deg;
		
		return ret;
	}	
	
	/// <summary>
	/// Runs only after the base call and only when powerShotReady is true. It then shrinks the
	/// target to minAccuracy, arms the hit and zeroes inputTimer so no swipe spin is added on top.
	/// </summary>
	public override void DoPowerShot ()
	{
		base.DoPowerShot ();
		
		if(powerShotReady)
		{
			isControllerPower = false;
			targetScale = minAccuracy;
			canHitBall = true;
			inputTimer = 0f;
		}			
	}

	public override void ResetValues ()
	{
		lastAccel = new Vector3(-9999,-9999);
		base.ResetValues ();
	}
	
	/// <summary>
	/// Returns early while a UI button press is flagged, while input is disabled or while the game
	/// is paused (timeScale 0). The target moves only before a shot is armed, so once canHitBall is
	/// set the aim stays fixed.
	/// </summary>
	protected override void GetInput ()
	{
		if (UIGlobal.buttonPress)
		{
			return;	
		}
		
		if(!InputEnabled)
		{
			return;
		}

		if (Time.timeScale == 0)
		{
			return;	
		}
		
		if(!canHitBall && allowInputMove)
		{
			if(controlType == ControlScheme.Joystick)
			{
				if(joystickControl.isPress)
				{
					// The joystick sets the target absolutely around the rect's centre. A stick
					// value of 1 reaches the rect's edge and 0 its centre.
					targetDesiredPosition.z = courtBounds.center.y + (joystickControl.moveY * courtBounds.height*0.5f);
					targetDesiredPosition.x = courtBounds.center.x + (joystickControl.moveX * courtBounds.width*0.5f);
				}
			}
			else if(controlType == ControlScheme.GameController)
			{
				if(isSinglePlayer)
				{
					// Controller axes are added to the target every frame rather than setting it
					// directly, so the target keeps drifting while the stick is held.
					targetDesiredPosition.z += (gameController.GetAxis_Vertical() * targetMoveSpeed);
					targetDesiredPosition.x += (gameController.GetAxis_Horizontal() * targetMoveSpeed);
				}
				else
				{
					targetDesiredPosition.z += (gameController.GetAxis_Vertical(gameControllerIndex) * targetMoveSpeed);
					targetDesiredPosition.x += (gameController.GetAxis_Horizontal(gameControllerIndex) * targetMoveSpeed);
				}					
			}
		}
		
		bool rightSpin;
		float spinStep;
		
		if(allowInputShot)
		{
			if(controlType == ControlScheme.GameController)
			{
				if(isSinglePlayer)
				{
					// GetKeyDown and GetButtonDown fire only on the frame of the press, so holding
					// a key or button gives a single shot.
					isControllerShot = Input.GetKeyDown(KeyCode.S) || Input.GetKeyDown(KeyCode.Space) || gameController.GetButtonDown(ControllerButton.A);
					isControllerLob = Input.GetKeyDown(KeyCode.W) || gameController.GetButtonDown(ControllerButton.Y);
					isControllerTopSpin = Input.GetKeyDown(KeyCode.D) || gameController.GetButtonDown(ControllerButton.B);
					isControllerNet = Input.GetKeyDown(KeyCode.N) || gameController.GetButtonDown(ControllerButton.LB);
					isControllerPower = Input.GetKeyDown(KeyCode.Q)  || gameController.GetButtonDown(ControllerButton.RB) || gameController.GetButtonDown(ControllerButton.X);
										
					// LT and RT are read as held buttons. They only count when the key controller
					// allows the next key, and registering one calls SetKeyAction.
					if(!isControllerNet && PanelsKeyController.IsAllowNextKey())
					{
						isControllerNet = gameController.GetButton(ControllerButton.LT);
						if(isControllerNet)
							PanelsKeyController.SetKeyAction();
					}
					
					if(!isControllerPower && PanelsKeyController.IsAllowNextKey())
					{
						isControllerPower = gameController.GetButton(ControllerButton.RT);
						if(isControllerPower)
							PanelsKeyController.SetKeyAction();
					}
				}
				else
				{
					isControllerShot = gameController.GetButtonDown(ControllerButton.A, gameControllerIndex);
					isControllerLob = gameController.GetButtonDown(ControllerButton.Y, gameControllerIndex);
					isControllerTopSpin = gameController.GetButtonDown(ControllerButton.B, gameControllerIndex);
					isControllerNet = gameController.GetButtonDown(ControllerButton.LB, gameControllerIndex);
					isControllerPower = gameController.GetButtonDown(ControllerButton.RB, gameControllerIndex) || gameController.GetButtonDown(ControllerButton.X, gameControllerIndex);
					
					if(!isControllerNet && gameController.GetPlayerController(gameControllerIndex).IsAllowNextKey())
					{
						isControllerNet = gameController.GetButton(ControllerButton.LT, gameControllerIndex);
						if(isControllerNet)
							gameController.GetPlayerController(gameControllerIndex).SetKeyAction();
					}
					
					if(!isControllerPower && gameController.GetPlayerController(gameControllerIndex).IsAllowNextKey())
					{
						isControllerPower = gameController.GetButton(ControllerButton.RT, gameControllerIndex);
						if(isControllerPower)
							gameController.GetPlayerController(gameControllerIndex).SetKeyAction();
					}
				}
				
				// Only the player on the serving side can toss, and only while in the Serving
				// animation with the ball not yet tossed. Pressing A tosses, arms the hit and sets
				// half of maxTopSpin, which is (0, 3).
				if(gameFlow.gameState == GameFlowStates.Service)
				{
					if(northSide == gameFlow.serve.serviceNorth 
						&& canHitBall == false
						&& tossBall == false
						&& currentAnimationState == TennisAnimationState.Serving
						&& isControllerShot)
					{
						canHitBall = true;
						tossBall = true;
						inputTimer = 0f;
						spin = maxTopSpin*0.5f;
					}
				}
				else
				{
					// The else-if order gives a plain shot priority over a lob, and a lob priority
					// over top spin when several buttons are pressed on the same frame.
					if(canHitBall == false && shouldHitBall == true)
					{				
						if(isControllerShot)
						{
							canHitBall = true;						
							inputTimer = 0f;
							spin = Vector2.zero;
							// With isAutoDoPowerShot, top spin comes out about 0.3 × 0.3 = 9% of
							// the time and side spin 21%. Without it, side spin comes out 30% of
							// the time. Otherwise the shot is flat.
							if(Random.value < 0.3f)
							{
								if(isAutoDoPowerShot && Random.value < 0.3f)
								{
									spin = maxTopSpin;
								}
						        else
						        {
						        	rightSpin = false;
									// The side spin follows the sign of the target's x, mirrored
									// for the north side.
									if(northSide)
									{
										rightSpin = targetDesiredPosition.x < 0;
									}
									else
									{
										rightSpin = targetDesiredPosition.x > 0;
									}
									
									if(rightSpin)
									{
										spin = maxRightSpin;
									}
									else
									{
										spin = maxLeftSpin;
									}
						        }
							}
						}
						else if(isControllerLob)
						{
							canHitBall = true;						
							inputTimer = 0f;
							spin = maxLobSpin;
						}
						else if(isControllerTopSpin)
						{
							canHitBall = true;						
							inputTimer = 0f;
							spin = maxTopSpin;
						}
					}
				}
				
				// Without an RB button, every A shot is also a power shot.
				if(isControllerPower || (isControllerShot && isAutoDoPowerShot))
					DoPowerShot();
				
				if(isControllerNet)
					manager.ToogleNetPlay(isPlayer1);
			}
			else
			{
				if(gameFlow.gameState == GameFlowStates.Service)
				{
					if(northSide == gameFlow.serve.serviceNorth 
						&& canHitBall == false
						&& tossBall == false
						&& currentAnimationState == TennisAnimationState.Serving)
					{
						// Reads mouse button 1 while the joystick is held, otherwise fingerIndex.
						// Presses inside the 100×100-pixel bottom-left corner of the screen are
						// ignored.
						if (Input.GetMouseButtonDown((joystickControl.isPress) ? 1 : fingerIndex))
						{
                            if (Input.touches[fingerIndex].position.x < 100 && Input.touches[fingerIndex].position.y < 100)
							{
								//Do not register
							}
							else
						    {
						        canHitBall = true;
						        tossBall = true;

						        inputStartPos = GetMousePosition();
						        spin = Vector2.zero;
						        swipeHitDistance = Vector2.zero;
						        // Opens a 0.75 s window in which dragging adds spin.
						        inputTimer = 0.75f;
						    }
						}
					}
				}
				else
				{
					if (canHitBall == false && shouldHitBall == true)
					{
						if (Input.GetMouseButtonDown((joystickControl.isPress)?1:fingerIndex) || Input.GetMouseButtonDown(fingerIndex))
						{
							if (Input.touches[fingerIndex].position.x < 100 && Input.touches[fingerIndex].position.y < 100)
							{
								//Do not register
							}
							else
							{
						        canHitBall = true;
						        inputStartPos = GetMousePosition();
						        spin = Vector2.zero;
						        swipeHitDistance = Vector2.zero;
						        inputTimer = 0.75f;
							}
						}
					}
				}
	
				// While the window lasts and the button stays down, the drag from inputStartPos
				// adds to spin every frame. swipeHitDistance stores the drag as a fraction of the
				// screen resolution.
				if(inputTimer > 0 && Input.GetMouseButton(fingerIndex))
				{
					inputTimer -= Time.deltaTime;
					
					Vector3 d = GetMousePosition()-inputStartPos;
					
			        if (Mathf.Abs(d.y) > minSwipeDistance)
			        {
			            // The threshold test uses |d.y|, but the step subtracts 20 from the signed
			            // value. Example: d.y = 120 at deltaTime 0.016 adds (120-20)*0.01*0.016 =
			            // 0.016, while d.y = -120 adds -0.0224.
			            spinStep = (d.y - minSwipeDistance)*0.01f*Time.deltaTime;
			            spin.y += spinStep;
			            swipeHitDistance.y = d.y / Screen.currentResolution.height;
			        }
			
			        if (Mathf.Abs(d.x) > minSwipeDistance)
			        {
			            spinStep = (d.x - minSwipeDistance) * 0.01f * Time.deltaTime;
			            // Subtracted, so a drag to the right lowers spin.x.
			            spin.x -= spinStep;
			            swipeHitDistance.x = d.x / Screen.currentResolution.width;
			        }
				}		
			}
		}
	}
	
	/// <summary>
	/// Under the Joystick scheme, a single touch uses touch 0 and more touches use fingerIndex.
	/// Every other scheme uses the mouse position.
	/// </summary>
	protected Vector3 GetMousePosition()
	{
		if(controlType == ControlScheme.Joystick)
		{
			if(Input.touchCount == 1)
			{
				return new Vector3(Input.touches[0].position.x, Input.touches[0].position.y, 0f);
			}
			else
			{
				return new Vector3(Input.touches[fingerIndex].position.x, Input.touches[fingerIndex].position.y, 0f);
			}
		}
		else
		{
			return Input.mousePosition;
		}
	}
	
	/// <summary>
	/// Returns the distance to the segment, clamped at its ends. Distances at the ends are
	/// unsigned, while interior distances are positive when point.x is left of the projection.
	/// Example: segment (0,0,0)-(0,0,10) and point (3,0,4) give t = 40/100 = 0.4, projection
	/// (0,0,4) and result -3.
	/// </summary>
	protected float distPointToSegment(Vector3 point, Vector3 segmentStart, Vector3 segmentEnd)
	{
		Vector3 d = segmentEnd-segmentStart;
		Vector3 pointSeg = point-segmentStart;
		
		float t = Vector3.Dot(pointSeg,d);
		if(t <= 0)
			return (point-segmentStart).magnitude;
			
		float den = Vector3.Dot(d,d);
		// Here t is not yet divided by den, so den <= t means the projection lies past segmentEnd.
		if(den <= t)
			return (point-segmentEnd).magnitude;
		
		t /= den;
		
		Vector3 projCoord = segmentStart+t*d;
		
		return (point-projCoord).magnitude * ((point.x < projCoord.x) ? 1 : -1);
	}
	
	/// <summary>
	/// In training, the target takes its position from targetObj and uses a fixed scale of 2.
	/// Otherwise, under TouchPos the target first slides toward fingerReleaseCourtPosition by 2
	/// units per frame (10 × 0.2) before the base update.
	/// </summary>
	protected override void DoUpdate ()
	{		
		if(GameGlobal.training)
		{
			base.DoUpdate();
						
			targetActualPosition.x = targetObj.position.x;
			targetActualPosition.z = targetObj.position.z;
			
			targetObj.position = targetActualPosition;
			
			if(!float.IsNaN(targetScale))
			{
				targetObj.localScale = Vector3.one*2;
			}
		}
		else
		{
			if(controlType == ControlScheme.TouchPos)
			{
				targetActualPosition = Vector3.MoveTowards(targetActualPosition,fingerReleaseCourtPosition,targetMoveSpeed * 0.2f);
			}
			
			base.DoUpdate();
			
			// Caches the label's transform and tweens on the first frame both are available.
			if(hudTextTransform == null && hudText != null)
			{
				hudTextTransform = hudText.transform;
				hudColourTween = hudText.GetComponent<TweenColor>();
				hudScaleTween = hudText.GetComponent<TweenScale>();
			}
			
			if(hudTextTransform != null && hudTextTransform.localScale.x > 0f)
			{
				// Converts the player's head point from a game-camera viewport position into
				// HUD-camera world space, divides by the HUD parent's scale and drops z. This runs
				// only while the label has a positive scale.
				hudTextTransform.localPosition = gameCam.WorldToViewportPoint(myTransform.position+Vector3.up*5f);
		        hudTextTransform.localPosition = hudCam.ViewportToWorldPoint(hudTextTransform.localPosition) / hudCam.transform.parent.lossyScale.x;
		        hudTextTransform.localPosition = Vector3.right*hudTextTransform.localPosition.x + Vector3.up*hudTextTransform.localPosition.y;
			}
				
			// Pins the target just above the court whatever height the aiming produced.
			targetActualPosition.y = 0.1f;
			targetObj.position = targetActualPosition;
			
			if(!float.IsNaN(targetScale))
			{
				targetObj.localScale = Vector3.one*targetScale;
			}
		}
	}
	
	/// <summary>
	/// After an optional base serve, and only before the toss while not hitting, the target pulses
	/// as |sin(4t)| × maxAccuracy, clamped to [minAccuracy, maxAccuracy].
	/// </summary>
	protected override void ServeUpdate ()
	{
		// No serve, not even the one that goes by itself, while shots are not allowed (the
		// tutorial's lessons before the serve).
		if(allowInputShot)
			base.ServeUpdate();
		
		if(currentAnimationState != TennisAnimationState.Serving)
			return;
		
		if(tossBall)
			return;
		
		if(!hitting)
		{
			targetScale = Mathf.Sin(Time.time*4f) * maxAccuracy;
			if(targetScale < 0)
				targetScale *= -1;
		
			targetScale = Mathf.Clamp(targetScale,minAccuracy,maxAccuracy);
		
			// The smaller the target, the redder it is. At maxAccuracy, v = 0, so the Lerp weight
			// is 0.1: almost yellow.
			float v = (maxAccuracy - Mathf.Abs(targetScale)) / maxAccuracy;
			
			targetColor = Color.Lerp(
				TennisColors.targetYellow,
				TennisColors.red,
				v+0.1f);

			if (targetMat == null)
			{
				targetMat = targetObj.gameObject.GetComponent<MeshRenderer>().sharedMaterial;
			}
			
			if(!GameGlobal.training && targetMat != null && targetMat.color != targetColor)
				targetMat.color = targetColor;		
		}
	}
	
	/// <summary>
	/// While a hit is due, the colour tracks the target's size.
	/// </summary>
	protected override void RallyUpdate ()
	{
		if(shouldHitBall)
		{
			float v = (maxAccuracy - Mathf.Abs(targetScale)) / maxAccuracy;
				
			targetColor = Color.Lerp(
				TennisColors.targetYellow,
				TennisColors.red,
				v);
			
			if(!GameGlobal.training && targetMat != null && targetMat.color != targetColor)
				targetMat.color = targetColor;
			
			if(!canHitBall && powerShotOffensive == -1 && powerShotDefensive == -1 && powerDash == -1)
			{
				// Cubic ease from flight time: s = (flightTimer - 0.05)/optimalFlightTime - 1,
				// then (s³ + 1) × maxAccuracy. flightTimer 0.05 gives 0, later clamped to
				// minAccuracy. optimalFlightTime + 0.05 gives maxAccuracy, and halfway gives 0.875
				// × maxAccuracy.
				targetScale = (flightTimer-0.05f)/optimalFlightTime-1;
				targetScale = (targetScale * targetScale * targetScale + 1) * maxAccuracy;
			}
			
			if(canHitBall && controlType == ControlScheme.TouchPos)
			{
				// Touch aiming comes from swipe spin scaled by 1e-7 and held within ±0.45 of the
				// rect size, which keeps the target in the central 90%.
				targetDesiredPosition.x = courtBounds.center.x + courtBounds.width * Mathf.Clamp(Mathf.Clamp(-spin.x*0.0000001f,-1f,1f),-0.45f,0.45f);
				targetDesiredPosition.z = courtBounds.center.y + courtBounds.height * Mathf.Clamp(Mathf.Clamp(spin.y*0.0000001f,-1f,1f),-0.45f,0.45f);
			}			
		}
		else
		{
			// With no hit due, the target grows back toward maxAccuracy by 0.2 per frame.
			targetScale = Mathf.MoveTowards(targetScale,maxAccuracy,0.2f);
		}		
		
		if(targetScale < 0)
			targetScale *= -1;
		
		targetScale = Mathf.Clamp(targetScale,minAccuracy,maxAccuracy);
		
		base.RallyUpdate ();
	}
	
	/// <summary>
	/// The order matters: spin is scaled and limited before it is recorded and stats are changed,
	/// and the marker, colour and canHitBall are reset only after the base hit.
	/// </summary>
	protected override void BallHit (Vector3 targetPosition, float angle)
	{
		if(powerShotOffensivePerformed || powerShotDefensivePerformed)
		{
			UserData.matchInfo.specials++;
		}
		
		if(controlType == ControlScheme.Tilt)
		{
			// Tilt spin example: (0.5, -0.4) becomes (4, -4), then doubles to (4, -8). Because -8
			// < -3, x drops to 2.4.
			spin.x *= 8;
			spin.y *= 10;
			
			if(spin.y < 0)
				spin.y *= 2;
			
			if(spin.y < -3)
				spin.x *= 0.6f;
		}
		
		LimitSpin();
		
		if(!GameGlobal.training)
		{
			if(gameFlow.gameState == GameFlowStates.Service)
			{
				// A serve records only the target and spin. A rally shot also records both
				// players' positions, whether the meter covers powerShotCost, and whether a power
				// shot was made.
				placementInfo.AddServeInfo(targetActualPosition,spin);
			}
			else
			{
				placementInfo.AddPlacementInfo(myTransform.position,opponentTransform.position,targetPosition,spin,
					(powerMeter >= powerShotCost),
					powerShotOffensivePerformed || powerShotDefensivePerformed);
			}
		}
		
		if(powerShotDefensivePerformed || powerShotOffensivePerformed)
		{
			UserData.matchInfo.xpGained += 5;
		}

		if (!GameGlobal.training)
		{
			AlterStats ();
		}

		base.BallHit (targetPosition, angle);

		if(switchTargetting)
			ball.SetTargetMarker(targetActualPosition + radiusBounds,Vector3.one*0.5f,targetColor);
		else
			ball.SetTargetMarker(targetActualPosition,Vector3.one*targetScale,targetColor);
		
		if(!GameGlobal.training && targetMat != null)
			targetMat.color = TennisColors.grey;
		
		canHitBall = false;

		bool trickShot = powerShotOffensivePerformed || powerShotDefensivePerformed || (shotType != ShotType.Normal);

		float dx = targetPosition.x - opponentTransform.position.x;
		float dy = targetPosition.z - opponentTransform.position.z;

		// Compares against a square box, not a circle. Example: dx = 5 counts as a miss even when
		// dy = 0.
		bool opponentMissed = dx > 4.5f || dx < -4.5f || dy > 4.5f || dy < -4.5f;

		if(playStyleRecord != null)
		{
			playStyleRecord.AddReturnShot(opponentMissed,trickShot);
		}
		
		// A Perfect shot adds 2 XP and a Great shot adds 1. Setting alpha from 0 to 1 makes the
		// label fade in with its colour, and both tweens restart from the beginning.
		if(!GameGlobal.training && gameFlow.gameState != GameFlowStates.BallOut && hudText != null)
		{
			switch(shotQuality)
			{
				case ShotQuality.Perfect:
					UserData.matchInfo.xpGained += 2;
					
					hudText.text = "PERFECT!";
					hudColourTween.from = hudColourTween.to = TennisColors.skyBlue;
					break;
				case ShotQuality.Great:
					UserData.matchInfo.xpGained += 1;
					
					hudText.text = "GREAT";
					hudColourTween.from = hudColourTween.to = TennisColors.green;
					break;
				case ShotQuality.Good:
					hudText.text = "GOOD";
					hudColourTween.from = hudColourTween.to = TennisColors.yellowOrange;
					
					break;
				default:
					hudText.text = "BAD";
					hudColourTween.from = hudColourTween.to = TennisColors.red;
					break;
			}
			
			hudColourTween.from.a = 0;
			hudColourTween.to.a = 1;

			hudColourTween.ResetToBeginning();
			hudColourTween.Play(true);

			hudScaleTween.ResetToBeginning();
			hudScaleTween.Play(true);
		}
	}

	/// <summary>
	/// Routes the new meter value through SetPowerMeter so the UI updates.
	/// </summary>
	protected override void AddPowerMeter(int val)
	{
		base.AddPowerMeter(val);
		SetPowerMeter(powerMeter);
	}
	
	/// <summary>
	/// The bar shows powerMeter/100. Once the meter reaches powerShotCost, the button tween plays
	/// forward and the pulsor turns on; otherwise both are reversed.
	/// </summary>
	public override void SetPowerMeter (int val)
	{
		base.SetPowerMeter (val);
		
		if(powerMeterObject != null)
		{
			powerMeterObject.SetDesiredPower(powerMeter/100f);
			
			if(powerMeter >= powerShotCost)
			{
				if(powerButton != null)
				{
					powerButton.Play(true);
				}
				
				if(powerButtonPulsor != null)
				{
					powerButtonPulsor.SetButton(true);
				}
			}
			else
			{
				if(powerButton != null)
				{
					powerButton.Play(false);
				}
				
				if(powerButtonPulsor != null)
				{
					powerButtonPulsor.SetButton(false);
				}
			}
		}
	}

	/// <summary>
	/// Re-applies the filled meter so the bar and button match it.
	/// </summary>
	public override void MaxOutPowerMeter (float p_full = 1F)
	{
		base.MaxOutPowerMeter (p_full);
		SetPowerMeter(powerMeter);
	}
	
	/// <summary>
	/// Moves only the touch destination. Under TouchPos, DoUpdate then slides the target back to
	/// the court centre.
	/// </summary>
	public override void ResetTargetCursor ()
	{
		fingerReleaseCourtPosition.x = courtBounds.center.x;
		fingerReleaseCourtPosition.z = courtBounds.center.y;	
	}

	
	/// <summary>
	/// Runs its body only while placementInfo is null, building and loading it from the profile's
	/// play style. The opponent's transform is cached in the same step.
	/// </summary>
	public override void BeginMatch ()
	{
		if (placementInfo == null)
		{		
			placementInfo = new BallPlacement.BallPlacementInfo(UserData.playerProfile.playStyle.data);
			placementInfo.LoadPlacementInfo(UserData.playerProfile.playStyle.data);
			
			opponentTransform = opponent.transform;
		}
	}
	
	/// <summary>
	/// Alters the stats.
	/// </summary>
	private void AlterStats ()
	{
		// Accuracy rises by 1 only while it is below 80. Then only one of trick shot, serve, smash
		// and defence gains, in that order of priority.
		int statGain = 1;

		if (Stats.inPlay.accuracy < 80)
		{
			Stats.inPlay.accuracy += statGain;
		}

		if (powerShotOffensivePerformed || powerShotDefensivePerformed)
		{
			Stats.inPlay.trickShotSkill += statGain;
		}
		else if (gameFlow.gameState == GameFlowStates.Service)
		{
			Stats.inPlay.serve += statGain;
		}
		else if (smashing)
		{
			Stats.inPlay.smash += statGain;
		}
		else if (currentAnimationState == TennisAnimationState.Diving || currentAnimationState == TennisAnimationState.Sliding)
		{
			Stats.inPlay.defence += statGain;
		}
					
		// Spin skills gain only on shots that are neither smashes nor power shots. Any x spin
		// counts as side spin; otherwise the sign of y picks top or back spin, and zero spin adds
		// nothing.
		if (!smashing && !powerShotOffensivePerformed && !powerShotDefensivePerformed)
		{
			if (spin.x != 0)
			{
				Stats.inPlay.sideSpin += statGain;
			}
			else
			{
				if (spin.y > 0)
				{
					Stats.inPlay.topSpin += statGain;
				}
				else if (spin.y < 0)
				{
					Stats.inPlay.backSpin += statGain;
				}
			}
		}
	}

	#region GameController
	/// <summary>
	/// Chooses between the single-controller calls and the calls that take gameControllerIndex.
	/// </summary>
	public bool isSinglePlayer = true;
	public bool isPlayer1 = true;
	public ControlScheme controlType = ControlScheme.None;
	public ControllerPlayerIndex gameControllerIndex = ControllerPlayerIndex.P01;
	public ControllerWrapper gameController;
	public GameFlowManager manager;
	
	/// <summary>
	/// Spin presets used by controller shots. A lob carries negative y, which AlterStats counts as
	/// back spin.
	/// </summary>
	private Vector2 maxTopSpin = new Vector2(0, 6);
	private Vector2 maxLobSpin = new Vector2(0, -6);
	private Vector2 maxLeftSpin = new Vector2(-10, 0);
	private Vector2 maxRightSpin = new Vector2(10, 0);
	
	private bool isControllerShot = false;
	private bool isControllerLob = false;
	private bool isControllerTopSpin = false;
	private bool isControllerLeftSpin = false;
	private bool isControllerRightSpin = false;
	private bool isControllerNet = false;
	private bool isControllerPower = false;
	private bool isAutoDoPowerShot = false;
	#endregion
}
