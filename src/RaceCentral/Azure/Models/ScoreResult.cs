/*
 * Base score reply: the player's position, their own highscore and a list of map highscores.
 */
using System.Collections.Generic;

namespace RaceCentral.Azure.Models
{
    public class ScoreResult
    {
        public ScoreResult()
        {
        }

        public int PlayerPosition { get; set; }

        public MapHighscore PlayerScore { get; set; }

        public List<MapHighscore> MapHighscores { get; set; }
    }
}
