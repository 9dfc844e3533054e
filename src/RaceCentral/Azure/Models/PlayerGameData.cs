/*
 * Saved game payload: device info, a ticket id, the serialized data string with its serialization
 * version, and remaining time.
 */
using Bellaria.System;
using System;

namespace RaceCentral.Azure.Models
{
    public class PlayerGameData
    {
        public PlayerGameData()
        {
        }

        public DeviceInfo DeviceInfo { get; set; }

        public string TicketId { get; set; }

        public string DataString { get; set; }

        public string SerializationVersion { get; set; }

        public TimeSpan TimeLeft { get; set; }
    }
}
