/*
 * Holds one car's tuning as public fields set in the inspector, and hands each value out through a
 * matching getter that returns the field unchanged, so nothing is computed or checked here. The
 * values cover identity and shop data, base speed and turn handling, and per-surface groups for
 * sand, gravel and grass that each carry acceleration, turn, drift and normal speed. They also
 * cover body visuals, offroad shake, engine sound and upgrade pricing. Whatever the inspector or
 * other code last wrote to a field is what its getter returns.
 */
using UnityEngine;

using RaceCentral;

public class Car : MonoBehaviour
{
	public string CarName;
	public string Manufacturer = "Default";
	public string ProductionYear = "2000";
	public string Description = "Default";
	public string CarCode;

	public Enums.CarClass CarClass;

	public int CarPrice = 3000;

	public float carDriftSpeed = 12;
	public float carSpeedNormalMin = 0.05f;
	public float acceleration_speed = 0.005f;

	public float carTurnSpeed = 3.5f;
	public float driftTurnAcceleration = 1.005f;
	public float NormalTurnSpeedDrop = 1.025f;
	public float DriftSmokeTime = 20;
	public float driftTurnSpeed = 5.5f;
	public float carTurnSpeedMax = 4.5f;
	public float CarTurnSpeedChange = 0.05f;
	public float MaxSpeedMeterValue = 20;
	/// <summary>
	/// The DEF_ fields are ordinary instance fields despite their constant-style names, so each car
	/// can carry its own values and code can change them at runtime.
	/// </summary>
	public float DEF_DRIFT_SPEED = 10;
	public float DEF_NORMAL_SPEED = 0.15f;
	public float DEF_NORMAL_TURN_SPEED = 3.5f;

	/// <summary>
	/// These two trim values have no initializer, so they are 0 unless set in the inspector.
	/// </summary>
	public float trimTurnSpeed;
	public float trimSlowNormalSpeed;

	public float sandSlowAcceleration = 10f;
	public float sandSlowTurnSpeed = 1;
	public float sandSlowDriftSpeed = 2;
	public float sandSlowNormalSpeed = 5;

	/// <summary>
	/// Unlike the sand and grass groups, the gravel group has no initializers, so a car that does
	/// not set them in the inspector reports 0 for all four gravel values.
	/// </summary>
	public float GravelAcceleration;
	public float GravelTurnSpeed;
	public float GravelDriftSpeed;
	public float GravelNormalSpeed;

	public float GrassAcceleration = 10f;
	public float GrassTurnSpeed = 1;
	public float GrassDriftSpeed = 2;
	public float GrassNormalSpeed = 5;

	public GameObject CarBody;
	public Material[] Skins;

	/// <summary>
	/// Range only shapes the inspector slider; values assigned from code are not clamped to it.
	/// </summary>
	[Range(0f, 4f)]
	public float CarBodyRotateSpeed = 1.2f;
	[Range(0f, 1f)]
	public float CarBodyRotateMax = 0.07f;

	[Range(0f, 2f)]
	public float offroadShake = 1f;
	[Range(0f, 2f)]
	public float offroadShakeTrim = 1f;
	public float offroadShakeLimit = 10f;

	public FMODAsset EngineSound;
	[Range(0f, 1f)]
	public float MinRPM;

	public Sprite PreviewImage;

	/// <summary>
	/// Upgrade start prices and timers default to 0 for a car that does not set them.
	/// </summary>
	public int TopSpeedUpgradeStartPrice = 0;
	public float TopSpeedUpgradeTimer = 0;

	public int GripUpgradeStartPrice = 0;
	public float GripUpgradeTimer = 0;

	public int TurnUpgradeStartPrice = 0;
	public float TurnUpgradeTimer = 0;

	/// <summary>
	/// Each getter below returns its field with no copy, clamp or side effect.
	/// </summary>
	public float getCarDriftSpeed() 
	{
		return carDriftSpeed;
	}

	public float getCarSpeedNormalMin()
	{
		return carSpeedNormalMin;
	}
	public float getAcceleration_speed()
	{
		return acceleration_speed;
	}

	public float getCarTurnSpeed()
	{
		return carTurnSpeed;
	}

	public float getDriftTurnAcceleration()
	{
		return driftTurnAcceleration;
	}

	public float getNormalTurnSpeedDrop()
	{
		return NormalTurnSpeedDrop;
	}

	public float getDriftSmokeTime()
	{
		return DriftSmokeTime;
	}

	public float getDEF_DRIFT_SPEED()
	{
		return DEF_DRIFT_SPEED;
	}

	public float getDEF_NORMAL_SPEED()
	{
		return DEF_NORMAL_SPEED;
	}

	public float getDEF_NORMAL_TURN_SPEED()
	{
		return DEF_NORMAL_TURN_SPEED;
	}
	
	public float getDriftTurnSpeed()
	{
		return driftTurnSpeed;
	}

	public float getCarTurnSpeedMax()
	{
		return carTurnSpeedMax;
	}

	public float getCarTurnSpeedChange()
	{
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

	public float getGravelDriftSpeed()
	{
		return GravelDriftSpeed;
	}

	public float getGravelNormalSpeed()
	{
		return GravelNormalSpeed;
	}

	public float getGravelTurnSpeed()
	{
		return GravelTurnSpeed;
	}

	public float getGrasslAcceleration()
	{
		return GrassAcceleration;
	}

	public float getGrassTurnSpeed()
	{
		return GrassTurnSpeed;
	}

	public float getGrassDriftSpeed()
	{
		return GrassDriftSpeed;
	}

	public float getGrassNormalSpeed()
	{
		return GrassNormalSpeed;
	}

	public GameObject getCarBody() 
	{
		return CarBody;
	}
	/// <summary>
	/// Returns the Skins array itself, so a caller that changes its elements changes them for this
	/// car as well.
	/// </summary>
	public Material[] getSkin()
	{
		return Skins;
	}

	public int GetCarPrice()
	{
		return CarPrice;
	}

	public float GetMinRPM()
	{
		return MinRPM;
	}

	public Sprite GetPreviewImage()
	{
		return PreviewImage;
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
}
