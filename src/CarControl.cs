/*
 * Holds one car's tuning values and makes them available to other code. These cover per-surface
 * speeds for gravel, grass and sand, turn and drift settings, body rotation, off-road shake, the
 * engine sound, and upgrade prices and timers. A lazily found scene singleton gives access, and
 * nearly every field has a plain get/set pair. Nothing in this class reads these values for its
 * own logic. formatCar is the only method that changes several fields at once.
 */
using UnityEngine;
using DG.Tweening;

public class CarControl : MonoBehaviour
{
	/// <summary>
	/// Cached result of the scene search done by the instance property. It stays null until the
	/// first access finds a CarControl.
	/// </summary>
	private static CarControl _instance;
	
	public static CarControl instance {
		get {
			// Unity's overloaded == treats a destroyed component as null, so a destroyed cached
			// instance triggers a fresh search. If no CarControl exists in the scene,
			// FindObjectOfType returns null, instance returns null, and the search repeats on
			// every access.
			if (_instance == null) {
				_instance = GameObject.FindObjectOfType<CarControl>();
			}
			return _instance;
		}
	}

	//Gravel surface
	public float GravelAcceleration;
	/// <summary>
	/// Like GravelAcceleration above, these gravel fields and the two trim fields below have no
	/// initializer. They start at 0 unless serialized inspector values or the setters supply them.
	/// </summary>
	public float GravelTurnSpeed;
	public float GravelDriftSpeed;
	public float GravelNormalSpeed;

	public float trimTurnSpeed;
	public float trimSlowNormalSpeed;

	//Grass surface
	public float GrassAcceleration = 10;
	/// <summary>
	/// These grass defaults (10, 1, 2, 5) are the same numbers as the sandSlow defaults further
	/// down.
	/// </summary>
	public float GrassTurnSpeed  =1;
	public float GrassDriftSpeed = 2;
	public float GrassNormalSpeed = 5;
	

	public GameObject carBody;
	public GameObject Hat;
	/// <summary>
	/// Read by position through getCarSkin, so callers must pass an index that is valid for this
	/// array.
	/// </summary>
	public Material[] carSkin;

	/// <summary>
	/// For public serialized fields, Unity uses the inspector's saved values once the component
	/// exists in a scene or prefab. These initializers only seed newly added components.
	/// </summary>
	public float carDriftSpeed = 15;

	public float carSpeedNormalMin = 0.05f;

	public float acceleration_speed = 0.005f;

	public float carTurnSpeed = 4.5f;

	public float driftTurnAcceleration = 1.01f;

	public float NormalTurnSpeedDrop = 1.02f;

	public float DriftSmokeTime = 50;

	public float driftTurnSpeed = 5.5f;
	
	public float carTurnSpeedMax = 4.5f;

	public float CarTurnSpeedChange = 0.02f;

	public float MaxSpeedMeterValue = 20;

	public float DEF_DRIFT_SPEED = 10f;

	public float DEF_NORMAL_SPEED = 0.4f;

	public float DEF_NORMAL_TURN_SPEED = 4f;

	public float sandSlowAcceleration = 10;
	public float sandSlowTurnSpeed = 1;
	public float sandSlowDriftSpeed = 2;
	public float sandSlowNormalSpeed = 5;

	/// <summary>
	/// Only SetEngineSound assigns this field in code; the class has no matching getter.
	/// </summary>
	public FMODAsset EngineSound;
	public float MinRPM;
	public float CarBodyRotateSpeed = 1.2f;
	public float CarBodyRotateMax = 0.7f;

	/// <summary>
	/// The upgrade prices are ints and their timers are floats. None has an initializer, so all are
	/// 0 until configured.
	/// </summary>
	public int TopSpeedUpgradeStartPrice;
	public float TopSpeedUpgradeTimer;

	public int GripUpgradeStartPrice;
	public float GripUpgradeTimer;

	
	public int TurnUpgradeStartPrice;
	public float TurnUpgradeTimer;


	/// <summary>
	/// Default off-road shake settings: offroadShake 1, offroadShakeTrim 1 and offroadShakeLimit
	/// 15.
	/// </summary>
	public float offroadShake = 1;
	public float offroadShakeTrim = 1 ;
	public float offroadShakeLimit = 15;



	/// <summary>
	/// The getters from here on return the field exactly as stored, with no scaling or clamping.
	/// </summary>
	public float getCarDriftSpeed()
	{
		return carDriftSpeed;
	}

	public float getCarSpeedNormalMin(){

		return carSpeedNormalMin;
	}

	public float getAcceleration_speed(){

		return acceleration_speed;
	}

	public float getCarTurnSpeed(){

		return carTurnSpeed;
	}

	public float getDriftTurnAcceleration(){

		return driftTurnAcceleration;
	}

	public float getNormalTurnSpeedDrop(){

		return NormalTurnSpeedDrop;
	}

	public float getDriftSmokeTime(){

		return DriftSmokeTime;
	}

	public float getDEF_DRIFT_SPEED(){

		return DEF_DRIFT_SPEED;
	}

	public float getDEF_NORMAL_SPEED(){

		return DEF_NORMAL_SPEED;
	}

	public float getDEF_NORMAL_TURN_SPEED(){

		return DEF_NORMAL_TURN_SPEED;
	}

	public float getDriftTurnSpeed(){

		return driftTurnSpeed;
	}

	public float getCarTurnSpeedMax(){

		return carTurnSpeedMax;
	}

	public float getCarTurnSpeedChange(){

		return CarTurnSpeedChange;
	}

	public float getsandSlowAcceleration()
	{
		return sandSlowAcceleration;
	}

	public float getsandSlowDriftSpeed()
	{
		return sandSlowDriftSpeed;
	}

	public float getsandSlowNormalSpeed()
	{
		return sandSlowNormalSpeed;
	}

	public float getsandSlowTurnSpeed()
	{
		return sandSlowTurnSpeed;
	}

	public float getMaxSpeedMeterValue()
	{
		return MaxSpeedMeterValue;
	}
	public float getTrimTurnSpeed()
	{
		return trimTurnSpeed;
	}
	public float getTrimSlowNormalSpeed()
	{
		return trimSlowNormalSpeed;
	}
	public float getGravelAcceleration()
	{
		return GravelAcceleration;
	}
	
	public float getGravelDriftSpeed(){
		
		return GravelDriftSpeed;
	}
	public float getGravelNormalSpeed(){
		
		return GravelNormalSpeed;
	}
	
	public float getGravelTurnSpeed(){
		
		return GravelTurnSpeed;
	}
	public float getGrasslAcceleration()
	{
		return GrassAcceleration;
	}
	
	public float getGrassTurnSpeed(){
		
		return GrassTurnSpeed;
	}
	
	public float getGrassDriftSpeed(){
		
		return GrassDriftSpeed;
	}
	public float getGrassNormalSpeed(){
		
		return GrassNormalSpeed;
	}

	public GameObject getCarBody()
	{
		return carBody; 
	}

	public GameObject getHat()
	{
		return Hat;
	}
	/// <summary>
	/// Returns carSkin[paramIndex] directly. An index below 0 or at least carSkin.Length throws
	/// IndexOutOfRangeException, and a null array throws NullReferenceException.
	/// </summary>
	public Material getCarSkin(int paramIndex)
	{
	return	carSkin [paramIndex];
	}

	public float GetMinRPM()
	{
		return MinRPM;
	}


	public float GetCarBodyRotateSpeed()
	{
		return CarBodyRotateSpeed; 
	}
	
	public float GetCarBodyRotateMax()
	{
		return CarBodyRotateMax; 
	}

	public float GetOffroadShake()
	{
		return offroadShake; 
	}

	public float GetOffroadShakeTrim()
	{
		return offroadShakeTrim; 
	}

	public float GetOffroadShakeLimit()
	{
		return offroadShakeLimit; 
	}

	/// <summary>
	/// The setters store whatever they receive without validation, so zero or negative values are
	/// kept as given.
	/// </summary>
	public void setCarDriftSpeed(float value){

		this.carDriftSpeed = value;
	}
	
	public void setCarSpeedNormalMin(float value){
		
		this.carSpeedNormalMin = value;
	}
	
	public void setAcceleration_speed(float value){
		
		this.acceleration_speed = value;
	}
	
	public void setCarTurnSpeed(float value){
		
		this.carTurnSpeed = value;
	}
	
	public void setDriftTurnAcceleration(float value){
		
		this.driftTurnAcceleration = value;
	}
	
	public void setNormalTurnSpeedDrop(float value){
		
		this.NormalTurnSpeedDrop = value;
	}
	
	public void setDriftSmokeTime(float value){
		
		this.DriftSmokeTime = value;
	}
	
	public void setDEF_DRIFT_SPEED(float value){
		
		this.DEF_DRIFT_SPEED = value;
	}
	
	public void setDEF_NORMAL_SPEED(float value){
		
		this.DEF_NORMAL_SPEED = value;
	}
	public void setDEF_NORMAL_TURN_SPEED(float value){
		
		this.DEF_NORMAL_TURN_SPEED = value;
	}
	public void setDriftTurnSpeed(float value){
		
		this.driftTurnSpeed = value;
	}
	
	public void setCarTurnSpeedMax(float value){
		
		this.carTurnSpeedMax = value;
	}

	public void setCarTurnSpeedChange(float value){
		
		this.CarTurnSpeedChange = value;
	}

	public void setsandSlowAcceleration(float value)
	{

		this.sandSlowAcceleration = value;
	}
	
	public void setsandSlowDriftSpeed(float value)
	{
		this.sandSlowDriftSpeed = value;

	}
	
	public void setsandSlowNormalSpeed(float value)
	{
		this.sandSlowNormalSpeed = value;

	}
	
	public void setsandSlowTurnSpeed(float value)
	{
		this.sandSlowTurnSpeed = value;

	}
	
	public void setMaxSpeedMeterValue(float value)
	{
		this.MaxSpeedMeterValue = value;
	}
	
	public void setTrimTurnSpeed(float value)
	{
		
		this.trimTurnSpeed= value;
	}
	public void setTrimSlowNormalSpeed(float value)
	{
		
		this.trimSlowNormalSpeed = value;
	}
	
	public void setGravelAcceleration(float value)
	{
		this.GravelAcceleration = value;
		
	}
	
	public void setGravelDriftSpeed(float value){
		
		this.GravelDriftSpeed = value;
	}
	public void setGravelNormalSpeed(float value){
		
		this.GravelNormalSpeed = value;
	}
	
	public void setGravelTurnSpeed(float value){
		
		this.GravelTurnSpeed = value;
	}
	/// <summary>
	/// Despite the spelling of its name, this writes GrassAcceleration, paired with
	/// getGrasslAcceleration above.
	/// </summary>
	public void setGrasslAcceleration(float value)
	{
		this.GrassAcceleration = value;
		
	}
	
	public void setGrassTurnSpeed(float value){
		
		this.GrassTurnSpeed = value;
	}
	
	public void setGrassDriftSpeed(float value){
		
		this.GrassDriftSpeed = value;
	}
	public void setGrassNormalSpeed(float value){
		
		this.GrassNormalSpeed = value;
	}

	public void setCarBody(GameObject value)
	{
		this.carBody = value; 
	}

	public void setHat(GameObject value)
	{
		this.Hat = value;
	}

	/// <summary>
	/// Stores the caller's array reference. Later changes made through that array show up in
	/// getCarSkin results.
	/// </summary>
	public void setCarSkin(Material[] value)
	{
		this.carSkin = value;
	}

	public void SetMinRPM(float paramValue)
	{
		MinRPM = paramValue;
	}

	public void SetCarBodyRotateSpeed(float paramValue)
	{
		CarBodyRotateSpeed = paramValue;
	}
	
	public void SetCarBodyRotateMax(float paramValue)
	{
		CarBodyRotateMax = paramValue;
	}

	public void SetOffroadShake(float paramValue)
	{
		offroadShake = paramValue;
	}

	public void SetOffroadShakeTrim(float paramValue)
	{
		offroadShakeTrim = paramValue;
	}
	
	public void SetOffroadShakeLimit(float paramValue)
	{
		offroadShakeLimit = paramValue;
	}
	
	/// <summary>
	/// Sets 22 tuning fields to 0: drift, normal and turn speeds, the speed-meter maximum, the DEF_
	/// values, and every sand and grass value. It leaves the gravel and trim values, MinRPM, body
	/// rotation, off-road shake, upgrade prices and timers, car body, hat, skins and engine sound
	/// unchanged.
	/// </summary>
	public void formatCar()
	{
		this.carDriftSpeed = 0; 
		 this.carSpeedNormalMin = 0;
		 this.acceleration_speed = 0;
		 this.carTurnSpeed = 0;
		 this.driftTurnAcceleration = 0;
		 this.NormalTurnSpeedDrop = 0;
		 this.DriftSmokeTime = 0;
		 this.driftTurnSpeed = 0;
		 this.carTurnSpeedMax = 0;
		 this.CarTurnSpeedChange = 0;
		 // After this, getMaxSpeedMeterValue returns 0 until setMaxSpeedMeterValue assigns a new
		 // value.
		 this.MaxSpeedMeterValue = 0;
		 this.DEF_DRIFT_SPEED = 0;
		 this.DEF_NORMAL_SPEED = 0;
		 this.DEF_NORMAL_TURN_SPEED = 0;
		 this.sandSlowAcceleration = 0;
		 this.sandSlowTurnSpeed = 0;
		 this.sandSlowDriftSpeed = 0;
		 this.sandSlowNormalSpeed = 0;
		 // The grass fields are zeroed here, but the matching gravel fields are left as they were.
		 this.GrassAcceleration=0;
		 this.GrassDriftSpeed=0;
		 this.GrassNormalSpeed=0;
		 this.GrassTurnSpeed=0;
	}

	/// <summary>
	/// Replaces the stored FMODAsset reference; a null argument is stored as-is.
	/// </summary>
	public void SetEngineSound(FMODAsset engineSound)
	{
		EngineSound = engineSound;
	}

	/// <summary>
	/// The upgrade getters return the configured starting price or timer value; no price
	/// progression is computed here.
	/// </summary>
	public int GetTopSpeedUpgradeStartPrice()
	{
		return TopSpeedUpgradeStartPrice;
	}

	public float GetTopSpeedUpgradeTimer()
	{
		return TopSpeedUpgradeTimer;
	}

	public int GetGripUpgradeStartPrice()
	{
		return GripUpgradeStartPrice;
	}
	
	public float GetGripUpgradeTimer()
	{
		return GripUpgradeTimer;
	}

	public int GetTurnUpgradeStartPrice()
	{
		return TurnUpgradeStartPrice;
	}
	
	public float GetTurnUpgradeTimer()
	{
		return TurnUpgradeTimer;
	}

	/// <summary>
	/// These setters overwrite the upgrade start prices and timers directly; each int price accepts
	/// any value, including negatives.
	/// </summary>
	public void SetTopSpeedUpgradeStartPrice(int paramValue)
	{
		TopSpeedUpgradeStartPrice = paramValue;
	}

	public void SetTopSpeedUpgradeTimer(float paramValue)
	{
		TopSpeedUpgradeTimer = paramValue;
	}

	public void SetGripUpgradeStartPrice(int paramValue)
	{
		GripUpgradeStartPrice = paramValue;
	}
	
	public void SetGripUpgradeTimer(float paramValue)
	{
		GripUpgradeTimer = paramValue;
	}

	public void SetTurnUpgradeStartPrice(int paramValue)
	{
		TurnUpgradeStartPrice = paramValue;
	}
	
	public void SetTurnUpgradeTimer(float paramValue)
	{
		TurnUpgradeTimer = paramValue;
	}
}
