/*
 * Level threshold entry: level number, reward type as an integer, and the experience needed.
 */
namespace RaceCentral.Azure.Models
{
    public class LevelCap
    {
        public LevelCap()
        {
        }

        public string Id { get; set; }

        public int Level { get; set; }

        public int LevelRewardType { get; set; }

        public int ExperienceNeeded { get; set; }
    }
}
