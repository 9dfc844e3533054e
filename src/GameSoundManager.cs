/*
 * Drives race audio for the player's car. Handlers for car, collision and race events are
 * subscribed in Awake, and the engine, tyre and impact sounds are built in Start. While the race
 * runs, each frame swaps the tyre loop when the car's surface or surface action changes and feeds
 * rpm and speed into the sound parameters. Effects are gated on SFXEnabled from the base
 * SoundManager, and one-shot cues go through its PlayOneShot. When the race finishes, the fanfare
 * plays and DisableFX halts the per-frame work.
 */
using UnityEngine;
using FMOD.Studio;
using Bellaria.FMOD;
using static RaceCentral.Enums;
public class GameSoundManager : SoundManager {

	private static GameSoundManager _instance;
	/// <summary>
	/// Looks the component up in the scene on first access and caches it.
	/// </summary>
	public static GameSoundManager instance {
		get {
			if (_instance == null) 
				_instance = FindObjectOfType<GameSoundManager>();
			return _instance; 
		}
	}


	[Header("Car")]
	public FMODAsset EngineSoundAsset;
	public FMODAsset TyreDriftAsphaltAsset;
	public FMODAsset TyreDriftGravelAsset;
	public FMODAsset TyreGravelAsset;
	public FMODAsset TyreTrimAsset;
	public FMODAsset TyreOffroadAsset;


	[Header("SFX")]
	public FMODAsset ImpactConeAsset;
	public FMODAsset ImpactHaybaleAsset;
	public FMODAsset ImpactFenceAsset;
	public FMODAsset LandingAsset;
	public FMODAsset BoostAsset;
	public FMODAsset LapAsset;
	public FMODAsset FanfareAsset;
	public FMODAsset LameFanfareAsset;
	public FMODAsset OilSlickAsset;
	public FMODAsset HitSoundAsset;
	public FMODAsset CurtainDownAsset;

	[Header("Countdown")]
	public FMODAsset[] CountDownSounds;

	
	BellariaSound engine;
	BellariaSound impactCone;
	BellariaSound impactHaybale;
	BellariaSound impactFence;

	BellariaSound tyreDriftAsphalt;
	BellariaSound tyreDriftGravel;
	BellariaSound tyreTrim;
	BellariaSound tyreGravel;
	BellariaSound tyreOffroad;

	public AnimationCurve GearBox;

	private float rpm;
	private float speed;

	/// <summary>
	/// The car state from the last frame, compared in Update to detect surface changes.
	/// </summary>
	private CarState previousCarState;
	private BellariaSound[] surfaces;

	/// <summary>
	/// Cleared by DisableFX when the race finishes, which stops Update from touching any sound.
	/// </summary>
	private bool gameRunning = true;

	/// <summary>
	/// Events are subscribed here, but the sounds are only created in Start, so handlers that use
	/// them null-check them first.
	/// </summary>
	void Awake(){
		base.Awake ();

		SetEvents ();


	}

	void Start () {
		base.Start ();
		LoadSFX ();
	}
	void OnDisable(){
		base.OnDisable ();
		ClearEvents ();
	}

	protected void LoadSFX(){

		impactCone 			= new BellariaSound(ImpactConeAsset, "force");
		impactHaybale		= new BellariaSound(ImpactHaybaleAsset, "force");
		impactFence 		= new BellariaSound(ImpactFenceAsset, "force");
		
		// The player's car can supply its own engine event, which replaces the one assigned in the
		// Inspector.
		if (PlayerControl.instance.GetEngineSound() != null) {
			EngineSoundAsset = PlayerControl.instance.GetEngineSound();
		}

		// Only the engine starts at once, and only when SFX are on; the tyre loops wait for
		// ToggleSurface or UpdateParameters.
		engine 				= new BellariaSound(EngineSoundAsset, "rpm", SFXEnabled);
		tyreDriftAsphalt 	= new BellariaSound(TyreDriftAsphaltAsset, "rpm");
		tyreGravel 			= new BellariaSound(TyreGravelAsset, "speed", false);
		tyreDriftGravel     = new BellariaSound(TyreDriftGravelAsset, "rpm");
		tyreOffroad 		= new BellariaSound(TyreOffroadAsset, "rpm");
		tyreTrim 			= new BellariaSound(TyreTrimAsset, "speed");

		surfaces 			= new BellariaSound[]{tyreDriftAsphalt, tyreGravel, tyreDriftGravel, tyreOffroad, tyreTrim};

	}

	// Update is called once per frame
	void Update () {
		if(gameRunning){
			// ToggleSurface runs only when the surface or the surface action changes, so loops are
			// not restarted every frame.
			if(PlayerControl.CarSurface.Surface != previousCarState.Surface || PlayerControl.CarSurface.SurfaceAction != previousCarState.SurfaceAction){
				ToggleSurface(PlayerControl.CarSurface);
			}
			
			UpdateParameters ();

			// Stored after UpdateParameters, so that call still sees last frame's state.
			previousCarState = PlayerControl.CarSurface;
		}
	}

	void UpdateParameters(){
		if (SFXEnabled) {
			rpm = PlayerControl.instance.GetRPM(); 
			speed = PlayerControl.instance.GetCarSpeed();

			
			// Mathf.Lerp clamps rpm to 0..1; with a minimum of 0.3 and rpm 0.5 the engine
			// parameter is 0.3 + 0.7 × 0.5 = 0.65.
			if(engine != null)
				engine.SetParameter(Mathf.Lerp(PlayerControl.instance.GetMinRPM(), 1, rpm));
			// Tyre parameters are mapped into 0.2..1, so rpm 0.5 gives 0.6.
			if(tyreDriftAsphalt != null)
				tyreDriftAsphalt.SetParameter(Mathf.Lerp(0.2f, 1, rpm));
			
			if(tyreDriftGravel != null)
				tyreDriftGravel.SetParameter(Mathf.Lerp(0.2f, 1, rpm));

			if(tyreTrim != null)
				tyreTrim.SetParameter(Mathf.Lerp(0.2f, 1, rpm));

			if(tyreGravel != null){
				// The gravel loop follows speed here: it starts once the car moves, takes speed as
				// its parameter, and fades out when speed is exactly 0.
				if(previousCarState.Surface == Surface.Gravel){
					
					PLAYBACK_STATE playback = tyreGravel.GetPlaybackState();
					if(speed != 0){
						// STARTING is excluded too, so a start already in progress is not
						// requested again.
						if(playback != PLAYBACK_STATE.PLAYING && playback != PLAYBACK_STATE.STARTING){
							tyreGravel.Start(false);
						}
						tyreGravel.SetParameter(speed);
					}else{
						if(playback != PLAYBACK_STATE.STOPPING && playback != PLAYBACK_STATE.STOPPED){
							tyreGravel.Stop(true);
						}
					}
				}
			}

			if(tyreOffroad != null)
				tyreOffroad.SetParameter(Mathf.Lerp(0.2f, 1, rpm));

			
		}
	}
	
	public void PlayTurboSound(){
		if(SFXEnabled)
			PlayOneShot(BoostAsset);
	}
	
	/// <summary>
	/// The sound depends on the track category: cones on asphalt, hay bales on gravel, and nothing
	/// for other categories. Start(true) retriggers the event on every hit.
	/// </summary>
	public void PlayObstacleImpactSound(float paramForce){
		if(SFXEnabled){
			switch(GameManager.TrackCategory){
			case TrackBlockCategory.Asphalt:
				if(impactCone != null){
					impactCone.SetParameter(paramForce);
					impactCone.Start(true);
				}
				break;
			case TrackBlockCategory.Gravel:
				if(impactHaybale != null){
					impactHaybale.SetParameter(paramForce);
					impactHaybale.Start(true);
				}
				break;
			}
		}
	}
	public void PlayFenceImpactSound(float paramForce){
		if(SFXEnabled){
			if(impactFence != null){
				impactFence.SetParameter(paramForce);
				// Unlike obstacle hits, a fence hit does not restart the sound while it is still
				// playing.
				impactFence.Start(false);
			}
		}
	}
	
	public void PlayLandingImpact(float value){
		if(SFXEnabled){
			// Landings with a value of 0.15 or less are silent, so 0.1 plays nothing while 0.2
			// plays the landing cue.
			if(value > 0.15f)
				PlayOneShot(LandingAsset);
		}
	}
	
	public void PlayLapSound(){
		if(SFXEnabled)
			PlayOneShot(LapAsset);
	}
	
	void PlayFanfareSound(FinishedRaceType type){
		if(SFXEnabled){
			
			// The race music fades out before the fanfare; any result other than Win gets the
			// lesser fanfare.
			currentMusic.Stop(true);
		
			switch(type){
			case FinishedRaceType.Win:
				PlayOneShot(FanfareAsset);
				break;
			default:
				PlayOneShot(LameFanfareAsset);
				break;	
			}
		}
	}
	
	void ToggleSurface(CarState state){
		if(SFXEnabled){
			// In the air every tyre loop is stopped; on the ground all are stopped first, and then
			// only the loop that matches the surface and action is started.
			if(state.SurfaceAction != SurfaceAction.Air){
				StopAllSurfaces();


				switch(state.Surface){
				case Surface.Asphalt:
					if(tyreDriftAsphalt != null){
						if(state.SurfaceAction == SurfaceAction.Drift){
							if(tyreDriftAsphalt.GetPlaybackState() != PLAYBACK_STATE.PLAYING){
								tyreDriftAsphalt.Start(true);
							}
						}else{
							tyreDriftAsphalt.Stop(true);
						}
					}
					break;
				case Surface.Gravel:
					if(tyreDriftGravel != null){
						if(state.SurfaceAction == SurfaceAction.Drift){
							if(tyreDriftGravel.GetPlaybackState() != PLAYBACK_STATE.PLAYING){
								tyreDriftGravel.Start(true);
							}
						}else if(state.SurfaceAction == SurfaceAction.Forward){
							// Driving forward on gravel swaps the drift loop for the plain gravel
							// loop.
							if(tyreDriftGravel.GetPlaybackState() == PLAYBACK_STATE.PLAYING){
								tyreDriftGravel.Stop(true);
							}
							if(tyreDriftGravel.GetPlaybackState() != PLAYBACK_STATE.PLAYING){
								tyreGravel.Start(true);
							}
						}
					}
					break;
				case Surface.Sand:
					if(tyreOffroad != null){
						tyreOffroad.Stop(true);
						if(tyreOffroad.GetPlaybackState() != PLAYBACK_STATE.PLAYING){
							tyreOffroad.Start(true);
						}
					}
					break;
				case Surface.Grass:
					if(tyreOffroad != null){
						tyreOffroad.Stop(true);
						if(tyreOffroad.GetPlaybackState() != PLAYBACK_STATE.PLAYING){
							tyreOffroad.Start(true);
						}
					}
					break;
				case Surface.Trim:
					if(tyreTrim != null){
						tyreTrim.Stop(true);
						if(tyreTrim.GetPlaybackState() != PLAYBACK_STATE.PLAYING){
							tyreTrim.Start(true);
						}
					}
					break;
				}
			}else{
				StopAllSurfaces();
			}
		}
	}
	
	/// <summary>
	/// Relies on surfaces having been built in LoadSFX.
	/// </summary>
	void StopAllSurfaces(){
		
		for(int i = 0; i < surfaces.Length; i++){
			if(surfaces[i].GetPlaybackState() != PLAYBACK_STATE.STOPPED){
				surfaces[i].Stop(true);
			}
		}
	}
	
	void PlayOilSound(){
		if(SFXEnabled)
			PlayOneShot(OilSlickAsset);
	}
	
	public void PlayHitSound(){
		if(SFXEnabled)
			PlayOneShot(HitSoundAsset);
	}
	
	/// <summary>
	/// Stops the engine and every tyre loop and halts the per-frame work; EnableFX resumes Update
	/// and restarts the engine.
	/// </summary>
	public void DisableFX(FinishedRaceType type){
		gameRunning = false;
		if(engine != null)
			engine.Stop(true);

		StopAllSurfaces();
	}
	
	public void EnableFX(){
		gameRunning = true;
		if(engine != null)
			engine.Start(true);
	}
	
	public void PlayCurtainFX(){
		if(SFXEnabled)
			PlayOneShot(CurtainDownAsset);
	}
	
	/// <summary>
	/// paramCount indexes CountDownSounds directly, so callers must keep it within the array
	/// length; null entries are skipped.
	/// </summary>
	public void PlayCountDown(int paramCount){
		if(SFXEnabled && CountDownSounds[paramCount] != null)
			PlayOneShot(CountDownSounds[paramCount]);
	}
	
	/// <summary>
	/// Needs the PlayerControl, CarManager and GameManager instances to exist at Awake. DisableFX
	/// is added after PlayFanfareSound, so on race finish the fanfare handler runs first.
	/// </summary>
	protected void SetEvents(){
		
		PlayerControl.instance.OnCarLanded 			+= PlayLandingImpact;
		PlayerControl.instance.OnBoost 				+= PlayTurboSound;
		PlayerControl.instance.OnOilEntered 		+= PlayOilSound;
		
		CarManager.instance.OnConeHit 				+= PlayObstacleImpactSound;
		CarManager.instance.OnFenceHit 				+= PlayFenceImpactSound;

		GameManager.instance.OnRaceFinished 		+= PlayFanfareSound;
		GameManager.instance.OnRaceFinished 		+= DisableFX;

	}
	protected void ClearEvents(){
		
	}
}
