/*
 * Row component for one cup standings entry: HighscoreDialog.GetCupStandings fills its data
 * properties and writes them into the Text and Image fields. OpenPlayerCard opens the player card
 * for the row's user id. PictureCallback lets an avatar that arrives later replace the first
 * sprite, and does nothing when the Avatar field is unassigned.
 */
using Bellaria.Facebook;
using RaceCentral.Azure.Models;
using UnityEngine;
using UnityEngine.UI;

namespace RaceCentral.UI
{
    public class CupscoreItem : ListItem
    {
        public Text NameText;
        public Text PointsText;
        public Text RacePointsText;
        public Text PositionText;
        public Text LeaguePointsText;
        public Image Avatar;
        public Image LeagueIcon;

        public string NickName { get; set; }
        public Player Player { get; set; }
        public int Points { get; set; }
        public int LeaguePoints { get; set; }
        public int RacePoints { get; set; }
        public int Position { get; set; }
        public string AvatarCode { get; set; }

        public void OpenPlayerCard()
        {
            PlayerStatsHandler.instance.SetPlayerCard(Player.UserId);
        }

        public void PictureCallback(Sprite sprite)
        {
            if (Avatar != null)
            {
                Avatar.sprite = sprite;
            }
        }
    }
}
