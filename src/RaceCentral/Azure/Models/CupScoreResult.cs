/*
 * Score reply for a cup race, adding that cup's scoreboard items and whether the player's score
 * improved.
 */
using System.Collections.Generic;

namespace RaceCentral.Azure.Models
{
    public class CupScoreResult : ScoreResult
    {
        public CupScoreResult()
        {

        }

        public List<ScoreboardItem> ScoreboardItems { get; set; }

        public bool Improved { get; set; }
    }
}
