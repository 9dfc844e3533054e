/*
 * Row component for one leaderboard entry, holding the player data and the Text and Image fields
 * that show it. OpenPlayerCard opens the player card for the row's user id. PictureCallback lets
 * an avatar that arrives later replace the first sprite, and does nothing when AvatarImage is
 * unassigned.
 */
using Bellaria.Facebook;
using RaceCentral.Azure.Models;
using UnityEngine;
using UnityEngine.UI;

namespace RaceCentral.UI
{
    public class LeaderboardItem : ListItem
    {
        public Text NameText;
        public Text TimeText;
        public Text LeaguePointsText;
        public Text PositionText;
        public Image AvatarImage;
        public Image LeagueIcon;

        public string NickName { get; set; }
        public PlayerCompact Player { get; set; }
        public float Total { get; set; }
        public string AvatarCode { get; set; }
        public int Position { get; set; }
        public float BestLap { get; set; }
        public int LeaguePoints { get; set; }

        public void OpenPlayerCard()
        {
            PlayerStatsHandler.instance.SetPlayerCard(Player.UserId);
        }

        public void PictureCallback(Sprite sprite)
        {
            if (AvatarImage != null)
            {
                AvatarImage.sprite = sprite;
            }
        }
    }
}
