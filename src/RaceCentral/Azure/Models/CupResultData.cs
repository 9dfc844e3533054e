/*
 * Message with a finished cup's outcome: the cup, its scoreboard entries and the reward, added to
 * MessageData's sender, title and content.
 */
using System.Collections.Generic;

namespace RaceCentral.Azure.Models
{
    public class CupResultData : MessageData
    {
        public CupResultData()
        {

        }

        public CupData CupData { get; set; }

        public List<ScoreboardItem> Scoreboards { get; set; }

        public RewardData RewardData { get; set; }
    }
}
