/*
 * Drives the player's car each frame. Start finds the scene objects, loads base handling values
 * from the CarControl component on the GameManager object and sets a starting speed. FixedUpdate
 * then moves the car two ways: a Rigidbody2D force of ForceSpeed toward the look point, plus a
 * direct forward translation at carCurrentSpeed. Input handlers (turnCarLeft, turnCarRight,
 * DoNotTurn), jumps and the surface setters all edit these two speeds and the shared static
 * surface state; Update and FixedUpdate read that state to drive skid marks, particles, RPM and
 * the speedometer. LateUpdate periodically works out the race position from
 * GameManager.RaceHighScore.
 */
using DG.Tweening;
using static RaceCentral.Enums;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// PLAYERCONTROL SCRIPT!!
/// </summary>
public class PlayerControl : MonoBehaviour
{
	#region Constants
	/// <summary>
	/// Added to ForceSpeed by each HitSpeedArrow call made while the car is not airborne.
	/// </summary>
	const float SPEEDARROW_EFFECT = 15f;
	/// <summary>
	/// Rigidbody speed above which SetVelocityPointPosition stops pushing the velocity point
	/// further out.
	/// </summary>
	const float MAX_VELOCITYPOINT_DISTANCE = 50f;
	/// <summary>
	/// Seconds compared against Time.time minus OilCoolDownStart; until then, repeat oil hits skip
	/// the event and the splash effect.
	/// </summary>
	const int OIL_COOLDOWN = 2;
	/// <summary>
	/// Width of the random RPM band above MinRPM used on sand and gravel.
	/// </summary>
	const float OFFROAD_RPM = 0.3f;
	/// <summary>
	/// Only used pre-race, where idle revving targets at most MAX_RPM - 0.3, i.e. 0.7.
	/// </summary>
	const float MAX_RPM = 1f;
	/// <summary>
	/// Base shake multipliers. Sand and grass use OFFROAD_SHAKE and trim uses TRIM_SHAKE, each
	/// scaled further by a CarControl factor.
	/// </summary>
	const float OFFROAD_SHAKE = 15f, TRIM_SHAKE = 7f;

	#endregion

	#region MemberVariables

	/// <summary>
	/// Static, so its Surface and SurfaceAction are shared through CarSurface. The surface setters,
	/// drift methods and jump code all write it, and most per-frame branches read it.
	/// </summary>
	private static CarState _carSurface;
	#endregion

	#region PublicVariables

	public Animator ScreenEffectsAnimator;

	private Transform carTransform;
	private Rigidbody2D carRigidbody;
	private Transform carBodyTrans, CarTrans, carBodyChassisTrans;
	private WheelTurning WheelTurningScript;

	public float carDriftSpeed;
	public float carSpeedNormalMin;
	public float acceleration_speed;
	public float carTurnSpeed;
	public float driftTurnAcceleration;
	public float NormalTurnSpeedDrop;
	public float DriftSmokeTime;
	public float driftTurnSpeed;
	public float carTurnSpeedMax;
	public float CarTurnSpeedChange;
	public float MaxSpeedMeterValue;
	/// <summary>
	/// Force magnitude applied along dir in MoveCar. Turning and DoNotTurn decay it toward
	/// DEF_DRIFT_SPEED; oil and speed arrows raise it.
	/// </summary>
	public float ForceSpeed;
	/// <summary>
	/// Speed of the kinematic forward translation in MoveCar. It is separate from the rigidbody
	/// velocity, which is stored in carCurrentDriftSpeed.
	/// </summary>
	public float carCurrentSpeed;
	public float carCurrentDriftSpeed;

	public float trimTurnSpeed;
	public float trimSlowNormalSpeed;

	
	/// <summary>
	/// Counts consecutive turn calls on asphalt or gravel. DoNotTurn resets it, and reaching
	/// DriftSmokeTime starts a drift.
	/// </summary>
	private int turnTime;
	
	private GameObject carbody;
	private Vector3 carBodyDefaultPosition;
	private Quaternion carBodyDefaultRotate;
	
	private Transform lookPointTrans, DriftPointLeftTrans, DriftPointRightTrans, velocitypointTrans;

	/// <summary>
	/// The DEF_ values are the active per-surface limits. Each surface setter overwrites them, so
	/// they do not stay equal to the CarControl base values.
	/// </summary>
	public float DEF_DRIFT_SPEED;
	public float DEF_NORMAL_SPEED;
	public float DEF_NORMAL_TURN_SPEED;

	/// <summary>
	/// Not normalized, so the applied force also scales with the distance between the car and its
	/// LookPoint child.
	/// </summary>
	private Vector3 dir;
	private Vector3 velocityVector3 = new Vector3(0, 0, 0);
	private Vector3 velocityDir;
	private float velocityDirFloat;
	
	private ParticleSystem TyreSmokeRight, TyreSmokeLeft, SandEffect, GravelEffect, GrassEffect, SparkEffectL, SparkEffectR,
		SandLandL, SandLandR, SandJump;
	private CarControl carCtrl;
	private bool IsWheelSpin;

	private float airTimer;
	private	float airStartTime;
	private	float jumpTime;

	public float CarBodyRotateSpeed = 1.2f;
	public float CarBodyRotateMax = 0.7f;
	private bool isTurning;

	private AiControl AiC;

	/// <summary>
	/// Cleared by setUp; getOrginalCarValues sets it once the base values are loaded.
	/// </summary>
	public static bool isCarOrginalValues;
	
	private bool isPlayingDriftEffects;
	private bool EngineRunning = true;

	private int AiNum;
	private int highscorelistNum;
	Vector2 TargetCheckpoint;
	public int CurrentPosition;
	int TempPosition;

	/// <summary>
	/// Static timestamp that throttles LateUpdate's position check to once per POSITIONUPDATERATE
	/// seconds.
	/// </summary>
	public static float lastUpdatePositionTime;
	#endregion

	#region GeneralVariables

	public ParticleSystem[] Effects;
	public TrailRenderer[] BlackLineEffects;

	public Skidmarks teRightSide;
	public Skidmarks teRightFront;
	public Skidmarks teLeftSide;
	public Skidmarks teLeftFront;

	public Transform SkidRR, SkidRL;

	/// <summary>
	/// Index of the last skid segment, fed back into AddSkidMark. It is set to -1 once the skid has
	/// fully faded.
	/// </summary>
	private int skidIndexRR;
	private int skidIndexRL;
	/// <summary>
	/// Skid mark strength. It ramps up 0.02 per frame while drifting and fades 0.02 per frame
	/// afterwards.
	/// </summary>
	private float intensity;

	Surface previousSurface;
	Surface currentSurface;

	#endregion

	#region RPM

	private float RPM;
	private float previousRPM;
	private float RPMVelocity;
	private float targetRPM;
	[Range(0f, 1f)]
	public float MinRPM;
	/// <summary>
	/// Ground code per car corner (0 bottomLeft, 1 bottomRight, 2 topLeft, 3 topRight), written by
	/// SetCarPlaceGroundChecks.
	/// </summary>
	public int[] carPlaceGround = new int[4];

	#endregion

	#region CarSpeed

	private float CarSpeed;

	#endregion

	#region StartedGameStates

	private bool isSetUpReady;

	#endregion

	#region Oil Event

	private bool OilCooldown;

	private float OilCoolDownStart;

	#endregion

	#region Properties
	public static CarState CarSurface
	{
		get { return _carSurface; }
	}
	private static PlayerControl _instance = null;
	/// <summary>
	/// Lazily looks up the scene's PlayerControl on first access and caches it.
	/// </summary>
	public static PlayerControl instance
	{
		get
		{
			if(_instance == null)
				_instance = FindObjectOfType<PlayerControl>();

			return _instance;
		}
	}
	#endregion

	#region Events
	public delegate void LandingAction(float value);
	public event LandingAction OnCarLanded;
	public delegate void BoostAction();
	public event BoostAction OnBoost;
	public delegate void OilEnter();
	public event OilEnter OnOilEntered;
	#endregion

	#region Buildin Methods

	void Start()
	{
		// Order matters. getOrginalCarValues needs carCtrl from setUp, and SetStartCurrentSpeed
		// reads the carSpeedNormalMin it loads.
		setUp();
		getOrginalCarValues();
		SetStartCurrentSpeed();
	}

	void Update()
	{
		previousSurface = currentSurface;
		
		if (isPlayingDriftEffects)
		{
			// The clamp runs before the increment, so while drifting intensity settles between 0.5
			// and 0.52; e.g. 0.52 is clamped to 0.5 and then rises back to 0.52.
			if (intensity>0.5f) {
				intensity = 0.5f;
			}
			intensity += 0.02f;
			
			// Skid marks are drawn only on asphalt, though the intensity ramp runs on every
			// surface.
			if (_carSurface.Surface == Surface.Asphalt) {
				skidIndexRR = teRightSide.AddSkidMark (SkidRR.position, carTransform.forward, intensity, skidIndexRR);
				skidIndexRL = teLeftSide.AddSkidMark (SkidRL.position, carTransform.forward, intensity, skidIndexRL);
			}
		}
		else
		{
			// The mark fades out rather than stopping: from 0.52 it keeps drawing for about 26
			// more frames.
			intensity -= 0.02f;	
			
			if (intensity>0f && _carSurface.Surface == Surface.Asphalt) {
				skidIndexRR = teRightSide.AddSkidMark (SkidRR.position, carTransform.forward, intensity, skidIndexRR);
				skidIndexRL = teLeftSide.AddSkidMark (SkidRL.position, carTransform.forward, intensity, skidIndexRL);
			}
			
			if (intensity < 0f)
			{
				intensity = 0;
				skidIndexRL = -1;
				skidIndexRR = -1;
			}
		}

		// Once OIL_COOLDOWN seconds have passed, the next HitOil fires the event and screen effect
		// again.
		if (OilCooldown && Time.time - OilCoolDownStart > OIL_COOLDOWN)
		{
			OilCooldown = false;
		}

		// CalculateCarSpeed uses carCurrentDriftSpeed, which FixedUpdate refreshes from the
		// rigidbody.
		CalculateRPM();
		CalculateCarSpeed();
		InGameUIManager.instance.InGameHUD.SpeedOMeter.UpdateSpeedoMeter(CarSpeed);
		
	}

	void LateUpdate()
	{
		// Positions are ranked only in GameScene, during a running race, and only when there are
		// entries to compare.
		if (GameManager.IsActiveScene("GameScene") && GameManager.RaceHighScore.Count > 0 && GameManager.isRaceStart && !GameManager.isRaceFinish)
		{
			if(lastUpdatePositionTime + POSITIONUPDATERATE < Time.time)
			{
				// Writes this car's own distance to its checkpoint before ranking, so the
				// comparison uses fresh data for the player.
				GameManager.RaceHighScore[highscorelistNum].CheckpointDistance = CheckDistanceNextCheckPoint(carTransform.position, TargetCheckpoint);
					
				CheckCurrentPosition();

				lastUpdatePositionTime = Time.time;
			}
		}

	}

	void FixedUpdate()
	{
		// Waits for setUp, because every transform and particle reference used below comes from
		// it.
		if (isSetUpReady)
		{
			dir = lookPointTrans.position - carTransform.position;
			SetVelocityPointPosition();
			if (GameManager.isRaceStart && !GameManager.isRaceFinish)
			{
				// Acceleration stops on sand, on grass, in the air and while turning. The cap to
				// DEF_NORMAL_SPEED is applied in DoNotTurn, not here.
				if (_carSurface.Surface != Surface.Sand && 
				    _carSurface.SurfaceAction != SurfaceAction.Air && 
				    _carSurface.Surface != Surface.Grass &&
				    !isTurning)
				{
					carCurrentSpeed += acceleration_speed*2;
				}

				// Above 90% of the normal top speed, going straight ends a drift; e.g. with
				// DEF_NORMAL_SPEED 20, that happens from 18 up.
				if (carCurrentSpeed >= DEF_NORMAL_SPEED * 0.9f)
				{
					if (!isTurning)
					{
						stopDrift();
					}
				}

				MoveCar();
			}

			// Runs even before the race starts, so rigidbody speed and surface effects stay
			// current during the countdown.
			CheckCurrentDriftSpeed();
			setSandEffects();
			setGravelEffects();
			setGrassEffects();
			setTrimEffects();

			if (_carSurface.SurfaceAction == SurfaceAction.Air)
			{
				// The z offset accumulates each step by (jumpTime/2 - airTimer) * JUMPHEIGHT. It
				// grows during the first half of the jump and shrinks in the second half, giving
				// an arc. stopJump restores the pose.
				airTimer = Time.time - airStartTime;
				carBodyTrans.localPosition =
					new Vector3(carBodyDefaultPosition.x, carBodyDefaultPosition.y, carBodyTrans.localPosition.z + (jumpTime / 2 - airTimer) * JUMPHEIGHT);
				// The body only pitches forward during the descending half of the jump.
				if ((jumpTime / 2 - airTimer) < 0)
				{
					carBodyTrans.Rotate(Vector3.right * JUMPROTATESPEED);
				}
			}
		}
	}

	void OnGUI()
	{
		if (GameManager.debugMode)
		{
			GUI.Box(new Rect(0, 0, 200, 50), "ForceSpeed: " + ForceSpeed.ToString("F2"));
			GUI.Box(new Rect(0, 100, 200, 50), "carCurrentSpeed: " + carCurrentSpeed.ToString("F2"));
			GUI.Box(new Rect(0, 150, 200, 50), "Accel: " + acceleration_speed.ToString());
			GUI.Box(new Rect(0, 200, 200, 50), "MaxSpeed: " + DEF_NORMAL_SPEED.ToString());
			GUI.Box(new Rect(0, 250, 200, 50), "TurnSpeed: " + carTurnSpeed.ToString());
			GUI.Box(new Rect(0, 300, 200, 50), "TurnSpeedMax: " + carTurnSpeedMax.ToString());
			GUI.Box(new Rect(0, 350, 200, 50), "Player position: " + CurrentPosition.ToString());
			GUI.Box(new Rect(0, 400, 200, 50), "rpm: " + RPM.ToString("F2"));
			GUI.Box(new Rect(Screen.width - 200, 200, 200, 50), "CarCurrentDriftSpeed: " + carCurrentDriftSpeed.ToString("F2"));
			GUI.Box(new Rect(200, 0, 200, 50), "carState: " + _carSurface.Surface.ToString());
			GUI.Box(new Rect(400, 0, 200, 50), "carStateAction: " + _carSurface.SurfaceAction.ToString());
		}
	}

	#endregion

	#region MemberMethods

	public void setUp()
	{
		Debug.Log("SetUp playercontrol!");
		// Objects are found by fixed names and paths, so renaming GameManager, Car, LookPoint or
		// velocityPoint in the scene breaks setup.
		carCtrl = GameObject.Find("GameManager").GetComponent<CarControl>();
		carTransform = GameObject.Find("Car").GetComponent<Transform>();
		carRigidbody = GameObject.Find("Car").GetComponent<Rigidbody2D>();
		lookPointTrans = GameObject.Find("Car/LookPoint").GetComponent<Transform>();
		velocitypointTrans = GameObject.Find("Car/velocityPoint").GetComponent<Transform>();
		BlackLineEffects = carTransform.gameObject.GetComponentsInChildren<TrailRenderer>();
		
		
		
		Effects = carTransform.gameObject.GetComponentsInChildren<ParticleSystem>();
		
		// Particle systems are mapped by object name. Unmatched names are ignored, and a missing
		// name leaves its field null.
		for (int i = 0; i < Effects.Length; i++)
		{
			switch (Effects[i].name)
			{
				case "TyreSmokeR":
					TyreSmokeRight = Effects[i];
					break;
				case "TyreSmokeL":
					TyreSmokeLeft = Effects[i];
					break;
				case "SandEffect":
					SandEffect = Effects[i];
					break;
				case "SparkL":
					SparkEffectL = Effects[i];
					break;
				case "SparkR":
					SparkEffectR = Effects[i];
					break;
				case "SandJump":
					SandJump = Effects[i];
					break;
				case "SandLandL":
					SandLandL = Effects[i];
					break;
				case "SandLandR":
					SandLandR = Effects[i];
					break;
				case "GrassEffect":
					GrassEffect = Effects[i];
					break;
				case "GravelEffect":
					GravelEffect = Effects[i];
					break;
			}
		}

		// The body path includes the name of the car body that CarControl reports, so the lookup
		// follows whichever car model is active.
		carBodyTrans = GameObject.Find("Car/" + carCtrl.getCarBody().name + "/CarBody").transform;
		carBodyChassisTrans = GameObject.Find("Car/" + carCtrl.getCarBody().name + "/CarBody/Body").transform;
		

		// Forces the next getOrginalCarValues call to reload the base values, even on asphalt.
		isCarOrginalValues = false;
		airTimer = 0f;
		// Pose cached here is what shake, jump and lean resets return to.
		carBodyDefaultRotate = carBodyTrans.localRotation;
		carBodyDefaultPosition = carBodyTrans.localPosition;
		WheelTurningScript = carBodyTrans.parent.GetComponentInChildren<WheelTurning>();
		
		MinRPM = carCtrl.GetMinRPM();
		CarBodyRotateSpeed = carCtrl.GetCarBodyRotateSpeed();
		CarBodyRotateMax = carCtrl.GetCarBodyRotateMax();
		
		// Set last, so FixedUpdate runs only after every reference above is assigned.
		isSetUpReady = true;
	}

	/// <summary>
	/// When Drift it starting to make smoke, shows car lights
	/// </summary>
	public void startDrift()
	{
		// Drift changes are applied only on entry. Both branches set driftTurnSpeed; only asphalt
		// adds tyre smoke and skid marks.
		if (_carSurface.SurfaceAction != SurfaceAction.Drift)
		{
			if (_carSurface.Surface == Surface.Asphalt)
			{
				playDriftEffects();
				carTurnSpeed = driftTurnSpeed;
			}
			else
			{
				carTurnSpeed = driftTurnSpeed;
			}
			_carSurface.SurfaceAction = SurfaceAction.Drift;
		}
	}

	public void playDriftEffects(bool paramValue = true)
	{
		// The flag is set even outside the race, and Update reads it for skid marks. Smoke
		// emission is enabled only while the race runs.
		isPlayingDriftEffects = paramValue;
		if (isPlayingDriftEffects)
		{
			if (!GameManager.isRaceFinish && GameManager.isRaceStart) {
				TyreSmokeRight.emissionRate = TYRE_SMOKE_EMISSIONRATE;
				TyreSmokeLeft.emissionRate = TYRE_SMOKE_EMISSIONRATE;
			}
		}
		else
		{
			TyreSmokeLeft.emissionRate = 0;
			TyreSmokeRight.emissionRate = 0;
		}
	}

	void stopDrift(bool paramForceStop = false)
	{
		// Normally ends only a drift. A forced stop also resets any non-air action to Normal, so a
		// jump in progress is never cut short.
		if (_carSurface.SurfaceAction == SurfaceAction.Drift || (paramForceStop && _carSurface.SurfaceAction != SurfaceAction.Air))
		{
			playDriftEffects(false);
			carTurnSpeed = DEF_NORMAL_TURN_SPEED;
			_carSurface.SurfaceAction = SurfaceAction.Normal;
		}
	}
	
	public void getOrginalCarValues()
	{
		// Does nothing when the car is already on asphalt with values loaded. Otherwise it reloads
		// every base value, resets ForceSpeed, sets Asphalt and force-stops any drift.
		if (_carSurface.Surface != Surface.Asphalt || !isCarOrginalValues)
		{
			carDriftSpeed = carCtrl.getCarDriftSpeed();
			carSpeedNormalMin = carCtrl.getCarSpeedNormalMin();
			acceleration_speed = carCtrl.getAcceleration_speed();
			carTurnSpeed = carCtrl.getCarTurnSpeed();
			driftTurnAcceleration = carCtrl.getDriftTurnAcceleration();
			NormalTurnSpeedDrop = carCtrl.getNormalTurnSpeedDrop();
			DriftSmokeTime = carCtrl.getDriftSmokeTime();
			DEF_DRIFT_SPEED = carCtrl.getDEF_DRIFT_SPEED();
			DEF_NORMAL_SPEED = carCtrl.getDEF_NORMAL_SPEED();
			DEF_NORMAL_TURN_SPEED = carCtrl.getDEF_NORMAL_TURN_SPEED();
			ForceSpeed = DEF_DRIFT_SPEED;
			driftTurnSpeed = carCtrl.getDriftTurnSpeed();
			carTurnSpeedMax = carCtrl.getCarTurnSpeedMax();
			CarTurnSpeedChange = carCtrl.getCarTurnSpeedChange();
			MaxSpeedMeterValue = carCtrl.getMaxSpeedMeterValue();
			trimTurnSpeed = carCtrl.getTrimTurnSpeed();
			trimSlowNormalSpeed = carCtrl.getTrimSlowNormalSpeed();
			isCarOrginalValues = true;
			_carSurface.Surface = Surface.Asphalt;
			stopDrift(true);
		}
	}
	/// <summary>
	/// Applies only when entering sand. Base values are divided by CarControl's sand factors; e.g.
	/// acceleration 0.2 with factor 2 becomes 0.1.
	/// </summary>
	public void setSandCarValues()
	{
		if (_carSurface.Surface != Surface.Sand)
		{
			acceleration_speed = carCtrl.getAcceleration_speed() / carCtrl.getsandSlowAcceleration();
			carTurnSpeed = carCtrl.getsandSlowTurnSpeed();
			DEF_NORMAL_TURN_SPEED = carCtrl.getsandSlowTurnSpeed();
			DEF_DRIFT_SPEED = carCtrl.getDEF_DRIFT_SPEED()/carCtrl.getsandSlowDriftSpeed();
			DEF_NORMAL_SPEED = carCtrl.getDEF_NORMAL_SPEED()/carCtrl.getsandSlowNormalSpeed();
			ForceSpeed = DEF_DRIFT_SPEED;
			stopDrift(true);
			_carSurface.Surface = Surface.Sand;


			// Cancels an active speed-lines screen effect when the car slows onto the surface.
			if (ScreenEffectsAnimator.GetCurrentAnimatorStateInfo(0).IsName("SpeedLinesAnimation") || ScreenEffectsAnimator.GetCurrentAnimatorStateInfo(0).IsName("SpeedLinesSlowAnimation"))
			{
				ScreenEffectsAnimator.Play("Nothing");
			}
		}

	}
	public void setGrassCarValues()
	{
		// Restores the base values first and then overwrites most of them with grass values;
		// carDriftSpeed stays at its base value.
		if (_carSurface.Surface != Surface.Grass)
		{
			acceleration_speed = carCtrl.getAcceleration_speed();
			carTurnSpeed = carCtrl.getCarTurnSpeed();
			DEF_DRIFT_SPEED = carCtrl.getDEF_DRIFT_SPEED();
			DEF_NORMAL_SPEED = carCtrl.getDEF_NORMAL_SPEED();
			DEF_NORMAL_TURN_SPEED = carCtrl.getDEF_NORMAL_TURN_SPEED();
			carDriftSpeed = carCtrl.getCarDriftSpeed();
			acceleration_speed = carCtrl.getGrasslAcceleration();
			carSpeedNormalMin = carCtrl.getGrassNormalSpeed();
			carTurnSpeed = carCtrl.getGrassTurnSpeed();
			DEF_NORMAL_TURN_SPEED = carCtrl.getGrassTurnSpeed();
			DEF_DRIFT_SPEED = carCtrl.getGrassDriftSpeed();
			DEF_NORMAL_SPEED = carCtrl.getGrassNormalSpeed();
			ForceSpeed = DEF_DRIFT_SPEED;
			stopDrift();
			_carSurface.Surface = Surface.Grass;


			if (ScreenEffectsAnimator.GetCurrentAnimatorStateInfo(0).IsName("SpeedLinesAnimation") || ScreenEffectsAnimator.GetCurrentAnimatorStateInfo(0).IsName("SpeedLinesSlowAnimation"))
			{
				ScreenEffectsAnimator.Play("Nothing");
			}
		}

	}
	public void setTrimCarValues()
	{
		// Restores base values, then applies the trim turn and speed limits. Unlike the other
		// off-road setters, it neither stops a drift nor resets ForceSpeed.
		if (_carSurface.Surface != Surface.Trim)
		{
			acceleration_speed = carCtrl.getAcceleration_speed();
			carTurnSpeed = carCtrl.getCarTurnSpeed();
			DEF_DRIFT_SPEED = carCtrl.getDEF_DRIFT_SPEED();
			DEF_NORMAL_SPEED = carCtrl.getDEF_NORMAL_SPEED();
			DEF_NORMAL_TURN_SPEED = carCtrl.getDEF_NORMAL_TURN_SPEED();
			carDriftSpeed = carCtrl.getCarDriftSpeed();

			DEF_NORMAL_TURN_SPEED = trimTurnSpeed;
			carTurnSpeed = trimTurnSpeed;
			DEF_NORMAL_SPEED = trimSlowNormalSpeed;
			SparkEffectL.Play();
			SparkEffectR.Play();
			_carSurface.Surface = Surface.Trim;
		}

	}
	
	public void setGravelCarValues()
	{
		// Also changes carTurnSpeedMax and driftTurnSpeed. Of the shown setters, only
		// getOrginalCarValues sets those two again.
		if (_carSurface.Surface != Surface.Gravel)
		{
			acceleration_speed = carCtrl.getAcceleration_speed();
			carTurnSpeed = carCtrl.getCarTurnSpeed();
			DEF_NORMAL_TURN_SPEED = carCtrl.getDEF_NORMAL_TURN_SPEED();
			carDriftSpeed = carCtrl.getCarDriftSpeed();
			carTurnSpeedMax = carCtrl.getGravelTurnSpeed();
			DEF_DRIFT_SPEED = carCtrl.getGravelDriftSpeed();
			carDriftSpeed = carCtrl.getGravelDriftSpeed();
			driftTurnSpeed = carCtrl.getGravelTurnSpeed();
			DEF_NORMAL_SPEED = carCtrl.getGravelNormalSpeed();
			carSpeedNormalMin = carCtrl.getGravelNormalSpeed() - 1;
			stopDrift();
			_carSurface.Surface = Surface.Gravel;
			// Called after the surface is switched so the gravel particles start this step rather
			// than on the next FixedUpdate.
			setGravelEffects();

		}
	}

	/// <summary>
	/// When Left Button pressed
	/// </summary>
	public void turnCarLeft()
	{
		// Wheels turn and isTurning is set even before the race starts; rotating the car waits for
		// race start and ground contact.
		WheelTurningScript.TurnFrontWheels(true, false);
		if (!isTurning) {
			isTurning = true;
		}
		if (GameManager.isRaceStart && _carSurface.SurfaceAction != SurfaceAction.Air)
		{
			// carTurnSpeed is applied as degrees per call around the z axis, so a higher call rate
			// turns faster.
			carTransform.Rotate(Vector3.forward * carTurnSpeed);

			// Asphalt and gravel: turning bleeds forward speed, decays ForceSpeed and builds
			// toward a drift.
			if (_carSurface.Surface != Surface.Sand && _carSurface.Surface != Surface.Trim && _carSurface.Surface != Surface.Grass)
			{
				if (carCurrentSpeed >= carSpeedNormalMin)
				{
					carCurrentSpeed -= acceleration_speed * 4;
				}

				// Divides ForceSpeed by driftTurnAcceleration each call down to the
				// DEF_DRIFT_SPEED floor; e.g. 30 with a factor of 1.1 gives 27.3, then 24.8, and
				// so on.
				if (ForceSpeed > DEF_DRIFT_SPEED)
				{
					ForceSpeed = ForceSpeed / driftTurnAcceleration;
				}
				else if (ForceSpeed <= DEF_DRIFT_SPEED)
				{
					ForceSpeed = DEF_DRIFT_SPEED;
				}

				// Outside a drift, the turn rate ramps by CarTurnSpeedChange per call up to
				// carTurnSpeedMax. While drifting, startDrift's driftTurnSpeed is kept.
				if (_carSurface.SurfaceAction != SurfaceAction.Drift)
				{
					
					if (carTurnSpeed + CarTurnSpeedChange >= carTurnSpeedMax)
					{
						carTurnSpeed = carTurnSpeedMax;
					}
					else
					{
						carTurnSpeed = carTurnSpeed + CarTurnSpeedChange;
					}
				}
				
				turnTime++;

				// Holding a turn for DriftSmokeTime consecutive calls starts a drift.
				if (turnTime >= DriftSmokeTime && _carSurface.SurfaceAction != SurfaceAction.Drift && _carSurface.Surface != Surface.Grass)
				{
					startDrift();
				}
			}

			
			// On sand and grass, speed above the surface limit bleeds off at four times the
			// acceleration per call.
			if (_carSurface.Surface == Surface.Sand || _carSurface.Surface == Surface.Grass)
			{
				if (carCurrentSpeed > DEF_NORMAL_SPEED)
				{
					carCurrentSpeed -= acceleration_speed * 4;
				}
			}
			
			// Compares the quaternion's y component, not an angle in degrees, so CarBodyRotateMax
			// lies on the quaternion scale.
			if (carBodyChassisTrans.localRotation.y <= CarBodyRotateMax)
			{
				carBodyChassisTrans.Rotate(Vector3.up * CarBodyRotateSpeed);
			}
		}
	}

	/// <summary>
	/// When Right Button pressed
	/// </summary>
	public void turnCarRight()
	{
		WheelTurningScript.TurnFrontWheels(false, true);
		if (!isTurning) {
			isTurning = true;
		}
		if (GameManager.isRaceStart && _carSurface.SurfaceAction != SurfaceAction.Air)
		{
			// Mirror of turnCarLeft, rotating the other way with the same speed, ForceSpeed and
			// drift rules.
			carTransform.Rotate(Vector3.back * carTurnSpeed);
			
			if (_carSurface.Surface != Surface.Sand && _carSurface.Surface != Surface.Trim && _carSurface.Surface != Surface.Grass)
			{
				if (carCurrentSpeed >= carSpeedNormalMin)
					carCurrentSpeed -= acceleration_speed * 4;

				if (ForceSpeed > DEF_DRIFT_SPEED)
				{
					ForceSpeed = ForceSpeed / driftTurnAcceleration;
				}
				else if (ForceSpeed <= DEF_DRIFT_SPEED)
				{
					ForceSpeed = DEF_DRIFT_SPEED;
				}

				if (_carSurface.SurfaceAction != SurfaceAction.Drift)
				{
					if (carTurnSpeed + CarTurnSpeedChange >= carTurnSpeedMax)
					{
						carTurnSpeed = carTurnSpeedMax;
					}
					else
					{
						carTurnSpeed = carTurnSpeed + CarTurnSpeedChange;
					}
				}
				
				turnTime++;
				

				if (turnTime >= DriftSmokeTime && _carSurface.SurfaceAction != SurfaceAction.Drift && _carSurface.Surface != Surface.Grass)
				{
					startDrift();
				}
			}
			

			if(_carSurface.Surface == Surface.Sand || _carSurface.Surface == Surface.Grass)
			{
				if (carCurrentSpeed > DEF_NORMAL_SPEED)
				{
					carCurrentSpeed -= acceleration_speed * 4;
				}
			} 

			// The lean limit is mirrored: the chassis leans down until its quaternion y reaches
			// -CarBodyRotateMax.
			if (carBodyChassisTrans.localRotation.y >= -CarBodyRotateMax)
			{
				carBodyChassisTrans.Rotate(Vector3.down * CarBodyRotateSpeed);
			}
		}
	}

	/// <summary>
	/// When Nothing Pressed, not turning
	/// </summary>
	public void DoNotTurn()
	{
		if (isTurning) {
			// Clearing isTurning lets FixedUpdate accelerate again and allows a drift to end near
			// top speed.
			isTurning = false;
		}
		if (_carSurface.SurfaceAction != SurfaceAction.Air && !GameManager.isRaceFinish && GameManager.isRaceStart)
		{
			WheelTurningScript.SetFrontWheelsDefault();
			// ForceSpeed decays toward DEF_DRIFT_SPEED even when going straight, so boosts from
			// oil or arrows fade over time.
			ForceSpeed = ForceSpeed / driftTurnAcceleration;
			turnTime = 0;

			if (_carSurface.Surface == Surface.Sand || _carSurface.Surface == Surface.Grass)
			{
				if (carCurrentSpeed > DEF_NORMAL_SPEED)
				{
					carCurrentSpeed -= acceleration_speed * 4;
				}
			} else if (carCurrentSpeed >= DEF_NORMAL_SPEED)
			{
				carCurrentSpeed = DEF_NORMAL_SPEED;
			}

			if (ForceSpeed <= DEF_DRIFT_SPEED)
			{
				ForceSpeed = DEF_DRIFT_SPEED;
			}

			// Inside a drift, the drift turn rate is kept until stopDrift resets it.
			if (_carSurface.SurfaceAction != SurfaceAction.Drift)
			{
				carTurnSpeed = DEF_NORMAL_TURN_SPEED;
			}
			
			// Lean returns by CarBodyRotateSpeed per call. Once it crosses within ±0.01, it snaps
			// to carBodyDefaultRotate so it does not overshoot or jitter.
			if (carBodyChassisTrans.localRotation.y < -0.01f)
			{
				carBodyChassisTrans.Rotate(Vector3.up * CarBodyRotateSpeed);

				if (!(carBodyChassisTrans.localRotation.y < -0.01f))
				{
					carBodyChassisTrans.localRotation = carBodyDefaultRotate;
				}
			}
			else if (carBodyChassisTrans.localRotation.y > 0.01f)
			{
				carBodyChassisTrans.Rotate(Vector3.down * CarBodyRotateSpeed);

				if (!(carBodyChassisTrans.localRotation.y > 0.01f))
				{
					carBodyChassisTrans.localRotation = carBodyDefaultRotate;
				}
			}
			
			
		}
	}

	/// <summary>
	/// When Car jumps!
	/// </summary>
	public void jumpCar()
	{
		// Clears any shake or lean from the body before the arc starts, and ends any drift.
		carBodyTrans.localRotation = carBodyDefaultRotate;
		stopDrift();
		airStartTime = Time.time;

		if (_carSurface.Surface == Surface.Asphalt)
		{
			SparkEffectL.Play();
			SparkEffectR.Play();
		} else if (_carSurface.Surface == Surface.Gravel)
		{
			SandJump.Play();
		}
		
		// While Air is set, turning, acceleration, shake and speed arrows are all suppressed.
		_carSurface.SurfaceAction = SurfaceAction.Air;

		jumpTime = calculateJumpTime();
		// Invoke finds stopJump by its string name, so renaming that method silently stops
		// landings.
		Invoke("stopJump", jumpTime);
	}

	/// <summary>
	/// Calculate time of Jumping
	/// </summary>
	private float calculateJumpTime()
	{
		// Air time is proportional to rigidbody speed; doubling the speed doubles the jump
		// duration.
		return carCurrentDriftSpeed / JUMPTIMEDIV;
	}

	/// <summary>
	/// Stops jump and chacking current track, starting drift again
	/// </summary>
	void stopJump()
	{
		// Landing on asphalt, gravel or trim goes straight into a drift; sand and grass land in
		// Normal.
		if (_carSurface.Surface != Surface.Sand && _carSurface.Surface != Surface.Grass)
		{
			startDrift();
		}
		else
		{
			_carSurface.SurfaceAction = SurfaceAction.Normal;
		}

		if (_carSurface.Surface == Surface.Asphalt)
		{
			SparkEffectL.Play();
			SparkEffectR.Play();
		} else if (_carSurface.Surface == Surface.Gravel || _carSurface.Surface == Surface.Sand)
		{
			SandLandL.Play();
			SandLandR.Play();
		}

		Debug.Log("BEFORE ONLANDING");
		// Subscribers receive the jump duration in seconds.
		OnCarLanded(jumpTime);

		carBodyTrans.localPosition = carBodyDefaultPosition;
		carBodyTrans.localRotation = carBodyDefaultRotate;
	}
	
	void CheckCurrentDriftSpeed()
	{
		// Rigidbody speed is stored under the drift name, and is also used for RPM, jump time and
		// the speedometer.
		carCurrentDriftSpeed = carRigidbody.velocity.magnitude;
		// After the finish, the engine is marked stopped once speed falls below MinRPM; nothing
		// shown sets it back.
		if (GameManager.isRaceFinish && carCurrentDriftSpeed < MinRPM && EngineRunning )
		{
			EngineRunning = false;
		}

	}

	 void MoveCar()
	 {
		if (_carSurface.SurfaceAction != SurfaceAction.Air)
		{
			// The airborne branch halves the pull so the car drifts less while jumping.
			carRigidbody.AddForce(dir * ForceSpeed, ForceMode2D.Force);
		}
		else
		{
			carRigidbody.AddForce(dir * ForceSpeed/2, ForceMode2D.Force);
		}

		// Moves along local right, the car's forward axis here; e.g. speed 10 with a 0.02 step
		// moves 0.2 units per physics step.
		carTransform.Translate(Vector3.right * carCurrentSpeed * Time.fixedDeltaTime, Space.Self);
	}

	private void setSandEffects()
	{
		if (_carSurface.Surface == Surface.Sand)
		{
			if (!GameManager.isRaceFinish && GameManager.isRaceStart)
			{
				// Emission is written only when it differs, so per-step calls are cheap.
				if (SandEffect.emissionRate != SAND_SMOKE_EMISSIONRATE)
				{
					SandEffect.emissionRate = SAND_SMOKE_EMISSIONRATE;
				}

				OffRoadShakeEffect(_carSurface.Surface);
			}
		}
		else
		{
			if (SandEffect.emissionRate != 0)
			{
				SandEffect.emissionRate = 0;
				// Leaving sand also clears the shake rotation left on the body.
				carBodyTrans.localRotation = carBodyDefaultRotate;
			}
		}
	}

	private void setTrimEffects()
	{
		if (_carSurface.Surface == Surface.Trim)
		{
			if (!GameManager.isRaceFinish && GameManager.isRaceStart)
			{
				// Sparks stay at a rate of 10 while on trim; the body shakes with TRIM_SHAKE.
				if (SparkEffectL.emissionRate != 10 || SparkEffectR.emissionRate != 10)
				{
					SparkEffectR.emissionRate = 10;
					SparkEffectL.emissionRate = 10;
				}

				OffRoadShakeEffect(_carSurface.Surface);
			}


		}
		else
		{
			if (SparkEffectL.emissionRate != 0 || SparkEffectR.emissionRate != 0)
			{
				SparkEffectR.emissionRate = 0;
				SparkEffectL.emissionRate = 0;
				carBodyTrans.localRotation = carBodyDefaultRotate;
			}
		}
	}
	
	void setGravelEffects()
	{
		// Gravel has particles but no body shake.
		if (_carSurface.Surface == Surface.Gravel)
		{
			if (!GameManager.isRaceFinish && GameManager.isRaceStart)
			{
				if (GravelEffect.emissionRate != 10)
				{
					GravelEffect.emissionRate = 10;
				}
			}
		}
		else
		{
			if (GravelEffect.emissionRate != 0)
			{
				GravelEffect.emissionRate = 0;
			}
		}

	}
	
	void setGrassEffects()
	{
		if (_carSurface.Surface == Surface.Grass)
		{
			if (!GameManager.isRaceFinish && GameManager.isRaceStart)
			{
				if (GrassEffect.emissionRate != GRASS_SMOKE_EMISSIONRATE)
				{
					GrassEffect.emissionRate = GRASS_SMOKE_EMISSIONRATE;
				}

				OffRoadShakeEffect(_carSurface.Surface);
			}
		}
		else
		{
			if (GrassEffect.emissionRate != 0)
			{
				GrassEffect.emissionRate = 0;
				carBodyTrans.localRotation = carBodyDefaultRotate;
			}
		}
	}

	/// <summary>
	/// Sets the car place ground checks. Indexes: 0-bottomLeft,1-bottomRight,2-topLeft,3-topRight.
	/// </summary>
	/// <param name="paramSetValue">Param set value.</param>
	/// <param name="slot">Slot.</param>
	public void SetCarPlaceGroundChecks(int slot, int paramSetValue)
	{
		// Slot must be 0 to 3; any other value throws.
		carPlaceGround[slot] = paramSetValue;
	}

	/// <summary>
	/// Check the state of car place ground. 0-standart,1-Asphalt,2-Grass,3-Sand,4-Gravel.
	/// </summary>
	/// <returns>The car place ground.</returns>
	public int checkCarPlaceGround()
	{
		int value = 0;

		// Codes 1, 3 and 4 overwrite the result, with the last such corner winding. Codes 0 and 2
		// never replace a non-zero result, and 2 applies only if nothing else was found; e.g.
		// [3,0,1,2] gives 1 and [2,0,0,0] gives 2.
		for (int i = 0; i < carPlaceGround.Length; i++)
		{
			if (carPlaceGround[i] == 0 && value == 0)
			{
				value = 0;
			} else if (carPlaceGround[i] == 2 && value == 0)
			{
				value = 2;
			} else if (carPlaceGround[i] == 3)
			{
				value = 3;
			} else if (carPlaceGround[i] == 1)
			{
				value = 1;
			}else if (carPlaceGround[i] == 4)
			{
				value = 4;
			}
		}

		return value;
	}

	public int GetcarPlaceGroundValue(int paramCarPlace)
	{
		return carPlaceGround[paramCarPlace];
	}
	
	/// <summary>
	/// Checks the distance next check point.
	/// </summary>
	/// <returns>The distance next check point.</returns>
	/// <param name="carVector">Car vector.</param>
	/// <param name="TargetVector">Target vector.</param>
	public float CheckDistanceNextCheckPoint(Vector2 carVector,Vector2 TargetVector)
	{
		return Vector2.Distance(carVector, TargetVector);
	}

	public void setTargetCheckpoint(Vector2 paramCheckpoint)
	{
		TargetCheckpoint = paramCheckpoint;
	}

	/// <summary>
	/// Set car listnumber from highscolist
	/// </summary>
	/// <param name="paramListNum">Parameter list number.</param>
	public void setHighscorelistNum(int paramListNum)
	{
		highscorelistNum = paramListNum;
	}

	/// <summary>
	/// Check current position.
	/// </summary>
	void CheckCurrentPosition()
	{
		// Starts at last place and moves up one for every entry ranked behind. Own entry never
		// counts, so the best result is 1.
		TempPosition = GameManager.RaceHighScore.Count;
		for (int i = 0; i < GameManager.RaceHighScore.Count; i++)
		{
			// An entry is behind if it has fewer laps, or the same lap and fewer checkpoints, or
			// the same lap and checkpoint with a longer distance; e.g. ahead of 2 of 4 cars gives
			// position 2.
			if (GameManager.RaceHighScore[highscorelistNum].Lap > GameManager.RaceHighScore[i].Lap)
			{
				TempPosition--;
			}
			else
			{
				if (GameManager.RaceHighScore[highscorelistNum].CurrentCheckpoint >
				    GameManager.RaceHighScore[i].CurrentCheckpoint && GameManager.RaceHighScore[highscorelistNum].Lap == GameManager.RaceHighScore[i].Lap)
				{
					TempPosition--;
				}
				else
				{
					if (GameManager.RaceHighScore[highscorelistNum].CheckpointDistance < GameManager.RaceHighScore[i].CheckpointDistance &&
					    GameManager.RaceHighScore[highscorelistNum].CurrentCheckpoint == GameManager.RaceHighScore[i].CurrentCheckpoint &&
					    GameManager.RaceHighScore[highscorelistNum].Lap == GameManager.RaceHighScore[i].Lap)
					{
						TempPosition--;
					}
				}
			}
		}

		CurrentPosition = TempPosition;
		InGameUIManager.instance.UpdateCurrentPositionText(CurrentPosition);
	}

	public int getCurrentPlayerPosition()
	{
		return CurrentPosition;
	}

	/// <summary>
	/// Starts the wheel spin.
	/// </summary>
	/// <param name="paramIsSpin">If set to <c>true</c> param is spin.</param>
	public void StartWheelSpin(bool paramIsSpin)
	{
		// Forwards to the wheel script only on change, so repeated calls with the same value do
		// nothing.
		if (IsWheelSpin != paramIsSpin)
		{
			IsWheelSpin = paramIsSpin;
			WheelTurningScript.StartWheelRotate(paramIsSpin);
		}
	}

	public void HitOil()
	{
		// The event and splash fire once per cooldown, but the speed transfer below happens on
		// every hit.
		if (!OilCooldown)
		{
			if (OnOilEntered != null)
			{
				OnOilEntered();
			}
			
			ScreenEffectsAnimator.SetTrigger("OilSplash");
			OilCooldown = true;
			OilCoolDownStart = Time.time;
		}
		
		// Moves all forward speed into the force; e.g. ForceSpeed 20 and carCurrentSpeed 15 become
		// 35 and 0. The drift that follows keeps the car sliding.
		ForceSpeed += carCurrentSpeed;
		carCurrentSpeed = 0;
		startDrift();
		
	}

	public void HitSpeedArrow()
	{
		if (_carSurface.SurfaceAction != SurfaceAction.Air)
		{
			ForceSpeed += SPEEDARROW_EFFECT;
			// Above 25 rigidbody speed the full boost effect plays; otherwise the slower variant
			// plays.
			if (carCurrentDriftSpeed > 25f)
			{
				ScreenEffectsAnimator.SetTrigger("Boost");
			}
			else
			{
				ScreenEffectsAnimator.SetTrigger("SlowerBoost");
			}
			OnBoost();
		}
	}
	
	/// <summary>
	/// This method sets velocity point position for showing player actual direction
	/// </summary>
	void SetVelocityPointPosition()
	{
		// Past MAX_VELOCITYPOINT_DISTANCE, the divisor scales with speed, so the point stays at
		// the offset it has at that speed; e.g. at 100 the divisor doubles.
		if (carRigidbody.velocity.magnitude > MAX_VELOCITYPOINT_DISTANCE)
		{
			velocityVector3 = carTransform.position + (Vector3) carRigidbody.velocity /
				((carRigidbody.velocity.magnitude / MAX_VELOCITYPOINT_DISTANCE) * VELOCITY_POINT_DISTANCE);
		}
		else
		{
			velocityVector3 = carTransform.position + (Vector3) carRigidbody.velocity / VELOCITY_POINT_DISTANCE;
		}

		velocitypointTrans.position = velocityVector3;
	}

	/// <summary>
	/// Calculate current RPM
	/// </summary>
	void CalculateRPM()
	{
		if (GameManager.isRaceStart)
		{
			// Sand and gravel take the random offroad RPM branch below.
			if (_carSurface.Surface != Surface.Sand && _carSurface.Surface != Surface.Gravel)
			{
				// Combines rigidbody speed with the ratio of forward speed to the surface's top
				// speed; e.g. 20 * 1 / 40 = 0.5, plus MinRPM, capped at 1.
				RPM = (carCurrentDriftSpeed * (carCurrentSpeed / DEF_NORMAL_SPEED)) / MaxSpeedMeterValue;
				RPM += MinRPM;
				if (RPM >= 1f)
				{
					RPM = 1;
				}

				// Smoothed from last frame's value over about half a second so the engine note
				// does not jump.
				RPM = Mathf.SmoothDamp(previousRPM, RPM, ref RPMVelocity, 0.5f);
			}
			else
			{
				// Off-road RPM is random each frame to give a rough engine sound, with no
				// smoothing.
				RPM = Random.Range(MinRPM, MinRPM + OFFROAD_RPM);
			}
			
		}
		else
		{
			StartSmoothRPM();
		}

		// Stored for the next frame's SmoothDamp start point.
		previousRPM = RPM;

	}
	
	/// <summary>
	/// Method for sending RPM value to vibration script
	/// </summary>
	/// <returns></returns>
	public float GetRPM()
	{
		return RPM;
	}

	public FMODAsset GetEngineSound()
	{
		return carCtrl.EngineSound != null ? carCtrl.EngineSound : null;
	}

	public float GetMinRPM()
	{
		return MinRPM;
	}

	public void SetStartCurrentSpeed()
	{
		carCurrentSpeed = carSpeedNormalMin * 0.8f;
	}
	
	/// <summary>
	/// Function for swapping values of Target R P M, should be faster than lerping
	/// </summary>
	void StartSmoothRPM()
	{
		// Picks a new target only once the previous sweep has nearly settled. The target
		// alternates between MinRPM and a random value up to 0.7, giving idle revving before the
		// start.
		if (RPMVelocity < 0.1f && RPMVelocity > -0.15f)
		{
			if (targetRPM < MinRPM + 0.1f)
			{
				targetRPM = Random.Range(MinRPM, MAX_RPM - 0.3f);
			}
			else
			{
				targetRPM = MinRPM;
			}
		}

		RPM = Mathf.SmoothDamp(RPM, targetRPM, ref RPMVelocity, 0.15f);
	}

	/// <summary>
	/// Onscreen effect on offroad
	/// </summary>
	/// <param name="paramSurface"></param>
	void OffRoadShakeEffect(Surface paramSurface = Surface.Sand)
	{
		if (_carSurface.SurfaceAction != SurfaceAction.Air)
		{
			float maxShake = 0;

			// Shake grows with speed; e.g. CarSpeed 0.5 * 15 * factor 1 allows up to 7.5 degrees,
			// capped by CarControl's limit. Other surfaces get no shake.
			if (paramSurface == Surface.Sand || paramSurface == Surface.Grass)
			{
				maxShake = CarSpeed * OFFROAD_SHAKE * carCtrl.GetOffroadShake();
			}
			else if (paramSurface == Surface.Trim)
			{
				maxShake = CarSpeed * TRIM_SHAKE * carCtrl.GetOffroadShakeTrim();
			}

			if (maxShake > carCtrl.GetOffroadShakeLimit())
			{
				maxShake = carCtrl.GetOffroadShakeLimit();
			}
			
			float xShake = Random.Range(-maxShake, maxShake);
			float yShake = Random.Range(-maxShake, maxShake);
		
			// Resetting first keeps each step's random tilt from accumulating.
			carBodyTrans.localRotation = carBodyDefaultRotate;
			carBodyTrans.Rotate(Vector3.up * xShake);
			carBodyTrans.Rotate(Vector3.right * yShake);
		}

		
	}

	public float GetCarSpeed()
	{
		return CarSpeed;
	}

	private void CalculateCarSpeed()
	{
		if (GameManager.isRaceStart)
		{
			// Normalizes the two speed parts for the speedometer; e.g. (20 + 20) / 40 = 1.
			CarSpeed = (carCurrentDriftSpeed + carCurrentSpeed) / MaxSpeedMeterValue;
		}
		else
		{
			CarSpeed = 0;
		}
	}

	public void FinishRace()
	{
		StartWheelSpin(false);
		// Non-forced, so only an active drift is ended.
		stopDrift(false);

	}
	#endregion

}
