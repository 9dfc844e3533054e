/*
 * Four reward tiers, First to Fourth, valued 0 to 3 in order.
 */
namespace RaceCentral.Azure.Models
{
    public enum RewardTier
    {
        First, Second, Third, Fourth
    }
}
