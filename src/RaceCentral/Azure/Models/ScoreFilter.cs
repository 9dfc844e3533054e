/*
 * Scoreboard query options: sort order, result limit, league-only flag and an array of friend ids.
 */
namespace RaceCentral.Azure.Models
{
    public class ScoreFilter
    {
        public ScoreFilter()
        {
        }

        public SortBy SortBy { get; set; }

        public int Limit { get; set; }

        public bool LeagueOnly { get; set; }

        public string[] FriendIds { get; set; }
    }
}
