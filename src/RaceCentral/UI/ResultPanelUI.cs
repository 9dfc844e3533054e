namespace RaceCentral.UI {
	using UnityEngine;

	public class ResultPanelUI : MonoBehaviour {

		public GameObject CupHeaders;
		public GameObject TimeAttackHeaders;

		/// <summary>
		/// Cup results show total times and points, time attack the best laps.
		/// </summary>
		public void SetHeaders(bool isCup) {
			CupHeaders.SetActive(isCup);
			TimeAttackHeaders.SetActive(!isCup);
		}
	}
}
