/*
 * Map listing entry: id, target time, full map data, creator, rating, and the player's reward tier
 * as a nullable value.
 */
namespace RaceCentral.Azure.Models
{
    public class MapPreview
    {
        public MapPreview()
        {
        }

        public string MapId { get; set; }

        public float TargetTime { get; set; }

        public MapData MapData { get; set; }

        public Player Creator { get; set; }

        public MapRating MapRating { get; set; }

        public RewardTier? PlayerTier { get; set; }
    }
}
