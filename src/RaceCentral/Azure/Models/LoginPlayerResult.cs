/*
 * Player-login reply: the full player, level caps that LoginManager passes to
 * PlayerProgression.Init, and league ranks.
 */
using System.Collections.Generic;

namespace RaceCentral.Azure.Models
{
    public class LoginPlayerResult
    {
        public LoginPlayerResult()
        {
        }

        public Player Player { get; set; }

        public List<LevelCap> LevelCaps { get; set; }

        public List<int> LeagueRanks { get; set; }
    }
}
