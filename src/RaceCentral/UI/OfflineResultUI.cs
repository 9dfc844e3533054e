/*
 * Writes the offline race results into four parallel text columns. Each is one line per finisher:
 * position, name, total time and best lap.
 */
namespace RaceCentral.UI {
	using UnityEngine;
	using UnityEngine.UI;
	using DG.Tweening;

	public class OfflineResultUI : MonoBehaviour {

		public Text PositionField;
		public Text NameField;
		public Text BestLapField;
		public Text TotalTimeField;

		public void SetResultsToFields() {
			int place = 0;

			for (int i = 0; i < GameManager.RaceHighScore.Count; i++) {
				// Entries with fewer than LapsInRace laps are skipped and get no place number.
				// With three entries where the second is short, the places shown are 1 and 2.
				if (GameManager.RaceHighScore[i].Lap < GameManager.LapsInRace) continue;
				place++;

				// Text is appended, so anything already in the fields stays above the new lines.
				this.PositionField.text += place + "\n";
				this.NameField.text += GameManager.RaceHighScore[i].Name + "\n";
				this.TotalTimeField.text += GameManager.FloatToTime(GameManager.RaceHighScore[i].TotalRaceTime, "#0:00.00") + "\n";
				this.BestLapField.text += GameManager.FloatToTime(GameManager.RaceHighScore[i].bestSingleLapTime, "#0:00.00") + "\n";

				// This writes to the prefab's HighscoreItem, so after the loop it holds the last
				// finisher's best lap.
				InGameUIManager.instance.HighscoreDialog.TimeAttackScorePrefab.GetComponent<HighscoreItem>()
					.TimeText.text = GameManager.FloatToTime(GameManager.RaceHighScore[i].bestSingleLapTime, "#0:00.00");

				// This is set only if at least one entry finished.
				GameManager.instance.IsShowingRaceResults = true;
			}
		}

		public void SetTrackTestTimeFields() {

		}
	}
}
