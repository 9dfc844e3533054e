/*
 * Drives one AI-controlled car. setUp finds the car, its look point, its effects and its tuning
 * component by name, then sets isSetUp; from then on FixedUpdate pushes the car toward the look
 * point through MoveCar and animates jumps. Outside callers choose the surface through the
 * set…CarValues methods, which copy tuning values from CarControl and raise the matching surface
 * flag. They steer through turnCarLeft, turnCarRight and DoNotTurn, which share carSpeedDrift
 * (pushing force), carCurrentSpeed (direct translation) and carTurnSpeed. A long enough turn
 * starts a drift, and jumpCar and jumpCarTrim schedule stopJump with Invoke. Update regularly
 * writes the straight-line distance to the target checkpoint into the race score list.
 */
using UnityEngine;
using RaceCentral;

public class AiController : MonoBehaviour {

	
	private const bool TRUE = true;
	Transform carTransform;
	Rigidbody2D carRigidbody;
	GameObject carBodyRend;
	Transform carBodyTrans, CarTrans, carBodyChassisTrans;
	
	public float carDriftSpeed, carSpeedNormalMin, acceleration_speed, carTurnSpeed, driftTurnAcceleration, NormalTurnSpeedDrop, DriftSmokeTime, driftTurnSpeed, carTurnSpeedMax, CarTurnSpeedChange;
	/// <summary>
	/// carCurrentDriftSpeed is not reassigned in this class and only feeds the jump time
	/// calculations, so at 35 a jump's length depends only on the Enums divisors.
	/// </summary>
	float carCurrentDriftSpeed = 35, carSpeedDrift, carCurrentSpeed;
	public float trimTurnSpeed, trimSlowNormalSpeed;
	int turnTime;
	WheelTurning WheelTurningScript;
	
	GameObject carbody;
	Vector3 carBodyDefaultPosition;
	Quaternion carBodyDefaultRotate;
	
	Transform lookPointTrans, DriftPointLeftTrans, DriftPointRightTrans;
	public float DEF_DRIFT_SPEED, DEF_NORMAL_SPEED, DEF_NORMAL_TURN_SPEED;
	
	Vector3 dir, velocityDir;
	
	float velocityDirFloat;
	/// <summary>
	/// Four ground codes, written by SetCarPlaceGroundChecks and combined by checkCarPlaceGround.
	/// </summary>
	public int[] carPlaceGround = new int[4];
	ParticleSystem TyreSmokeRight;
	ParticleSystem TyreSmokeLeft, SandEffect, GrassEffect, GravelEffect, SparkEffectL, SparkEffectR, SandLandL, SandLandR, SandJump;
	
	CarControl carCtrl;
	public bool isDrift, isInSand, isInTrim, isOnAir, isOnAirTrim, isInGravel, isInGrass;
	bool IsWheelSpin;
	float airTimer;
	float airStartTime;
	float jumpTime;
	bool isTurning;
	
	public AiControl AiC;
	public bool isCarOrginalValues, isPlayingDriftEffects;
	
	
	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		// Throttled by the player's last position update time: the score entry is refreshed only
		// once Time.time passes lastUpdatePositionTime plus POSITIONUPDATERATE, and only between
		// race start and this car's finish.
		if(GameManager.isRaceStart && !RaceFinished && (PlayerControl.lastUpdatePositionTime + Enums.POSITIONUPDATERATE) < Time.time)
		{
			GameManager.RaceHighScore[highscorelistNum].CheckpointDistance = CheckDistanceNextCheckPoint(carTransform.position, TargetCheckpoint);
		}
	}
	
	void FixedUpdate()
	{
		if(isSetUp)
		{
			// dir is not normalized, so the force in MoveCar grows with the distance between the
			// car and its look point.
			dir = lookPointTrans.position - carTransform.position;
			
			if(GameManager.isRaceStart && !RaceFinished)
			{
				////Wheels Spin.
				StartWheelSpin(true);
				
				// No acceleration while turning, on sand or trim, or airborne; nothing here sets
				// an upper bound, and DoNotTurn caps carCurrentSpeed at DEF_NORMAL_SPEED.
				if(isInSand == false && isInTrim == false && isTurning == false && isOnAir == false)
				{
					carCurrentSpeed += acceleration_speed*2;
				}
				MoveCar();
			}
			
			setSandEffects();
			setGravelEffects();
			setGrassEffects();
			
			if(isOnAir == TRUE)
			{
				airTimer = Time.time - airStartTime;
				// The z offset is added to the current z each step, so the body climbs while
				// airTimer is under half of jumpTime and sinks after that; with jumpTime 2 it
				// rises by 0.5*JUMPHEIGHT per step at airTimer 0.5 and drops by the same at 1.5,
				// and stopJump restores the default position.
				carBodyTrans.localPosition = new Vector3(carBodyDefaultPosition.x, carBodyDefaultPosition.y, carBodyTrans.localPosition.z + (((jumpTime/2) - (airTimer))*Enums.JUMPHEIGHT) );

				if((jumpTime/2) - airTimer < 0 )
				{
					// The body tilts only in the falling half of the jump.
					carBodyTrans.Rotate(Vector3.right * Enums.JUMPROTATESPEED);
				}
			}
		}
	}	
	public TrailRenderer[] BlackLineEffects;
	public ParticleSystem[] Effects;
	[HideInInspector]
	public int AiNum;
	int highscorelistNum;
	Vector2 TargetCheckpoint;
	
	public void setUp ()
	{
		// The GameObject name must be "AiControl" followed by an integer, e.g. "AiControl3" gives
		// AiNum 3; any other suffix makes int.Parse throw.
		AiNum = int.Parse(this.name.Substring("AiControl".Length));
		
		// The car and its look point are found by name, e.g. "AiCar3" and "AiCar3/LookPoint".
		carTransform 		= GameObject.Find("AiCar"+AiNum.ToString()).GetComponent<Transform>();
		carRigidbody 		= GameObject.Find("AiCar"+AiNum.ToString()).GetComponent<Rigidbody2D>();
		
		lookPointTrans 		= GameObject.Find("AiCar"+AiNum.ToString()+"/LookPoint").GetComponent<Transform>();
		
		BlackLineEffects = carTransform.gameObject.GetComponentsInChildren<TrailRenderer>();
		Effects = carTransform.gameObject.GetComponentsInChildren<ParticleSystem>();

		// Effects are matched by exact child name and other names are ignored; the effect methods
		// use these fields without null checks, so each named child must exist.
		for(int i = 0; i < Effects.Length; i++){
			switch(Effects[i].name){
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
			default: break;
			}
		}
		
		
		
		// The body path is built from CarControl's body name, e.g. a body named X with AiNum 3
		// gives "XAi3/CarBody".
		carCtrl 			= GameObject.Find("GameManager/AiCarValues"+AiNum.ToString()).GetComponent<CarControl>();
		carBodyTrans 		= GameObject.Find(carCtrl.getCarBody().name +"Ai"+AiNum+"/CarBody").transform;

		carBodyChassisTrans = GameObject.Find(carCtrl.getCarBody().name +"Ai"+AiNum+ "/CarBody/Body").transform;
		
		isDrift 			= false;
		isInSand			= false;
		isInTrim			= false;
		isOnAir				= false;
		isOnAirTrim			= false;
		isCarOrginalValues	= false;
		isInGravel			= false;
		airTimer 			= 0;
		
		// Saved once so stopJump and DoNotTurn can put the body back in its resting pose.
		carBodyDefaultRotate 	= carBodyTrans.localRotation;
		carBodyDefaultPosition 	= carBodyTrans.localPosition;
		
		WheelTurningScript		= carBodyTrans.parent.GetComponentInChildren<WheelTurning>();
		
		// FixedUpdate does nothing until this is set.
		isSetUp = TRUE;
	}
	
	
	/// <summary>Starts the drift with some effects where car turns through a slight angle.</summary>
	void startDrift ()
	{
		// The guard keeps repeated calls from setting carTurnSpeed again.
		if(isDrift == false)
		{
			playDriftEffects(TRUE);
			carTurnSpeed = driftTurnSpeed;
			isDrift = true;
		}
	}
	public void playDriftEffects(bool paramValue = true)
	{
		isPlayingDriftEffects = paramValue;
		if(isPlayingDriftEffects)
		{
			TyreSmokeRight.emissionRate = Enums.AI_TYRE_SMOKE_EMISSIONRATE;
			TyreSmokeLeft.emissionRate = Enums.AI_TYRE_SMOKE_EMISSIONRATE;
		}
		else
		{
			TyreSmokeLeft.emissionRate = 0f;
			TyreSmokeRight.emissionRate = 0f;
		}
	}
	
	/// <summary>Stops the drift.</summary>
	void stopDrift ()
	{
		playDriftEffects(false);
		// Runs every time, so each caller also resets turn speed to the current surface's
		// DEF_NORMAL_TURN_SPEED, even when no drift was active.
		carTurnSpeed = DEF_NORMAL_TURN_SPEED;
		isDrift = false;
	}
	
	/// <summary>Gets the orginal (real car) car values.</summary>
	public void getOrginalCarValues()
	{
		// Sand and trim flags are cleared even when original values are already in use; the reload
		// below runs only once, until a surface setter clears isCarOrginalValues.
		isInSand = false;
		isInTrim = false;
		
		if(isCarOrginalValues == false)
		{
			carDriftSpeed 		= carCtrl.getCarDriftSpeed();
			carSpeedNormalMin	= carCtrl.getCarSpeedNormalMin();
			acceleration_speed 	= carCtrl.getAcceleration_speed();
			carTurnSpeed		= carCtrl.getCarTurnSpeed();
			driftTurnAcceleration = carCtrl.getDriftTurnAcceleration();
			NormalTurnSpeedDrop = carCtrl.getNormalTurnSpeedDrop();
			DriftSmokeTime		= carCtrl.getDriftSmokeTime();
			
			DEF_DRIFT_SPEED 	= carCtrl.getDEF_DRIFT_SPEED();
			DEF_NORMAL_SPEED 	= carCtrl.getDEF_NORMAL_SPEED();
			DEF_NORMAL_TURN_SPEED = carCtrl.getDEF_NORMAL_TURN_SPEED();
			// carSpeedDrift starts again from the default drift speed, and turning multiplies it
			// upward from here.
			carSpeedDrift 		= DEF_DRIFT_SPEED;
			driftTurnSpeed 		= carCtrl.getDriftTurnSpeed();
			carTurnSpeedMax 	= carCtrl.getCarTurnSpeedMax();
			CarTurnSpeedChange 	= carCtrl.getCarTurnSpeedChange();
			
			trimTurnSpeed 		= carCtrl.getTrimTurnSpeed();
			trimSlowNormalSpeed = carCtrl.getTrimSlowNormalSpeed();
			
			isCarOrginalValues 	= TRUE;
			
			isDrift 			= false;
			isInSand			= false;
			isInGravel			= false;
			isInTrim			= false;
			isInGrass			= false;
		}
	}
	
	/// <summary>Sets the sand car values.</summary>
	public void setSandCarValues()
	{
		if(isInSand == false)
		{
			// Sand divides the base values by CarControl's sand factors, e.g. acceleration 0.2
			// with factor 2 gives 0.1; carDriftSpeed and carSpeedNormalMin keep whatever the
			// previous surface set.
			acceleration_speed		= carCtrl.getAcceleration_speed()  / carCtrl.getsandSlowAcceleration();
			carTurnSpeed 			= carCtrl.getCarTurnSpeed() / carCtrl.getsandSlowTurnSpeed();
			DEF_NORMAL_TURN_SPEED	= carCtrl.getCarTurnSpeed() / carCtrl.getsandSlowTurnSpeed();
			
			DEF_DRIFT_SPEED 		= carCtrl.getDEF_DRIFT_SPEED() / carCtrl.getsandSlowDriftSpeed();
			DEF_NORMAL_SPEED 		= carCtrl.getDEF_NORMAL_SPEED() / carCtrl.getsandSlowNormalSpeed();
			
			carSpeedDrift 			= DEF_DRIFT_SPEED;
			
			stopDrift();
			
			isInSand = TRUE;
			isInGravel = false;
			isInTrim = false;
			isInGrass = false;
			
			isCarOrginalValues = false;
		}
	}

	public void setGrassCarValues()
	{
		if(isInGrass == false)
		{
			// Base values load first and most are then overwritten by the grass values below, so
			// carDriftSpeed is the only value from this group that stays at its base setting.
			acceleration_speed		= carCtrl.getAcceleration_speed();
			carTurnSpeed 			= carCtrl.getCarTurnSpeed();
			DEF_DRIFT_SPEED 		= carCtrl.getDEF_DRIFT_SPEED();
			DEF_NORMAL_SPEED 		= carCtrl.getDEF_NORMAL_SPEED();
			DEF_NORMAL_TURN_SPEED	= carCtrl.getDEF_NORMAL_TURN_SPEED();
			
			carDriftSpeed			= carCtrl.getCarDriftSpeed();
			acceleration_speed 		= carCtrl.getGrasslAcceleration();
			carSpeedNormalMin		= carCtrl.getGrassNormalSpeed();
			carTurnSpeed			= carCtrl.getGrassTurnSpeed();
			DEF_NORMAL_TURN_SPEED	= carCtrl.getGrassTurnSpeed();
			
			DEF_DRIFT_SPEED 		= carCtrl.getGrassDriftSpeed() ;
			DEF_NORMAL_SPEED 		= carCtrl.getGrassNormalSpeed() ;
			
			carSpeedDrift 			= DEF_DRIFT_SPEED;
			
			stopDrift();
			
			isInSand = false;
			isInGravel = false;
			isInTrim = false;
			isInGrass = TRUE;
			
		    isCarOrginalValues = false;
		}
	}
	/// <summary>Sets the trim car values.</summary> 
	public void setTrimCarValues()
	{
		if(isInTrim == false)
		{
			// Trim loads the base values, then replaces the turn speeds and DEF_NORMAL_SPEED with
			// the trim values cached by getOrginalCarValues; unlike the other setters it does not
			// call stopDrift or reset carSpeedDrift.
			acceleration_speed		= carCtrl.getAcceleration_speed();
			carTurnSpeed 			= carCtrl.getCarTurnSpeed();
			
			DEF_DRIFT_SPEED 		= carCtrl.getDEF_DRIFT_SPEED();
			DEF_NORMAL_SPEED 		= carCtrl.getDEF_NORMAL_SPEED();
			DEF_NORMAL_TURN_SPEED	= carCtrl.getDEF_NORMAL_TURN_SPEED();
			carDriftSpeed			= carCtrl.getCarDriftSpeed();
			
			DEF_NORMAL_TURN_SPEED 	= trimTurnSpeed;
			carTurnSpeed 			= trimTurnSpeed;
			DEF_NORMAL_SPEED 		= trimSlowNormalSpeed;
			
			isInTrim = TRUE;
			isInGrass = false;
			isInSand = false;
			isInGravel = false;
			isCarOrginalValues = false;
		}
	}
	
	public void setGravelCarValues()
	{
		if(isInGravel == false)
		{
			// Gravel changes only the fields below, so acceleration_speed keeps its previous
			// value; carSpeedNormalMin is set one below the gravel normal speed, e.g. 10 gives 9.
			DEF_NORMAL_TURN_SPEED 	= carCtrl.getGravelTurnSpeed();
			
			carTurnSpeedMax 		= carCtrl.getGravelTurnSpeed();
			DEF_DRIFT_SPEED 		= carCtrl.getGravelDriftSpeed();
			
			carDriftSpeed 			= carCtrl.getGravelDriftSpeed();
			driftTurnSpeed 			= carCtrl.getGravelTurnSpeed();
			DEF_NORMAL_SPEED 		= carCtrl.getGravelNormalSpeed();
			carSpeedNormalMin		= carCtrl.getGravelNormalSpeed() - 1;
			
			stopDrift();
			
			isInTrim = false;
			isInGrass = false;
			isInSand = false;
			isInGravel = TRUE;
			isCarOrginalValues = false;
			// Applied at once instead of waiting for the next FixedUpdate.
			setGravelEffects();
		}
	}
	
	
	
	/// <summary>Rotate Car towards left, to turn left.</summary>
	public void turnCarLeft()
	{
		if(isTurning == false)
		{
			isTurning = true;
		}
		
		// Steering works only on the ground after the start, or during a trim jump.
		if((GameManager.isRaceStart && !isOnAir) || isOnAirTrim )
		{
			carTransform.Rotate(Vector3.forward * carTurnSpeed);
			if(isInSand == false && isInTrim == false)
			{
				// Each call multiplies carSpeedDrift by driftTurnAcceleration and lowers
				// carCurrentSpeed by twice the acceleration, e.g. 10 with factor 1.1 goes 11, 12.1
				// and so on up to carDriftSpeed, while forward speed falls to carSpeedNormalMin.
				carSpeedDrift *= driftTurnAcceleration;
				carCurrentSpeed -= acceleration_speed*2;
				
				if(carSpeedDrift >= carDriftSpeed)
				{
					carSpeedDrift = carDriftSpeed;
				}
				if(carCurrentSpeed <= carSpeedNormalMin)
				{
					carCurrentSpeed = carSpeedNormalMin;
				}
				if(isDrift == false)
				{
					// Outside a drift, turning uses the maximum turn speed; startDrift later swaps
					// in driftTurnSpeed.
					carTurnSpeed = carTurnSpeedMax;
				}
				
				// turnTime counts turn calls until DoNotTurn sets it back to 0; with
				// DriftSmokeTime 20 the drift starts on the 20th call, and never on gravel or
				// grass.
				turnTime++;
				
				if(turnTime >= DriftSmokeTime)
				{
					if(isDrift == false && isInGravel == false && isInGrass == false)
					{
						startDrift();
					}
				}
			}
			// localRotation.y is a quaternion component, not an angle in degrees; the chassis
			// leans by TURNROTATESPEED per call until it passes 0.07.
			if(carBodyChassisTrans.localRotation.y <= 0.07f)
			{
				carBodyChassisTrans.Rotate(Vector3.up * Enums.TURNROTATESPEED);
			}
		}
	}
	/// <summary>Rotate Car towards right, to turn right.</summary>
	public void turnCarRight()
	{
		if(isTurning == false)
		{
			isTurning = true;
		}
		if((GameManager.isRaceStart && !isOnAir) || isOnAirTrim)
		{
			// Mirror of turnCarLeft: it rotates and leans the other way.
			carTransform.Rotate(Vector3.back * carTurnSpeed);
			if(isInSand == false && isInTrim == false)
			{
				carSpeedDrift *= driftTurnAcceleration;
				
				carCurrentSpeed -= acceleration_speed*2;
				
				if(carSpeedDrift >= carDriftSpeed)
				{
					carSpeedDrift = carDriftSpeed;
				}
				if(carCurrentSpeed <= carSpeedNormalMin)
				{
					carCurrentSpeed = carSpeedNormalMin;
				}
				if(isDrift == false)
				{
					carTurnSpeed = carTurnSpeedMax;
				}
				
				turnTime++;
				
				if(turnTime >= DriftSmokeTime)
				{
					if(isDrift == false && isInGravel == false && isInGrass == false)
					{
						startDrift();
					}
				}
			}
			if(carBodyChassisTrans.localRotation.y >= -0.07f)
			{
				carBodyChassisTrans.Rotate(Vector3.down * Enums.TURNROTATESPEED);
			}
		}
	}
	/// <summary>Do not turn the car.</summary>
	public void DoNotTurn()
	{
		if(isTurning == true)
		{
			isTurning = false;
		}
		
		if(isOnAir == false && !RaceFinished && GameManager.isRaceStart)
		{
			// Dividing by driftTurnAcceleration undoes one turn step's growth, with
			// DEF_DRIFT_SPEED as the floor, while carCurrentSpeed is capped at DEF_NORMAL_SPEED.
			carSpeedDrift /= driftTurnAcceleration;
			turnTime = 0;
			
			if(carCurrentSpeed >= DEF_NORMAL_SPEED)
			{
				carCurrentSpeed = DEF_NORMAL_SPEED;
			}
			if(carSpeedDrift <= DEF_DRIFT_SPEED)
			{
				carSpeedDrift = DEF_DRIFT_SPEED;
			}
			if(isDrift == false)
			{
				carTurnSpeed = DEF_NORMAL_TURN_SPEED;
			}
			
			// The chassis lean eases back one TURNROTATESPEED step per call and snaps to the saved
			// rotation once it is inside ±0.01.
			if(carBodyChassisTrans.localRotation.y < -0.01f)
			{
				carBodyChassisTrans.Rotate(Vector3.up * Enums.TURNROTATESPEED);
				if(carBodyChassisTrans.localRotation.y < -0.01f == false)
				{
					carBodyChassisTrans.localRotation = carBodyDefaultRotate;
				}
			}
			else if(carBodyChassisTrans.localRotation.y > 0.01f)
			{
				carBodyChassisTrans.Rotate(Vector3.down *Enums.TURNROTATESPEED);
				if(carBodyChassisTrans.localRotation.y > 0.01f == false)
				{
					carBodyChassisTrans.localRotation = carBodyDefaultRotate;
				}
			}
		}
		// Sits outside the guard, so a drift also ends while airborne or after the finish.
		stopDrift();
	}
	public void jumpCar()
	{
		stopDrift();
		airStartTime = Time.time;
		isOnAir = TRUE;
		
		// The takeoff effect depends on the surface: sparks when original values are in use, a
		// sand jump on gravel, nothing otherwise.
		if(isCarOrginalValues)
		{
			SparkEffectL.Play();
			SparkEffectR.Play();
		}
		else if( isInGravel)
		{
			SandJump.Play();
		}
		
		jumpTime = calculateJumpTime();
		
		// Invoke finds the method by name, so stopJump must keep this exact name.
		Invoke("stopJump", jumpTime);
	}
	public void jumpCarTrim()
	{
		stopDrift();
		airStartTime = Time.time;
		isOnAir = TRUE;
		isOnAirTrim = TRUE;
		jumpTime = calculateJumpTimeTrim();
		
		Invoke("stopJump", jumpTime);
	}
	float calculateJumpTimeTrim()
	{
		return (carCurrentDriftSpeed/Enums.JUMPTIMEDIVTRIM) / 2 ;
	}
	
	float calculateJumpTime ()
	{
		return carCurrentDriftSpeed/Enums.JUMPTIMEDIV;
	}
	
	void stopJump()
	{
		// Landing starts a drift unless the car is on sand, gravel or grass.
		if(isInSand == false && isInGravel == false && isInGrass == false)
		{
			startDrift();
		}
		if(isCarOrginalValues)
		{
			SparkEffectL.Play();
			SparkEffectR.Play();
		}
		else if (isInGravel)
		{
			SandLandL.Play();
			SandLandR.Play();
		}
		// Undoes the per-step z offset and tilt that FixedUpdate applied during the jump.
		carBodyTrans.localPosition = carBodyDefaultPosition;
		carBodyTrans.localRotation = carBodyDefaultRotate;
		isOnAir = false;
		isOnAirTrim = false;
	}
	
	
	Vector2 forceDirection;
	
	
	
	/// <summary>Moves the car forwards.</summary>
	void MoveCar()
	{
		
		// Two motions add up: a force toward the look point scaled by half of carSpeedDrift,
		// halved again in the air (20 gives dir*10, or dir*5 airborne), plus a translation along
		// the car's local right at carCurrentSpeed per second.
		if(!isOnAir)
		{
			//The movement forward.
			carRigidbody.AddForce(dir*(carSpeedDrift*.5f),ForceMode2D.Force);
			
		}
		else
		{
			//half force when on air.
			carRigidbody.AddForce((dir*(carSpeedDrift*.5f))/2,ForceMode2D.Force);
		}
		//Transform.
		carTransform.Translate(Vector3.right * carCurrentSpeed * Time.fixedDeltaTime, Space.Self);
		
	}
	
	/// <summary>Sets the sand effects.</summary>
	void setSandEffects ()
	{
		// Emission is written only when it differs; in sand before the start or after the finish,
		// the current rate is left unchanged.
		if(isInSand)
		{
			if(!GameManager.isRaceFinish && GameManager.isRaceStart)
			{
				if(SandEffect.emissionRate != Enums.AI_SAND_SMOKE_EMISSIONRATE)
				{
					SandEffect.emissionRate = Enums.AI_SAND_SMOKE_EMISSIONRATE;
				}
			}
		}
		else
		{
			if(SandEffect.emissionRate != 0f)
			{
				SandEffect.emissionRate = 0f;
			}
		}
	}
	
	void setGravelEffects ()
	{
		if(isInGravel)
		{
			if(!GameManager.isRaceFinish && GameManager.isRaceStart)
			{
				// Gravel uses a fixed rate of 5 rather than an Enums constant.
				if(GravelEffect.emissionRate != 5f)
				{
					GravelEffect.emissionRate = 5f;
				}
			}
		}
		else
		{
			if(GravelEffect.emissionRate != 0f)
			{
				GravelEffect.emissionRate = 0f;
			}
		}
	}
	
	void setGrassEffects ()
	{
		if(isInGrass)
		{
			if(!GameManager.isRaceFinish && GameManager.isRaceStart)
			{
				if(GrassEffect.emissionRate != Enums.AI_GRASS_SMOKE_EMISSIONRATE)
				{
					GrassEffect.emissionRate = Enums.AI_GRASS_SMOKE_EMISSIONRATE;
				}
			}
		}
		else
		{
			if(GrassEffect.emissionRate != 0f)
			{
				GrassEffect.emissionRate = 0f;
			}
		}
	}
	
	
	////// TILE CHECK
	public void SetCarPlaceGroundChecks(int slot, int paramSetValue)
	{
		// slot must be 0 to 3, the length of the array.
		carPlaceGround[slot] = paramSetValue;
	}
	
	/// <summary>Checks the car place ground.</summary>
	public int checkCarPlaceGround ()
	{
		// Order matters: 3 and 4 always take over, 1 takes over unless 4 is already set, and 2
		// applies only while nothing else has been seen; e.g. [4,1,0,0] gives 4, [3,1,0,0] gives
		// 1, [2,1,0,0] gives 1.
		int groundType = 0;
		
		for(int i = 0; i < carPlaceGround.Length; i++)
		{
			if(carPlaceGround[i] == 0 && groundType == 0)
			{
				groundType = 0; //Road
			}
			else if(carPlaceGround[i] == 2 && groundType == 0)
			{
				groundType = 2; //Sand
			}
			else if(carPlaceGround[i] == 3)
			{
				groundType = 3; //Trim
			}
			else if(carPlaceGround[i] == 1 && groundType != 4)
			{
				groundType = 1; //Gravel
			}
			else if(carPlaceGround[i] == 4)
			{
				groundType = 4; //grass
			}
		}
		
		return  groundType;
	}
	
	///<summary> Return car place ground in the array. Right Left Front Back Wheel</summary>
	public int GetcarPlaceGroundValue (int paramCarPlace)
	{
		return carPlaceGround[paramCarPlace];
	}
	
	public bool isSetupReady ()
	{
		return isSetUp;
	}
	public bool isCarAir()
	{ return isOnAir;}
	
	bool RaceFinished;
	
	public void FinishAiRace()
	{
		// Stops FixedUpdate's driving, Update's score writes and DoNotTurn's speed resets for this
		// car.
		RaceFinished = true;
		StartWheelSpin(false);
	}
	
	bool isSetUp;
	

	
	/// <summary> Check the distance from current location to next waypoint.</summary>
	public float CheckDistanceNextCheckPoint(Vector2 carVector, Vector2 TargetVector)
	{
		// Straight-line distance, not distance along the track.
		return Vector2.Distance(carVector, TargetVector);
	}
	
	
	
	public void setTargetCheckpoint (Vector2 paramCheckpoint)
	{
		TargetCheckpoint = paramCheckpoint;
	}
	
	public void setHighscorelistNum (int paramListNum)
	{
		highscorelistNum = paramListNum;
	}
	
	public void StartWheelSpin(bool paramIsSpin)
	{
		// Passes the call on to WheelTurning only when the value changes, so FixedUpdate's call
		// every step reaches it just once.
		if(IsWheelSpin != paramIsSpin)
		{
			IsWheelSpin = paramIsSpin;
			WheelTurningScript.StartWheelRotate(paramIsSpin);
		}

	}
}
