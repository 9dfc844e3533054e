/*
 * One scoreboard row pairing a player with an integer score.
 */
namespace RaceCentral.Azure.Models
{
    public class ScoreboardItem 
    {
        public ScoreboardItem()
        {
        }

        public Player Player { get; set; }

        public int Score { get; set; }
    }
}
