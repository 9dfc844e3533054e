/*
 * Score kinds TimeAttack (0) and Cup (1); TimeAttack is the default.
 */
namespace RaceCentral.Azure.Models
{
    public enum ScoreType
    {
        TimeAttack, Cup
    }
}
