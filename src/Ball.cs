/*
 * Runs a physics-driven ball for each rally. BallHit starts a flight: it records the hitter, sets
 * the spin and plays hit particles. FixedUpdate bends the path with a spin force, and Update
 * tracks flight time, high lobs and trail length. Each non-player collision goes from
 * OnCollisionEnter into BallBounced, which plays sounds, changes horizontal speed on the first
 * court bounce and fires any armed power effect once the ball lands on the other side of z = 0. It
 * then ends the flight and reports the bounce to GameFlowManager, or to TrainingManager in
 * training. TogglePowerUpEffect arms those effects from the ball's half of the court at the moment
 * it is called.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// RequireComponent makes Unity add a Rigidbody with this component, so the
/// GetComponent&lt;Rigidbody&gt; lookups find one.
/// </summary>
[RequireComponent(typeof(Rigidbody))]
public class Ball : MonoBehaviour {
	private Transform myTransform;
	private Rigidbody myRigidbody;

	private GameFlowManager manager;
	[SerializeField]
	private TrainingManager trainingManager;
	[SerializeField]
	private Transform effectContainer;			//if we need to empty the physics forces, we need all effects to be in this container

	/// <summary>
	/// Together with lastColPosition, this lets OnCollisionEnter drop a repeat contact with the
	/// same object within 1 unit once the rally is over (BallOut, outside training). BallHit sets
	/// it to the hitter and Reset clears it.
	/// </summary>
	private GameObject lastColObject;	//last hit an object layer
	private Vector3 lastColPosition;

	public GameObject lastHitBy;			//the gameobject named player that last hit the ball

	[SerializeField]
  private GameObject targetMarker;
	private Transform targetMarkerTransform;
	private Material targetMarkerMaterial;

	/// <summary>
	/// Set by BallHit and cleared by every BallBounced, net contacts included. Update only counts
	/// flightTime and checks for a lob while this is true.
	/// </summary>
	private bool flying;				//is the ball airborn after a hit
	private float flightTime;
	private bool isHighLob;

	[SerializeField]
	private BounceMarker bounceMarker;

	Vector3 spinDirection = Vector3.right;
	/// <summary>
	/// Only the x component is used; it holds the spin strength applied each physics step, and
	/// BallBounced sets it to 0.
	/// </summary>
	Vector2 spinX = Vector2.zero;					//for calculation

	private int playerLayer;
	private int courtLayer;
	private int oobLayer;
	private int netLayer;

	private Vector3 pauseVelocity;

	/// <summary>
	/// Limits the court-type speed change to the first court bounce after each hit or Reset.
	/// </summary>
	private bool isSpeedModified = false;


	private PowerEffect currentPowerEffect = PowerEffect.None;
	[SerializeField]
	public float bombExplosionRange  = 5;
	[SerializeField]
	public float thunderExplosionOdds = 0.5f;
	[SerializeField]
	public int thunderExplosionCount  = 5;
	public float whirlwindExplosionRange = 9;
	[SerializeField]
  private Transform powerShotParticle;
	[SerializeField]
  private Transform slimeBombParticle;
  [SerializeField]
  private List<GameObject> slimeBombExplosionParticles;
  [SerializeField]
  private Transform bombShotParticle;
	[SerializeField]
	private List<GameObject> bombExplosionParticles;
	/// <summary>
	/// Each North/South pair records the half the ball was in when the effect was armed (North for
	/// z &lt; 0, South for z &gt; 0). The effect fires on the first bounce on the opposite half and
	/// that flag is cleared. Example: armed at z = -8, a bounce at z = 6 fires it, but a bounce at
	/// z = -3 does not.
	/// </summary>
	private bool bombNeedsExplosionNorth = false;
	private bool bombNeedsExplosionSouth = false;

	public delegate void OnBombShotExplodeEvent(Vector3 position);
	public event OnBombShotExplodeEvent OnBombShotExplode;
  public event OnBombShotExplodeEvent OnSlimeBombExplode;
	private bool thunderNeedsExplosionNorth = false;
	private bool thunderNeedsExplosionSouth = false;
  [SerializeField]
  private Transform thunderShotParticle;
	[SerializeField]
	public List<GameObject> thunderExplosionParticles;


	public delegate void OnThunderShotExplodeEvent(Vector3 position);
	public event OnThunderShotExplodeEvent OnThunderShotExplode;

	bool whirlwindBallNorth = false;
	bool whirlwindBallSouth = false;

	public delegate void OnWhirlWindBallMovingEvent(Vector3 position);
	public event OnWhirlWindBallMovingEvent OnWhirlWindBallMoving;

	[SerializeField]
	private GameObject fallingFeatherParticle;

	private TrailRenderer trail;
	private Material trailMaterial;
	private float trailLength;

  [SerializeField]
  private Transform ballGlow;
  private Material ballGlowMaterial;

	[SerializeField]
	private Transform contactParticles;
	[SerializeField]
	private ParticleSystem particlesHit;
	[SerializeField]
	private ParticleSystem particlesBounce;
	[SerializeField]
	private ParticleSystem particlesServe;
	[SerializeField]
	private ParticleSystem particlesPower;
	[SerializeField]
	private ParticleSystem particlesFire;

	private int fireBounces = 0;

	public bool IsPaused { get; private set; }

	void Start () {
		myTransform = transform;
		myRigidbody = GetComponent<Rigidbody>();

		playerLayer = LayerMask.NameToLayer("Player");
		courtLayer = LayerMask.NameToLayer("Court");
		oobLayer = LayerMask.NameToLayer("OutOfBounds");
		netLayer = LayerMask.NameToLayer("Net");

		manager = (GameFlowManager)FindObjectOfType(typeof(GameFlowManager));

		trail = GetComponent<TrailRenderer>();
		// sharedMaterial is used, so the colour changes in ChangeTrailColour and SetTargetMarker
		// reach every renderer that shares these materials.
		trailMaterial = trail.sharedMaterial;

		targetMarkerTransform = targetMarker.transform;
		targetMarkerMaterial = targetMarker.GetComponent<MeshRenderer>().sharedMaterial;

		ballGlowMaterial = ballGlow.gameObject.GetComponent<MeshRenderer>().sharedMaterial;
	}

	void FixedUpdate() {
		if (IsPaused) {
			return;
		}

		// Acceleration mode ignores mass. Adding this force every step while spinX.x is positive
		// keeps curving the ball until a bounce zeroes it; zero or negative spin adds nothing.
		if (spinX.x > 0) {
			myRigidbody.AddForce(spinDirection * spinX.x, ForceMode.Acceleration);			//the curving should stack up with an increase of spin value applied
		}
	}


	void Update () {
		if (flying) {
			flightTime += Time.deltaTime;

			if (!isHighLob) {
				// A height over 12 marks the shot as a high lob once per flight. The feather
				// effect is clamped to x in [-4, 4] and z in [-5, 5], with y = 10 - z/5; for
				// example, a ball at (7, 13, -9) places it at (4, 11, -5).
				if (transform.position.y > 12) {
					isHighLob = true;
          AudioController.Play("tennis_lobshot_bird_cry");
	        var particle = CFX_SpawnSystem.GetNextObject(fallingFeatherParticle, true);
	        var pos = transform.position;
	        if (pos.x > 4) {
	          pos.x = 4;
	        } else if (pos.x < -4) {
	          pos.x = -4;
	        }

	        if (pos.z > 5) {
	          pos.z = 5;
	        } else if (pos.z < -5) {
	          pos.z = -5;
	        }
	        pos.y = 10 - pos.z / 5;
		      particle.transform.position = pos;
				}
			}
		}

		effectContainer.rotation = Quaternion.identity;		//prevent rotation on empty container
		// The trail eases by 0.05 seconds per frame, so going from 0.5 to 1.0 takes ten frames.
		if (trail.time != trailLength) {
			trail.time = Mathf.MoveTowards(trail.time, trailLength, 0.05f);
		}

    // These emitters are moved to the ball every frame, whether they are emitting or not.
    powerShotParticle.transform.position = transform.position;
    bombShotParticle.transform.position = transform.position;
    slimeBombParticle.transform.position = transform.position;
    thunderShotParticle.transform.position = transform.position;
	}



	void OnCollisionEnter(Collision other) {
		//subsequent hit on the effect particle
		if (other != null && lastColObject == other.gameObject && !GameGlobal.training && GameFlowManager.gameFlow.gameState == GameFlowStates.BallOut && Vector3.Distance(lastColPosition, other.contacts[0].point) < 1) {
			return;
		}

		// The contact point and lastColObject are updated before the layer test, so player
		// contacts also refresh the repeat filter.
		contactParticles.position = other.contacts[0].point;
		lastColObject = other.gameObject;
		lastColPosition = other.contacts[0].point;

		//throw out of bound
		if (other.gameObject.layer != playerLayer) {
			// The marker and dust appear only during live play or training, and only when the ball
			// rebounds upward faster than 3. Every non-player contact still reaches BallBounced.
			if (GameGlobal.training || GameFlowManager.gameFlow.gameState != GameFlowStates.BallOut) {
				if (myRigidbody.velocity.y > 3) {
					if (other.gameObject.layer == courtLayer || other.gameObject.layer == oobLayer) {
						SetBounceMarker(other.contacts[0].point);
					}
					particlesBounce.transform.position = myTransform.position;
					particlesBounce.Emit(3);
				}
			}

			BallBounced(other.contacts[0].point, other.gameObject.layer);
		}
	}

	//member "shot power control" should be created in playerclass
	//playerClass will call balClass to do hit
	//ballClass will computes all the details which involves calculation and animation
	//this 'spin' variable is maintained here within ball to backup on more multiple prehit player actions. spin only changes when ball is being hit.
	public void BallHit(TennisPlayer player, float spinX, float spinY, Vector3 spinDirection, bool serve, bool smash, bool powerShot) {

		// Each hit starts a fresh flight, so the speed flag, timer and lob flag are reset here.
		isSpeedModified = false;

		lastColObject = player.gameObject;
		lastHitBy = player.gameObject;

		contactParticles.position = myTransform.position;

		flightTime = 0;
		flying = true;
		isHighLob = false;

		SetSpin(spinX, spinDirection);

		if (particlesHit == null) {
			particlesHit = GetComponent<ParticleSystem>();
		}

		// A power shot takes priority over the serve or smash effect.
		if (powerShot) {
			particlesHit.Emit(20);
			particlesPower.Play(true);
		}
		else if (serve || smash) {
			particlesServe.Play();
		}
		else {
			particlesHit.Emit(10);
		}


		// Outside training, a hit is reported to the manager as a bounce on the player layer, so
		// hits and bounces share one entry point.
		if (!GameGlobal.training && manager!=null) {
			manager.BallBounced(myTransform.position, playerLayer);
		}

	}

	public void SetSpin(float spinX, Vector3 spinDirection) {
		this.spinX.x = spinX;

		// Zero spin also clears the direction and sets a 0.5 target trail; any other value keeps
		// the direction and sets a 1.0 target, which Update eases toward.
		if (spinX == 0) {
			this.spinDirection = Vector3.zero;
			trailLength = 0.5f;
		}
		else {
			this.spinDirection = spinDirection;
			trailLength = 1.0f;
		}
	}

	public void SetTargetMarker(Vector3 pos, Vector3 scale, Color color) {
		targetMarkerTransform.position = pos;
		targetMarkerTransform.localScale = scale;
		targetMarker.SetActive(true);
		// The colour is written only when it differs. The marker stays visible until the next
		// BallBounced.
		if (targetMarkerMaterial.color != color) {
			targetMarkerMaterial.color = color;
		}
	}


	public void ToggleTrail(bool on) {
		trail.enabled = on;
    ballGlow.gameObject.SetActive(on);
	}

	//power shot controller


	public void TogglePowerUpEffect(bool on, PowerEffect powerEffect = PowerEffect.Unknown) {
		// The Unknown default keeps the previous effect, so a caller can switch it on or off
		// without naming it. None forces the effect off.
		if (powerEffect != PowerEffect.Unknown) {
			currentPowerEffect = powerEffect;
		}
		if (currentPowerEffect == PowerEffect.None) {
			on = false;
		}

		// Every call first disarms all effects and stops every emitter, so a call with false
		// leaves nothing armed.
		bombNeedsExplosionNorth = false;
		bombNeedsExplosionSouth = false;
		thunderNeedsExplosionNorth = false;
		thunderNeedsExplosionSouth = false;
		whirlwindBallNorth = false;
		whirlwindBallSouth = false;
    powerShotParticle.SendMessage("SetEmitEnabled", false);
    bombShotParticle.SendMessage("SetEmitEnabled", false);
    slimeBombParticle.SendMessage("SetEmitEnabled", false);
    thunderShotParticle.SendMessage("SetEmitEnabled", false);

    if (on) {
      // At z exactly 0 neither flag is set, so nothing fires later. PowerShot and Whirlwind both
      // arm the whirlwind flags, while CurveShot only shows the bomb trail.
      if(currentPowerEffect == PowerEffect.PowerShot) {
        powerShotParticle.SendMessage("SetEmitEnabled", true);
        whirlwindBallNorth = transform.position.z < 0;
        whirlwindBallSouth = transform.position.z > 0;
      }
      else if(currentPowerEffect == PowerEffect.CurveShot) {
        bombShotParticle.SendMessage("SetEmitEnabled", true);
      }
      else if(currentPowerEffect == PowerEffect.Whirlwind) {
        bombShotParticle.SendMessage("SetEmitEnabled", true);
        whirlwindBallNorth = transform.position.z < 0;
        whirlwindBallSouth = transform.position.z > 0;
      }
      else if(currentPowerEffect == PowerEffect.SlimeBomb) {
        bombNeedsExplosionNorth = transform.position.z < 0;
        bombNeedsExplosionSouth = transform.position.z > 0;
        slimeBombParticle.SendMessage("SetEmitEnabled", true);
      }
      else if (currentPowerEffect == PowerEffect.BombShot) {
        bombNeedsExplosionNorth = transform.position.z < 0;
        bombNeedsExplosionSouth = transform.position.z > 0;
        bombShotParticle.SendMessage("SetEmitEnabled", true);
			}
			else if (currentPowerEffect == PowerEffect.ThunderShot) {
        thunderNeedsExplosionNorth = transform.position.z < 0;
        thunderNeedsExplosionSouth = transform.position.z > 0;
        thunderShotParticle.SendMessage("SetEmitEnabled",true);
      }
    }
	}

	//group all the global env required for game logic here
	private void BallBounced(Vector3 pos, int colLayer) {
		// A net contact only plays a sound. Every other surface goes through the sound, speed and
		// effect steps below, and all contacts then hide the marker, end the flight and zero the
		// spin.
		if (colLayer == netLayer) {
			//pass through, hit net, nothing
			if (UserData.matchInfo.isIndoorCourt) {
        AudioController.Play("net_in_hit", 1.5f, 0, 0);
			} else {
        AudioController.Play("net_out_hit", 1.5f, 0, 0);
			}
    }
    else {
      // The second argument scales with vertical velocity; for example, 10 gives 1.5.
      float hardness = myRigidbody.velocity.y * 0.1f * 1.5f;
      if (UserData.matchInfo.isIndoorCourt) {
        AudioController.Play("ball_in_bounce", hardness, 0, 0);
      } else {
        AudioController.Play("ball_out_bounce", hardness, 0, 0);
      }

      if (!isSpeedModified && colLayer == courtLayer) {
        isSpeedModified = true;
        // Clay scales horizontal velocity by 0.8 and Artificial by 1.1; other courts and the
        // vertical part are unchanged. For example, (10, 4, -20) on clay becomes (8, 4, -16).
        switch (UserData.matchInfo.courtType) {
          case CourtType.Clay:
            GetComponent<Rigidbody>().velocity = new Vector3(GetComponent<Rigidbody>().velocity.x * 0.8f,GetComponent<Rigidbody>().velocity.y, GetComponent<Rigidbody>().velocity.z * 0.8f);
            break;
          case CourtType.Artificial:
            GetComponent<Rigidbody>().velocity = new Vector3(GetComponent<Rigidbody>().velocity.x * 1.1f,GetComponent<Rigidbody>().velocity.y, GetComponent<Rigidbody>().velocity.z * 1.1f);
            break;
        }
      }

			var effectPosition = transform.position;
			effectPosition.y = 0.1f;
			// Bomb is checked before thunder and whirlwind, so at most one effect fires per
			// bounce. The particles sit at y 0.1 below the ball, but the event receives the ball's
			// own position.
			if (bombNeedsExplosionNorth && transform.position.z > 0 || bombNeedsExplosionSouth && transform.position.z < 0 ){

				if (transform.position.z > 0)
					bombNeedsExplosionNorth = false;
				if (transform.position.z < 0)
					bombNeedsExplosionSouth = false;

				GameObject particle;
				int i;
        if (currentPowerEffect == PowerEffect.SlimeBomb) {
          i = slimeBombExplosionParticles.Count;
          // Walks the list from last to first and spawns one instance of each prefab at the bounce
          // spot.
          while (--i >= 0) {
            var effect = slimeBombExplosionParticles[i];
            particle = CFX_SpawnSystem.GetNextObject(effect, true);
            particle.transform.position = effectPosition;
          }
          OnSlimeBombExplode(transform.position);
        }
        else {
          i = bombExplosionParticles.Count;
          while (--i >= 0) {
            var effect = bombExplosionParticles[i];
            particle = CFX_SpawnSystem.GetNextObject(effect, true);
            particle.transform.position = effectPosition;
          }
          OnBombShotExplode(transform.position);
        }
      }
			else if ((thunderNeedsExplosionNorth && effectPosition.z > 0) || (thunderNeedsExplosionSouth && effectPosition.z < 0)) {
				if (effectPosition.z > 0)
					thunderNeedsExplosionNorth = false;
				if (effectPosition.z < 0)
					thunderNeedsExplosionSouth = false;
				// Unlike the bomb events, thunder and whirlwind pass the ground-level position.
				OnThunderShotExplode(effectPosition);
			}
			else if ((whirlwindBallNorth && effectPosition.z > 0) || (whirlwindBallSouth && effectPosition.z < 0)) {
				if (effectPosition.z > 0)
					whirlwindBallNorth = false;
				if (effectPosition.z < 0)
					whirlwindBallSouth = false;
				OnWhirlWindBallMoving(effectPosition);
			}
		}

		targetMarker.SetActive(false);
		flying = false;
		spinX.x = 0;
		if (!GameGlobal.training) {
			manager.BallBounced(pos, colLayer);
		}
		else {
			// In training the report is skipped when no TrainingManager is assigned.
			if (trainingManager != null) {
				trainingManager.BallBounced(pos, colLayer);
			}
		}
	}

	private void SetBounceMarker(Vector3 pos) {
		bounceMarker.Set(pos);
	}


	//trail and particle color
	public void ChangeParticleColour(Color color) {
		if (particlesHit == null) {
			particlesHit = GetComponent<ParticleSystem>();
		}
		particlesHit.startColor = color;

		ChangeTrailColour(color);
	}


	public void ChangeTrailColour(Color color) {
		// Alpha is always forced to 0.8, and the trail and glow share one colour.
		color.a = 0.8f;
		trailMaterial.SetColor("_EmisColor", color);
    ballGlowMaterial.SetColor("_EmisColor", color);
	}

	//pause everything, animation freeze taken care by ctrl class
	public void PauseMovement(bool pause) {
		// The method acts only on a change of state, so a second pause cannot overwrite the stored
		// velocity with zero. FixedUpdate also skips spin while paused.
		if (pause && !IsPaused) {
			//physics
			IsPaused = true;
			pauseVelocity = myRigidbody.velocity;
			myRigidbody.velocity = Vector3.zero;			//pause the ball
			myRigidbody.rotation = Quaternion.identity;
			myRigidbody.useGravity = false;
			//fix the ball at the ground, animation is enough for that, physics not required
			if (myTransform.position.y < 0) {
				// The ball keeps its x and z, and its y is set to 0.
				myTransform.position = Vector3.right * myTransform.position.x + Vector3.forward * myTransform.position.z;
			}
			//visual
			trail.time = Mathf.Infinity;				//prevent trail from erasing itself
		}
		else if (!pause && IsPaused) {
			//physics
			IsPaused = false;
			// The trail time is set to 1 whatever trailLength is, and Update then eases it back
			// toward the target.
			myRigidbody.useGravity = true;
			myRigidbody.velocity = pauseVelocity;
			//visual
			trail.time = 1;
		}
	}


	//called between volley, before new ball is put in play
	public void Reset(Vector3 newPos) {
		// Reset can run before Start has cached the transform.
		if (myTransform == null) {
			myTransform = transform;
		}

		myTransform.position = newPos;
		lastColObject = null;	// make sure bounce is detected
		GetComponent<Rigidbody>().velocity = Vector3.zero;
		SetSpin(0, Vector3.zero);
		// The kinematic body stays in place under physics until other code clears this flag.
		// SetSpin(0) also restores the short trail.
		GetComponent<Rigidbody>().isKinematic = true;
		lastHitBy = null;
		isSpeedModified = false;
	}
}
