/*
 * Score orderings Total (0) and BestLap (1); LeaderboardDialog requests BestLap.
 */
namespace RaceCentral.Azure.Models
{
    public enum SortBy
    {
        Total, BestLap
    }
}
