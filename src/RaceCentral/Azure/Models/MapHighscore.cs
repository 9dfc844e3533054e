/*
 * One recorded run on a map or a cup map: player, ids, per-lap times, vehicle and score type.
 * BestLap and Total are computed from LapTimes on every read and marked JsonIgnore, so they are
 * not serialized.
 */
using Bellaria;
using Newtonsoft.Json;
using System.Collections.Generic;
using System.Linq;

namespace RaceCentral.Azure.Models
{
    public class MapHighscore
    {
        public MapHighscore()
        {

        }

        public PlayerCompact Player { get; set; }

        public string HighscoreId { get; set; }

        public string MapId { get; set; }

        public string CupId { get; set; }

        public string CupPoolId { get; set; }

        /// <summary>
        /// Fastest lap. With no lap list it returns float.MaxValue, which ranks behind any real
        /// time; laps of 31.2, 29.8 and 30.5 give 29.8.
        /// </summary>
        [JsonIgnore]
        public float BestLap
        {
            get
            {
                if (LapTimes != null)
                    return LapTimes.Min();
                else
                    return float.MaxValue;
            }
        }

        /// <summary>
        /// Sum of all laps; the same laps 31.2, 29.8 and 30.5 give 91.5.
        /// </summary>
        [JsonIgnore]
        public float Total
        {
            get
            {
                float total = 0;

                foreach(float lapTime in LapTimes)
                {
                    total += lapTime;
                }

                return total;
            }
        }

        public List<float> LapTimes { get; set; }

        public VehicleData VehicleData { get; set; }

        public ScoreType ScoreType { get; set; }
    }
}
