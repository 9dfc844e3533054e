/*
 * Opens the player card dialog and fills it from the player API's gamer card for a user id, after
 * the answer arrives. The loading icon is switched on before the request. For another player, only
 * a successful answer fills the card and hides the icon.
 */
using Bellaria.Azure;
using RaceCentral.Azure;
using RaceCentral.Azure.Models;
using UnityEngine;

namespace RaceCentral.UI
{
    /// <summary>
    /// Opens the player card of a player and fills it from the player's public stats.
    /// </summary>
    public class PlayerStatsHandler : MonoBehaviour
    {
        private static PlayerStatsHandler _instance;

        public static PlayerStatsHandler instance
        {
            get
            {
                // Unity's null check also matches a destroyed instance, so the scene is searched
                // again.
                if (_instance == null)
                {
                    _instance = FindObjectOfType<PlayerStatsHandler>();
                }
                return _instance;
            }
        }

        public PlayerCardUI PlayerCard;
        public GameObject LoadingIcon;

        public void SetPlayerCard(string userId)
        {
            // The toggle flips the dialog, so it is only toggled when closed; an open card is
            // refilled in place.
            if (!UIDialogManager.instance.PlayerCardDialog.activeSelf)
            {
                UIDialogManager.instance.TogglePlayerCard();
            }
            LoadingIcon.SetActive(true);
            RaceCentralClient.PlayerApi.GetGamerCard(userId, result =>
            {
                // The own card takes its avatar and league icon from local progression and passes
                // the result, success or not, to GamerCardCallback.
                if (userId == GameManager.UserId)
                {
                    PlayerCard.SetCurrentUserAvatar();
                    PlayerCard.LeagueIcon.sprite = AvatarManager.instance.GetLeagueIcon(PlayerProgression.LeaguePoints);
                    PlayerCard.GamerCardCallback(result);
                }
                else if (result.Success)
                {
                    LoadingIcon.SetActive(false);
                    PlayerCard.SetClickedPlayerInfo(result);
                }
            });
        }

        /// <summary>
        /// The side panel's button: the signed-in player's own card.
        /// </summary>
        public void OpenOwnPlayerCard()
        {
            SetPlayerCard(GameManager.UserId);
        }
    }
}
