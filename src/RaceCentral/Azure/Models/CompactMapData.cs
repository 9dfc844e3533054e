/*
 * Minimal map identity: id, name, and a nullable lock time.
 */
using System;

namespace RaceCentral.Azure.Models
{
    public class CompactMapData
    {
        public CompactMapData()
        {
        }

        public string MapId { get; set; }

        public string Name { get; set; }

        public TimeSpan? LockTime { get; set; }
    }
}
