/*
 * Shows a player card. The name and league points come from the local GameManager and
 * PlayerProgression. Cup and time-attack statistics come from a Result<PlayerPublic>. The card
 * tray is hidden whenever the object is enabled. It is shown again after a successful
 * GamerCardCallback or by SetClickedPlayerInfo, which also fills in another player's name, avatar
 * and league icon.
 */
namespace RaceCentral.UI {
	using RaceCentral.Azure.Models;
	using Bellaria.Azure;
	using UnityEngine;
	using UnityEngine.UI;

	public class PlayerCardUI : MonoBehaviour {

		public GameObject PlayerCardTray;

		public Image PlayerAvatar;
		public Image LeagueIcon;

		public Text LeaguePointsText;
		public Text UserNameText;
		public Text Cup1stPlaces;
		public Text Cup2ndPlaces;
		public Text Cup3rdPlaces;
		public Text CupsTotal;

		public Text GoldTiers;
		public Text SilverTiers;
		public Text BronzeTiers;
		public Text ConsolationTiers;
		public Text TimeAttacksTotal;

		/// <summary>
		/// Hides the tray on every enable, so it stays closed until one of the methods that shows
		/// it runs.
		/// </summary>
		private void OnEnable() {
			TogglePlayerCardTexts(false);
		}

		private void TogglePlayerCardTexts(bool open) {
			PlayerCardTray.SetActive(open);
		}

		/// <summary>
		/// Refreshes the local name and points even on failure. If the call fails, the loading icon
		/// stays on and the tray stays hidden.
		/// </summary>
		public void GamerCardCallback(Result<PlayerPublic> result) {
			UpdateUserInfo();

			if (result.Success) {
				PlayerStatsHandler.instance.LoadingIcon.SetActive(false);
				SetPlayerStats(result);
				TogglePlayerCardTexts(true);
			}
		}

		public void SetCurrentUserAvatar() {

			PlayerAvatar.sprite = AvatarManager.instance.CurrentAvatar;
		}

		public void ChangePicture(Sprite newAvatar) {
			PlayerAvatar.sprite = newAvatar;
		}

		public void SetFacebookPictureReady(Sprite picture) {
			PlayerAvatar.sprite = picture;
		}

		public void SetLeaguePointsText() {
			LeaguePointsText.text = PlayerProgression.LeaguePoints.ToString();
		}

		public void SetUserNameText() {
			UserNameText.text = GameManager.Nickname;
		}

		/// <summary>
		/// Reads stats.Data without checking Success. GamerCardCallback calls it only after a
		/// success, but SetClickedPlayerInfo does not check.
		/// </summary>
		public void SetPlayerStats(Result<PlayerPublic> stats) {
			CupsTotal.text = stats.Data.CupsFinishedTotal.ToString();
			Cup1stPlaces.text = stats.Data.Cup1stPlaces.ToString();
			Cup2ndPlaces.text = stats.Data.Cup2ndPlaces.ToString();
			Cup3rdPlaces.text = stats.Data.Cup3rdPlaces.ToString();
			TimeAttacksTotal.text = stats.Data.TimeAttacksTotal.ToString();
			GoldTiers.text = stats.Data.TimeAttackGoldTiers.ToString();
			SilverTiers.text = stats.Data.TimeAttackSilverTiers.ToString();
			BronzeTiers.text = stats.Data.TimeAttackBronzeTiers.ToString();
			ConsolationTiers.text = stats.Data.TimeAttackConsolationTiers.ToString();
		}

		public void UpdateUserInfo() {
			SetLeaguePointsText();
			SetUserNameText();
		}

		/// <summary>
		/// The argument is not read; this does the same as UpdateUserInfo().
		/// </summary>
		public void UpdateUserInfo(LoginPlayerResult loginResult) {
			SetLeaguePointsText();
			SetUserNameText();
		}

		/// <summary>
		/// The argument is not read; this does the same as UpdateUserInfo().
		/// </summary>
		public void UpdateUserInfo(Player player) {
			SetLeaguePointsText();
			SetUserNameText();
		}

		/// <summary>
		/// Unlike UpdateUserInfo, this takes the name, avatar, points and league icon from the
		/// result, not from the local player's state.
		/// </summary>
		public void SetClickedPlayerInfo(Result<RaceCentral.Azure.Models.PlayerPublic> playerInfo) {

			SetPlayerStats(playerInfo);
			this.UserNameText.text = playerInfo.Data.Nickname;
			this.PlayerAvatar.sprite = AvatarManager.instance.GetAvatar(playerInfo.Data.AvatarCode, playerInfo.Data.FacebookId);
			this.LeaguePointsText.text = playerInfo.Data.LeaguePoints.ToString();
			this.LeagueIcon.sprite = AvatarManager.instance.GetLeagueIcon(playerInfo.Data.LeaguePoints);

			TogglePlayerCardTexts(true);
		}
	}
}
