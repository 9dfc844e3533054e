/*
 * Row component for one highscore entry: HighscoreDialog fills its data properties and writes them
 * into the Text and Image fields. PictureCallback lets an avatar that arrives later replace the
 * first sprite, and does nothing when AvatarImage is unassigned.
 */
using Bellaria.Facebook;
using RaceCentral.Azure.Models;
using UnityEngine;
using UnityEngine.UI;

namespace RaceCentral.UI
{
    public class HighscoreItem : ListItem
    {
        public Text PositionText;
        public Text NameText;
        public Text TimeText;
        public Text TimeORPointsText;
        public Image AvatarImage;


        public string NickName { get; set; }
        public PlayerCompact Player { get; set; }
        public string AvatarCode { get; set; }
        public float BestLap { get; set; }
        public float Total { get; set; }
        public int Position { get; set; }
        public VehicleData PlayerVehicle { get; set; }

        public void PictureCallback(Sprite sprite)
        {
            if (AvatarImage != null)
            {
                AvatarImage.sprite = sprite;
            }
        }
    }
}
