/*
 * League table with the player's current position; the constructor starts LeagueScores as an empty
 * list.
 */
using System.Collections.Generic;

namespace RaceCentral.Azure.Models
{
    public class LeagueStatistics
    {
        public LeagueStatistics()
        {
            LeagueScores = new List<LeagueScore>();
        }

        public int CurrentPosition { get; set; }

        public List<LeagueScore> LeagueScores { get; set; }
    }
}
