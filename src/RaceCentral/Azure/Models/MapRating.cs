/*
 * Yes and no vote counts. Score is recomputed on every read by AzureHelper.CalculateScore from the
 * two counts.
 */
using Bellaria;

namespace RaceCentral.Azure.Models
{
    public class MapRating
    {
        public MapRating()
        {

        }

        public float Score
        {
            get
            {
                return AzureHelper.CalculateScore(YesVotes, NoVotes);
            }
        }

        public int YesVotes { get; set; }

        public int NoVotes { get; set; }
    }
}
