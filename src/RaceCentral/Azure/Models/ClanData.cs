/*
 * Clan record with id, name, description, member list and score. The constructor starts Players as
 * an empty list, so a new instance never has a null list.
 */
using System.Collections.Generic;

namespace RaceCentral.Azure.Models
{
    public class ClanData
    {
        public ClanData()
        {
            Players = new List<Player>();
        }

        public string Id { get; set; }

        public string Name { get; set; }

        public string Description { get; set; }

        public List<Player> Players { get; set; }

        public int Score { get; set; }
    }
}
