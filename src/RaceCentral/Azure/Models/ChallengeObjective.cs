/*
 * Declares the ChallengeObjective enum, which names no values at all.
 */
namespace RaceCentral.Azure.Models
{
    public enum ChallengeObjective
    {
    }
}
