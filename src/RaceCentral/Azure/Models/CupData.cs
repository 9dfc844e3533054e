/*
 * Server model for one cup: its ids, name, players and map previews. The join and leave callbacks
 * read its CupId and CupPoolId.
 */
using System.Collections.Generic;

namespace RaceCentral.Azure.Models
{
    public class CupData
    {

        public CupData()
        {
        }

        public string CupId { get; set; }
        public string CupPoolId { get; set; }
        public string CupName { get; set; }
        public List<Player> Players { get; set; }
        public List<MapPreview> MapPreviews { get; set; }
    }
}
