/*
 * Challenge message addressed to a receiver, carrying an objective, a map highscore, a reward and
 * a nullable deadline in minutes.
 */
namespace RaceCentral.Azure.Models
{
    public class ChallengeData : ResponsibleMessageData
    {
        public ChallengeData()
        {
            
        }

        public ChallengeObjective ChallengeObjective { get; set; }
        public MapHighscore MapHighscore { get; set; }
        public RewardData RewardData { get; set; }
        public int? DeadlineInMinutes { get; set; }
    }
}
