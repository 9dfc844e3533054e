/*
 * Single-value enum; Reward is 0, which is also its default value.
 */
namespace RaceCentral.Azure.Models
{
    public enum CurrencyEarnedType
    {
        Reward
    }
}
