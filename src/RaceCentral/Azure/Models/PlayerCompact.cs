/*
 * Player summary holding user id, nickname, league points, Facebook id, country code and avatar
 * code; Player and PlayerPublic extend it.
 */
namespace RaceCentral.Azure.Models
{
    public class PlayerCompact 
    {
        public PlayerCompact()
        {
        }

        public string UserId { get; set; }

        public string Nickname { get; set; }

        public int LeaguePoints { get; set; }

        public string FacebookId { get; set; }

        public string CountryCode { get; set; }

        public string AvatarCode { get; set; }
    }
}
