/*
 * Names three cup kinds: Daily, ThreeDay and Custom, valued 0 to 2.
 */
namespace RaceCentral.Azure.Models
{
    public enum CupCategory
    {
        Daily, ThreeDay, Custom
    }
}
