/*
 * Reward grant with an id, a claimed flag, and amounts of coins, league points and experience.
 */
namespace RaceCentral.Azure.Models
{
    public class RewardData
    {
        public RewardData()
        {

        }

        public string RewardId { get; set; }

        public bool Claimed { get; set; }

        public int Coins { get; set; }

        public int LeaguePoints { get; set; }

        public int Experience { get; set; }
    }
}
