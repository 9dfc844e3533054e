/*
 * Time-attack score reply, adding the reward tier reached and whether the score improved.
 */
namespace RaceCentral.Azure.Models
{
    public class TimeAttackScoreResult : ScoreResult
    {
        public TimeAttackScoreResult() { }

        public RewardTier RewardTier { get; set; }

        public bool Improved { get; set; }
    }
}
