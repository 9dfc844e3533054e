/*
 * Shows the time-attack result panel. It covers the time difference or record time, a WR or PB
 * blinker, and the finish trophy icon with the reward values for the achieved tier.
 * LastAttemptTimeDifferenceField serves both SetTimeDifferenceField and SetRecordTimeField, so
 * whichever runs last decides its text and colour. The blinker animation itself runs through
 * InGameUIManager's AnimationHandler.
 */
namespace RaceCentral.UI {
	using RaceCentral.Azure.Models;
	using UnityEngine;
	using UnityEngine.UI;
	using DG.Tweening;

	public class TimeAttackResultUI : MonoBehaviour {

		public GameObject PlayerBestScorePanel;
		public GameObject PlayerLastResultPanel;

		public RewardItem RewardPanel;

		public Image CurrentFinishIcon;

		public Image CurrentFinishTitle;

		/// <summary>
		/// Indexed by tier: 0 for First through 3 for Fourth, so it needs at least four sprites.
		/// </summary>
		public Sprite[] Trophies;

		public Sprite NoRewardTitle;
		public Sprite NoRewardIcon;

		public GameObject NewRecordBlinkerText;

		public Text LastAttemptTimeDifferenceField;

		/// <summary>
		/// The difference is always shown with a "+" prefix as its absolute value; under 60 uses
		/// the "split" format, 60 and over the minutes format.
		/// </summary>
		public void SetTimeDifferenceField(float difference) {

			LastAttemptTimeDifferenceField.color = Color.yellow;

			if (Mathf.Abs(difference) < 60) {
				this.LastAttemptTimeDifferenceField.text = "+ " + GameManager.FloatToTime(Mathf.Abs(difference), "split");
			}

			else if (Mathf.Abs(difference) >= 60) {
				this.LastAttemptTimeDifferenceField.text = "+ " + GameManager.FloatToTime(Mathf.Abs(difference), "0:00.00");
			}
		}

		///		Formatting the time
		public void SetRecordTimeField(float lapTime, Color paramColor) {

			// The caller's colour replaces the yellow set by SetTimeDifferenceField.
			this.LastAttemptTimeDifferenceField.color = paramColor;
			this.LastAttemptTimeDifferenceField.text = GameManager.FloatToTime(lapTime, "#0:00.00");
		}

		public void SetRecordBlinkActive(bool open) {
			this.NewRecordBlinkerText.SetActive(open);
		}

		/// <summary>
		/// Only GlobalRecord and PersonalRecord change anything. Any other result leaves the
		/// blinker in whatever state it already had, and never hides it.
		/// </summary>
		public void SetNewRecordNotifier(Enums.TimeAttackResults result) {
			switch (result) {

				case Enums.TimeAttackResults.GlobalRecord:
					this.NewRecordBlinkerText.GetComponent<Text>().text = "WR";
					this.NewRecordBlinkerText.GetComponent<Text>().color = Color.magenta;

					this.SetRecordBlinkActive(true);
					InGameUIManager.instance.AnimationHandler.AnimateRecordTextBlink();
					break;

				case Enums.TimeAttackResults.PersonalRecord:
					this.NewRecordBlinkerText.GetComponent<Text>().text = "PB";
					this.NewRecordBlinkerText.GetComponent<Text>().color = Color.green;

					this.SetRecordBlinkActive(true);
					InGameUIManager.instance.AnimationHandler.AnimateRecordTextBlink();
					break;

				default: break;
			}
		}

		/// <summary>
		/// Sets both icon and title. SetRewardTierValues changes only the icon, so a title set here
		/// stays until something else replaces it.
		/// </summary>
		public void SetNoRewardsFinishValues() {
			this.CurrentFinishIcon.sprite = this.NoRewardIcon;
			this.CurrentFinishTitle.sprite = this.NoRewardTitle;
		}

		/// <summary>
		/// Each tier has fixed coin, XP and LP values. When tier equals BestTier and hasTier is
		/// true, all three fields show "-" instead. For example, tier Second with BestTier Third
		/// shows 700, 900 and 3, while tier Second with BestTier Second and hasTier true shows
		/// dashes. The trophy icon is set either way. An unlisted tier leaves every field
		/// unchanged.
		/// </summary>
		public void SetRewardTierValues(RewardTier tier, RewardTier BestTier, bool hasTier) {

			switch (tier) {

				case RewardTier.First:

					if (tier == BestTier && hasTier == true) {
						this.RewardPanel.CoinsText.text = "-";
						this.RewardPanel.XPText.text = "-";
						this.RewardPanel.LPText.text = "-";
					} else {
						this.RewardPanel.CoinsText.text = "1000";
						this.RewardPanel.XPText.text = "700";
						this.RewardPanel.LPText.text = "5";
					}

					this.CurrentFinishIcon.sprite = this.Trophies[0];
					break;

				case RewardTier.Second:

					if (tier == BestTier && hasTier == true) {
						this.RewardPanel.CoinsText.text = "-";
						this.RewardPanel.XPText.text = "-";
						this.RewardPanel.LPText.text = "-";
					} else {
						this.RewardPanel.CoinsText.text = "700";
						this.RewardPanel.XPText.text = "900";
						this.RewardPanel.LPText.text = "3";
					}

					this.CurrentFinishIcon.sprite = this.Trophies[1];
					break;

				case RewardTier.Third:

					if (tier == BestTier && hasTier == true) {
						this.RewardPanel.CoinsText.text = "-";
						this.RewardPanel.XPText.text = "-";
						this.RewardPanel.LPText.text = "-";
					} else {
						this.RewardPanel.CoinsText.text = "400";
						this.RewardPanel.XPText.text = "800";
						this.RewardPanel.LPText.text = "2";
					}

					this.CurrentFinishIcon.sprite = this.Trophies[2];
					break;

				case RewardTier.Fourth:

					if (tier == BestTier && hasTier == true) {
						this.RewardPanel.CoinsText.text = "-";
						this.RewardPanel.XPText.text = "-";
						this.RewardPanel.LPText.text = "-";
					} else {
						this.RewardPanel.CoinsText.text = "200";
						this.RewardPanel.XPText.text = "700";
						this.RewardPanel.LPText.text = "1";
					}

					this.CurrentFinishIcon.sprite = this.Trophies[3];
					break;

				default: break;
			}
		}
	}

}
