/*
 * Recorded ghost-car payload tied to a highscore, with a version string, a serialized data string
 * and a score type.
 */
using System;

namespace RaceCentral.Azure.Models
{
    public class GhostCarData
    {
        public GhostCarData()
        {

        }

        public MapHighscore MapHighscore { get; set; }

        public string Version { get; set; }

        public string Data { get; set; }

        public ScoreType GhostType { get; set; }
    }
}
