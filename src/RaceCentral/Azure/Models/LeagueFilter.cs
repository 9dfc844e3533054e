/*
 * Min and max bounds stored as public integer fields.
 */
namespace RaceCentral.Azure.Models
{
    public class LeagueFilter
    {
        public int Max;

        public int Min;
    }
}
