/*
 * Full player record that extends PlayerCompact with clan id, device id, coin, ticket and
 * experience balances, and email.
 */
namespace RaceCentral.Azure.Models
{
    public class Player : PlayerCompact
    {
        public Player()
        {
        }

        public string ClanId { get; set; }

        public string DeviceId { get; set; }

        public int Coins { get; set; }

        public int Tickets { get; set; }

        public int Experience { get; set; }

        public string Email { get; set; }
    }
}
