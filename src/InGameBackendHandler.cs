using UnityEngine;
using Bellaria.Azure;
using RaceCentral.Azure.Models;

/// <summary>
/// Answers of the ticket spends made from the race screen. A spend the server refuses starts no
/// race.
/// </summary>
public class InGameBackendHandler : MonoBehaviour {

	private static InGameBackendHandler _instance;

	public static InGameBackendHandler instance {
		get {
			if (_instance == null) {
				_instance = FindObjectOfType<InGameBackendHandler>();
			}
			return _instance;
		}
	}

	/// <summary>
	/// The retried race is already loading when the answer comes, so only a refusal is shown.
	/// </summary>
	public void RetryCallBack(Result<Player> response) {
		if (!response.Success) {
			ErrorManager.ShowUserError(response.Error.Message, "Error");
		}
	}

	public void NextTimeAttackRaceCallBack(Result<Player> response) {
		if (response.Success) {
			InGameUIManager.instance.StartTimeAttackRace(OnlineTrackHandler.instance.GetTrackIndexWithID(GameManager.trackNum) + 1);
		} else {
			ErrorManager.ShowUserError(response.Error.Message, "Error");
		}
	}

	public void NextCupRaceCallBack(Result<Player> response) {
		if (response.Success) {
			InGameUIManager.instance.StartCupRace(CupManager.instance.GetCurrentRace() + 1);
		} else {
			ErrorManager.ShowUserError(response.Error.Message, "Error");
		}
	}
}
