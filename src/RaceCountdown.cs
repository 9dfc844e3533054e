/*
 * Runs the start countdown as a coroutine: one number per second from Enums.COUNTDOWNTIME down to
 * 1, then GO, which starts the race and shows the controls and pause button, and one second later
 * hides the text.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using RaceCentral;

/// <summary>
/// Counts 3, 2, 1, GO! once a second and starts the race on GO.
/// </summary>
public class RaceCountdown : MonoBehaviour {

	private static RaceCountdown _instance;

	public static RaceCountdown instance {
		get {
			if (_instance == null) {
				_instance = FindObjectOfType<RaceCountdown>();
			}
			return _instance;
		}
	}

	public Text CountdownText;

	public void SetUpRaceStart() {
		StartCoroutine(Countdown());
	}

	IEnumerator Countdown() {
		CountdownText.gameObject.SetActive(true);
		for (int i = Enums.COUNTDOWNTIME; i > 0; i--) {
			CountdownText.text = i.ToString();
			// The sound index rises as i falls: with a COUNTDOWNTIME of 3, the numbers play 0, 1,
			// 2 and GO plays 3.
			GameSoundManager.instance.PlayCountDown(Enums.COUNTDOWNTIME - i);
			yield return new WaitForSeconds(1f);
		}

		CountdownText.text = Enums.GO;
		GameSoundManager.instance.PlayCountDown(Enums.COUNTDOWNTIME);
		GameManager.instance.setRaceStart();
		InGameUIManager.instance.InGameHUD.ShowControls();
		InGameUIManager.instance.ShowPauseButton(true);

		yield return new WaitForSeconds(1f);
		CountdownText.gameObject.SetActive(false);
	}
}
