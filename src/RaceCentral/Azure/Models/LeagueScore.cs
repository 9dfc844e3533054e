/*
 * One player's league standing: league points and the number of top-three finishes.
 */
namespace RaceCentral.Azure.Models
{
    public class LeagueScore
    {
        public LeagueScore()
        {
        }

        public PlayerCompact Player { get; set; }

        public int LeaguePoints { get; set; }

        public int Top3Finishes { get; set; }
    }
}
