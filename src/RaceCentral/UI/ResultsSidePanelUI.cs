/*
 * Switches the results side panel between cup and time-attack header sets. The Facebook button is
 * shown in the time-attack view only while FacebookUtil is not connected.
 */
namespace RaceCentral.UI {
	using UnityEngine;
	using UnityEngine.UI;
	using DG.Tweening;
	using RaceCentral.Azure.Models;
	using Bellaria.Facebook;

	public class ResultsSidePanelUI : MonoBehaviour {

		public GameObject CupHeaders;
		public GameObject TimeAttackResultsHeaders;
		public GameObject FacebookButton;

		private Color playerColor = new Color(0.1f, 0.9f, 0.1f, 0.65f);

		/// <summary>
		/// Only activates the time-attack headers; the cup headers are not turned off here.
		/// </summary>
		public void SetTimeAttackResultsView() {
			TimeAttackResultsHeaders.SetActive(true);

			if (FacebookUtil.Connected) {
				FacebookButton.SetActive(false);
			} else {
				FacebookButton.SetActive(true);
			}
		}

		public void SetCupView() {
			CupHeaders.SetActive(true);
		}
	}
}
