using UnityEngine;
using RaceCentral;

/// <summary>
/// On the GameManager object: how many AI cars an offline race has and how hard they are, and the
/// values of each AI car, kept in the "AiCarValues{n}" children.
/// </summary>
public class AiCars : MonoBehaviour {

	private static AiCars _instance;

	public static AiCars instance {
		get {
			if (_instance == null) {
				_instance = FindObjectOfType<AiCars>();
			}
			return _instance;
		}
	}

	/// <summary>
	/// The AI cars by id: Enums.easyCars, mediumCars and hardCars hold ids 1 to AICARSNUM.
	/// </summary>
	public Car[] Cars;

	private int numOfAIs = 3;
	private int aiDifficulty = 0;

	public int getNumOfAIs() {
		return numOfAIs;
	}

	public void setNumOfAIs(int paramNum) {
		numOfAIs = Mathf.Clamp(paramNum, 0, Enums.MAXAI);
	}

	public int getAiDifficulty() {
		return aiDifficulty;
	}

	public void setAiDifficulty(int paramDifficulty) {
		aiDifficulty = paramDifficulty;
	}

	public CarControl getCarControlAi(int paramIndex) {
		return transform.Find(Enums.AICARVALUES + paramIndex).GetComponent<CarControl>();
	}

	/// <summary>
	/// Switches on the race scene's first numOfAIs AI cars and their controls (the scene keeps them
	/// inactive under "AiCars" and "AiControls") and gives each a car of the chosen difficulty.
	/// </summary>
	public void setGameObjectToAi() {
		int[] carIds = aiDifficulty == 0 ? Enums.easyCars : (aiDifficulty == 1 ? Enums.mediumCars : Enums.hardCars);
		Transform aiCars = GameObject.Find("AiCars").transform;
		Transform aiControls = GameObject.Find("AiControls").transform;

		for (int i = 0; i < numOfAIs; i++) {
			Car car = Cars[carIds[i % carIds.Length] - 1];
			CarControl values = getCarControlAi(i);
			values.setCarBody(car.getCarBody());
			values.setCarDriftSpeed(car.getCarDriftSpeed());
			values.setCarSpeedNormalMin(car.getCarSpeedNormalMin());
			values.setAcceleration_speed(car.getAcceleration_speed());
			values.setCarTurnSpeed(car.getCarTurnSpeed());
			values.setDriftTurnAcceleration(car.getDriftTurnAcceleration());
			values.setNormalTurnSpeedDrop(car.getNormalTurnSpeedDrop());
			values.setDriftSmokeTime(car.getDriftSmokeTime());
			values.setDEF_DRIFT_SPEED(car.getDEF_DRIFT_SPEED());
			values.setDEF_NORMAL_SPEED(car.getDEF_NORMAL_SPEED());
			values.setDEF_NORMAL_TURN_SPEED(car.getDEF_NORMAL_TURN_SPEED());
			values.setDriftTurnSpeed(car.getDriftTurnSpeed());
			values.setCarTurnSpeedMax(car.getCarTurnSpeedMax());
			values.setCarTurnSpeedChange(car.getCarTurnSpeedChange());
			values.setTrimTurnSpeed(car.getTrimTurnSpeed());
			values.setTrimSlowNormalSpeed(car.getTrimSlowNormalSpeed());

			aiCars.Find(Enums.AICAR + i).gameObject.SetActive(true);
			aiControls.Find(Enums.AICONTROL + i).gameObject.SetActive(true);
		}
	}
}
