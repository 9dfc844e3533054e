namespace RaceCentral.UI {
	using RaceCentral.Azure.Models;
	using UnityEngine;
	using UnityEngine.UI;
	using DG.Tweening;

	public class TrackEditorResultUI : MonoBehaviour {

		public GameObject PublishButton;

		public Text BestLapField;

		//This function sets the best lap times to the results screen.
		public void SetTrackTestResults() {
			int HighscoreTimeCountPosition = 0;

			//Sets Text
			for (int i = 0; i < GameManager.RaceHighScore.Count; i++) {

				//sees that the amount of laps for the script member is at least the ingame lap setting.
				if (GameManager.RaceHighScore[i].Lap >= GameManager.LapsInRace) {
					++HighscoreTimeCountPosition;

					BestLapField.text += GameManager.FloatToTime(GameManager.RaceHighScore[i].bestSingleLapTime, "#0:00.00") + "\n";
				}
			}

			// The publish button is only switched on here, never off, so it stays visible from an
			// earlier result.
			if (GameManager.SendTrackValues.MapName != null) {
				PublishButton.SetActive(true);
			}
		}

	}
}
